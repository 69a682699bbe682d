/*
 * Turns a key press into a click on a UI button. Each frame Update polls the configured hotkey,
 * and ClickButton then checks the active flag and the optional event, combat and hacking locks
 * before invoking the button's onClick. While this component is enabled the HubKeys object is
 * hidden, and it is shown again when the component is disabled.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class MenuHotkey : MonoBehaviour
{
	public Button TargetButton;
	
	public string HotkeyString;
	public bool LockWithExploreControls = true;
	public bool LockDuringEvent;
	public bool LockDuringCombat;
	public bool LockDuringHackNav;
	
	public bool IsActive = true;
	
	public GameObject HubKeys;

	// Update is called once per frame
	public virtual void Update ()
	{
		if (HotkeyString == null || HotkeyString == string.Empty)
		{
			Debug.LogWarning("MenuHotkey needs a hot key string!");
			return;
		}

		if (cInput.GetKeyDown(HotkeyString))
		{
			// The explore-control lock blocks the press only when LockWithExploreControls is set,
			// while the game-wide esc lock below is checked either way.
			if (!LockWithExploreControls || !PlayerControl.IsLocked())
			{
				if(Game.GetExploreLockEscKey()){
					return;
				}
				else{
					ClickButton();
				}
			}
		}
	}
	
	public virtual void OnEnable()
	{
		if(HubKeys){ HubKeys.SetActive(false); }
	}
	
	public virtual void OnDisable()
	{
		if(HubKeys){ HubKeys.SetActive(true); }
	}
	
	void ClickButton ()
	{
		if(!IsActive){ return; }
		
		if(LockDuringEvent && PlayerControl.GetInstance() && PlayerControl.GetInstance().GetInEvent()){
			return;
		}
		else if(LockDuringCombat && CombatManager.GetInstance() && CombatManager.GetInstance().GetInCombat()){
			return;
		}
		else if(LockDuringHackNav && HackingControl.GetInstance() && HackingControl.GetInstance().PlayerIsHacking){
			Debug.Log("player is hacking, preventing esc menu", gameObject);
			return;
		}
		
		// With no button assigned, this falls back to a Button on the same object and caches it,
		// so later presses skip the lookup.
		if(TargetButton == null)
		{
			TargetButton = GetComponent<Button>();
			if(TargetButton == null){ Debug.LogWarning("MenuHotkey needs a button component!"); }
		}
		
		if(TargetButton != null){
			TargetButton.onClick.Invoke();
		}
	}
}
