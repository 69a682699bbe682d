/*
 * Runs a laser beam trap that, once armed, lights its lasers, emitter particles and light and
 * enables a box trigger that damages the party on contact. RegisterParts fills the beam, laser and
 * light references by child name, and every later state change plays animator states on them:
 * "IdleOff" in SM_Prep, "Ignite" in SM_Ignite and OnEnable, and "SwitchOff" in SM_Reset and
 * SM_ShutDown. TriggerTrap, SM_Alert and Toggle all reach SM_Ignite. SM_Ignite only acts while
 * State is Active or Triggered. trapOn, isActive and the looping FMODevent are shared with the
 * Trap base class and with LoadFrom, which rebuilds them from saved data.
 */
using FMODUnity;
using UnityEngine;
using UnityScript.Lang;
using System;
using System.Collections;
using System.Collections.Generic;



[Serializable]
public class BeamTrap : Trap {

	/// <summary>
	/// Filled by RegisterParts from direct children named "LaserTrap_Beam"; SM_Ignite searches
	/// their children for emitters.
	/// </summary>
	public List<GameObject> myBeams;
	/// <summary>
	/// One Animator per beam that has a "LaserTrap_Laser" child, so it can hold fewer entries than
	/// myBeams.
	/// </summary>
	public List<Animator> myLasers;
	public Animator myLight;
	/// <summary>
	/// Looked up lazily from this GameObject; it is the collider whose OnTriggerEnter damages the
	/// party.
	/// </summary>
	protected BoxCollider myDamageTrigger;
	/// <summary>
	/// When set, the first successful TriggerTrap ignites and then switches straight off through
	/// SM_Reset, and the flag is cleared so this happens once.
	/// </summary>
	public bool onTrip_Deactivate;

	public override void LoadFrom(TrapData data){
		base.LoadFrom(data);
		State = (Trap.TrapState)data.trapState;
		int trapState = data.trapState;
		// Saved states 0 and 4 re-fire the trap only if it was on when saved; state 2 replays the
		// shutdown, and other states just keep the restored State.
		if (trapState == 4 || trapState == 0) {
			if (data.trapOn) {
				this.TriggerTrap();
			}
		} else {
			if (trapState == 2) {
				this.SM_ShutDown();
			}
		}
		// Cleared last so that SM_ShutDown, called above during loading, does not count the
		// objective a second time.
		isLoadingTrap = false;
	}

	public override void SM_Alert(){
		this.SM_Ignite();
	}

	/// <summary>
	/// Each call replaces both lists. Only direct children are scanned, while lasers are taken from
	/// one level deeper under each beam.
	/// </summary>
	public virtual void RegisterParts(){
		this.myBeams = new List<GameObject>();
		this.myLasers = new List<Animator>();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(base.transform);
		while (enumerator.MoveNext()) {
			Transform child = (Transform)enumerator.Current;
			if (child.name == "LaserTrap_Beam") {
				this.myBeams.Add(child.gameObject);
				UnityRuntimeServices.Update(enumerator, child);
				if (child.Find("LaserTrap_Laser")) {
					this.myLasers.Add(child.Find("LaserTrap_Laser").gameObject.GetComponent<Animator>());
					UnityRuntimeServices.Update(enumerator, child);
				}
			}
			if (child.name == "LaserTrap_Light") {
				this.myLight = child.gameObject.GetComponent<Animator>();
				UnityRuntimeServices.Update(enumerator, child);
			}
		}
	}

