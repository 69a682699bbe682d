/*
 * A damage-over-time debuff component. Init stores the target, the caster, the duration and a
 * per-tick damage, then attaches a bite particle to the target. Each EffectUpdate call counts the
 * duration down, deals one tick of damage and returns the delay before the next tick. Reaching
 * zero duration, or finding the target dead, ends the effect through RemoveEffect, which stops the
 * particle and then destroys the component.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class EFFECT_Infection_Mite : Effect
{
	public float damage;
	
	GameObject myParticle;
	ParticleManager ParticleManagerScript;
	
	public EFFECT_Infection_Mite()
	{
		damage = -1;
	}
	
	public override void Init(Character tar, Character cas, float dam, int dur)
	{
		isDebuff = true;
		ParticleManagerScript = GameObject.Find("BattleBits").GetComponent<ParticleManager>();
		duration = dur; 
		// Tick damage is rounded and floored at 1, so 0.4 becomes 1 and 2.6 becomes 3.
		damage = Mathf.Round(dam); if ( damage <= 1 ) damage = 1;
		target = tar;
		caster = cas;
		_effectDelay = 1;// DOT effect delay
		
		CreateParticle();
	}
	
	public override void CreateParticle()
	{
		var DebugMessages = true;
		myParticle = (GameObject) Instantiate( Resources.Load("Prefabs/EFX/Effects/Enemies/Mite/FX_InfectedBite"), target.transform.position, Quaternion.identity );
		
		// A mob gets the particle parented to its hit-effect object, while players and NPCs get it
		// parented to their tab; any other target leaves it at the spawn position.
		if ( target.GetIsMob() == DebugMessages ) {
			myParticle.transform.parent = target.myHitFx.transform;
			myParticle.transform.localPosition = Vector3.zero;
		}
		else if ( target.GetIsPlayer() == DebugMessages || target.GetIsNpc() == DebugMessages ) {
			myParticle.transform.parent = target.GetTab().transform;
			myParticle.transform.localPosition = Vector3.zero;
		}
	}
	
	public override float EffectUpdate()
	{
		duration--;
		
		// Handle dead target
		if ( ! target.GetIsAlive() ) {
			RemoveEffect();
			return 0;
		}
		
		target.SetDamageSource ( display_name );
		StartCoroutine( target.TakeDamage( caster, damage, false, false, true, true, elementType ) );
		
		// Duration is decremented before damage is dealt, so an Init with dur 3 gives three ticks,
		// and the effect is removed after the third.
		if ( duration <= 0 )
			RemoveEffect();
			
		return _effectDelay;
	}
	
	public override void DestroyParticle()
	{
		var ps = myParticle.GetComponent<FireEffectController>();
		if ( ps != null )
			ps.RemoveEffect();
	}
	
	public override void RemoveEffect()
	{
		DestroyParticle();
		GameObject.Destroy(this);
	}
}
