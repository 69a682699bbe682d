//RESOURCES
using UnityEngine;


[System.Serializable]
public class EFFECT_IgnitedSludge : Effect
{
	public float damage;
	GameObject myParticle;
	ParticleManager ParticleManagerScript;
	
	public EFFECT_IgnitedSludge ()
	{
		// -1 marks damage as unset; Init raises any value at or below 1 to 1, so an unset effect
		// deals 1 damage per tick.
		damage = -1;
	}
	
	public override void Init()
	{
		isDebuff = true;
		ParticleManagerScript = ParticleManager.GetInstance();
		CreateParticle();	

		// Clamp example: 0.4 becomes 1, while 3.7 is kept and shown as 4 by Mathf.Round in
		// Refresh.
		if(damage <= 1) damage = 1;
		_effectDelay = 0.5f;
	}

	public override void Start()
	{
		Refresh();
		base.Start();
	}

	public override void Refresh()
	{
		display_name = "Burning Sludge";
		display_description = "Deals " + Mathf.Round(damage) + " Fire damage each turn. " + duration + " turn duration. ";
	}
	
	public override void CreateParticle()
	{
		if(!target.GetIsPlayer()) SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Enemies/Boss01/BurningSludge"));
		else StartCoroutine(SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Enemies/Boss01/BurningSludge_PlayerTab"), target.GetTab()));
	}
	
	public override float EffectUpdate()
	{
		// Duration drops before damage is dealt, so a 3-turn effect hits 3 times: 3 to 2, 2 to 1,
		// then 1 to 0 deals damage and removes the effect.
		duration--;

		if(!target.GetIsAlive()){
			RemoveEffect();
			return _effectDelay;
		}
		
		//dish out damage
		target.SetDamageSource(display_name);
		StartCoroutine(target.TakeDamage(caster, damage, false, false, true, true, ElementType.Fire));
		
		if(duration <= 0) {
			RemoveEffect();
			return _effectDelay;
		}
		
		// Rebuilds the description so it shows the remaining turns.
		Refresh();
		return _effectDelay;
	}
	
	public override void DestroyParticle()
	{
		// The particle is only faded through its FireEffectController; nothing happens if none was
		// spawned or it has no controller.
		if(spawnedParticle) {
			FireEffectController fireParticleControl = spawnedParticle.GetComponent<FireEffectController>();
			if(fireParticleControl) fireParticleControl.RemoveEffect();
		}
	}

	public override void RemoveEffect()
	{		
		DestroyParticle();

		Destroy(this);
	}
}
