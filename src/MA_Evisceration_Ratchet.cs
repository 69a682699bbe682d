/*
 * Runs a saw attack as a coroutine. It shows the announcement, plays the sound and animation with
 * fixed waits, then rolls to hit. On a hit it deals scaled damage and shield damage, and on a
 * bleed roll it attaches a bleed damage-over-time effect and a stun. With altAttack on, a second
 * identical strike follows against a target picked by the combat manager. ApplyEffect and
 * ApplyStun each call RemoveEffect on the target's earlier effects with the same internal name
 * before adding a new component.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class MA_Evisceration_Ratchet : MobAbility_Combat
{
	/// <summary>
	/// Compared with a roll from 0 to 99 using &lt;=, so 50 succeeds on 51 of 100 rolls and 100 or
	/// more always succeeds.
	/// </summary>
	public int bleedChance = 50;
	public bool dots = true;
    public int Stun_tuPenalty = 150;
	public GameObject DoT_particle;
	public int DoT_duration = 3;
	public float DoT_damageMod = 0.2f;
	public bool DoT_hitsShields = false;
	public bool DoT_hitsArmor = false;
	public bool DoT_hitsHealth = true;
	public bool DoT_canCrit = true;
	public int DoT_critChance = 5;

	private float damage;

    public bool altAttack = false;
    public float altAttackDelay = 0.2f;
    

	override public void SetStats()
	{

	}
	
	override public IEnumerator Execute()
	{
		bool hit = true;
		
		if (!altAttack)
			CreateMobAbilityMessage (_caster.GetName () + " uses " + _abilityName + " on " + _target.GetName () + "!",1.0f);
		else
			CreateMobAbilityMessage (_caster.GetName () + " uses " + _abilityName , 1.0f);
			
		yield return new WaitForSeconds (0.4f);
		PlayCastSound ();	
		DoAbilityAnimation ();
		yield return new WaitForSeconds (0.8f);
		
		float damage = 0;
		
		if (CombatManagerScript.HitCheck (mob,target, _hitMod) == hit) {
			damage = Random.Range (dmgMin, dmgMax);
			damage *= _dmgMod;
			// The caster modifier adds to the scaled roll: a roll of 10 with _dmgMod 1 and
			// _casterDmgMod 0.5 gives 15.
			damage += (damage * _casterDmgMod);
			InflictDamage(target,mob,damage, _critChance,false,false);
			
			ApplyShieldDamage(target);

			// The bleed base is this local damage, the value passed to InflictDamage rather than
			// anything InflictDamage computed. The stun is only applied together with the bleed.
			if (dots && Random.Range(0,100) <= bleedChance)
			{
				// For example 15 * 0.2 gives 3. Anything under 1 is raised to 1, and the int cast
				// truncates, so 3.9 becomes 3.
				damage *= DoT_damageMod;
				if (damage < 1)
					damage = 1;
				ApplyEffect (target, (int)damage);
                ApplyStun(target);
			}

		} else
			CombatManagerScript.CreatePopUpMessageFloating (target, "MISS");


        if (altAttack)
        {
            yield return new WaitForSeconds(altAttackDelay);

            // target is reassigned here, so the hit, damage, bleed, stun and MISS popup below all
            // use the newly picked character.
            target = CombatManagerScript.GetRandomPlayer(target);

            if (CombatManagerScript.HitCheck(mob, target, _hitMod) == hit)
            {
                damage = Random.Range(dmgMin, dmgMax);
                damage *= _dmgMod;
                damage += (damage * _casterDmgMod);
                InflictDamage(target, mob, damage, _critChance, false, false);

                ApplyShieldDamage(target);

                if (dots && Random.Range(0, 100) <= bleedChance)
                {
                    damage *= DoT_damageMod;
                    if (damage < 1)
                        damage = 1;
                    ApplyEffect(target, (int)damage);
                    ApplyStun(target);
                }

            }
            else
                CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
        }

		
		StartCoroutine(Complete(0.1f));
	}

    void ApplyStun(Character target)
    {
        // Searches children as well, including inactive objects, for stuns this ability applied
        // earlier.
        EFFECT_Stun[] stunList = target.gameObject.GetComponentsInChildren<EFFECT_Stun>(true);
        foreach (EFFECT_Stun ef in stunList) {
            if (ef.internal_name == "RATCHET_STUN")
                ef.RemoveEffect();
        }

        EFFECT_Stun stun = target.gameObject.AddComponent<EFFECT_Stun>();
        stun.display_name = "Gushing Wound";
        stun.display_description = "Stunned for " + Stun_tuPenalty + " Time Units";
        stun.internal_name = "RATCHET_STUN";
        stun.Init(target, _caster, Stun_tuPenalty);

    }

	
	/// <summary>
	/// Unlike ApplyStun, only components on the target object itself are checked. The new bleed
	/// takes this ability's DoT settings and is initialised with mob as its source.
	/// </summary>
	void ApplyEffect(Character target, int d)
	{
		MA_EFFECT_DoT[] effects = target.gameObject.GetComponents<MA_EFFECT_DoT>();
		
		foreach (MA_EFFECT_DoT ef in effects) {
			if(ef != null)
				if (ef.internal_name == "RATCHET_BLEED")
					ef.RemoveEffect();
		}
		MA_EFFECT_DoT eff = target.gameObject.AddComponent<MA_EFFECT_DoT> ();
		
		if (DoT_particle)
			eff.SpawnParticle(DoT_particle, target);
		
		eff.internal_name = "RATCHET_BLEED";
		eff.display_name = "Bleed";
		eff.duration = DoT_duration;
		eff.effectType = EffectType.Bleed;
		eff.damage = d;
		eff.hitsShields = DoT_hitsShields;
		eff.hitsArmor = DoT_hitsArmor;
		eff.hitsHealth = DoT_hitsHealth;
		eff.canCrit = DoT_canCrit;
		eff.critChance = DoT_critChance;
		
		eff.Init (target, mob);
	}
}
