/*
 * A pressure-plate trap trigger that is disarmed by clicking it in range, with no disarm event
 * needed. It swaps its plate texture between armed and disarmed.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class TrapTrigger_PressurePlate : TrapTrigger
{
	public MeshRenderer mR;
	protected Material myMaterial;
	public Texture2D disarmed;
	public Texture2D armed;
	public string disarmSound = "event:/env/props/trap/plate_disarm";

	public override void LoadFrom(TrapTriggerData data)
	{
		base.LoadFrom(data);
		// Reapplies the disarmed look after a load, without bumping the trap objective again.
		if (!(isActive)) SM_Disarmed();
	}

	public override void OnMouseUpAsButton()
	{
		if (_validMouseDown && !(PlayerControl.IsLocked()) && isActive && PlayerIsWithinReach()) SM_Disarmed();
	}

	public virtual void OnDestroy()
	{
		if (Game.IsQuitting) return;
		// Reading a renderer's material makes a per-object copy in Unity, so the cached copy is
		// freed here.
		if ((bool) myMaterial) UnityEngine.Object.DestroyImmediate(myMaterial);
	}

	public override void SM_Reset()
	{
		isActive = true;
		// Caches the material of the first child renderer so later texture swaps change this plate
		// only.
		if (!(myMaterial)) myMaterial = GetComponentInChildren<MeshRenderer>().material;
		print(myMaterial);
		myMaterial.mainTexture = armed;
		base.SM_Reset();
	}

	public override void SM_Disarmed()
	{
		// Counts toward the trap objective only when the plate was still active.
		if (isActive && (bool) Game.GetMission()) Game.GetMission().AdjustObjectiveAmount("PAR_TRAP", 1);
		if ((bool) MP && FMOD_disarmSound != string.Empty) MP.PlaySound(FMOD_disarmSound, gameObject);
		isActive = false;
		CursorManager.SetCursor(null);
		if (!(myMaterial) && !(mR)) mR = GetComponentInChildren<MeshRenderer>();
		if ((bool) mR) myMaterial = mR.material;
		if ((bool) myMaterial)
		{
			myMaterial.mainTexture = disarmed;
			// Sets emission to black where the shader has that property, so the disarmed plate
			// does not glow.
			if (myMaterial.HasProperty("_EmissionColor")) myMaterial.SetColor("_EmissionColor", Color.black);
		}
		base.SM_Disarmed();
		if (!(contextCursor))
		{
			contextCursor = gameObject.GetComponent<ContextualCursor>();
			UnityEngine.Object.Destroy(contextCursor);
		}
		// Leaves free-look and clears the player's looking state after the disarm.
		if ((bool) UIView_ExploreMode.GetInstance()) UIView_ExploreMode.GetInstance().FreeLook_Out();
		if ((bool) PlayerControl.GetInstance()) PlayerControl.GetInstance().SetLooking(false);
	}
}
