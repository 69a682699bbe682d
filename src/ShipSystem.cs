/*
 * Tracks failed security attempts on the ship's terminals and escalates them. Terminals register
 * through AddTerminal and mark themselves current when activated. Each SecurityFail locks the
 * current terminal. Failures below failMax play a short alarm followed by an all-clear, and
 * reaching failMax sets the lockdown flag. One instance is found and cached through GetInstance.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using System.Collections;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;

[Serializable]
public class ShipSystem : MonoBehaviour {
	
	public EventClass shipEvent;
	public Map map;
	public TrapControl[] traps;
	public MobManager mobManager;
	private bool lockdown = false;
	/// <summary>
	/// With failMax 3, failures one and two each start MiniAlert, and the third calls
	/// TriggerLockdown. failCount is never reset here.
	/// </summary>
	private int failMax = 3;
	private int failCount = 0;
	private List<ShipSystemTerminal> terminals = new List<ShipSystemTerminal>();
	public ShipSystemTerminal currentTerminal;
	[NonSerialized]
	private static ShipSystem _instance;
	private EventInstance FMODevent;
	private float vol = 1f;

	public virtual void Start(){
		this.map = Game.GetMap();
	}

	public virtual void SetCurrentTerminal(ShipSystemTerminal t){
		this.currentTerminal = t;
	}

	public virtual void AddTerminal(ShipSystemTerminal t){
		// Every registered terminal's trigger fires the same shared shipEvent.
		t.trigger.TriggeredEvent = shipEvent;
		this.terminals.Add(t);
	}

	public virtual void SecurityFail(){
		if (currentTerminal) {
			currentTerminal.LockTerminal();
		}
		failCount++;
		if (failCount >= failMax) {
			this.TriggerLockdown();
		} else {
			StartCoroutine(MiniAlert());
		}
	}

	/// <summary>
	/// Any sound still playing is stopped first. Then the alarm loop plays for 5 seconds, followed
	/// by the "allgood" event for 5 more, both at the ambient volume read once at the start.
	/// </summary>
	private IEnumerator MiniAlert(){
		if (FMODevent != null) {
			FMODevent.stop (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent.release ();
		}
		FMODevent = FMODUnity.RuntimeManager.CreateInstance("event:/env/props/sec_camera/alarm_loop");
		if (FMODevent != null) {
			vol = MusicPlayer.GetInstance ().Get_AmbientVolume ();
			FMODevent.setVolume (vol);
			FMODevent.start ();
			yield return new WaitForSeconds(5);
			FMODevent.stop (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent.release ();
			yield return null;
			FMODevent = FMODUnity.RuntimeManager.CreateInstance("event:/env/props/sec_camera/allgood");
			if (FMODevent != null) {
				FMODevent.setVolume (vol);
				FMODevent.start ();
				yield return new WaitForSeconds (5);
				FMODevent.stop (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
				FMODevent.release ();
			}
		}
	}

	public virtual void OnDestroy(){
		if (FMODevent != null) {
			FMODevent.stop (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent.release ();
		}
		// The sound is always released, but coroutines are stopped only when the game is not
		// quitting.
		if (Game.IsQuitting) {
			return;
		} else {
			StopAllCoroutines ();
		}
	}

	public virtual void TriggerLockdown(){
		this.lockdown = true;
	}

	/// <summary>
	/// The first call searches the scene and caches the result. If none is found, later calls
	/// search again.
	/// </summary>
	public static ShipSystem GetInstance() {
		if (ShipSystem._instance == null) {
			ShipSystem._instance = (ShipSystem)UnityEngine.Object.FindObjectOfType(typeof(ShipSystem));
		} 
		
		return ShipSystem._instance;
	}

}
