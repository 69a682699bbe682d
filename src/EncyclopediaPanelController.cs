using UnityEngine;
using UnityEngine.UI;

public class EncyclopediaPanelController : MonoBehaviour 
{
	public GameObject abortScreen, noAbortScreen;
	
	public Button abortButton;
	public Text tipText;

	public CombatManager combatManager;
	
	//Cheap way to disable access to abort mission control during battle, or in a static mission
	public virtual void OnEnable()
	{
	// The tip text only shows when aborting is blocked, for either reason below.
	if(tipText) tipText.gameObject.SetActive(false);
	
	if(abortButton)
	{
	abortButton.interactable = true;
	
	//As long as there is a game control singleton,
	//and it's working on a static mission, disable aborting
	if(Game.GetMission() && Game.GetMission().StaticMission)
	{
		abortButton.interactable = false;
		if(tipText) tipText.gameObject.SetActive(true);
	}
		
	
	if(combatManager && combatManager.GetInCombat())
	{
		abortButton.interactable = false;
		if(tipText) tipText.gameObject.SetActive(true);
	}
	}
	
	}
	
	/// <summary>
	/// Abort mission.
	/// </summary>
	public virtual void AbortMission()
	{
		// An active fight must be ended before the mission is aborted.
		if( PlayerControl.GetInstance() && PlayerControl.GetInstance().GetGameState() == "combat" && CombatManager.GetInstance() )
			CombatManager.GetInstance().EndFightAbort();
		
		Game.AbortMission();
	}
	
	
	/// <summary>
	/// Checks if we can abort the mission. Used on the abort button when it is used for the first time in a play-through to show a warning ("are you sure?").
	/// </summary>
	public virtual void AbortCheck()
	{
		// Only one of the two screens is ever active after this call.
		if(Game.CanAbortMission())
			{
				abortScreen.SetActive(true);
				noAbortScreen.SetActive(false);
			}
		else
			{
				//ignore it, this isn't anything you want to do during your first play through
				noAbortScreen.SetActive(true);
				abortScreen.SetActive(false);
			}

	}
}
