/*
 * Explore-mode HUD view. It shows an alarm display whose particle emitters and colours escalate
 * with a fractional alert level, and it plays cutscene bar and HUD fade animations. It also
 * toggles an upside-down button that starts the map's coroutine when the player can fight. A
 * free-look animator's inspect and idle states also set the player's looking flag.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIView_ExploreMode : UIView {	
	public GameObject eventPopUp;
	public GameObject exploreHud;
	public Animator freelook;
	[NonSerialized]
	static UIView_ExploreMode _instance;
	/// <summary>
	/// Looked up on first use and then cached.
	/// </summary>
	PlayerControl pc;
	Map map;
	
	public GameObject upsideDownButton;
	
	public Animator cutsceneBars;
	public Animator cutsceneElements;

	public GameObject alarmDisplay;
	public ParticleSystem alarm1;
	public ParticleSystem alarm15;
	public ParticleSystem alarm2;
	public ParticleSystem alarm25;
	public ParticleSystem alarm3;
	public Color alarm1color;
	public Color alarm2color;
	public Color alarm3color;
	public Text alarmText;
	/// <summary>
	/// The alert level truncated to an int, used only to detect a level change that should flash
	/// the alarm text.
	/// </summary>
	private int alarmLevel;

	/// <summary>
	/// Hides the alarm text panel five seconds after it was shown.
	/// </summary>
	private IEnumerator DelayAlarmTextDisable(){
		yield return new WaitForSeconds(5);
		alarmText.transform.parent.gameObject.SetActive(false);
	}
	public virtual void OnDisable(){
		// Stopping coroutines cancels any pending delayed hide, so the panel is hidden directly
		// here instead.
		StopAllCoroutines();
		alarmText.transform.parent.gameObject.SetActive(false);
	}
	/// <summary>
	/// Levels add up: each threshold at or below i enables its emitter, and the highest threshold
	/// reached recolours every lower emitter. E.g. i = 2.5 enables emitters 1, 1.5, 2 and 2.5,
	/// colours them all with alarm2color and sets the text to MED; an i below 1 hides the display.
	/// </summary>
	public virtual void SetAlarmLevel(float i){
		int previousLevel;
		if(i >= 1){
			if(!alarmDisplay.activeInHierarchy){
				alarmDisplay.SetActive(true);
			}
			// All emitters are switched off first, so dropping to a lower level leaves no higher
			// emitter running.
			ParticleSystem.EmissionModule emission1 = alarm1.emission;
			emission1.enabled = false;
			ParticleSystem.EmissionModule emission15 = alarm15.emission;
			emission15.enabled = false;
			ParticleSystem.EmissionModule emission2 = alarm2.emission;
			emission2.enabled = false;
			ParticleSystem.EmissionModule emission25 = alarm25.emission;
			emission25.enabled = false;
			ParticleSystem.EmissionModule emission3 = alarm3.emission;
			emission3.enabled = false;
			alarmDisplay.SetActive(true);
		}else{
			alarmDisplay.SetActive(false);
		}

		previousLevel = alarmLevel;
		// The cast truncates, so 1.5 and 1.9 both count as level 1, and moving between them does
		// not flash the text.
		alarmLevel = (int)i;
		// The text panel appears only when the display is visible and the whole-number level
		// changed; each such change starts another five-second hide.
		if(alarmDisplay.activeInHierarchy && previousLevel != alarmLevel){
			alarmText.transform.parent.gameObject.SetActive(true);
			StartCoroutine(DelayAlarmTextDisable());
		}

		if(i >= 1){
			ParticleSystem.EmissionModule emission1 = alarm1.emission;
			emission1.enabled = true;
			ParticleSystem.MainModule main1 = alarm1.main;
			main1.startColor = alarm1color;

			alarmText.text = "ALERT LEVEL : LOW";
		}
		if(i >= 1.5f){
			ParticleSystem.EmissionModule emission15 = alarm15.emission;
			emission15.enabled = true;
			ParticleSystem.MainModule main15 = alarm15.main;
			main15.startColor = alarm1color;
		}
		if(i >= 2){
			ParticleSystem.EmissionModule emission2 = alarm2.emission;
			emission2.enabled = true;
			ParticleSystem.MainModule main2 = alarm2.main;
			main2.startColor = alarm2color;
			ParticleSystem.MainModule main15 = alarm15.main;
			main15.startColor = alarm2color;
			ParticleSystem.MainModule main1 = alarm1.main;
			main1.startColor = alarm2color;

			alarmText.text = "ALERT LEVEL : MED";
		}
		if(i >= 2.5f){
			ParticleSystem.EmissionModule emission25 = alarm25.emission;
			emission25.enabled = true;
			ParticleSystem.MainModule main25 = alarm25.main;
			main25.startColor = alarm2color;
			ParticleSystem.MainModule main15 = alarm15.main;
			main15.startColor = alarm2color;
			ParticleSystem.MainModule main1 = alarm1.main;
			main1.startColor = alarm2color;
		}
		if(i >= 3){
			ParticleSystem.EmissionModule emission3 = alarm3.emission;
			emission3.enabled = true;
			ParticleSystem.MainModule main3 = alarm3.main;
			main3.startColor = alarm3color;
			ParticleSystem.MainModule main25 = alarm25.main;
			main25.startColor = alarm3color;
			ParticleSystem.MainModule main2 = alarm2.main;
			main2.startColor = alarm3color;
			ParticleSystem.MainModule main15 = alarm15.main;
			main15.startColor = alarm3color;
			ParticleSystem.MainModule main1 = alarm1.main;
			main1.startColor = alarm3color;

			alarmText.text = "ALERT LEVEL : HIGH";
		}
	}

	public virtual void EnableCutscene(){
		if(cutsceneBars){
			cutsceneBars.Play("CutsceneBars_Enable");
		}
		if(cutsceneElements){
			cutsceneElements.Play("ExploreUI_FadeOut");
		}
	}
	public virtual void DisableCutscene(){
		if(cutsceneBars){
			cutsceneBars.Play("CutsceneBars_Disable");
		}
		if(cutsceneElements){
			cutsceneElements.Play("ExploreUI_FadeIn");
		}
	}

	public virtual void SetUpsideDownButton( bool f ) {
		upsideDownButton.SetActive(f);
	}
	public virtual bool GetIsUpsideDownButtonActive() { return upsideDownButton.activeInHierarchy; }

	public virtual void BTN_GoUpsideDown() {
		if(!pc){ pc = PlayerControl.GetInstance(); }
		if(!map){ map = Game.GetMap(); }
		// The map's coroutine runs on this component, so disabling this view stops it (see
		// OnDisable).
		if(pc && map && pc.CanFight()){ StartCoroutine( map.GoUpsideDown() ); }
	}

	public override void OnStartTransitionOut() {
		base.OnStartTransitionOut();
	}
	public override void OnEndTransitionIn() {
		base.OnEndTransitionIn();
	}

	public virtual void FreeLook(){
		freelook.gameObject.SetActive(true);
	}
	public virtual void Hide(){
		freelook.gameObject.SetActive(false);
	}
	public virtual void FreeLook_Ended(){
		freelook.gameObject.SetActive(false);

		if(!pc){ pc = PlayerControl.GetInstance(); }
		if(pc){
			pc.SetLooking(false);
		}
	}
	/// <summary>
	/// Inspecting marks the player as looking; FreeLook_Out and FreeLook_Ended clear that flag.
	/// </summary>
	public virtual void FreeLook_Inspecting(){
		if(freelook && freelook.isInitialized){
			freelook.SetBool("isInspecting",true);
			freelook.Play("FreeLook_Inspecting");

			if(!pc){ pc = PlayerControl.GetInstance(); }
			if(pc){
				pc.SetLooking(true);
			}
		}
	}
	public virtual void FreeLook_Over(){
		if(freelook && freelook.isInitialized){
			freelook.Play("FreeLook_Over");
		}
	}
	public virtual void FreeLook_Out(){
		if(freelook && freelook.isInitialized){
			freelook.SetBool("isInspecting",false);
			freelook.SetBool("isIdle",true);
			freelook.Play("FreeLook_Idle");

			if(!pc){ pc = PlayerControl.GetInstance(); }
			if(pc){
				pc.SetLooking(false);
			}
		}
	}

	public static UIView_ExploreMode GetInstance() {
		// Searches the scene only while no instance is cached, and returns null if none exists.
		if ( _instance == null ) _instance = (UIView_ExploreMode)FindObjectOfType( typeof(UIView_ExploreMode) );
		return _instance;
	}
}
