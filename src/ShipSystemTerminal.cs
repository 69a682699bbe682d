/*
 * Represents one ship terminal that joins the ShipSystem and can be locked after a failed attempt.
 * Start or Init registers it, TerminalActivated marks it current, and ShipSystem.SecurityFail then
 * calls LockTerminal on it.
 */
using UnityEngine;
using UnityScript.Lang;
using System;

[Serializable]
public class ShipSystemTerminal : MonoBehaviour {

	public ShipSystem system;
	public EventTrigger trigger;
	public Animator anim;
	public ScrollingUv scrollingUv;
	public InteractiveProp interactiveProp;
	public Material lockdownMat;
	public MeshRenderer scrollMesh;
	public Color lockdownColor;
	public Light[] lights;
	public bool addOnStart;
	public GameObject highlightMarker;

	public virtual void Highlight(){
		if (highlightMarker) {
			highlightMarker.SetActive(true);
		}
	}

	public virtual void Start(){
		// With addOnStart off, something else has to call Init, or the terminal never registers
		// and its trigger never gets shipEvent.
		if (addOnStart) {
			this.Init(ShipSystem.GetInstance());
		}
	}

	public virtual void Init(ShipSystem ss){
		this.system = ss;
		this.system.AddTerminal(this);
	}

	public virtual void LockTerminal(){
		// Destroying the trigger and the InteractiveProp components makes the lock permanent,
		// since nothing here restores them.
		if (trigger) UnityEngine.Object.Destroy(this.trigger);
		if (scrollMesh && lockdownMat) scrollMesh.material = lockdownMat;
		// Restarted after the material swap so the scrolling applies to the lockdown material.
		if (scrollingUv) scrollingUv.Start();
		foreach (Light l in this.lights) {
			if (l) {
				l.color = this.lockdownColor;
			}
		}
		if (anim) {
			anim.SetBool("isLockdown",true);
			anim.Play("Lockdown");
		}
		if (interactiveProp) UnityEngine.Object.Destroy(this.interactiveProp);
	}

	public virtual void TerminalActivated(){
		if (this.system) this.system.SetCurrentTerminal(this);
	}

}