	/// <summary>
	/// Runs once per arming: trapOn blocks repeat calls until SM_ShutDown clears it, and outside
	/// Active or Triggered nothing happens.
	/// </summary>
	public override void TriggerTrap(){
		if (this.State == Trap.TrapState.Active||this.State == Trap.TrapState.Triggered) {
			if (!(this.trapOn)) {
				this.SM_Ignite();
				this.trapOn = true;
				if (!(bool)(MP)) {
					MP = MusicPlayer.GetInstance ();
				}
				// Any earlier loop is stopped and released before a new instance replaces it, so
				// only one idle sound plays per trap.
				if (FMODevent != null) {
					FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
					FMODevent.release();
				}
				// The idle loop needs both a sound path and a MusicPlayer, since its volume comes
				// from the effect volume.
				if (FMOD_idleOnSound != string.Empty && MP != null) {
					FMODevent = FMODUnity.RuntimeManager.CreateInstance(FMOD_idleOnSound);
					if (FMODevent != null) {
						FMODevent.set3DAttributes (FMODUnity.RuntimeUtils.To3DAttributes (gameObject.transform));
						FMODevent.setVolume (MP.GetEffectVolume ());
						FMODevent.start ();
					}
				}

				if (onTrip_Deactivate) {
					// SM_Reset has no yield before its final yield break, so StartCoroutine runs
					// its whole body at once, before the flag is cleared.
					StartCoroutine(SM_Reset());
					onTrip_Deactivate = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Replays "Ignite" so a trap that was live keeps its lit look when the object is enabled
	/// again.
	/// </summary>
	public override void OnEnable(){
		if (isActive) {
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(myLasers);
			while (enumerator.MoveNext()) {
				Animator item = (Animator)enumerator.Current;
				item.Play("Ignite");
				UnityRuntimeServices.Update(enumerator, item);
			}
			if (myLight) {
				myLight.Play("Ignite");
			}
		}
	}

	/// <summary>
	/// Besides visuals and sound, this sets isActive and enables the damage trigger. The trigger
	/// sound plays only if MP was already found, for example by TriggerTrap.
	/// </summary>
	public override void SM_Ignite(){
		if (this.State == Trap.TrapState.Active||this.State == Trap.TrapState.Triggered) {
			this.isActive = true;
			if (MP && FMOD_triggerSound != string.Empty) MP.PlaySound(FMOD_triggerSound,this.gameObject);
			IEnumerator beamEnumerator = UnityRuntimeServices.GetEnumerator(myBeams);
			while (beamEnumerator.MoveNext()) {
				GameObject beam = (GameObject)beamEnumerator.Current;
				IEnumerator childEnumerator = UnityRuntimeServices.GetEnumerator(beam.transform);
				UnityRuntimeServices.Update(beamEnumerator, beam);
				while (childEnumerator.MoveNext()) {
					Transform child = (Transform)childEnumerator.Current;
					if (child.name == "LaserTrap_EmitterA" || child.name == "LaserTrap_EmitterB") {
						// One particle is spawned at each "LaserTrap_EmitterA" and
						// "LaserTrap_EmitterB" child of every beam, in world space with no
						// rotation and no parent, and no reference is kept.
						GameObject particle = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Traps/Laser/LaserIgnite_Particle"), child.position, Quaternion.identity);
						UnityRuntimeServices.Update(childEnumerator, child);
					}
				}
			}
			IEnumerator laserEnumerator = UnityRuntimeServices.GetEnumerator(myLasers);
			while (laserEnumerator.MoveNext()) {
				Animator item = (Animator)laserEnumerator.Current;
				item.Play("Ignite");
				UnityRuntimeServices.Update(laserEnumerator, item);
			}
			if (myLight) {
				myLight.Play("Ignite");
			}
			if (!myDamageTrigger) {
				this.myDamageTrigger = ((BoxCollider)(base.GetComponent(typeof(BoxCollider))));
			}
			if (myDamageTrigger) {
				this.myDamageTrigger.enabled = true;
			}
		}
	}

	/// <summary>
	/// Expects myDamageTrigger to be cached already, which SM_Prep, SM_Ignite or SM_ShutDown do. It
	/// leaves trapOn and State unchanged, so the trap can be ignited again.
	/// </summary>
	public override IEnumerator SM_Reset(){
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(myLasers);
		while (enumerator.MoveNext()) {
			Animator item = (Animator)enumerator.Current;
			item.Play("SwitchOff");
			UnityRuntimeServices.Update(enumerator, item);
		}
		if (myLight) {
			myLight.Play("SwitchOff");
		}
		this.isActive = false;
		this.myDamageTrigger.enabled = false;
		if (MP && FMOD_disarmSound != string.Empty) MP.PlaySound(FMOD_disarmSound,this.gameObject);
		if (FMODevent != null) {
			FMODevent.stop (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent.release ();
		}
		yield break;
	}

	/// <summary>
	/// The final shutdown. It counts one "PAR_TRAP" objective unless the trap is being loaded,
	/// plays the disarm sound only if the trap was on, and ends in the Destroyed state, which stops
	/// any later ignition.
	/// </summary>
	public override void SM_ShutDown(){
		if (!isLoadingTrap && Game.GetMission()) {
			Game.GetMission().AdjustObjectiveAmount("PAR_TRAP",1);
		}
		this.isActive = false;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(myLasers);
		while (enumerator.MoveNext()) {
			Animator item = (Animator)enumerator.Current;
			item.Play("SwitchOff");
			UnityRuntimeServices.Update(enumerator, item);
		}
		if (myLight) {
			myLight.Play("SwitchOff");
		}
		if (this.trapOn && MP && FMOD_disarmSound != string.Empty) MP.PlaySound(FMOD_disarmSound,this.gameObject);
		if (FMODevent != null) {
			FMODevent.stop (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent.release ();
		}
		this.trapOn = false;
		if (!myDamageTrigger) {
			this.myDamageTrigger = ((BoxCollider)(base.GetComponent(typeof(BoxCollider))));
		}
		if (this.myDamageTrigger) {
			this.myDamageTrigger.enabled = false;
		}
		this.State = Trap.TrapState.Destroyed;
	}

	/// <summary>
	/// Unlike SM_ShutDown and SM_Ignite, this fetches the BoxCollider every time and uses it with
	/// no check, so the component must exist.
	/// </summary>
	public override void SM_Prep(){
		this.isActive = false;
		this.myDamageTrigger = ((BoxCollider)(base.GetComponent(typeof(BoxCollider))));
		this.myDamageTrigger.enabled = false;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(myLasers);
		while (enumerator.MoveNext()) {
			Animator item = (Animator)enumerator.Current;
			item.Play("IdleOff");
			UnityRuntimeServices.Update(enumerator, item);
		}
		if (myLight) {
			myLight.Play("IdleOff");
		}
	}

	/// <summary>
	/// Flipping first means SM_Ignite sees isActive already true. If State is not Active or
	/// Triggered, isActive stays true without anything lighting up.
	/// </summary>
	public virtual void Toggle(){
		this.isActive = !isActive;
		if (this.isActive) {
			this.SM_Ignite();
		} else {
			StartCoroutine(SM_Reset());
		}
	}

	public override void OnTriggerEnter(Collider other){
		// Only colliders tagged "PlayerTrapCollider" cause damage. The check does not look at
		// isActive, so it depends on the disabled trigger not firing.
		if (other.gameObject.tag == "PlayerTrapCollider") {
			this.DamageParty();
		}
	}

}
