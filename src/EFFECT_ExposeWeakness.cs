/*
 * Debuff that raises the target's damage taken by amount and lowers crit resistance by critMod,
 * with optional dodge loss and time unit cost increases; removal reverses all of them. It shows a
 * particle at the head bone until the first attack, which clears the particle and attaches an
 * ExposeWeaknessListener, pointing back at this effect, to the attacker.
 */
using System;
using UnityEngine;

[Serializable]
public class EFFECT_ExposeWeakness : Effect
{
	public float critMod;
	public bool isDead;
	public int _stunBoost;
	
	public GameObject particleEffect;
	public Transform myTransform;
	
	private bool tookDamage;
	
	/// <summary>
	/// doLight and doHeavy gate the dodge and time unit changes made in Init and undone in
	/// RemoveEffect.
	/// </summary>
	public int light_dodgeMod;
	public bool doLight;
	public float paired_bleedDmg;
	public bool doPaired;
	public float heavy_slow;
	public bool doHeavy;
	
	public override void Start()
	{
		isDebuff = true;
		display_name = "Expose Weakness";
		display_description = "Your flaws have been revealed! ";
		base.Start();
	}
	
	public override void Init()
	{
		// create particle
		CreateParticleEffect();
		// Each modifier applied here has a matching opposite in RemoveEffect; heavy_slow is
		// truncated to int both times, so 2.7 adds and removes 2.
		target.UpdateDamageTakenMod(amount);
		target.UpdateCritResistanceMod(-critMod);
		if(doLight)
			target.UpdateDodgeMod(-light_dodgeMod);
		if(doHeavy)
			target.UpdateTuCostMod((int)heavy_slow);
	}
	
	public override void CreateParticleEffect()
	{
		particleEffect = Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Ninja/ExposeWeakness/Ninja_ExposeWeakness"), transform.position, Quaternion.identity) as GameObject;
		// The transform is resolved lazily from the first child named Head.
		if(myTransform == null) FindATransform();
		particleEffect.GetComponent<Ninja_ExposeWeaknessScript>().myTransform = myTransform;
	}
	
	public override void DestroyParticle()
	{
		if(particleEffect) particleEffect.GetComponent<Ninja_ExposeWeaknessScript>().Die();
	}
	
	public override void RemoveEffect()
	{
		bool b = true;
		// isDead makes removal run once, so the modifiers are never reversed twice.
		if(isDead == b) return;
		isDead = true;
		
		DestroyParticle();
		
		if(doLight)
			target.UpdateDodgeMod(light_dodgeMod);
		if(doHeavy)
			target.UpdateTuCostMod((int)-heavy_slow);
		target.UpdateDamageTakenMod(-amount);
		target.UpdateCritResistanceMod(critMod);
		Destroy(this);
	}
	
	public override void SM_Attacked(Character attacker)
	{
		// Only the first attack clears the particle and attaches a listener; later attacks do
		// nothing.
		if(attacker && !tookDamage)
		{
			DestroyParticle();
			tookDamage = true;
			ExposeWeaknessListener e = attacker.gameObject.AddComponent<ExposeWeaknessListener>();
			e.effect = this;
		}
	}
	
	public virtual void FindATransform()
	{
		// Searches this object and all descendants; if none is named Head, myTransform stays null.
		Component[] children = GetComponentsInChildren(typeof(Transform));
		foreach(Component child in children)
		{
			if(child.name == "Head")
			{
				myTransform = (Transform)child;
				break;
			}
		}
	}
}
