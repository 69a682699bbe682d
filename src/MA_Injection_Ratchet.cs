/*
 * Runs a syringe attack as a coroutine. It shows the announcement, plays the sound and animation
 * with fixed waits, then rolls to hit. On a hit it deals scaled damage, optionally rolls a stun,
 * applies shield damage and, when dots is set, attaches a poison damage-over-time effect. Repeated
 * poisonings build up, because ApplyEffect adds the damage of each existing poison from this
 * ability into the new one before removing the old ones.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class MA_Injection_Ratchet : MobAbility_Combat
{
	public bool dots = true;
	public GameObject DoT_particle;
	public int DoT_duration = 8;
	public float DoT_damageMod = 0.1f;
	public bool DoT_hitsShields = false;
	public bool DoT_hitsArmor = false;
	public bool DoT_hitsHealth = true;
	public bool DoT_canCrit = true;
	public int DoT_critChance = 5;

	private float damage;

    public bool stuns = false;
    public int stunChance = 100;
    /// <summary>
    /// Stun length is drawn from this range and multiplied by 5, so 15 to 60 gives 75 to 300 in
    /// steps of 5.
    /// </summary>
    public int stunAmountMin_x5 = 15;
    public int stunAmountMax_x5 = 60;

	override public void SetStats()
	{
		
	}
	
	override public IEnumerator Execute()
	{
		bool hit = true;
		
		CreateMobAbilityMessage (_caster.GetName () + " jabs at " + _target.GetName () + " with " + _abilityName, 1.0f);
		yield return new WaitForSeconds (0.4f);
		PlayCastSound ();	
		DoAbilityAnimation ();
		yield return new WaitForSeconds (0.8f);
		
		
		if (CombatManagerScript.HitCheck (mob,target, _hitMod) == hit) {
			float damage = Random.Range (dmgMin, dmgMax);
			damage *= _dmgMod;
			damage += (damage * _casterDmgMod);
			InflictDamage(target,mob,damage, _critChance,false,false);

            if (stuns)
                ApplyStun(target);
			
			ApplyShieldDamage(target);
			
			// There is no chance roll and no minimum here, so a scaled roll of 9 with the 0.1
			// modifier becomes 0.9 and truncates to 0 poison damage.
			if (dots)
			{
				damage *= DoT_damageMod;
				ApplyEffect (target, (int)damage);
			}

		} else
			CombatManagerScript.CreatePopUpMessageFloating (target, "MISS");
		
		StartCoroutine(Complete(0.1f));
	}

    public virtual void ApplyStun(Character target)
    {
        int rando = Random.Range(0, 100);
        // Random.Range(0,100) yields 0 to 99, so a stunChance of 100 always stuns.
        if (rando <= stunChance)
        {
            CreateMobAbilityMessage(target.GetName() + " is stunned! ", 1.0f);
            EFFECT_Stun stun = target.gameObject.AddComponent<EFFECT_Stun>();
            stun.isDebuff = true;
            int duration = Random.Range(stunAmountMin_x5, stunAmountMax_x5 + 1) * 5;
            stun.Init(target, mob, duration);
        }
    }
	
	void ApplyEffect(Character target, int d)
	{
		MA_EFFECT_DoT[] effects = target.gameObject.GetComponents<MA_EFFECT_DoT>();
		
		foreach (MA_EFFECT_DoT ef in effects) {
			if(ef != null)
			if (ef.internal_name == "RATCHET_NEEDLE")
            {
                // For example, an existing poison of 4 plus a new 3 gives 7, and the new effect's
                // duration starts again at DoT_duration.
                d = (int)(d + ef.damage);
				ef.RemoveEffect();
            }
		}
		MA_EFFECT_DoT eff = target.gameObject.AddComponent<MA_EFFECT_DoT> ();
		
		if (DoT_particle)
			eff.SpawnParticle(DoT_particle, target);
		
		eff.internal_name = "RATCHET_NEEDLE";
		eff.display_name = "Foul Syringe";
		eff.display_description = "Poisoned for " + d + " damage every turn for " + DoT_duration + " turns. ";
        eff.isDebuff = true;
        eff.duration = DoT_duration;
		eff.damage = d;
		eff.hitsShields = DoT_hitsShields;
		eff.hitsArmor = DoT_hitsArmor;
		eff.hitsHealth = DoT_hitsHealth;
		eff.canCrit = DoT_canCrit;
		eff.critChance = DoT_critChance;
		
		eff.Init (target, mob);
	}
}
