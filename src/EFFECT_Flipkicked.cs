/*
 * One-turn mark: an attack from comboCharacter gets a bonus of _comboDmg times the amount and
 * consumes the mark, and the late update removes it either way.
 */
using System;
using UnityEngine;

[Serializable]
public class EFFECT_Flipkicked : Effect
{
	public Character comboCharacter;
	public float _comboDmg;
	
	public override void Start()
	{
		if(target) SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Other/Generic_Weakness_Particle"));
		display_name = "Flipkick Combo!";
		display_description = "Target takes " + Mathf.Round(_comboDmg * 100) + "% bonus damage if attacked this turn by " + comboCharacter.GetName();
		isDebuff = true;
	}
	
	public override float IncomingAttack(Character attacker, float amount, ElementType type)
	{
		int a = 0;
		if(attacker == comboCharacter)
		{
			// Example: 40 incoming with 0.5 gives 60, truncated to int; other attackers get 0
			// returned.
			a = (int)(amount + amount * _comboDmg);
			RemoveEffect();
		}
		return a;
	}
	
	public override void RemoveEffect()  { Destroy(this); }
	
	public override float EffectUpdate()  { return 0; }
	public override void SM_EffectLateUpdate() { RemoveEffect(); }
}
