/*
 * Implements a pistol ability that stores charges from critical hits and spends them all in one
 * volley. Crit() adds charges up to maxCharges. Execute() plays a slowed cinematic that marks
 * random transforms of the target, then fires one weapon attack per stored charge.
 * Finished_Showdown() clears the charges, raises maxCharges toward chargeLimit and adds coolGrow
 * to the cooldown. MissionStart() undoes that growth at the start of each mission.
 * SetLeveledStats() supplies the per-rank damage, charge ceiling and cooldown growth that the
 * text, tooltip and attacks read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using FMOD.Studio;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]
public class Ability_Showdown : Ability
{
    /// <summary>
    /// Current stored charges: raised by Crit(), read as the shot count in Execute(), and zeroed by
    /// MissionStart(), CombatInit() and Finished_Showdown().
    /// </summary>
    private int charges;

    /// <summary>
    /// Starting value of maxCharges each mission; it also appears in the menu text.
    /// </summary>
    private int baseCharges = 3;

    /// <summary>
    /// Cap on charges. It grows by 1 per use, never past chargeLimit.
    /// </summary>
    private int maxCharges = 3;

    /// <summary>
    /// Ceiling for maxCharges, set by rank in SetLeveledStats().
    /// </summary>
    private int chargeLimit = 5;

    /// <summary>
    /// Crit chance modifier applied when a rank 2+ Showdown hits a target it has hit before; the
    /// text shows it as 1 × 100 = 100%.
    /// </summary>
    private float finalShowdown = 1f;

    /// <summary>
    /// Turns added to _cooldown after each use, set by rank.
    /// </summary>
    private int coolGrow = 5;

    private int coolBase = 5;

    private string _useReqMetTextB;

    public GameObject p_cinematic;

    private Animator anim;

    public GameObject p_cross;

    private Transform[] bones;

    /// <summary>
    /// Target transforms picked for cross markers; rebuilt on every Execute().
    /// </summary>
    private List<Transform> valid = new List<Transform>();

    private float slowTime = 0.2f;

    private float post = 0.2f;

    private float crossPause = 0.1f;

    /// <summary>
    /// Integer upper bound for Random.Range, which excludes it, so the extra pause multiplier is 0,
    /// 1 or 2.
    /// </summary>
    private int crossRandomizeDelay = 3;

    /// <summary>
    /// Per-shot share of the rank 3 damage-caused boost, summed across shots in Execute().
    /// </summary>
    private float dmgBoost = 0.05f;

    private PASSIVE_DualWield smuggler;

    private bool isDualWield;

    /// <summary>
    /// While positive, each cross waits the longer randomized pause; once it reaches zero, crosses
    /// come 0.02 s apart. It is decremented once per cross.
    /// </summary>
    public int crossMax = 3;

    /// <summary>
    /// Restores mission-start values, so charge and cooldown growth from earlier uses lasts only
    /// one mission.
    /// </summary>
    public override void MissionStart()
    {
        maxCharges = baseCharges;
        _cooldown = coolBase;
        charges = 0;
    }

    /// <summary>
    /// Clears charges for the new combat and, if any rank is invested, attaches EFFECT_Showdown to
    /// the first player whose class internal name is "Smuggler". The effect is added only if that
    /// player is alive, and the loop stops at that player either way.
    /// </summary>
    public override void CombatInit()
    {
        charges = 0;
        if (PointsInvested() > 0)
        {
            Character[] playerArray = CombatManagerScript.GetPlayerArray();
            for (int i = 0; i < playerArray.Length; i++)
            {
                PlayerCharacter playerCharacter = playerArray[i] as PlayerCharacter;
                if (!playerCharacter || !(playerCharacter.Class.InternalName.ToString() == "Smuggler"))
                {
                    continue;
                }
                if (playerCharacter.GetIsAlive() == true)
                {
                    EFFECT_Showdown eFFECT_Showdown = playerArray[i].gameObject.AddComponent<EFFECT_Showdown>();
                    eFFECT_Showdown.caster = playerArray[i];
                    eFFECT_Showdown.target = playerArray[i];
                    eFFECT_Showdown.abilityLevel = PointsInvested();
                    eFFECT_Showdown.reference = this;
                }
                break;
            }
        }
    }

    /// <summary>
    /// SetLeveledStats runs last, so the rank values it sets are in place before any text or
    /// tooltip reads them.
    /// </summary>
    public override void Init()
    {
        _name = "Showdown";
        _tuMod = 1f;
        _cooldown = coolBase;
        _useReqMetText = "Requires 1+ charges. Score crits to build charges!";
        _useReqMetTextB = "Requires Pistol";
        _useCasterWeapon = true;
        _isGunslingerAbility = true;
        TargetsSingleEnemy = true;
        SetLeveledStats(PointsInvested());
    }

    /// <summary>
    /// Ranks 0 and 1 share values; points outside 0–3 leave the fields unchanged. For example, rank
    /// 3 gives 110% damage per shot, a limit of 9 charges and +2 cooldown turns per use.
    /// </summary>
    public override void SetLeveledStats(int points)
    {
        if (points == 0 || points == 1)
        {
            _dmgMod = 1f;
            chargeLimit = 5;
            coolGrow = 5;
        }
        else if (points == 2)
        {
            _dmgMod = 1.05f;
            chargeLimit = 7;
            coolGrow = 3;
        }
        else if (points == 3)
        {
            _dmgMod = 1.1f;
            chargeLimit = 9;
            coolGrow = 2;
        }
    }

    public override string GetDescriptiveText()
    {
        return GetMenuText();
    }

    /// <summary>
    /// Builds the description by chaining RuntimeServices.op_Addition, with numbers placed between
    /// lC and lCe. Rank-gated lines are added for invested ranks, and preview lines built from
    /// _rankTwoTextPreview and _rankThreeTextPreview for ranks not yet reached.
    /// </summary>
    public override string GetMenuText()
    {
        string text = string.Empty;
        text = RuntimeServices.op_Addition(text, "When you crit, this ability gains a charge. Activate to use all charges ");
        text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("and shoot for ", lC), Mathf.Round(_dmgMod * 100f)), "%"), lCe), " weapon damage for each charge.\n\n"));
        text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("Begins each mission with a max of ", baseCharges), " charges. "));
        text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Each use increases max charges by 1 and the cooldown by ", lC), coolGrow), lCe), " turns for the rest of the mission. "));
        text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Increases up to ", lC), chargeLimit), lCe), " max charges."));
        if (PointsInvested() >= 2)
        {
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n\nUsing Showdown a second time on the same target boost the crit chance by ", lC), Mathf.Round(finalShowdown * 100f)), "%"), lCe), "."));
        }
        if (PointsInvested() >= 3)
        {
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\nEach charge used by Showdown boosts all damage you deal ", lC), Mathf.Round(dmgBoost * 100f)), "%"), lCe), " for 3 turns."));
        }
        if (PointsInvested() < 1)
        {
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoTextPreview), lG), "Using Showdown a second time on the same target boost the crit chance by "), Mathf.Round(finalShowdown * 100f)), "%."), lCe));
        }
        if (PointsInvested() < 2)
        {
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeTextPreview), lG), "Each charge used by Showdown boosts all damage you deal "), Mathf.Round(dmgBoost * 100f)), "% for 3 turns."), lCe));
        }
        return text;
    }

    /// <summary>
    /// Reads the current rank's fields, then adds the text for the next rank: the rank two text at
    /// rank 1, the rank three text at rank 2.
    /// </summary>
    public override string GetMenuText_NextLevel()
    {
        string text = string.Empty;
        text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Shoot for ", lC), Mathf.Round(_dmgMod * 100f)), "%"), lCe), " weapon damage for each charge. "));
        text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Increases up to ", lC), chargeLimit), lCe), " max charges and each use increases cooldown by "), lC), coolGrow), lCe), " turns."));
        if (PointsInvested() == 1)
        {
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoText), lC), "Using Showdown a second time on the same target boost the crit chance by "), Mathf.Round(finalShowdown * 100f)), "%."), lCe));
        }
        if (PointsInvested() == 2)
        {
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeText), lC), "Each charge used by Showdown boosts all damage you deal "), Mathf.Round(dmgBoost * 100f)), "% for 3 turns."), lCe));
        }
        return text;
    }

    /// <summary>
    /// Scales the weapon cost by _tuMod, rounds to a multiple of 5, adds _casterTuMod, truncates to
    /// int and floors the result at 5. For example, TUCost 20, _tuMod 1 and _casterTuMod -2 give
    /// 18.
    /// </summary>
    public override int GetTuCost()
    {
        float cost = Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5f + _casterTuMod;
        int tuCost = (int)cost;
        if (tuCost < 5)
        {
            tuCost = 5;
        }
        return tuCost;
    }

    /// <summary>
    /// A crit at the cap is lost. With maxCharges 3 and charges already 3, charges stays 3.
    /// </summary>
    public virtual void Crit()
    {
        charges++;
        if (charges > maxCharges)
        {
            charges = maxCharges;
        }
    }

    /// <summary>
    /// Fills the tooltip and returns the TU cost. The damage range is weapon damage × _dmgMod ×
    /// 1.5, plus the _casterDmgMod fraction of that, times charges. For example, DamageMin 12 at
    /// rank 3 with no caster modifier gives 12 × 1.1 × 1.5 = 19.8; with 3 charges that shows as
    /// Mathf.Round(59.4) = 59.
    /// </summary>
    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        int tuCost = 5;
        tuCost = GetTuCost();
        tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
        tooltip.text_title.text = _name;
        if (charges > 0)
        {
            isDualWield = false;
            smuggler = _caster.gameObject.GetComponent<PASSIVE_DualWield>();
            if ((bool)smuggler && smuggler.abilityLevel > 0 && _caster.Inventory.GetWeapon().Category == Item_Weapon.WeaponCategory.Pistol)
            {
                isDualWield = true;
            }
            dmgMin = _casterWeapon.DamageMin;
            dmgMax = _casterWeapon.DamageMax;
            dmgMin *= _dmgMod;
            dmgMax *= _dmgMod;
            dmgMin *= 1.5f;
            dmgMax *= 1.5f;
            dmgMin += dmgMin * _casterDmgMod;
            dmgMax += dmgMax * _casterDmgMod;
            hC = GetHitChance();
            string hitString = GetHitString(hC);
            tooltip.text_hit.text = hitString;
            tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Mathf.Round(dmgMin * charges).ToString(), " - "), Mathf.Round(dmgMax * charges).ToString());
            if (charges == 1)
            {
                tooltip.SetDamageHeader(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("DAMAGE ( ", charges), " / "), maxCharges), " CHARGES )"));
            }
            else
            {
                tooltip.SetDamageHeader(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("DAMAGE ( ", charges), " / "), maxCharges), " CHARGES )"));
            }
            tooltip.text_special.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Each use increases cooldown by ", coolGrow), " turns and maximum charges by 1, up to "), chargeLimit), " charges. ");
        }
        else
        {
            tooltip.text_special.text = "Score critical hits to build charges!";
        }
        tooltipCreated = tooltip;
        // Both failure checks run separately, so a tooltip with no charges and no pistol calls
        // AbilityFail twice.
        if (charges < 1)
        {
            AbilityFail(_useReqMetText);
        }
        if (_casterWeapon.Category != Item_Weapon.WeaponCategory.Pistol)
        {
            AbilityFail(_useReqMetTextB);
        }
        CombatTargetingScript.CreateElipse(_target, true);
        return tuCost;
    }

    /// <summary>
    /// Checks the caster's currently equipped weapon, not _casterWeapon, and needs at least one
    /// stored charge.
    /// </summary>
    public override bool RequirementsAreMet(Character caster, Character target)
    {
        if (caster.Inventory.GetWeapon().Category != Item_Weapon.WeaponCategory.Pistol)
        {
            return false;
        }
        if (charges >= 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Coroutine that runs the whole use: repeat-target check, cinematic and cross markers under
    /// slowed time, then one attack per charge, ending in Finished_Showdown().
    /// </summary>
    public override IEnumerator Execute()
    {
        DoChromaEffect(0);
        EventInstance snapshot = PlaySound("event:/abilities/smuggler/showdown");
        ParameterInstance param = null;
        // The "finish" parameter is set to 1 after the crosses are cleared, moving the sound on to
        // its ending.
        snapshot.getParameter("finish", out param);
        // Cleared on every use so the bonus applies only when the marker search below finds the
        // target's earlier marker.
        _critChanceMod = 0;
        Effect effect = null;
        Effect[] components = _target.gameObject.GetComponents<Effect>();
        int i = 0;
        int length = components.Length;
        // A hidden persistent marker on the target records that Showdown hit it before; finding it
        // sets the repeat-target crit bonus for this use at rank 2 and above.
        while (i < length)
        {
            if ((bool)components[i] && components[i].internal_name == "SMUGGLER_SHOWDOWN")
            {
                if (PointsInvested() >= 2)
                {
                    _critChanceMod = finalShowdown;
                }
                effect = components[i];
                break;
            }
            i++;
        }
        // The first use on a target adds the marker, so the next use on that target finds it.
        if (!effect)
        {
            effect = _target.gameObject.AddComponent<Effect>();
            effect.internal_name = "SMUGGLER_SHOWDOWN";
            effect.isHidden = true;
            effect.isPersistent = true;
        }
        // The shot count is copied here; charges itself is not cleared until Finished_Showdown().
        int shots = charges;
        GameObject gameObject = Instantiate(p_cinematic);
        Camera battleUi = CombatManagerScript.BattleUi;
        gameObject.GetComponent<Canvas>().worldCamera = battleUi;
        RectTransform cin = gameObject.GetComponent<RectTransform>();
        // Waits one frame after spawning the cinematic before starting the camera animation and
        // reading its Animator.
        yield return null;
        Game.PlayBattleCamAnim("BattleCam_Smuggler_Showdown");
        anim = gameObject.GetComponent<Animator>();
        // Includes the target's own transform and inactive children. The loop swaps each slot with
        // a random index from 0 to Length-1 to shuffle the order.
        bones = _target.gameObject.GetComponentsInChildren<Transform>(true);
        int j = 0;
        for (j = 0; j < bones.Length; j++)
        {
            int swapIndex = Random.Range(0, bones.Length);
            Transform transform = bones[j];
            bones[j] = bones[swapIndex];
            bones[swapIndex] = transform;
        }
        valid = new List<Transform>();
        // Crosses are capped by the number of transforms, but shots are not. With 5 charges and 3
        // transforms, 3 crosses appear and 5 shots still fire.
        int crossCount = charges;
        if (crossCount > bones.Length)
        {
            crossCount = bones.Length;
        }
        for (j = 0; j < crossCount; j++)
        {
            if ((bool)bones[j])
            {
                valid.Add(bones[j]);
            }
        }
        List<GameObject> insts = new List<GameObject>();
        // WaitForSeconds counts scaled time, so at scale 0.2 the 0.1 s wait lasts about 0.5 s of
        // real time.
        Game.SetTimeScale(slowTime);
        yield return new WaitForSeconds(0.1f);
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(valid);
        while (enumerator.MoveNext())
        {
            Transform bone = (Transform)enumerator.Current;
            if ((bool)bone)
            {
                PlaySound("event:/abilities/smuggler/showdown_x", _target);
                // The cross is placed at the transform's world position, its local z is flattened,
                // and it gets a random tilt of -15 to 14 degrees. Its anchoredPosition is then
                // overwritten from the viewport mapping below.
                GameObject cross = Instantiate(p_cross);
                cross.transform.parent = gameObject.transform;
                cross.transform.localScale = Vector3.one;
                cross.transform.position = bone.position;
                UnityRuntimeServices.Update(enumerator, bone);
                Vector3 localPosition = cross.transform.localPosition;
                localPosition.z = 0f;
                cross.transform.localPosition = localPosition;
                float angleZ = cross.transform.localEulerAngles.z + Random.Range(-15, 15);
                Vector3 localEulerAngles = cross.transform.localEulerAngles;
                localEulerAngles.z = angleZ;
                cross.transform.localEulerAngles = localEulerAngles;
                Vector2 viewport = battleUi.WorldToViewportPoint(bone.position);
                UnityRuntimeServices.Update(enumerator, bone);
                // Maps viewport 0–1 onto canvas coordinates centred on the middle. For example,
                // viewport x 0.75 on a 1920-wide canvas gives 1440 − 960 = 480.
                Vector2 zero = new Vector2(viewport.x * cin.sizeDelta.x - cin.sizeDelta.x * 0.5f, viewport.y * cin.sizeDelta.y - cin.sizeDelta.y * 0.5f);
                cross.GetComponent<RectTransform>().anchoredPosition = zero;
                insts.Add(cross);
                if (crossMax > 0)
                {
                    // The pause is crossPause × (1 + 0, 1 or 2), so 0.1, 0.2 or 0.3 s of scaled
                    // time.
                    yield return new WaitForSeconds(crossPause + Random.Range(0, crossRandomizeDelay) * crossPause);
                }
                else
                {
                    yield return new WaitForSeconds(0.02f);
                }
                crossMax--;
            }
        }
        // After a short hold the crosses are destroyed, and the camera and time scale are restored
        // before any shot fires.
        yield return new WaitForSeconds(post);
        IEnumerator instEnumerator = UnityRuntimeServices.GetEnumerator(insts);
        while (instEnumerator.MoveNext())
        {
            GameObject inst = (GameObject)instEnumerator.Current;
            if ((bool)inst)
            {
                Object.Destroy(inst);
                UnityRuntimeServices.Update(instEnumerator, inst);
            }
        }
        Game.PlayBattleCamAnim("BattleCam_Default");
        Game.ReleaseTimeScale();
        if (param != null)
        {
            param.setValue(1f);
        }
        // Inside the loop the delay is set to 0, so shots follow one another with zero-second
        // waits; 0.1 remains only if no shot runs.
        _completeDelay = 0.1f;
        while (shots > 0)
        {
            _completeDelay = 0f;
            shots--;
            // If the target disappears mid-volley, the remaining shots are dropped. The finish
            // still runs, so charges reset and the cooldown still grows.
            if (!_target)
            {
                shots = 0;
                StartCoroutine(Finished_Showdown());
                yield break;
            }
            DoChromaEffect(Random.Range(1, 8));
            DoWeaponAttack(_dmgMod, true);
            // Folds earlier boosts with this name into one new effect with a fresh 3-turn
            // duration. Over three shots, starting with no earlier boost, the total grows 0.05,
            // 0.10, 0.15.
            if (PointsInvested() >= 3)
            {
                EFFECT_ModDamageCaused[] boosts = _caster.GetComponents<EFFECT_ModDamageCaused>();
                float totalBoost = dmgBoost;
                int boostCount = boosts.Length;
                int k = 0;
                while (k < boostCount)
                {
                    if ((bool)boosts[k] && boosts[k].internal_name == "SMUGGLER_SHOWDOWN_BOOST")
                    {
                        totalBoost += boosts[k].amount;
                        boosts[k].RemoveEffect();
                    }
                    k++;
                }
                EFFECT_ModDamageCaused eFFECT_ModDamageCaused = _caster.gameObject.AddComponent<EFFECT_ModDamageCaused>();
                eFFECT_ModDamageCaused.internal_name = "SMUGGLER_SHOWDOWN_BOOST";
                eFFECT_ModDamageCaused.display_nameShort = "Huckleberry";
                eFFECT_ModDamageCaused.display_name = "I'm Your Huckleberry";
                eFFECT_ModDamageCaused.Init(_caster, _caster, totalBoost, 3);
            }
            yield return new WaitForSeconds(_completeDelay);
        }
        StartCoroutine(Finished_Showdown());
    }

    /// <summary>
    /// Plays the outro, clears charges, grows maxCharges by 1 up to chargeLimit and adds coolGrow
    /// to _cooldown, capped at 99. For example, at rank 1 the first use moves maxCharges 3→4 and
    /// cooldown 5→10, the second 4→5 and 10→15, and the third leaves maxCharges at 5.
    /// </summary>
    private IEnumerator Finished_Showdown()
    {
        anim.Play("Smuggler_Showdown_Outro");
        charges = 0;
        maxCharges++;
        if (maxCharges > chargeLimit)
        {
            maxCharges = chargeLimit;
        }
        Complete(1f);
        _cooldown += coolGrow;
        if (_cooldown > 99)
        {
            _cooldown = 99;
        }
        // Time scale is already released, so this is a 0.5 s wait before the cinematic object that
        // owns the Animator is destroyed.
        yield return new WaitForSeconds(0.5f);
        if ((bool)anim)
        {
            Object.Destroy(anim.gameObject);
        }
    }
}
