/*
 * Builds and runs the combat crew panel. UpdateCrewStatus rebuilds one CrewMonitor per player or
 * NPC character. DamageCrew finds a living character's monitor to play its hit animation. Show and
 * Hide save whether the panel is open in a player preference. OnEnable labels the button by
 * hacking state, then reopens the panel by clicking the button when the preference is 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class CrewStatus : MonoBehaviour {
	[System.NonSerialized]
	private static CrewStatus _instance;

	public CrewMonitor prefab;
	public Transform content;

	private CombatManager cm;

	public Button btn;
	public Text btnText;

	private List<CrewMonitor> myCrew = new List<CrewMonitor>(); //keep a reference to our list so we can update on TakeDamage()
	
	public virtual void OnEnable(){

		if(HackingControl.GetInstance().PlayerIsHacking)
			btnText.text = "Core Status";
		else
			btnText.text = "Crew Status";

		if(!PlayerPrefs.HasKey("PREF_ShowCrewStatus"))
			PlayerPrefs.SetInt("PREF_ShowCrewStatus", 0);
		
		// Invoking the click runs the button's listeners, so the panel comes back as the player
		// last left it.
		if(PlayerPrefs.GetInt("PREF_ShowCrewStatus") == 1)
			if(btn)
				btn.onClick.Invoke();
	}

	public virtual void Hide(){
		PlayerPrefs.SetInt("PREF_ShowCrewStatus",0);
		PlayerPrefs.Save();
	}

	public virtual void Show(){
		PlayerPrefs.SetInt("PREF_ShowCrewStatus",1);
		PlayerPrefs.Save();
	}

	public virtual void  DamageCrew ( Character c  ){
		if(!c) return;
		if(!c.GetIsAlive()) return;//let the character monitor handle this..

		foreach(CrewMonitor monitor in myCrew)
		{
			if(monitor && monitor.character == c)
			{
				monitor.TakeDamage();
				break;
			}
		}
	}

	public virtual void  UpdateCrewStatus (){
		
		if(!cm)
			cm = CombatManager.GetInstance();
		
		// Outside combat the panel is left as it is.
		if(!cm.GetInCombat()) return;

		// Old monitors are cleared before rebuilding; Destroy takes effect at the end of the
		// frame, so they still exist briefly.
		foreach(Transform t in content)
		{
			if(t)
				Destroy(t.gameObject);
		}

		myCrew = new List<CrewMonitor>();
		
		Character[] chars = cm.GetPlayerAndNpcArray();

		CrewMonitor newMonitor = null;
		
		foreach(Character c in chars)
		{
			if(c)
			{
				newMonitor = Instantiate(prefab);

				newMonitor.transform.SetParent(content);

				newMonitor.SetCharacter(c);

				// SetParent keeps the world transform, so scale and local z are reset to keep the
				// entry flat and at layout size.
				newMonitor.transform.localScale = Vector3.one;
				newMonitor.transform.localPosition = new Vector3(newMonitor.transform.localPosition.x,newMonitor.transform.localPosition.y,0);

				myCrew.Add(newMonitor);
			}
		}
	}

	public static CrewStatus GetInstance (){
		
		if (_instance == null) 
		{
			_instance = FindObjectOfType(typeof(CrewStatus)) as CrewStatus;
		}
		return _instance;
	}

}
