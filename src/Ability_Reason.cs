/*
 * Implements an area attack ability that makes one weapon volley per enemy present when cast, each
 * aimed at a randomly chosen enemy. Init sets base stats, then SetLeveledStats overrides the
 * damage multiplier, daze amount and attack counts by invested points; the text and tooltip
 * methods read those same fields. Execute copies the mob array into _targets and runs a
 * malfunction check. Unless the malfunction ends the action, it starts AoeAttack and waits
 * _completeDelay. Because AoeAttack adds its timing to _completeDelay before its first yield, that
 * wait already covers every volley.
 */
using Corale.Colore.Core;
using System.Collections;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class Ability_Reason : Ability
{
    // Ability-specific
    private int _attackCount_min;
    private int _attackCount_max;
    private int _stunChance;
    private int _stunAmount;
    private float _bonusThreat;
    public Character[] reasonTargets;
    public UnityScript.Lang.Array validTargets;
    /// <summary>
    /// Fraction of damage removed from targets at rank three; AoeAttack passes it negated, so 0.50
    /// becomes -0.50 in the damage-caused effect.
    /// </summary>
    public float weakness;
    public int weaknessDuration;
    private int confuseChance;

    private PASSIVE_Prototype prototype;

    /// <summary>
    /// Defaults set here; Init later overwrites damage, cooldown and error chance, and
    /// SetLeveledStats overwrites the attack counts.
    /// </summary>
    public Ability_Reason()
    {
        _attackCount_min = 1;
        _attackCount_max = 5;
        validTargets = new UnityScript.Lang.Array();
        weakness = 0.50f;
        weaknessDuration = 2;
        confuseChance = 30;
        return;
    }

    public override void Init()
    {
        // Parent stats
        _name = "Reason";
        _tuMod = 1.5f;
        _dmgMod = 0.20f;
        _cooldown = 6;
        _stunChance = 50;
        _useCasterWeapon = true;
        _baseErrorChance = 50;
        // SetLeveledStats must run after the base values above, since it overrides _dmgMod, the
        // first of which is never kept for points 0 to 3.
        this.TargetsAllEnemies = true;

        // Stats based on player level
        this.SetLeveledStats(this.PointsInvested());
    }

    // Adjust current stats to match a player level
    public override void SetLeveledStats(int points)
    {
        // Zero and one invested points share the rank-one values; any count outside 0 to 3 leaves
        // whatever values were already set.
        if (points == 0 || points == 1)
        {
            _dmgMod = 0.50f;
            _stunAmount = 5;
            _attackCount_min = 1;
            _attackCount_max = 4;
        }
        else if (points == 2)
        {
            _dmgMod = 0.75f;
            _stunAmount = 10;
            _attackCount_min = 2;
            _attackCount_max = 6;
        }
        else if (points == 3)
        {
            _dmgMod = 1.00f;
            _stunAmount = 15;
            _attackCount_min = 3;
            _attackCount_max = 8;
        }
    }

    public override void AbilityIcon_Exit(AbilityIcon aI)
    {
        // Clears the prototype meter when the pointer leaves the icon, undoing the error chance
        // shown on enter.
        this.Proto().UpdateMeter(0);
        return;
    }

    public override void AbilityIcon_Enter(AbilityIcon aI)
    {
        this.Proto().UpdateMeter(_baseErrorChance);
        return;
    }

    public override string GetDescriptiveText()
    {
        string text = "";
        // lC and lCe wrap highlighted values; the same pairing frames every number in these texts.
        text += "Reason with your foes.\nIf that fails, attack " + lC + "1" + lCe + " time for each enemy target.";
        text += "\n\nEach attack hits a random target, deals " + lC + Mathf.Round((_dmgMod * 100)) + "%" + lCe + " weapon damage, ";
        text += "and has a " + lC + Mathf.Round(_stunChance) + "%" + lCe + " chance to " + dazeWord + " the target for " + lC + Mathf.Round(_stunAmount) + lCe + " Time Units each time they are hit.";
        // Rank two alone gets the confusion line here; rank three gets a combined
        // weakness-and-confusion sentence below instead.
        if (this.PointsInvested() >= 2 && this.PointsInvested() < 3)
        {
            text += "\nDamaged targets have a " + lC + confuseChance + "%" + lCe + " chance to be " + confuseWord + " for 1 turn.";
        }
        if (this.PointsInvested() >= 3)
        {
            text += "\nDamaged targets deal " + lC + Mathf.Round(weakness * 100) + "%" + lCe + " less damage for 1 turn and ";
            text += "have a " + lC + confuseChance + "%" + lCe + " chance to be " + confuseWord + " for 1 turn.";
        }
        text += "\n" + errorDisclaimer + _baseErrorChance + "%. ";

        // Preview lines for higher ranks are appended only while the ability is below those ranks.
        if (this.PointsInvested() < 1)
        {
            text += "\n" + _rankTwoTextPreview +  lG + "Damaged targets have a " + confuseChance + "% chance to be Confused for 1 turn." + lCe;
        }
        if (this.PointsInvested() < 2)
        {
            text += "\n" + _rankThreeTextPreview + lG + "Damaged targets deal " + Mathf.Round(weakness * 100) + "% less damage for 1 turn." + lCe;
        }

        return text;
    }

    public override string GetMenuText()
    {
        return GetDescriptiveText();
    }

    public override string GetMenuText_NextLevel()
    {
        string text = "";
        text += "Each attack deals " + lC + Mathf.Round((_dmgMod * 100)) + "%" + lCe + " weapon damage ";
        text += "with a " + lC + Mathf.Round(_stunChance) + "%" + lCe + " chance to " + dazeWord + " for " + lC + Mathf.Round(_stunAmount) + lCe + " Time Units. ";

        // Describes what the next invested point unlocks, keyed on the current count of 1 or 2.
        if (this.PointsInvested() == 1)
        {
            text += "\n" + _rankTwoText + lC + "Damaged targets have a " + confuseChance + "% chance to be Confused for 1 turn." + lCe;
        }
        if (this.PointsInvested() == 2)
        {
            text += "\n" + _rankThreeText + lC + "Damaged targets deal " + Mathf.Round(weakness * 100) + "% less damage for 1 turn." + lCe;
        }

        return text;
    }

    public override int GetTuCost()
    {
        int finalCost;
        // Weapon cost is scaled by _tuMod and snapped to a multiple of five before the caster
        // modifier is added; for TUCost 20, _tuMod 1.5 and _casterTuMod 0: 20/5=4, 4*1.5=6,
        // 6*5=30.
        finalCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
        // Cost never drops below 5 Time Units.
        if (finalCost < 5) { finalCost = 5; }

        return finalCost;
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        Ability_Reason thisAbility = this;
        int tuCost = 5;

        tuCost = this.GetTuCost();

        // Calculate Damage Values
        CalculateDamageRange(thisAbility._dmgMod);
        hC = thisAbility.GetHitChance();
        string hitString = thisAbility.GetHitString(hC);

        // Assign Texts  
        tooltip.text_TU.text = tuCost + " Time Units";
        tooltip.text_title.text = _name;
        tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
        tooltip.SetDamageHeader("DAMAGE PER ATTACK");
        tooltip.text_hit.text = hitString;

        // Prototype component is fetched from the caster once and cached for later tooltips.
        if (this.prototype == null)
        {
            this.prototype = this._caster.gameObject.GetComponent<PASSIVE_Prototype>();
        }
        
        tooltip.text_special.text = "Attacks randomly 1 time for each enemy with a chance to Daze.";

        if (this.PointsInvested() >= 3)
        {
            tooltip.text_special.text += "Damaged targets deal " + Mathf.Round((this.weakness * 100)) + "% less damage and have a chance to be Confused.";
        }
        else if (this.PointsInvested() == 2)
        {
            tooltip.text_special.text += "Damaged targets have a chance to be Confused.";
        }

        tooltipCreated = tooltip;




        // Marks every current mob as a target, matching TargetsAllEnemies.
        thisAbility.DisplayTargets();

        return tuCost;
    }

    public override IEnumerator Execute()
    {
        // Get all targets

        _targets = new System.Collections.Generic.List<Character>();
        // Targets are snapshotted at cast time; AoeAttack uses this count for its number of
        // volleys.
        _targets.AddRange(CombatManagerScript.GetMobArray());

        // Malfunction Check

        if (MalfunctionCheck(_baseErrorChance) == true)
        {
            // Resolve Malfunction



            if (MalfunctionResolution(this) == true)
            {
                // A malfunction that resolves the action ends the ability here with no attack.
                yield return null;
                yield break;
            }
            else
            {
                // An unresolved malfunction only delays; the attack still proceeds afterwards.
                yield return new WaitForSeconds(GetErrorResolveTime());
            }
        }

        // Attack

        _completeDelay = 0.1f;

        // The coroutine runs to its first yield immediately, extending _completeDelay before the
        // wait below reads it.
        StartCoroutine(AoeAttack());

        yield return new WaitForSeconds(_completeDelay);

        // Complete the ability

        Complete(0.1f);
    }

    void DisplayTargets()
    {
        // Existing target ellipses are cleared first so only current mobs stay highlighted.
        CombatTargetingScript.ClearElipseArray();

        Character t;

        Character[] combatArray = CombatManagerScript.GetMobArray();
        for (int i = 0, length = combatArray.Length; i < length; i++)
        {
            t = combatArray[i];

            CombatTargetingScript.CreateElipse(t, false);
        }

    }

    IEnumerator AoeAttack()
    {
        float damage = 0;

        int attackCount = _targets.Count;
        float attackDelay = 0.1f;

        // ShotCount sets how many shots each volley fires; it is reloaded per volley at the loop
        // start.
        int counter = _caster.Inventory.GetWeapon().ShotCount;
        float shotTotal = counter;

        var shotTimer = _caster.Inventory.GetWeapon().ShotDelay;

        _hitTarget = false;
        _critTarget = false;
        _damageCaused = 0;

        int random = 0;

        int roll = 0;

        bool playSingleAttackSound = false;

        // Determine if we should play the basic attack or the aoe sound when firing
        if (shotTimer == 0)
        {
            playSingleAttackSound = true;

        }

        // Allow the ability wait time to be calculated as only a single (non-rapid) shot.

        if (shotTotal == 1)
        {
            // A single-shot weapon contributes no shot delay to the wait time.
            shotTotal = 0;
        }

        // Only wait for enough shot delay for non-rapifire stuff - we just need attackCount * shot timer

        _completeDelay += attackCount * (shotTimer * shotTotal + attackDelay);

        // Restored to 1 so the per-shot damage division never divides by zero.
        if (shotTotal == 0) { shotTotal = 1; }

        while (attackCount > 0)
        {
            // Targets are drawn with replacement, so one enemy can take several volleys while
            // another takes none.
            random = UnityEngine.Random.Range(0, _targets.Count);

            counter = _caster.Inventory.GetWeapon().ShotCount;
            _target = _targets[random];
            _hitTarget = false;

            if (playSingleAttackSound)
            {
                PlayWeaponSoundEvent(0);
            }
            else
            {
                PlayWeaponSoundEvent(1);
            }

            while (counter > 0)
            {
                // On the last shot of a rapid volley the rapidfire sound parameter is set to 0.
                if (counter == 1 && playSingleAttackSound == false)
                {
                    // Send attack sound rapidfire parameter
                    SetWeaponRapidfire(0);
                }

                if (CombatManagerScript.HitCheck(_caster, _target, _hitMod) == true)
                {
                    DoChromaEffect();

                    dmgMin = _casterWeapon.DamageMin;
                    dmgMax = _casterWeapon.DamageMax;
                    damage = UnityEngine.Random.Range(dmgMin, dmgMax);

                    damage = damage * _dmgMod;

                    damage += damage * this._casterDmgMod;

                    // Volley damage is split across shots; range 10 to 20 rolling 15, _dmgMod 0.5
                    // and _casterDmgMod 0.2 give 15*0.5=7.5, plus 1.5 is 9, divided by 3 shots
                    // rounds to 3.
                    damage = Mathf.Round(damage / shotTotal);

                    // The running total is added before the minimum of 1 is applied below.
                    _damageCaused += damage;

                    if (damage < 1) { damage = 1; }

                    _target.ThreatBoost(this._bonusThreat);

                    InflictDamage(_target, _caster, damage, true, true, true);
                    _hitTarget = true;

                    ParticleManagerScript.CreatePlayerWeaponParticle(_caster, _target);

                    roll = UnityEngine.Random.Range(1, 100);

                    // Each hit rolls separately for daze, so multi-shot volleys can push Time
                    // Units several times.
                    if (roll <= _stunChance)
                    {
                        TuPushFast(_target, this._stunAmount, true);
                    }
                }
                else
                {
                    DoAbility_Miss(_target, (int)damage);
                }

                counter--;
                if (shotTimer > 0)
                {
                    yield return new WaitForSeconds(shotTimer);
                }
            }

            attackCount--;

            // Confusion is rolled once per volley after all its shots.
            if (this.PointsInvested() >= 2)
            {
                if (UnityEngine.Random.Range(1, 101) <= this.confuseChance)
                {
                    this.ApplyConfusion(this._target, this._caster, 100, 1);
                }
            }

            if (this.PointsInvested() >= 3)
            {
                // The weakness needs a hit in this volley and a living target.
                if (this._hitTarget == true && this._target && _target.GetIsAlive() == true)
                {
                    var nerfs = _target.gameObject.GetComponents<EFFECT_ModDamageCaused>();
                    // Any earlier nerf from this ability is removed first, so a fresh hit
                    // refreshes the effect instead of stacking it.
                    foreach (var nerf in nerfs)
                    {
                        if (nerf && nerf.internal_name == "PROTO_REASON_DMG_NERF")
                        {
                            nerf.RemoveEffect();
                        }
                    }

                    var weaknessEffect = _target.gameObject.AddComponent<EFFECT_ModDamageCaused>();
                    weaknessEffect.display_name = "Reasoned With";
                    weaknessEffect.internal_name = "PROTO_REASON_DMG_NERF";
                    weaknessEffect.Init(this._target, this._caster, -this.weakness, this.weaknessDuration);
                }
            }



            // The pause is skipped when exactly one attack remains.
            if (attackCount != 1)
            {
                yield return new WaitForSeconds(attackDelay);
            }
        }
    }

}
