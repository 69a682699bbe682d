/*
 * Runs the basic melee attack and builds its tooltip. GetTooltip and GetTuCost price and describe
 * the strike from the caster's weapon, passives and modifiers. Execute checks for a prototype
 * malfunction and then starts DoWeaponAttack. It waits on the shared _completeDelay, which
 * DoWeaponAttack increases as its burst plays out. Twin Strikes and System Shock take effect only
 * when their component has a level above zero. NinjaStrikeCheck and HackerSystemShockCheck must
 * run before ninjaSpecial or hackerSpecial is read, because they refresh those cached fields.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Ability_Strike : Ability
{
    public bool testComboPoint;

    private float additionalDelay;

    private PASSIVE_TwinStrikes ninjaSpecial;

    private float ninjaTwinStrike_dmgMod;

    private float ninjaTwinStrike_bonusCPChance;

    private float fluidStrikeDelay;

    private PASSIVE_SystemShock hackerSpecial;

    private float hacker_weaponTuMod;

    private int hacker_pushChance;

    private PASSIVE_Prototype prototype;

    /// <summary>
    /// Sets numeric defaults for the twin-strike and fluid-strike values at construction, before
    /// Init runs.
    /// </summary>
    public Ability_Strike()
    {
        ninjaTwinStrike_dmgMod = 0.5f;
        ninjaTwinStrike_bonusCPChance = 50f;
        fluidStrikeDelay = 3f;
    }

    public override void Init()
    {
        _name = "Strike";
        _internalName = "Strike";
        _dmgMod = 1f;
        _tuMod = 1f;
        // The icon is taken from the first PlayerInfo found in the scene.
        _iconSprite = (UnityEngine.Object.FindObjectOfType(typeof(PlayerInfo)) as PlayerInfo).meleeSprite;
        _useReqMetText = "Requires Melee Weapon";
        _useCasterWeapon = true;
        DamageType = ElementType.Weapon;
        TargetsSingleEnemy = true;
    }

    /// <summary>
    /// The name depends on the weapon subtype, but only while Twin Strikes is active. Otherwise it
    /// goes back to "Strike". Any other subtype keeps the name it already had.
    /// </summary>
    public virtual void RefreshDisplayName()
    {
        Ability_Strike ability_Strike = this;
        if (!ability_Strike.NinjaStrikeCheck())
        {
            _name = "Strike";
            return;
        }
        if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Heavy)
        {
            _name = "Brutal Strike ";
        }
        if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Basic)
        {
            _name = "Lightning Strike ";
        }
        if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Multishot)
        {
            _name = "Gambler's Strike ";
        }
    }

    public override string GetDescriptiveText()
    {
        string text = string.Empty;
        text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("Strike with your equipped melee weapon for ", Mathf.Round(_dmgMod * 100)), "% weapon damage. "));
        return text;
    }

    public override int GetTuCost()
    {
        // The cost is worked out in steps of 5 TU. Example: TUCost 20, _tuMod 1 and tuReduction
        // 0.5 on a Basic weapon give 20/5 = 4, then 4 * 0.5 = 2, then round to 2, times 5 = 10,
        // plus _casterTuMod.
        Ability_Strike ability_Strike = this;
        int tuCost = 0;
        if (ability_Strike.NinjaStrikeCheck())
        {
            if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Basic)
            {
                tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * (_tuMod - _tuMod * ninjaSpecial.tuReduction)) * 5 + _casterTuMod);
            }
            else
            {
                tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
            }
        }
        else
        {
            tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
        }
        // The cost never drops below 5, even when _casterTuMod is negative.
        if (tuCost < 5)
        {
            tuCost = 5;
        }
        return tuCost;
    }

    public override void AbilityIcon_Enable(AbilityIcon aI)
    {
        if (_caster)
        {
            PASSIVE_PsiWeapons component = _caster.gameObject.GetComponent<PASSIVE_PsiWeapons>();
            if ((bool)component && component.isEmpowered)
            {
                aI.SpawnParticle(EmpoweredIcon());
            }
        }
    }

    /// <summary>
    /// Fills in the tooltip and returns the TU cost. Along the way it leaves dmgMin, dmgMax,
    /// _critChanceMod and hC set as side effects.
    /// </summary>
    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        Ability_Strike ability_Strike = this;
        RefreshDisplayName();
        int tuCost = -1;
        tuCost = GetTuCost();
        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;
        // Damage is scaled in order: the ability modifier first, then the Psi boost, then
        // _casterDmgMod. Each boost is added as a fraction of the running value, so the boosts
        // compound.
        dmgMin *= _dmgMod;
        dmgMax *= _dmgMod;
        PASSIVE_PsiWeapons passive_PsiWeapons = _caster.gameObject.GetComponent<PASSIVE_PsiWeapons>();
        if (passive_PsiWeapons != null)
        {
            float dmgBoost = passive_PsiWeapons.GetDmgBoost();
            // A positive Psi boost renames the ability to "Psi Strike", replacing the name set by
            // RefreshDisplayName.
            if (!(dmgBoost <= 0f))
            {
                dmgMin += dmgMin * dmgBoost;
                dmgMax += dmgMax * dmgBoost;
                _name = "Psi Strike";
                tooltip.text_special.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Damage boosted ", Mathf.Round(dmgBoost * 100f)), "% by Psi Blade.");
            }
        }
        else
        {
            _name = "Strike";
        }
        if (_casterDmgMod != 0)
        {
            dmgMin += dmgMin * _casterDmgMod;
            dmgMax += dmgMax * _casterDmgMod;
        }
        // The extra crit chance applies only to Heavy weapons under Twin Strikes. It is reset
        // first so that an earlier Heavy tooltip does not carry over.
        _critChanceMod = 0;
        if (ability_Strike.NinjaStrikeCheck() && _casterWeapon.SubType == Item_Weapon.SubTypeCategory.Heavy)
        {
            _critChanceMod = ninjaSpecial.critBoost;
        }
        hC = GetHitChance();
        string hitString = GetHitString(hC);
        tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
        tooltip.text_title.text = _name;
        tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Mathf.Round(dmgMin).ToString(), " - "), Mathf.Round(dmgMax).ToString());
        if (_casterWeapon.ShotCount > 1)
        {
            tooltip.SetDamageHeader(RuntimeServices.op_Addition(RuntimeServices.op_Addition("DAMAGE ( ", _casterWeapon.ShotCount), " strikes )"));
        }
        tooltip.text_hit.text = hitString;
        string displayName = _casterWeapon.GetDisplayName();
        // Removes colour markup from the weapon name. Example: "<color=red>Axe</color>" yields
        // "color=red", and both tags are stripped, leaving "Axe".
        if (displayName.Contains("</color>"))
        {
            string text = string.Empty;
            text = ability_Strike.Extract(displayName, "<", ">");
            if (text != string.Empty)
            {
                displayName = displayName.Replace(RuntimeServices.op_Addition(RuntimeServices.op_Addition("<", text), ">"), string.Empty);
                displayName = displayName.Replace("</color>", string.Empty);
            }
        }
        if (ability_Strike.NinjaStrikeCheck())
        {
            if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Heavy)
            {
                tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("Add ", ninjaSpecial.cpMax_heavy), " Combo Points when target is damaged. "));
            }
            if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Basic)
            {
                tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("Add ", ninjaSpecial.cp_light), " Combo Points when target is damaged. "));
            }
            if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Multishot)
            {
                tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("Add 0 to ", ninjaSpecial.cpMax_paired), " Combo Points when target is damaged. "));
            }
        }
        tooltipCreated = tooltip;
        // A non-melee weapon still gets a tooltip, but it is marked as failing with the
        // requirement text.
        if (!_casterWeapon.isMelee)
        {
            AbilityFail(_useReqMetText);
        }
        CombatTargetingScript.CreateElipse(_target, true);
        return tuCost;
    }

    /// <summary>
    /// Returns the trimmed text between the first occurrence of start and the first occurrence of
    /// end in the string.
    /// </summary>
    private string Extract(string text, string start, string end)
    {
        string result = null;
        int startIndex = text.IndexOf(start) + start.Length;
        int endIndex = text.IndexOf(end);
        int length = endIndex - startIndex;
        result = text.Substring(startIndex, length);
        result = result.Trim();
        return result;
    }

    /// <summary>
    /// Resets the per-use crit and hit state, then refreshes the System Shock cache before the
    /// attack reads it.
    /// </summary>
    public override IEnumerator Execute()
    {
        _critChanceMod = 0;
        _hitTarget = false;
        if (NinjaStrikeCheck() && _casterWeapon.SubType == Item_Weapon.SubTypeCategory.Heavy)
        {
            _critChanceMod = ninjaSpecial.critBoost;
        }
        hackerSpecial = null;
        HackerSystemShockCheck();
        prototype = _caster.gameObject.GetComponent<PASSIVE_Prototype>();
        // When a prototype malfunction happens and MalfunctionResolution returns true, the strike
        // ends here without attacking or calling Complete. Otherwise it waits out the error time
        // and then attacks.
        if ((bool)prototype && MalfunctionCheck(_baseErrorChance))
        {
            if (MalfunctionResolution(this))
            {
                yield return null;
                yield break;
            }
            yield return new WaitForSeconds(GetErrorResolveTime());
        }
        _completeDelay = 0.1f;
        // StartCoroutine runs DoWeaponAttack up to its first yield at once, so its burst delay is
        // already added to _completeDelay before the loop below reads it.
        StartCoroutine(DoWeaponAttack(_dmgMod));
        float waited = 0f;
        // The loop re-reads _completeDelay each frame, so the one-second System Shock pauses added
        // during the attack extend this wait.
        while (waited < _completeDelay)
        {
            yield return null;
            waited += Time.deltaTime;
        }
        Complete(0.1f);
    }

    /// <summary>
    /// Fires ShotCount shots and splits the rolled damage evenly across them. Each shot that hits
    /// adds the Psi and caster boosts and may apply System Shock stacks. After the burst, shield
    /// damage and combo points are applied only if at least one shot hit.
    /// </summary>
    public override IEnumerator DoWeaponAttack(float dmgMod)
    {
        bool hit = true;
        int attackCount = 1;
        float attackDelay = 0f;
        int counter = _caster.Inventory.GetWeapon().ShotCount;
        float shotTotal = counter;
        float shotTimer = _caster.Inventory.GetWeapon().ShotDelay;
        bool playSingleAttackSound = false;
        string sfxString = null;
        _hitTarget = false;
        if (shotTimer == 0f)
        {
            playSingleAttackSound = true;
        }
        // A single shot adds no shot delay. shotTotal is set to 0 only for the delay sum and then
        // restored to 1 for the damage division. Example: ShotCount 3 with ShotDelay 0.2 adds 0.2
        // * 3 = 0.6 to _completeDelay.
        if (shotTotal == 1f)
        {
            shotTotal = 0f;
        }
        _completeDelay += attackCount * (shotTimer * shotTotal + attackDelay);
        if (shotTotal == 0f)
        {
            shotTotal = 1f;
        }
        if (playSingleAttackSound)
        {
            PlayWeaponSoundEvent(0);
        }
        else
        {
            PlayWeaponSoundEvent(1);
        }
        if ((bool)hackerSpecial)
        {
            hackerSpecial.ResetShots();
        }
        while (counter > 0)
        {
            // Sound event 0 plays for the last shot, or for every shot when there is no delay
            // between shots. Sound event 1 plays for the earlier shots of a timed burst.
            if (playSingleAttackSound || counter == 1)
            {
                PlayWeaponSoundEvent(0);
            }
            else
            {
                PlayWeaponSoundEvent(1);
            }
            dmgMin = _casterWeapon.DamageMin;
            dmgMax = _casterWeapon.DamageMax;
            float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
            // Each shot deals its share of one roll, with a floor of 1. Example: a roll of 30 over
            // 3 shots gives 10 per shot.
            damage = Mathf.Round(damage / shotTotal);
            if (!(damage >= 1f))
            {
                damage = 1f;
            }
            if ((bool)hackerSpecial)
            {
                hackerSpecial.ShotFired();
            }
            ParticleManagerScript.CreatePlayerWeaponParticle(_caster, _target);
            if (CombatManagerScript.HitCheck(_caster, _target, 0f) == hit)
            {
                damage *= dmgMod;
                PASSIVE_PsiWeapons psiWeapon = _caster.gameObject.GetComponent<PASSIVE_PsiWeapons>();
                if (psiWeapon != null)
                {
                    float boost = psiWeapon.GetDmgBoost();
                    damage += damage * boost;
                }
                damage += damage * _casterDmgMod;
                bool isCrit = InflictDamage(_target, _caster, damage, true, true, true);
                _hitTarget = true;
                if (psiWeapon != null)
                {
                    psiWeapon.Impact(_target);
                }
                // Each stack applied pauses the sequence one second, which is added to
                // _completeDelay.
                if (isCrit && (bool)hackerSpecial && hackerSpecial.ApplyCritStack(_target))
                {
                    _completeDelay += 1f;
                    yield return new WaitForSeconds(1f);
                }
                if ((bool)hackerSpecial && hackerSpecial.ApplyStack(_target))
                {
                    _completeDelay += 1f;
                    yield return new WaitForSeconds(1f);
                }
            }
            else
            {
                // A miss reports the per-shot damage before any modifiers are applied.
                DoAbility_Miss(_target, (int)damage);
            }
            if ((bool)hackerSpecial)
            {
                hackerSpecial.ShotComplete();
            }
            // There is no pause after the final shot.
            if (shotTimer > 0f && counter != 1)
            {
                yield return new WaitForSeconds(shotTimer);
            }
            counter--;
        }

        if (_hitTarget)
        {
            ApplyShieldDamage(_target);
        }
        if (_hitTarget && NinjaStrikeCheck())
        {
            if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Heavy)
            {
                AddComboPoint(_target, _caster, ninjaSpecial.cpMax_heavy);
            }
            if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Basic)
            {
                AddComboPoint(_target, _caster, ninjaSpecial.cp_light);
            }
            if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Multishot)
            {
                // Random.Range with ints excludes the upper bound, so the roll is 0 to
                // cpMax_paired inclusive. A roll of 0 adds no combo points.
                int comboPoints = UnityEngine.Random.Range(0, ninjaSpecial.cpMax_paired + 1);
                if (comboPoints > 0)
                {
                    AddComboPoint(_target, _caster, comboPoints);
                }
            }
        }
    }

    /// <summary>
    /// Re-reads the Twin Strikes component on every call and stores it in ninjaSpecial. It returns
    /// true only when a caster exists and the component's level is above zero.
    /// </summary>
    private bool NinjaStrikeCheck()
    {
        int result;
        if (!_caster)
        {
            result = 0;
        }
        else
        {
            ninjaSpecial = _caster.GetComponent<PASSIVE_TwinStrikes>();
            result = ((!ninjaSpecial) ? 0 : ((ninjaSpecial.abilityLevel > 0) ? 1 : 0));
        }
        return result != 0;
    }

    /// <summary>
    /// Leaves hackerSpecial null unless System Shock is present with a level above zero.
    /// </summary>
    private void HackerSystemShockCheck()
    {
        hackerSpecial = _caster.GetComponent<PASSIVE_SystemShock>();
        if ((bool)hackerSpecial && hackerSpecial.abilityLevel <= 0)
        {
            hackerSpecial = null;
        }
    }
}
