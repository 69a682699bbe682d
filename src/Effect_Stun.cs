/*
 * Applies a stun to a character: Init either hands the new stun to an existing stun on this
 * component's own GameObject, or rolls resistance summed from the target's equipped gear and
 * effects, or adds the amount to the target with SetIsStunned. A stun that lands also stacks a
 * temporary stun resistance on mobs and spawns a particle. SetIsStunned is called with deltas
 * throughout, and ReduceStun, IncreaseStun, SetStun and RemoveEffect keep those deltas matched to
 * amount. Duration counts down once per late update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random=UnityEngine.Random;

[System.Serializable]
public class EFFECT_Stun : Effect //stun
{
	public bool doParticle;
	public GameObject myParticle;
	
	public bool canResist = true;
	/// <summary>
	/// Added to the mob's EFFECT_StunResistPerm each time a stun lands, so three landed stuns give
	/// 20, 40 and then 60 percent, clamped at 100 by that effect's Start.
	/// </summary>
	private int stunResist = 20; //a stunned mob gains this percent as resistance to stun effects for 5 turns
		
	public bool wasResisted = false;
	/// <summary>
	/// When set, the first late update only clears this flag, so the stun lasts one extra tick.
	/// </summary>
	public bool  		ignoreFirst = false;
	
	public EFFECT_Stun() {doParticle = true;}

	override public void Start()
	{
		internal_name = "Stun";
		effectType = EffectType.Stun;
		if(display_name == string.Empty) {
			display_name = "<color=#feaf35>Stun</color>";
		}
		Refresh();
		base.Start();
	}
	private void Refresh()
	{
		// Abs shows a negative amount as a positive number.
		display_description = "Stunned for " + Mathf.Abs(amount) + " Time Units. ";
		if(duration > 0) display_description += duration + " turn duration.";
	}
	override public void Init(Character tar, Character cas, int amo)
	{
		Init(tar, cas, amo, 0);
	}
	override public void Init(Character tar, Character cas, int amo, int dur)
	{
		bool one = true;
		effectType = EffectType.Stun;
		amount = amo;
		target = tar;
		caster = cas;
		// A zero or negative dur keeps whatever duration is already on the component.
		if (dur > 0) duration = dur;
		
		if (!target)
			return;
		if (!target.GetIsAlive())
			return;
		// The first other stun found absorbs this one. It is raised only when amo is larger
		// (existing 30, incoming 20 leaves it at 30), and this component is destroyed either way.
		EFFECT_Stun[] stuns = gameObject.GetComponents<EFFECT_Stun>();
		foreach(EFFECT_Stun ui in stuns)
		{
			if(ui && ui != this)
			{
				if(ui.StunAmountCheck(amo))
					ui.SetStun(amo);
				//an existing stun effect is updated instead
				Destroy(this);
				return;
			}
		}

		if(canResist == true)
		{
			int resist = 0;
			if(target != null)
			{
			
				foreach(InventoryItem item in target.Inventory.GetEquippedGear())
				{
					if(item != null)
					{
						resist += item.Mod_StunResist;
					}
				}
				List<Effect> effects = target.GetEffects();
				foreach(Effect effect in effects)
				{
					if(effect)
					{
						resist += effect.IncomingStun(this);
					}
				}
			}
			// Integer Random.Range(1, 100) returns 1 to 99, so resist 20 wins on 20 of 99 rolls
			// and resist 99 or more always wins; 100 or more is reported as immunity.
			if (resist > 0 && Random.Range (1, 100) <= resist) {		
				if (resist >= 100) {
					CombatManager.GetInstance ().CreatePopUpMessageFloating (target, "IMMUNE");		
					ShowCombatLog (target, "is immune to Stun!");
				} else {		
					CombatManager.GetInstance ().CreatePopUpMessageFloating (target, "RESIST");		
					ShowCombatLog (target, "resisted Stun!");
				}
				// Set before RemoveEffect so removal does not subtract an amount that was never
				// added to the target.
				wasResisted = true;		
				RemoveEffect ();
				return;
			}
		}
		
		StunAlert();

		
		if (target)
		{
			if(target.GetIsMob() == one)
			{
				// Each landed stun adds 5 turns to an existing resist effect and re-runs its Start
				// to re-clamp the percent.
				EFFECT_StunResistPerm perm = target.gameObject.GetComponent<EFFECT_StunResistPerm>();
				if(perm)
				{
					perm.resist = perm.resist + stunResist;
					perm.duration += 5;
					perm.Start();
				}
				else
				{
					perm = target.gameObject.AddComponent<EFFECT_StunResistPerm>();
					perm.resist = stunResist;
					perm.duration = 5;
				}
			}
		}
		if (caster) caster.gameObject.SendMessage("SM_StunApplied", target, SendMessageOptions.DontRequireReceiver);
		PlaySound("event:/combat/general/stun_onset");
		target.SetIsStunned((int)amount);
		if (doParticle)
		{
			if (target.GetIsMob() == one) {
				// The particle follows the first child transform named "Head"; with none,
				// myFollowBone is left null.
				myParticle = ParticleManager.GetInstance().CreateParticleByPath("Prefabs/EFX/Effects/Other/Generic_StunEffectParticle", target, false);
				Component[] comps = null;
				GameObject targetBone = null;
				comps = target.gameObject.GetComponentsInChildren(typeof(Transform));
				foreach(Transform bone in comps)
				{
					if (bone.name == "Head") {targetBone = bone.gameObject; break;}
				}
				if (myParticle) myParticle.GetComponent<RootHackEffectController> ().myFollowBone = targetBone;
			}
			if (target.GetIsMob () == false) {
				StartCoroutine (SpawnParticle ((GameObject)Resources.Load ("Prefabs/EFX/Effects/Other/Generic_StunEffectParticle_BattleIcon") ,target._battleIconScript));
			}
		}
	}
	public virtual bool StunAmountCheck(int incoming)
	{
		// Strictly greater, so an equal incoming stun leaves the existing one unchanged.
		return (incoming > amount ? true : false);
	}
	public virtual void StunAlert()
	{
        target.gameObject.SendMessage("SM_Stunned", this, SendMessageOptions.DontRequireReceiver);
	}
	public override void SM_EffectLateUpdate()
	{
		if (!ignoreFirst)
		{
			// Duration 2 counts 2 to 1, 1 to 0, and is removed on the third tick.
			if(duration > 0)
			{
				duration --;
			}
			else
				RemoveEffect();
		}
		else ignoreFirst = false;
	}
	
	override public float EffectUpdate()
	{

		return 0;
	}
	virtual public IEnumerator ReduceStun(int reduction)
	{
		yield return null; //wait a frame for damage to settle (if any)
		yield return null; //wait a frame for other stun effects to settle (if any)
		//get updated value
		int difference = (int)amount - reduction;
		// If the reduction covers the whole amount, RemoveEffect subtracts the full remaining
		// amount instead: amount 30 with reduction 50 takes off 30.
		if(difference <= 0)
		{
			RemoveEffect();
		}
		else
		{
			target.SetIsStunned(-reduction);
			amount = amount - reduction;
			// Start re-runs Refresh so the description shows the new amount.
			Start();
		}
	}
	virtual public void IncreaseStun(int boost)
	{
		amount += boost;
		target.SetIsStunned(boost);
		Start();
	}
	virtual public void SetStun(int amo)
	{
		// Only the difference is applied: amount 20 set to 35 adds 15 to the target.
		target.SetIsStunned(amo - (int)amount);
		amount = amo;
		Start();
	}
	override public void TargetDied(Character t)
	{
		RemoveEffect();
	}
	override public void RemoveEffect()
	{
		// The removed flag keeps a second call from subtracting the amount twice.
		if(!removed)
		{
			removed = true;
			if (myParticle) 
			{
				myParticle.SendMessage("SM_DestroyParticle", SendMessageOptions.DontRequireReceiver);
				myParticle.transform.parent = null;
			}
			if(spawnedParticle)
				Destroy(spawnedParticle);


			if(target && !wasResisted)
				target.SetIsStunned((int)-amount);

			Destroy(this);
		}
	}
}
