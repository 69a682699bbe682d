/*
 * Replaces a placeholder spawner with a real trap trigger built from a prefab chosen by
 * TriggerToSpawn. SpawnTrigger instantiates the prefab and names it. PositionTrigger then copies
 * the spawner's local transform under the same parent, and a type-specific step moves over spawner
 * data: emitters and collider size for trip beams, and nodes and timings for cameras. It returns
 * the new TrapTrigger component, or null if camera setup fails. CleanUp removes the spawner
 * afterward.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class TrapTriggerSpawner : MonoBehaviour {

	[Serializable]
	public enum TrapTriggerType {
		PressurePlate,
		TripBeam,
		Cam
	}
	public TrapTriggerSpawner.TrapTriggerType TriggerToSpawn;
	public GameObject assignedTrigger;
	public TrapTrigger trigger;
	public bool triggerIsHidden;

	public virtual TrapTrigger SpawnTrigger(){
		if (TriggerToSpawn == TrapTriggerSpawner.TrapTriggerType.PressurePlate) {
			this.assignedTrigger = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Traps/Pressure/TrapTrigger_Pressure"), gameObject.transform.position, Quaternion.identity);
			this.assignedTrigger.name = "TrapTrigger_PressurePlate";
			this.PositionTrigger();
		} else {
			if (TriggerToSpawn == TrapTriggerSpawner.TrapTriggerType.TripBeam) {
				this.assignedTrigger = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Traps/TripBeam/TrapTrigger_TripBeam"), gameObject.transform.position, Quaternion.identity);
				this.assignedTrigger.name = "TrapTrigger_TripBeam";
				this.PositionTrigger();
				this.Do_TripBeam();
			} else {
				if (TriggerToSpawn == TrapTriggerSpawner.TrapTriggerType.Cam) {
					this.assignedTrigger = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Traps/Cam/TrapTrigger_Cam"), gameObject.transform.position, Quaternion.identity);
					this.assignedTrigger.name = "TrapTrigger_Cam";
					this.PositionTrigger();
					if (!this.Do_CamSetUp()) {
						// Returns null on camera setup failure, and the instantiated trigger
						// object is left in assignedTrigger.
						return null;
					}
				} else {
					this.trigger = null;
				}
			}
		}
		// Reset before the lookup so a prefab without a TrapTrigger component gives null.
		this.trigger = null;
		if (this.assignedTrigger) {
			this.trigger = this.assignedTrigger.GetComponent<TrapTrigger>();
		}
		return this.trigger;
	}

	private void PositionTrigger(){
		// The parent is set first so that the copied local values put the trigger in the same
		// place relative to that parent as the spawner. The spawner must have a parent.
		this.assignedTrigger.transform.parent = base.transform.parent.transform;
		this.assignedTrigger.transform.localRotation = base.transform.localRotation;
		this.assignedTrigger.transform.localPosition = base.transform.localPosition;
		this.assignedTrigger.transform.localScale = base.transform.localScale;
	}

	/// <summary>
	/// Checks run in order: the spawner camera, the spawned camera, then a non-empty node list. The
	/// spawner camera's updates are turned off before the later checks, and its DestroyThis runs
	/// only after the copy succeeds.
	/// </summary>
	private bool Do_CamSetUp(){
		TrapTrigger_Camera spawnerCamera = base.gameObject.GetComponent<TrapTrigger_Camera>();
		if (!spawnerCamera) {
			Debug.LogError(this + " has no TrapTrigger_Camera component attached to the spawner - we cannot create a cam trap");
			return false;
		}
		spawnerCamera.doUpdate = false;
		TrapTrigger_Camera assignedCamera = this.assignedTrigger.GetComponent<TrapTrigger_Camera>();
		if (!assignedCamera) {
			Debug.LogError(this.assignedTrigger + " has no TrapTrigger_Camera component attached to the spawner - we cannot create a cam trap - THIS SHOULD NEVER HAPPEN!");
			return false;
		}
		if (spawnerCamera.Nodes.Count == 0) {
			Debug.LogError(this.assignedTrigger + " has no Nodes defined - we canoot make a cam trap!");
			return false;
		}
		assignedCamera.CopyNodes(spawnerCamera);
		assignedCamera.lockTimeMax = spawnerCamera.lockTimeMax;
		assignedCamera.huntTimeMax = spawnerCamera.huntTimeMax;
		assignedCamera.ScanStyle = spawnerCamera.ScanStyle;
		assignedCamera.SpawnMaker();
		spawnerCamera.DestroyThis();
		return true;
	}

	/// <summary>
	/// The prefab must carry TrapTrigger_TripBeam, because triggerIsHidden and myEmitters are set
	/// on it without a check.
	/// </summary>
	private void Do_TripBeam(){
		List<GameObject> list = new List<GameObject>();
		TrapTrigger_TripBeam trapTrigger_TripBeam = this.assignedTrigger.GetComponent<TrapTrigger_TripBeam>();
		trapTrigger_TripBeam.triggerIsHidden = this.triggerIsHidden;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(base.transform);
		while (enumerator.MoveNext()) {
			Transform transform = (Transform)enumerator.Current;
			// Each "helper_emitter" child becomes one emitter. Its local position and rotation are
			// applied under the trigger, which already matches the spawner's transform, so every
			// emitter keeps its place.
			if (transform.name == "helper_emitter") {
				GameObject gameObject = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Traps/TripBeam/TrapPart_TripBeam_Emitter"), transform.position, Quaternion.identity);
				UnityRuntimeServices.Update(enumerator, transform);
				gameObject.name = "TripBeam_Emitter";
				list.Add(gameObject);
				gameObject.transform.parent = this.assignedTrigger.transform;
				gameObject.transform.localPosition = transform.localPosition;
				UnityRuntimeServices.Update(enumerator, transform);
				gameObject.transform.localRotation = transform.localRotation;
				UnityRuntimeServices.Update(enumerator, transform);
				if (trapTrigger_TripBeam) {
					// Each emitter's "spawnLight" child is registered as an eye. Find must
					// succeed, since .gameObject is read before the check.
					GameObject spawnLight = gameObject.transform.Find("spawnLight").gameObject;
					if (spawnLight) {
						trapTrigger_TripBeam.AddEye(spawnLight);
					}
				}
			}
		}
		BoxCollider triggerCollider = this.assignedTrigger.GetComponent(typeof(BoxCollider)) as BoxCollider;
		BoxCollider spawnerCollider = base.gameObject.GetComponent(typeof(BoxCollider)) as BoxCollider;
		// The trigger takes the spawner's collider box only when both colliders exist; otherwise
		// the prefab's box stays.
		if (triggerCollider && spawnerCollider) {
			triggerCollider.center = spawnerCollider.center;
			triggerCollider.size = spawnerCollider.size;
		}
		IEnumerator emitterEnumerator = UnityRuntimeServices.GetEnumerator(list);
		while (emitterEnumerator.MoveNext()) {
			GameObject value = (GameObject)emitterEnumerator.Current;
			trapTrigger_TripBeam.myEmitters.Add(value);
			UnityRuntimeServices.Update(emitterEnumerator, value);
		}
	}
	
	public virtual void CleanUp(){
		// Destroys the whole spawner GameObject, including any helper children already copied.
		UnityEngine.Object.Destroy(gameObject);		
	}

}
