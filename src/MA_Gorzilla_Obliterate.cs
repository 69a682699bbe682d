/// <summary>
/// Runs a boss attack charged over several turns and then fired once. CheckAvailability opens it
/// when health drops to the healthTrigger share of max health. Each Execute either advances the
/// charge or releases it, chosen by comparing turnCount with channelTurnCount. The first charge
/// turn adds the Effect, stun resist and crowd-control immunity, and the release removes them,
/// deals damage and resets the counters.
/// </summary>
[System.Serializable]
public class MA_Gorzilla_Obliterate : MobAbility_Combat
{
    /// <summary>
    /// Set at the start of each Execute and cleared only near the end of the release, so
    /// CheckAvailability answers true for the whole charge even if health climbs back above the
    /// trigger.
    /// </summary>
    private bool isLive = false;
    public float healthTrigger = (float)0.3;
    public UnityEngine.ParticleSystem gather;
    public UnityEngine.ParticleSystem[] channelParticles;
    public UnityEngine.ParticleSystem[] doomLazors;
    public float startChargeDelay = 1;
    private float delay;
    public float obliterateDelay = 1;
    public float obliterateDamageDelay = 1;
    public float obliteratePostDelay = 1;
    public float obliterateShake = 1;
    public float completeDelay = 0.10F;
    public MobCombatAnimController mcac;
    private UnityEngine.Animator anim;
    private Effect syn;
    private EFFECT_StunResistPerm res;
    public string FMOD_startChargeEvent;
    public string FMOD_chargingEvent;
    public string FMOD_endChargeEvent;
    /// <summary>
    /// Returns the ability to its uncharged state, so the next Execute starts a fresh charge at
    /// initTuCost.
    /// </summary>
    public override void SetStats()
    {
        _tuCost = initTuCost;
        turnCount = 0;
    }

    public override System.Collections.IEnumerator Execute()
    {
        if (!mcac)
        {
            mcac = gameObject.GetComponent<MobCombatAnimController>();
        }
        if (!anim)
        {
            anim = gameObject.GetComponent<UnityEngine.Animator>();
        }
        // Without an Animator the turn ends at once via Complete, before canFlinch, isLive or any
        // charge state is changed.
        if (!anim)
        {
            UnityEngine.Debug.LogError("no anim component found on " + gameObject);
            StartCoroutine(Complete(0f));
            yield break;
        }
        mcac.canFlinch = false;
        isLive = true;
        delay = completeDelay;
        // Charge turns: with channelTurnCount of 2, calls at turnCount 0 and 1 charge, and the
        // call at turnCount 2 releases.
        if (turnCount < channelTurnCount)
        {
            if (turnCount == 0)
            {
                CreateMobAbilityMessage(_caster.GetName() + " begins to charge " + _abilityName + "...", 1f);
                _tuCost = channelTuCost;
                if (FMOD_startChargeEvent != string.Empty)
                {
                    PlaySound(FMOD_startChargeEvent, _caster);
                }
                if (gather)
                {
                    gather.enableEmission = true;
                }
                anim.SetBool("isCharging", true);
                if (syn)
                {
                    syn.ClearSyndrome();
                }
                syn = gameObject.AddComponent<Effect>();
                syn.display_name = "Obliterate";
                syn.display_description = "Charging a deadly attack. Immune to Stun, Confuse, Charm and Interrupt.\nKill it quick!!!";
                syn.isSyndrome = true;
                syn.isPersistent = true;
                // A hidden stun resist of 100 that lasts until the release calls RemoveEffect on
                // it.
                res = gameObject.AddComponent<EFFECT_StunResistPerm>();
                res.resist = 100;
                res.isHidden = true;
                _caster.SetCCImmune(true);
                yield return new UnityEngine.WaitForSeconds(startChargeDelay);
                SetChannelParticles(true);
            }
            else
            {
                // Later charge turns only repeat the message, sound and charging animation, and
                // the effects and particles from turn 0 stay on.
                CreateMobAbilityMessage(_caster.GetName() + " begins to charge " + _abilityName + "... ", 1f);
                _tuCost = channelTuCost;
                if (FMOD_chargingEvent != string.Empty)
                {
                    PlaySound(FMOD_chargingEvent, _caster);
                }
                anim.SetBool("isCharging", true);
            }
            yield return new UnityEngine.WaitForSeconds(0.4f);
            // turnCount advances only after the wait, and the turn is handed back through Complete
            // so the next Execute continues the charge.
            turnCount++;
            StartCoroutine(Complete(0.1f));
            yield break;
        }
        CreateMobAbilityMessage(_caster.GetName() + " completes " + _abilityName + "! ", 1f);
        if (FMOD_endChargeEvent != string.Empty)
        {
            PlaySound(FMOD_endChargeEvent, _caster);
        }
        // The syndrome and stun resist are removed before the hit lands, while SetCCImmune is
        // lifted only after the post delay.
        if (syn)
        {
            syn.ClearSyndrome();
        }
        if (res)
        {
            res.RemoveEffect();
        }
        yield return new UnityEngine.WaitForSeconds(0.4f);
        if (gather)
        {
            gather.enableEmission = false;
        }
        anim.SetBool("isCharging", false);
        anim.SetBool("isChargeAttacking", true);
        yield return new UnityEngine.WaitForSeconds(obliterateDelay);
        SetDoomLazors(true);
        yield return new UnityEngine.WaitForSeconds(obliterateDamageDelay);
        // Example: a roll of 100 with _dmgMod 1.5 gives 150, and _casterDmgMod 0.2 adds 30, for
        // 180.
        float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
        damage *= _dmgMod;
        damage += damage * _casterDmgMod;
        InflictDamage(_target, _caster, damage, _critChance, false, false);
        DoScreenShake(obliterateShake, 3f);
        // Reset before the post delay, so the next charge starts again from turn 0 at initTuCost.
        turnCount = 0;
        _tuCost = initTuCost;
        yield return new UnityEngine.WaitForSeconds(obliteratePostDelay);
        isLive = false;
        SetDoomLazors(false);
        SetChannelParticles(false);
        mcac.canFlinch = true;
        _caster.SetCCImmune(false);
        yield return new UnityEngine.WaitForSeconds(1f);
        anim.SetBool("isChargeAttacking", false);
        StartCoroutine(Complete(1f));
    }

    /// <summary>
    /// Null entries in the array are skipped.
    /// </summary>
    private void SetDoomLazors(bool b)
    {
        foreach (UnityEngine.ParticleSystem ps in doomLazors)
        {
            if (ps)
            {
                ps.enableEmission = b;
            }
        }
    }

    private void SetChannelParticles(bool b)
    {
        foreach (UnityEngine.ParticleSystem ps in channelParticles)
        {
            if (ps)
            {
                ps.enableEmission = b;
            }
        }
    }

    public override void SM_Died()
    {
        if (gather)
        {
            gather.enableEmission = false;
        }
        SetChannelParticles(false);
    }

    /// <summary>
    /// A running charge always stays available. Otherwise _caster is looked up on demand, and
    /// without a Character the ability is unavailable.
    /// </summary>
    public override bool CheckAvailability()
    {
        if (isLive)
        {
            return true;
        }
        if (!_caster)
        {
            _caster = gameObject.GetComponent<Character>();
        }
        if (!_caster)
        {
            return false;
        }
        // Health at or below the threshold enables it: with max 1000 and healthTrigger 0.3, health
        // 300 passes and 301 does not.
        return !(_caster.GetHealth() > _caster.GetMaxHealth() * healthTrigger);
    }
}
