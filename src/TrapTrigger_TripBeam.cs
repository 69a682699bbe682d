/*
 * A trip-beam trap trigger whose particle beams and eye objects show while armed and turn off when
 * disarmed. A hidden beam has its visuals, disarm objects and cursor removed at Start. It cannot
 * be clicked, and it destroys its own object once something enters its collider.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class TrapTrigger_TripBeam : TrapTrigger
{
	public ParticleSystem[] myParticles;
	public List<GameObject> myEyes = new List<GameObject>();
	public bool triggerIsHidden = false;
	public List<GameObject> myEmitters = new List<GameObject>();
	public GameObject disarmEventObject;
	public ContextualCursor context;
	public EventTrigger dTrigger;
	public TriggerCondition_PartyCount d1;
	public TriggerCondition_PartyCount d2;

	public override void LoadFrom(TrapTriggerData data)
	{
		base.LoadFrom(data);
		// Reapplies the disarmed visuals after loading a save in which the beam was inactive.
		if (!(isActive)) SM_Disarmed();
	}

	public override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);
		// Runs the base check first, then removes a hidden beam so it fires at most once, whatever
		// collider entered.
		if (triggerIsHidden) UnityEngine.Object.Destroy(gameObject);
	}

	public override void SM_Reset()
	{
		isActive = true;
		// The search includes inactive children, so particle systems switched off earlier are
		// found again.
		myParticles = GetComponentsInChildren<ParticleSystem>(true);
		int i = 0;
		for (int len = ((myParticles != null) ? myParticles.Length : 0); i < len; i++)
		{
			myParticles[i].enableEmission = true;
		}
		foreach (GameObject eye in myEyes)
		{
			eye.SetActive(true);
		}
		base.SM_Reset();
	}

	public override void Start()
	{
		base.Start();
		// Hiding strips both the visuals and the disarm parts, leaving a trap that can only be set
		// off.
		if (triggerIsHidden)
		{
			int i = 0;
			for (int len = ((myParticles != null) ? myParticles.Length : 0); i < len; i++)
			{
				myParticles[i].gameObject.SetActive(false);
			}
			foreach (GameObject eye in myEyes)
			{
				eye.SetActive(false);
			}
			foreach (GameObject emitter in myEmitters)
			{
				emitter.SetActive(false);
			}
			if ((bool) d1) UnityEngine.Object.Destroy(d1);
			if ((bool) d2) UnityEngine.Object.Destroy(d2);
			if ((bool) disarmEventObject) UnityEngine.Object.Destroy(disarmEventObject);
			if ((bool) dTrigger) UnityEngine.Object.Destroy(dTrigger);
			if ((bool) context) UnityEngine.Object.Destroy(context);
		}
	}

	public virtual void AddEye(GameObject eye)
	{
		myEyes.Add(eye);
	}

	public override void OnMouseUpAsButton()
	{
		// Hidden beams ignore clicks; visible ones disarm directly when clicked in range, without
		// the disarm event.
		if (!(triggerIsHidden) && _validMouseDown && !(PlayerControl.IsLocked()) && isActive && PlayerIsWithinReach()) SM_Disarmed();
	}

	public override void SM_Disarmed()
	{
		if (isActive && (bool) Game.GetMission()) Game.GetMission().AdjustObjectiveAmount("PAR_TRAP", 1);
		// The sound and the objective count apply only on the first disarm.
		if (isActive && MP != null && FMOD_disarmSound != string.Empty) MP.PlayAmbientEffect(FMOD_disarmSound, gameObject);
		isActive = false;
		CursorManager.SetCursor(null);
		// Gathers the particle systems again here, so emission stops even for ones SM_Reset never
		// collected.
		myParticles = GetComponentsInChildren<ParticleSystem>(true);
		int i = 0;
		for (int len = ((myParticles != null) ? myParticles.Length : 0); i < len; i++)
		{
			myParticles[i].enableEmission = false;
		}
		foreach (GameObject eye in myEyes)
		{
			eye.SetActive(false);
		}
		base.SM_Disarmed();
		if (!(contextCursor))
		{
			contextCursor = gameObject.GetComponent<ContextualCursor>();
			UnityEngine.Object.Destroy(contextCursor);
		}
		if ((bool) UIView_ExploreMode.GetInstance()) UIView_ExploreMode.GetInstance().FreeLook_Out();
		if ((bool) PlayerControl.GetInstance()) PlayerControl.GetInstance().SetLooking(false);
	}
}
