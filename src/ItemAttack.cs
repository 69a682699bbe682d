/*
 * Runs the combat effect of a consumable attack item. Execute announces the use, then runs every
 * branch its flags enable in a fixed order (grenade blast, nanite damage-over-time, party cleanse,
 * named instant kill, summon), waits, and then spends the item or one of its charges. GetTooltip
 * previews TU cost, damage and targets without acting. The grenade and named branches first call
 * CalculateSecondaryTargets, which stores the center, left and right characters in fields that
 * GrenadeAttack and DoNamedAttack read later, so that call must come first. Random status effects
 * from FLAG_Effects go through ApplyEffect on each character hit.
 */
using Boo.Lang.Runtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemAttack : Ability
{
    /// <summary>
    /// Must be set before Execute or GetTooltip run: its TuCost feeds the tooltip, and Execute
    /// destroys it or takes a charge from it at the end.
    /// </summary>
    public Item_Consumable_Combat_Attack item;
    public string ItemDisplayName;
    public string useWord;
    public int itemDamage;
    public float DmgMod;
    /// <summary>
    /// Used three ways: the tick count passed to the nanite damage-over-time, the number of debuffs
    /// cleansed from each character, and the number shown in the cleanse tooltip.
    /// </summary>
    public int effectCount;
    public bool FLAG_SingleTarget;
    /// <summary>
    /// Empty means no named attack. Any other value makes Execute skip the plain grenade branch and
    /// run DoNamedAttack, which matches this value against a character's InternalName or tags.
    /// </summary>
    public string FLAG_TargetMustHaveName;
    public bool FLAG_Grenade;
    public bool FLAG_Nanite;
    /// <summary>
    /// Count passed to PurgeBuffs on each character that a grenade hit lands on; zero or less skips
    /// purging.
    /// </summary>
    public int FLAG_PurgeTargetBuffs;
    public bool FLAG_PartyCleanse;
    public string FLAG_Summon;
    /// <summary>
    /// ApplyEffect picks one entry at random per call. Only "STUN", "DAZE", "CONFUSE" and "CHARM"
    /// do anything; other strings are ignored.
    /// </summary>
    public List<string> FLAG_Effects;
    public int FLAG_StunAmount;
    public int FLAG_DazeAmount;
    public int FLAG_ConfuseDuration;
    public int FLAG_CharmDuration;
    public string CastSound;
    /// <summary>
    /// Damage multiplier for the left and right neighbours of a grenade target. Zero or less turns
    /// off neighbour targeting in the tooltip, in target selection and in GrenadeAttack.
    /// </summary>
    public float Grenade_AdjacentDmgMod;

    /// <summary>
    /// Written by CalculateSecondaryTargets and read later by GrenadeAttack and DoNamedAttack after
    /// their delays.
    /// </summary>
    Character target_center;
    Character target_left;
    Character target_right;
    /// <summary>
    /// Prefab loaded on first use and cached, so the tooltip and Execute share one load.
    /// </summary>
    GameObject summon;

    /// <summary>
    /// Returns without effect if the caster or target is missing or dead, or if the list is null or
    /// empty. Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can
    /// be picked. With ["STUN","DAZE"], each has a 50% chance. The chosen effect applies only if
    /// its amount or duration field is positive.
    /// </summary>
    public override void ApplyEffect(Character t)
    {
        if (!_caster) return;
        if (!_caster.GetIsAlive()) return;
        if (!t) return;
        if (!t.GetIsAlive()) return;
        if (FLAG_Effects == null) return;
        
        if(FLAG_Effects.Count <= 0) return;

        var randomEffectString = FLAG_Effects[Random.Range(0, FLAG_Effects.Count)];
        if(!string.IsNullOrEmpty(randomEffectString) && randomEffectString != string.Empty) {
            switch(randomEffectString){
                
                case "STUN":
                    if(FLAG_StunAmount > 0)
                        ApplyStun(t, _caster, FLAG_StunAmount);
                    break;
                
                case "DAZE":
                    if(FLAG_DazeAmount > 0)
                        TuPushFast(t, FLAG_DazeAmount);
                    break;

                case "CONFUSE":
                    if(FLAG_ConfuseDuration > 0)
                        ApplyConfusion(t, _caster, 100, FLAG_ConfuseDuration);
                    break;
                case "CHARM":
                    if(FLAG_CharmDuration > 0)
                        ApplyCharm(t, _caster, 100, FLAG_CharmDuration);
                    break;
            }
        }        
    }

    /// <summary>
    /// The effect list starts empty, so ApplyEffect does nothing until entries are added. The
    /// named-attack and summon strings start empty, so those branches are off by default.
    /// </summary>
    public ItemAttack()
    {
        ItemDisplayName = string.Empty;
        useWord = "uses";
        itemDamage = 1;
        DmgMod = 0.1f;
        effectCount = 1;
        FLAG_SingleTarget = true;
        FLAG_TargetMustHaveName = string.Empty;
        FLAG_Summon = string.Empty;
        FLAG_Effects = new List<string>();
        CastSound = string.Empty;
    }

    public override IEnumerator Execute()
    {
        // Builds "<caster name> <useWord> <ItemDisplayName>", shows it for one second, and waits
        // that second before any effect plays.
        CreateMessage(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(_caster.GetName(), " "), useWord), " "), ItemDisplayName), 1f);
        yield return new WaitForSeconds(1f);
        // The branches are not exclusive: each enabled one runs to completion before the next. The
        // grenade branch is skipped when a named target is set because DoNamedAttack does its own
        // neighbour handling.
        if (FLAG_Grenade && FLAG_TargetMustHaveName == string.Empty)
            yield return StartCoroutine(DoGrenadeAttack());
        if (FLAG_Nanite)
            yield return StartCoroutine(DoNaniteAttack());
        if (FLAG_PartyCleanse)
            yield return StartCoroutine(DoPartyCleanse());
        if (FLAG_TargetMustHaveName != string.Empty && (bool)_target)
            yield return StartCoroutine(DoNamedAttack());
        if (FLAG_Summon != string.Empty)
        {
            if (!summon)
                summon = (GameObject)Resources.Load(RuntimeServices.op_Addition("Prefabs/ItemSummons/", FLAG_Summon));
            // Adds the summoned character with a TU value 5 above the caster's current TU.
            Character spawned = CombatManagerScript.AddNpc(summon, (_caster.GetTu() + 5), true);
            if (CastSound != string.Empty) PlaySound(CastSound);
            // Waits one frame before reading the spawned character's health component.
            yield return null;
            if ((bool)spawned)
            {
                EFFECT_ModHealth component = spawned.gameObject.GetComponent<EFFECT_ModHealth>();
                if ((bool)component)
                {
                    // Clamps healthBoost from below before activating it: -1.5 becomes -0.9, while
                    // -0.5 is left unchanged.
                    if (component.healthBoost < -0.9f)
                        component.healthBoost = -0.9f;
                    component.ActivateHealthMod();
                }
            }
        }
        yield return new WaitForSeconds(2.0f);
        // DestroyOnConsume removes the item outright. Otherwise one charge is taken, and the item
        // is destroyed only if the remaining count is zero or less and DestroyAtZeroCharges is
        // set. For example, 1 charge drops to 0 and the item is destroyed.
        if (item.DestroyOnConsume)
            Game.GetPlayerInfo().Inventory.DestroyItem(item);
        else if (item.AdjustCharges(-1) <= 0 && item.DestroyAtZeroCharges)
            Game.GetPlayerInfo().Inventory.DestroyItem(item);
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        ItemAttack itemAttack = this;
        // Item cost plus the caster's modifier, floored at 5: a cost of 8 with a modifier of -5
        // gives 3, which shows as 5.
        int tuCost = item.TuCost + _casterTuMod;
        if (tuCost < 5)
            tuCost = 5;
        tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost, " Time Units");
        tooltip.text_title.text = ItemDisplayName;
        int damage = itemDamage;
        // The int cast truncates: 10 damage with a 0.25 modifier gives 12.5, shown as 12.
        if (_casterDmgMod != 0)
            damage = (int)(damage + damage * _casterDmgMod);
        tooltip.text_hit.text = GetHitString(GetHitChance());
        if (FLAG_Grenade)
        {
            tooltip.text_damage.text = damage.ToString();
            tooltip.SetDamageHeader("DAMAGE TO PRIMARY TARGET");
            // Besides the text, a grenade tooltip draws the primary and neighbour target ellipses.
            itemAttack.DoTargeting_Grenade();
        }
        if (FLAG_Nanite)
        {
            // Shows a 100% hit chance because DoNaniteAttack deals damage without a hit roll.
            tooltip.text_hit.text = GetHitString(100f);
            tooltip.text_damage.text = damage.ToString();
            tooltip.SetDamageHeader("DAMAGE");
            CombatTargetingScript.CreateElipse(_target, false);
        }
        if (FLAG_PartyCleanse)
        {
            tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("CLEANSE ", effectCount), " DEBUFFS");
            tooltip.SetDamageHeader("FROM ALL ALLIES");
            CombatTargetingScript.CreateElipse(_target, false);
        }
        if (FLAG_Summon != string.Empty)
        {
            if (!summon)
                summon = (GameObject)Resources.Load(RuntimeServices.op_Addition("Prefabs/ItemSummons/", FLAG_Summon));
            // The summon line appears only if the prefab loaded. The prefab is expected to carry a
            // Character component.
            if ((bool)summon)
            {
                tooltip.text_special.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Summon a ", summon.GetComponent<Character>().GetName()), ".");
            }
        }
        // Keeps the tooltip in tooltipCreated and returns the clamped TU cost to the caller.
        tooltipCreated = tooltip;
        return tuCost;
    }

    /// <summary>
    /// Fixes the three targets before the 2.2 s throw delay, then resolves hits in GrenadeAttack.
    /// CastSound replaces the default frag sound when it is set.
    /// </summary>
    IEnumerator DoGrenadeAttack()
    {
        CalculateSecondaryTargets();
        if (CastSound == string.Empty)
            PlayPositionalFMODEvent("event:/abilities/soldier/frag", _target);
        else
            PlayPositionalFMODEvent(CastSound, _target);

        GameObject nade = Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Grenade/Soldier_GrenadeToss"), _target.transform.position, Quaternion.identity) as GameObject;
        // A negative x scale on the target means it faces the other way, so the toss effect's x
        // scale is negated to mirror it too.
        if (_target.transform.localScale.x < 0)
        {
            float f_localScaleX = -nade.transform.localScale.x;
            Vector3 v_localscale = nade.transform.localScale;
            v_localscale.x = f_localScaleX;
            nade.transform.localScale = v_localscale;
        }
        yield return new WaitForSeconds(2.2f);
        GrenadeAttack();
        yield break;
    }

    IEnumerator DoNaniteAttack()
    {
        PlayPositionalFMODEvent("event:/abilities/soldier/frag", _target);

        GameObject nade = Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Grenade/Soldier_GrenadeToss"), _target.transform.position, Quaternion.identity) as GameObject;
        if (_target.transform.localScale.x < 0)
        {
            float f_localScaleX = -nade.transform.localScale.x;
            Vector3 v_localscale = nade.transform.localScale;
            v_localscale.x = f_localScaleX;
            nade.transform.localScale = v_localscale;
        }
        yield return new WaitForSeconds(2.2f);

        // Damage is itemDamage × (1 + _casterDmgMod) kept as a float, for example 10 with 0.2
        // gives 12. The same value seeds the damage-over-time, which runs for effectCount ticks.
        float damage = itemDamage;
        damage += damage * _casterDmgMod;
        InflictDamage(_target, _caster, damage, false, true, true, ElementType.Nanite);

        // The damage-over-time component is added straight onto the target, carries the nanite
        // element, moves on when its host dies, and does not hit shields.
        EFFECT_Generic_DoT dotEffect = _target.gameObject.AddComponent<EFFECT_Generic_DoT>();
        dotEffect.elementType = ElementType.Nanite;
        dotEffect.display_name = "Nanohive";
        dotEffect.SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Nanohive_Particle"));
        dotEffect.jumpWhenTargetDies = true;
        dotEffect.hitShields = false;
        dotEffect.Init(_target, _caster, damage, effectCount);

        if (FLAG_Effects.Count > 0)
            ApplyEffect(_target);
           
        DoScreenShake(0.01f, 1f);
        yield break;
    }

    /// <summary>
    /// After a 2 s delay, InstaKill checks the target and, for grenade items, the left and right
    /// neighbours as well. A missing neighbour is ignored.
    /// </summary>
    IEnumerator DoNamedAttack()
    {
        PlayPositionalFMODEvent("event:/abilities/soldier/betty_atk", _target);
        if (FLAG_Grenade)
            CalculateSecondaryTargets();

        GameObject nade = Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Grenade/Soldier_Magnetronc_Toss"), _target.transform.position, Quaternion.identity) as GameObject;
        if (_target.transform.localScale.x < 0)
        {
            float f_localScaleX = -nade.transform.localScale.x;
            Vector3 v_localscale = nade.transform.localScale;
            v_localscale.x = f_localScaleX;
            nade.transform.localScale = v_localscale;
        }
        yield return new WaitForSeconds(2f);
        PlaySound("event:/abilities/soldier/magnetronc");
        InstaKill(_target);
        if (FLAG_Grenade)
        {
            InstaKill(target_right);
            InstaKill(target_left);
        }
        yield break;
    }

    /// <summary>
    /// Kills the character if its InternalName or one of its tags equals FLAG_TargetMustHaveName.
    /// If neither matches, it shows a "has no effect" message. A null character is ignored.
    /// </summary>
    void InstaKill(Character t)
    {
        if (!t) return;
       
        bool killed = false;

        if (t.InternalName == FLAG_TargetMustHaveName)
        {
            t.DoDeath();
            killed = true;
        }

        if (t.HasTag(FLAG_TargetMustHaveName))
        {
            t.DoDeath();
            killed = true;
        }

        if (!killed)
            CreateMessage(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(ItemDisplayName, " has no effect on "), t.GetName()), "!"), 1f);
   
    }

    IEnumerator DoPartyCleanse()
    {
        PlayPositionalFMODEvent("event:/abilities/smuggler/flashbang", _target);

        GameObject flashbang = Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Smuggler/Flashbang/Smuggler_FlashbangToss"), _target.transform.position, Quaternion.identity) as GameObject;
        if (_target.transform.localScale.x < 0)
        {
            float f_localScaleX = -flashbang.transform.localScale.x;
            Vector3 v_localscale = flashbang.transform.localScale;
            v_localscale.x = f_localScaleX;
            flashbang.transform.localScale = v_localscale;
        }
        yield return new WaitForSeconds(2.2f);

        // The counter is reset for each character, so every non-null entry gets effectCount calls
        // to CleanseDebuff. For example, 2 with three characters gives six calls.
        int i = effectCount;
        Character[] allies = CombatManagerScript.GetPlayerAndNpcArray();
        for (int index = 0; index < allies.Length; index++)
        {
            if (!allies[index])
                continue;
            
            i = effectCount;
            while (i > 0)
            {
                i--;
                allies[index].CleanseDebuff();
            }
        }
        yield break;
    }
      
    /// <summary>
    /// Uses the same slot-neighbour table as CalculateSecondaryTargets so the preview matches who
    /// gets hit. The primary ellipse is drawn last, with the true flag.
    /// </summary>
    void DoTargeting_Grenade()
    {
        CombatTargetingScript.ClearElipseArray();
        UpdateMobSlots();
        int slotId = _target.GetSlotId();
        // Slot 0 neighbours m1 and m2, slot 1 m3 and m0, slot 2 m0 and m4, slot 3 only m1, slot 4
        // only m2. Any other slot gets no neighbours.
        if (Grenade_AdjacentDmgMod > 0.0f)
        {
            switch (slotId)
            {
                case 0:
                    CombatTargetingScript.CreateElipse(m1, false);
                    CombatTargetingScript.CreateElipse(m2, false);
                    break;

                case 1:
                    CombatTargetingScript.CreateElipse(m3, false);
                    CombatTargetingScript.CreateElipse(m0, false);
                    break;

                case 2:
                    CombatTargetingScript.CreateElipse(m0, false);
                    CombatTargetingScript.CreateElipse(m4, false);
                    break;

                case 3:
                    CombatTargetingScript.CreateElipse(m1, false);
                    break;

                case 4:
                    CombatTargetingScript.CreateElipse(m2, false);
                    break;
            }
        }
        CombatTargetingScript.CreateElipse(_target, true);
    }

    /// <summary>
    /// Refreshes the mob slots, then maps the target's slot to its neighbours. For example, a
    /// target in slot 1 gives right = m3 and left = m0, while slot 3 gives only a left neighbour.
    /// </summary>
    void CalculateSecondaryTargets()
    {
        UpdateMobSlots();
        int slotId = _target.GetSlotId();
        target_center = _target;
        if (Grenade_AdjacentDmgMod > 0.0f)
        {
            target_left = null;
            target_right = null;
            switch (slotId)
            {
                case 0:
                    target_right = m1;
                    target_left = m2;
                    break;

                case 1:
                    target_right = m3;
                    target_left = m0;
                    break;

                case 2:
                    target_right = m0;
                    target_left = m4;
                    break;

                case 3:
                    target_left = m1;
                    break;

                case 4:
                    target_right = m2;
                    break;
            }
        }
    }

    /// <summary>
    /// Drops neighbours that died during the delay. Each remaining target rolls HitCheck on its
    /// own. On a hit the target has buffs purged, takes damage and gets a random effect; on a miss
    /// it shows "MISS". The center takes itemDamage × (1 + mod), and each neighbour takes
    /// itemDamage × Grenade_AdjacentDmgMod × (1 + mod). For example, 20 damage with 0.5 and 0.1
    /// gives 22 to the center and 11 to each neighbour.
    /// </summary>
    void GrenadeAttack()
    {

        DoScreenShake(0.01f, 1f);
        if (target_right != null && !target_right.GetIsAlive())
            target_right = null;
        if (target_left != null && !target_left.GetIsAlive())
            target_left = null;
        
        float damage = 0;
        if (CombatManagerScript.HitCheck(_caster, target_center, 0.0f) == true)
        {
            if (FLAG_PurgeTargetBuffs > 0)
                target_center.PurgeBuffs(FLAG_PurgeTargetBuffs);
            damage = itemDamage;
            damage += damage * _casterDmgMod;
            InflictDamage(target_center, _caster, damage, true, true, true);

            if (FLAG_Effects.Count > 0)
                ApplyEffect(target_center);
        }
        else
            CombatManagerScript.CreatePopUpMessageFloating(target_center, "MISS");

        // With neighbour damage turned off, only the center is resolved.
        if (!(Grenade_AdjacentDmgMod > 0.0f)) return;
        
        if (target_left != null)
        {
            if (CombatManagerScript.HitCheck(_caster, target_left, 0.0f) == true)
            {
                if (FLAG_PurgeTargetBuffs > 0)
                    target_left.PurgeBuffs(FLAG_PurgeTargetBuffs);
                damage = itemDamage;
                damage *= Grenade_AdjacentDmgMod;
                damage += damage * _casterDmgMod;
                InflictDamage(target_left, _caster, damage, true, true, true);

                if (FLAG_Effects.Count > 0)
                    ApplyEffect(target_left);
            }
            else
                CombatManagerScript.CreatePopUpMessageFloating(target_left, "MISS");
        }
        if (target_right == null)
            return;
        
        if (CombatManagerScript.HitCheck(_caster, target_right, 0.0f) == true)
        {
            if (FLAG_PurgeTargetBuffs > 0)
                target_right.PurgeBuffs(FLAG_PurgeTargetBuffs);
            damage = itemDamage;
            damage *= Grenade_AdjacentDmgMod;
            damage += damage * _casterDmgMod;
            InflictDamage(target_right, _caster, damage, true, true, true);

            if (FLAG_Effects.Count > 0)
                ApplyEffect(target_right);
        }
        else
            CombatManagerScript.CreatePopUpMessageFloating(target_right, "MISS");
    }
}
