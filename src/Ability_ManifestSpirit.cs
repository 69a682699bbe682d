/*
 * Runs the Force Psyker's Guardian Spirit ability: force energy reported through
 * SM_GainedForceEnergy charges a counter to forceNeeded, and a full counter lets Execute summon a
 * spirit NPC. Execute gives the spirit threat equal to the highest threat any mob holds, hands it
 * the caster's damage mod and weapon, and puts an EFFECT_GuardianSpirit on it and on every other
 * ally. GuardianSpirit costs the spirit a share of its health for each saved ally, and at rank
 * three heals the party. ConstructEnded resets the counter, starts the cooldown and strips the
 * effects. While spiritIsActive is set, charging and recasting are both blocked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ability_ManifestSpirit : Ability {
    /// <summary>
    /// The caster's force passive, found in CombatStart or RequirementsAreMet; only its forceEnergy
    /// is read here.
    /// </summary>
    private PASSIVE_ForceEnergy forceEnergyEffect;
    private int forceEnergy;
    private float _tuSummonMod;
    private Character spirit;
    public NPCA_Smite_Spirit spiritAbility;
    public AI_Engineer_Construct spiritAi;
    /// <summary>
    /// Every guardian effect the last cast placed, kept so Execute and ConstructEnded can remove
    /// them; it is replaced with a new list rather than cleared.
    /// </summary>
    private List<EFFECT_GuardianSpirit> effects = new List<EFFECT_GuardianSpirit>();
    private int forceCost;
    private int forceRegen = 5;
    /// <summary>
    /// Fraction of the caster's max health that the spirit gets as its own max health.
    /// </summary>
    private float spiritHp;
    /// <summary>
    /// Fraction of the spirit's max health it loses each time it saves an ally.
    /// </summary>
    private float deathBlowDamage = 0.75f;
    private bool spiritIsActive;
    private float partyHeal = 0.2f;
    public GameObject p_summon;
    public GameObject npc_spirit;
    public Sprite p_male;
    public Sprite p_female;
    private int forceNeeded = 100;
    /// <summary>
    /// Force gained since the last manifest, held between 0 and forceNeeded.
    /// </summary>
    private int forceGen;
    public override void Init()
    {
        _name = "Manifest Spirit";
        // Built once here from forceNeeded, so changing forceNeeded later leaves this text stale.
        _useReqMetText = "Requires " + forceNeeded + " Force Energy to be generated";
        _tuMod = 0.25f;
        // Copies _tuMod at Init, so the summon cost keeps this value even if _tuMod changes later.
        _tuSummonMod = _tuMod;
        _abilityCanCrit = false;
        SetLeveledStats(PointsInvested());
    }
    public override void SetLeveledStats(int points)
    {
        // Points 0 and 1 share the rank-one values; a count above 3 matches no case, and every
        // field keeps its last value.
        switch(points){
            case 0:
            case 1:
            forceCost = 30;
            spiritHp = 0.5f;
            _dmgMod = 1f;
            _duration = 3;
            deathBlowDamage = 0.75f;
            forceRegen = 5;
            break;
            case 2:
            forceCost = 25;
            spiritHp = 0.75f;
            _dmgMod = 1.25f;
            _duration = 4;
            deathBlowDamage = 0.50f;
            forceRegen = 5;
            break;
            case 3:
            forceCost = 20;
            spiritHp = 1f;
            _dmgMod = 1.50f;
            _duration = 5;
            deathBlowDamage = 0.25f;
            forceRegen = 10;
            break;
        }
    }
    public override void MissionStart()
    {
        base.MissionStart();
        spiritIsActive = false;
        // forceGen is zeroed per mission but not in CombatStart, so charge carries over between
        // fights in the same mission.
        forceGen = 0;
    }
    public override void CombatStart()
    {
        bool trueValue = true;
        spiritIsActive = false;
        // With no points invested, no caster is looked up and no listener is added.
        if (PointsInvested() <= 0)
        {
            return;
        }
        if (!CombatManagerScript)
        {
            CombatManagerScript = CombatManager.GetInstance();
        }
        // Cleared first so it stays null when the party has no Force Psyker; otherwise it takes
        // the first one in the player array.
        _caster = null;
        if (CombatManagerScript)
        {
            Character[] player_array = CombatManagerScript.GetPlayerArray();
            foreach (Character ui in player_array)
            {
                if (ui && (ui as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.ForcePsyker)
                {
                    _caster = ui;
                    break;
                }
            }
        }
        // Only a living caster's passive gets this object registered as a listener.
        if (_caster && _caster.GetIsAlive() == trueValue)
        {
            forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
            forceEnergyEffect.AddListener(gameObject);
        }
    }
    public virtual void SM_GainedForceEnergy(int amount)
    {
        // Gains are dropped while a spirit is out, so charging only starts again after
        // ConstructEnded.
        if (PointsInvested() <= 0 || spiritIsActive)
        {
            return;
        }
        forceGen = forceGen + amount;
        // For example, 90 charged plus a gain of 25 gives 115, which is clamped to 100.
        forceGen = Mathf.Clamp(forceGen, 0, forceNeeded);
    }
    public override string GetDescriptiveText()
    {
        string abilityDescriptiveText = string.Empty;
        abilityDescriptiveText = "Generate " + forceWord + " to empower this ability. Once you have generated " + lC + forceNeeded + lCe + " " + forceWord + ", activate ";
        abilityDescriptiveText = abilityDescriptiveText + "to manifest a Guardian Spirit with the ";
        abilityDescriptiveText = abilityDescriptiveText + (threatWord + " of your highest ally. The spirit deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage each turn.");
        abilityDescriptiveText = abilityDescriptiveText + "\n\nIf an ally is struck by a killing blow, it is evaded ";
        abilityDescriptiveText = abilityDescriptiveText + ("and the spirit takes " + lC + Mathf.Round(deathBlowDamage * 100) + "%" + lCe + " health damage. ");
        if (PointsInvested() >= 2)
        {
            abilityDescriptiveText = abilityDescriptiveText + ("\n\nYou gain " + lC + forceRegen + lCe + " " + forceWord + " when the Spirit attacks.");
        }
        if (PointsInvested() >= 3)
        {
            abilityDescriptiveText = abilityDescriptiveText + ("\n\nIf the Guardian Spirit saves an ally from death, all allies are healed for " + lC + Mathf.Round(partyHeal * 100) + "%" + lCe + " health.");
        }
        return abilityDescriptiveText;
    }
    public override string GetMenuText()
    {
        string text = GetDescriptiveText();
        // Below rank one, the previews of both higher-rank perks are appended.
        if (PointsInvested() < 1)
        {
            text = text + ("\n" + _rankTwoTextPreview + lG + "You gain " + forceRegen + " Force Energy when the Spirit attacks." + lCe);
        }
        if (PointsInvested() < 2)
        {
            text = text + ("\n" + _rankThreeTextPreview + lG + "If the Guardian Spirit saves an ally from death, all allies are healed for " + Mathf.Round(partyHeal * 100) + "% health." + lCe);
        }
        return text;
    }
    public override string GetMenuText_NextLevel()
    {
        string text = string.Empty;
        text = text + ("The spirit deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage");
        if (PointsInvested() >= 2)
        {
            text = text + (" and generates " + lC + forceRegen + lCe + " " + forceWord + " when it attacks");
        }
        text = text + ". If an ally is struck by a killing blow, it is evaded ";
        text = text + ("and the spirit takes " + lC + Mathf.Round(deathBlowDamage * 100) + "%" + lCe + " health damage. ");
        // Adds only the perk of the next rank: rank two's force regen at 1 point, rank three's
        // party heal at 2.
        if (PointsInvested() == 1)
        {
            text = text + ("\n" + _rankTwoText + lC + "You gain " + forceRegen + " Force Energy when the Spirit attacks." + lCe);
        }
        if (PointsInvested() == 2)
        {
            text = text + ("\n" + _rankThreeText + lC + "If the Guardian Spirit saves an ally from death, all allies are healed for " + Mathf.Round(partyHeal * 100) + "% health." + lCe);
        }
        return text;
    }
    public override int GetTuCost()
    {
        // Weapon TU cost divided by 5, times _tuMod, rounded, times 5, plus the caster mod, with a
        // floor of 5; a 40 TU weapon with no caster mod gives 8 × 0.25 = 2, so 10.
        int test = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
        if (test < 5)
        {
            test = 5;
        }
        return test;
    }
    public override int GetSummonCost()
    {
        int test = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuSummonMod) * 5 + _casterTuMod);
        // Same formula plus 5, so the same 40 TU weapon gives 15 for the summoned spirit.
        test = test + 5;
        if (test < 5)
        {
            test = 5;
        }
        return test;
    }
    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        bool trueValue = true;
        forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
        forceEnergy = forceEnergyEffect.forceEnergy;
        int tuCost = -1;
        tuCost = GetTuCost();
        // A full charge shows the damage range; otherwise the damage line shows progress, such as
        // 40 / 100.
        if (forceGen >= forceNeeded)
        {
            CalculateDamageRange(_dmgMod);
            tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
            tooltip.text_special.text = "Manifest a Guardian Spirit to deal damage and ward your allies from death.";
        } else
        {
            tooltip.text_damage.text = forceGen.ToString() + " / " + (forceNeeded);
            tooltip.text_damage_header.text = "FORCE GENERATED";
            tooltip.text_special.text = "Not enough energy to manifest. Generate Force Energy in combat to empower!";
        }
        tooltip.text_special.text = "Manifest a Guardian Spirit to deal damage and ward your allies from death.";
        tooltip.text_TU.text = tuCost.ToString() + " Time Units";
        tooltip.text_title.text = _name;
        tooltipCreated = tooltip;
        // The failure text is set both when the charge is short and when a spirit is already out.
        if (forceGen < forceNeeded)
        {
            AbilityFail(_useReqMetText);
        }
        if (spiritIsActive == trueValue)
        {
            AbilityFail(_name + " is already active. ");
        }
        return tuCost;
    }
    public override bool RequirementsAreMet(Character caster, Character target)
    {
        if (forceGen < forceNeeded)
        {
            return false;
        }
        // Looks the passive up on the given caster if CombatStart did not find one.
        if (!forceEnergyEffect)
        {
            forceEnergyEffect = caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
        }
        forceEnergy = forceEnergyEffect.forceEnergy;
        if (spiritIsActive)
        {
            return false;
        }
        return true;
    }
    public override IEnumerator Execute()
    {
        DoChromaEffect();
        // Effects left from an earlier cast are removed before new ones are placed.
        foreach (EFFECT_GuardianSpirit oldEffect in effects)
        {
            if (oldEffect)
            {
                oldEffect.RemoveEffect();
            }
        }
        effects = new List<EFFECT_GuardianSpirit>();
        PlaySound("event:/abilities/force_psyker/manifest_spirit");
        // Set before the three-second wait, so gains and recasts during the wait are already
        // blocked.
        spiritIsActive = true;
        DoAttackParticle();
        yield return new WaitForSeconds(3);
        spirit = CombatManagerScript.AddNpc(npc_spirit, GetSummonCost(), true);
        spirit.gameObject.name = "Guardian Spirit";
        if (_caster.Gender == "Female")
        {
            spirit.GetBattleIcon().portrait.sprite = p_female;
        } else
        {
            spirit.GetBattleIcon().portrait.sprite = p_male;
        }
        TargetAllMobs(true);
        int highestThreat = 0;
        Character target = null;
        // Takes each mob's threat on its own top target and keeps the largest; for mobs at 40 and
        // 70, the spirit gets 70, and with no positive threat it gets 100.
        foreach (Character mob in _targets)
        {
            if (mob)
            {
                target = mob.mobBattleAi.ThreatTracker.GetHighestThreatTarget();
                int threat = mob.mobBattleAi.ThreatTracker.GetThreatForTarget(target);
                if (threat > highestThreat)
                {
                    highestThreat = threat;
                }
            }
        }
        if (highestThreat <= 0)
        {
            highestThreat = 100;
        }
        AddGenericThreat(spirit, highestThreat);
        spiritAbility = spirit.gameObject.GetComponent<NPCA_Smite_Spirit>();
        spiritAbility._dmgMod = _dmgMod;
        spiritAbility._master = _caster;
        spiritAbility._masterWeapon = _caster.Inventory.GetWeapon();
        spiritAbility._tuCost = _caster.Inventory.GetWeapon().GetTuCost();
        if (PointsInvested() >= 2)
        {
            spiritAbility.forceRegen = forceRegen;
        }
        // Only the spirit's own effect carries the duration; the allies' effects get target,
        // caster and reference only.
        EFFECT_GuardianSpirit effect = spirit.gameObject.AddComponent<EFFECT_GuardianSpirit>();
        effect.caster = spirit;
        effect.duration = _duration;
        effect.target = spirit;
        effect.reference = this;
        effects.Add(effect);
        Character[] allies = CombatManagerScript.GetPlayerAndNpcArray();
        foreach (Character ui in allies)
        {
            if (ui && ui != spirit)
            {
                effect = ui.gameObject.AddComponent<EFFECT_GuardianSpirit>();
                effect.target = ui;
                effect.caster = spirit;
                effect.reference = this;
                effects.Add(effect);
            }
        }
        yield return null;
        // For example, a caster with 80 max health at rank two gives the spirit 60, and it starts
        // at full health.
        spirit.hP_max = (int)Mathf.Round(_caster.hP_max * spiritHp);
        spirit.hP_current = spirit.hP_max;
        spirit.UpdateTab();
        spiritAi = spirit.gameObject.GetComponent<AI_Engineer_Construct>();
        spiritAi.master = _caster;
        spiritAi.Duration = _duration;
        spiritAi.spirit_reference = this;
        // The cooldown is ignored on this cast, and the charge starts over from zero.
        Override_IgnoreCooldown = true;
        forceGen = 0;
        Complete(0.4f);
    }
    public virtual void GuardianSpirit()
    {
        if (spirit)
        {
            spirit.SetIgnoreGuardian(true);
            // At rank two the spirit loses half its max health per save, so a 60 health spirit
            // takes 30.
            spirit.TakeDamage_Instant(spirit.GetMaxHealth() * deathBlowDamage, 100);
            DoAttackParticle();
            DoScreenShake(0.03f, 1);
            spirit.UpdateTab();
            if (PointsInvested() >= 3)
            {
                Character[] allies = CombatManagerScript.GetPlayerAndNpcArray();
                foreach (Character ui in allies)
                {
                    if (ui && ui != spirit)
                    {
                        // At rank three each ally other than the spirit regains 20% of its max,
                        // truncated to an int: 55 max health gives 11.
                        ui.RestoreHealth((int)(ui.GetMaxHealth() * partyHeal), _name);
                    }
                }
            }
        }
    }
    private void DoAttackParticle()
    {
        // The particle always spawns at the fixed world point (0, 0.5, 2).
        GameObject remove = Instantiate(p_summon, new Vector3(0, 0.5f, 2), Quaternion.identity);
    }
    private void UseForceEnergy(int amount)
    {
        _caster.gameObject.SendMessage("SM_LoseForceEnergy", amount, SendMessageOptions.DontRequireReceiver);
    }
    public override void ConstructEnded()
    {
        // Ending the spirit resets the charge, reopens charging, starts the cooldown and removes
        // every effect this cast placed.
        forceGen = 0;
        Debug.Log("Desconstructing Manifest Spirit - forceGen is now 0");
        spiritIsActive = false;
        SetCooldownRemaining(_cooldown);
        foreach (EFFECT_GuardianSpirit effect in effects)
        {
            if (effect)
            {
                effect.RemoveEffect();
            }
        }
        effects = new List<EFFECT_GuardianSpirit>();
    }
}
