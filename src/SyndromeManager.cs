/*
 * Builds Syndrome components on characters from a serialized list of templates, looked up by
 * internal name. ApplySyndrome finds the template, checks the mission-faction and combat-clone
 * rules, and passes it to Apply. Apply merges stacks, lets a protection syndrome block harmful
 * ones, copies every template field onto a new Syndrome component and runs AddictCheck to purge a
 * paired syndrome. Expired purges a finished syndrome and rolls once to chain follow-up syndromes.
 * GrievousWoundCheck picks permanent wounds from a second list by death count, and GetInstance
 * caches the SyndromeManager it finds with FindObjectOfType in a static field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
public class SyndromeManager : MonoBehaviour {
    public string DEBUG_SyndromeName = "DROPSIES";
    public Character DEBUG_Target;
    /// <summary>
    /// Templates are searched in list order by internal_name and the first match wins, so a
    /// duplicate name shadows any later entry.
    /// </summary>
    [SerializeField]
    private List<SyndromePrefab> syndromes = new List<SyndromePrefab>();
    /// <summary>
    /// These are percent thresholds against Expired's roll of 1 to 100. With 90 and 91 every roll
    /// lands in one branch, so a ZERK expiry always gives either withdrawal (rolls 1 to 90) or
    /// addiction (rolls 91 to 100). The CHOO pair works the same way.
    /// </summary>
    private int zerk_withdrawal = 90;
    private int zerk_addiction = 91;
    private int choo_withdrawal = 90;
    private int choo_addiction = 91;
    /// <summary>
    /// These are single chances out of 100 for the other follow-ups in Expired; 20 means rolls 1 to
    /// 20 apply it.
    /// </summary>
    private int mentx_addiction = 20;
    private int armrall_addiction = 10;
    private int spice_addiction = 20;
    private int tetanus_chance = 6;
    private int malfunc_chance = 20;
    /// <summary>
    /// GetInstance caches the manager here. The field is static, so it is shared program-wide and
    /// not saved with the component.
    /// </summary>
    [NonSerialized]
    private static SyndromeManager _instance;
    /// <summary>
    /// GrievousWoundCheck picks nothing unless this list has at least ten entries. Entry n can only
    /// be chosen when deathCount is above n, because the second roll tops out at deathCount*10 - 1.
    /// </summary>
    [SerializeField]
    private List<SyndromePrefab> grievousWounds = new List<SyndromePrefab>();

    public virtual void GrievousWoundCheck(PlayerCharacter pc, int deathCount){
        var self = this;
        if (deathCount > 10) deathCount = 10;
        // The first roll runs from 1 to 99, and deathCount is capped at ten. With deathCount 3 a
        // wound follows on rolls 1 to 29. A deathCount of 0 or less never gives one, and 10 always
        // does.
        if (Random.Range(1, 100) >= deathCount * 10) return;
        if (grievousWounds.Count >= 10) {
            var lower = deathCount*10;
            if (lower > 100) lower = 100;
            SyndromePrefab sp = null;
            // This roll runs from 1 to lower-1, and the last threshold it exceeds picks the entry.
            // With deathCount 3 the roll is 1 to 29, so only entries 0, 1 and 2 can come up;
            // deathCount 10 reaches all ten.
            var roll = Random.Range(1,lower);
            if (roll < 11) sp = grievousWounds[0];
							if (roll > 10 ) sp = grievousWounds[1];
							if (roll > 20 ) sp = grievousWounds[2];
							if (roll > 30 ) sp = grievousWounds[3];
							if (roll > 40 ) sp = grievousWounds[4];
							if (roll > 50 ) sp = grievousWounds[5];
							if (roll > 60 ) sp = grievousWounds[6];
							if (roll > 70 ) sp = grievousWounds[7];
							if (roll > 80 ) sp = grievousWounds[8];
							if (roll > 90 ) sp = grievousWounds[9];
            if (sp != null) {
                // The flags are written onto the shared template in the list, so they stay set for
                // later applications of that entry. isGrievous also makes Apply skip its stacking
                // and protection checks.
                if (Game.GetDifficulty() >= 2) sp.isGrievous = true; 
                else sp.isGrievous = false; 
                sp.isPermanent = true;
                self.Apply(sp, pc);
            }
        }
    }

		  /// <summary>
		  /// Step-counted syndromes go through StepPurge and the rest through Purge. One roll of 1
		  /// to 100 then feeds both the named follow-up below and the generic withdrawal check, so
		  /// both outcomes hang on the same number.
		  /// </summary>
		  public virtual void Expired(Syndrome s, Character c) {
        if (s.PurgeAfterStepCount > 0) s.StepPurge(); else s.Purge();
        var roll = Random.Range(1,101);

        //### Addiction Handling ###
        if (s.internal_name == "ZERK") {
            if (roll <= zerk_withdrawal) ApplySyndrome("ZERK_WITHDRAWAL", c);
							else if (roll >= zerk_addiction) ApplySyndrome("ZERK_ADDICTION", c);
        }
				else if (s.internal_name == "CHOO") {
            if (roll <= choo_withdrawal) ApplySyndrome("CHOO_WITHDRAWAL", c);
							else if (roll >= choo_addiction) ApplySyndrome("CHOO_ADDICTION", c);
        }
				else if (s.internal_name == "MENTX") {
            if (roll <= mentx_addiction) ApplySyndrome("MENTX_ADDICTION", c);
        }
				else if (s.internal_name == "ARMRALL") {
            if (roll <= armrall_addiction) ApplySyndrome("ARMRALL_ADDICTION", c);
        }
				else if (s.internal_name == "SPICE") {
            if (roll <= spice_addiction) ApplySyndrome("SPICE_MADNESS", c);
        }
				else if (s.internal_name == "D_WOUND") {
            if (roll <= tetanus_chance) ApplySyndrome("D_TETN", c);
        }
        else if (s.internal_name == "B_PROT") {
            if (roll <= malfunc_chance) ApplySyndrome("D_PROT", c);
        }
        //### End Addiction Handling ###

        //#### Withdrawal Handling ###
        if (s.withdrawalSyndrome != string.Empty && roll <= s.withdrawalChance) ApplySyndrome(s.withdrawalSyndrome, c);
        //#### End Withdrawal Handling ###
    }

    /// <summary>
    /// Uses the Inspector fields DEBUG_SyndromeName and DEBUG_Target.
    /// </summary>
    public virtual void ApplyDebugSyndrome() => ApplySyndrome(DEBUG_SyndromeName, DEBUG_Target);

    /// <summary>
    /// This form discards the full overload's result, so callers always get null even when a
    /// syndrome was added. It shows the popup and adds no extra stacks.
    /// </summary>
    public virtual Syndrome ApplySyndrome(string sn, Character c) {
        ApplySyndrome(sn, c, true, 0 );
        return null;
    }

    /// <summary>
    /// Returns null when no template matches, when the template's TargetFactionMustBe differs from
    /// the current mission's target faction or there is no mission, when the character is missing,
    /// or when Apply declines.
    /// </summary>
    public virtual Syndrome ApplySyndrome(string sn, Character c, bool showMessage, int stack) {
        var self = this;
        foreach (SyndromePrefab i in syndromes) {
            if (i != null && i.internal_name == sn) {
                if (i.TargetFactionMustBe) {
                    if (!Game.GetMission()||!Game.GetMission().TargetFaction || Game.GetMission().TargetFaction != i.TargetFactionMustBe) return null;
                }
                if (!c) return null;
                // A combat clone that is a PlayerCharacter gets the syndrome. So does the party
                // member looked up by the clone's class InternalName, with no popup, and that
                // member's component is returned. A clone of any other type falls through to null.
                if (c.isCombatClone) {
                    var cpc = c as PlayerCharacter;
                    if (cpc) {
                        self.Apply(i, c, showMessage, stack);
                        return self.Apply(i, Game.GetPlayerInfo().Party.GetPartyMember_ByClass(cpc.Class.InternalName), false, stack);
                    }
                } else return self.Apply(i, c, showMessage, stack);
                return null;
            }
        }
        return null;
    }

    private Syndrome Apply(SyndromePrefab sp, Character c) {
        var self = this;
        return self.Apply(sp, c, true, 0);
    }

    private Syndrome Apply(SyndromePrefab sp, Character c, bool showMessage, int stack) {
        var self = this;
        // Grievous wounds skip this loop, so they neither merge with existing syndromes nor are
        // blocked by them.
        if (c && !sp.isGrievous) {
            var syndromes1 = c.gameObject.GetComponents<Syndrome>();
            foreach (var s in syndromes1) {
                if(!s) continue;
                // An existing copy with stack 0 or less blocks reapplication. A copy with stack 1
                // or more is removed silently and its count carried over, so an existing 2 plus an
                // incoming 1 gives 3.
                if (s.internal_name == sp.internal_name && s.stack <= 0) return null;
                if (s.internal_name == sp.internal_name && s.stack >= 1) {
                    stack += s.stack;
                    s.Purge_Silent();
                }
                // Any syndrome that is not a boon and not DEATH uses up SYNDROME_PROTECTION, and
                // that syndrome is not added.
                if (s.internal_name == "SYNDROME_PROTECTION" && !sp.isBoon && sp.internal_name != "DEATH") {
                    Debug.Log($"SYNDROME_PROTECTION prevented application of {s}");
                    s.Purge();
                    return null;
                }
            }
        }

        Syndrome returning;
        if (c) {
            var s = c.gameObject.AddComponent<Syndrome>();

            s.display_name = sp.display_name;
            // <BRK> in template text becomes a line break, as in GetSyndromeDescription.
            s.display_description = sp.display_description.Replace("<BRK>", "\n");
            s.display_nameShort = sp.display_nameShort;
            s.internal_name = sp.internal_name;
            s.isPermanent = sp.isPermanent;
            s.isGrievous = sp.isGrievous;
            s.Mod_Accuracy = sp.Mod_Accuracy;
            s.Mod_Crit = sp.Mod_Crit;
            s.Mod_CritResist = sp.Mod_CritResist;
            s.Mod_Damage = sp.Mod_Damage;
            s.Mod_DamageResist = sp.Mod_DamageResist;
            s.Mod_Dodge = sp.Mod_Dodge;
            s.Mod_TU = sp.Mod_TU;
            s.Mod_Threat = sp.Mod_Threat;
            s.Mod_Exp = sp.Mod_Exp;
            s.ModResist_Energy = sp.ModResist_Energy;
            s.ModResist_Fire = sp.ModResist_Fire;
            s.ModResist_Chemical = sp.ModResist_Chemical;
            s.ModResist_Nanite = sp.ModResist_Nanite;
            s.ModResist_Void = sp.ModResist_Void;
            s.ModResist_Fear = sp.ModResist_Fear;
            s.OnMissionSuccess_ModFavorWith = sp.OnMissionSuccess_ModFavorWith;
            s.TargetFactionMustBe = sp.TargetFactionMustBe;
            s.OnMissionFail_ModFavorWith = sp.OnMissionFail_ModFavorWith;
            s.ModFavorBy = sp.ModFavorBy;
            s.OnMissionSuccess_NegateRepLossWith = sp.OnMissionSuccess_NegateRepLossWith;
            s.OnMissionFail_NegateRepLossWith = sp.OnMissionFail_NegateRepLossWith;
            s.PurgeAfterStepCount = sp.PurgeAfterStepCount;
            // Step-counted syndromes register for step events only when a PlayerControl instance
            // exists.
            if (s.PurgeAfterStepCount > 0&&PlayerControl.GetInstance()) PlayerControl.GetInstance().AddSyndromeStepListener(s);
            s.ApplyAfterStepPurge = sp.ApplyAfterStepPurge;
            s.CostMod = sp.CostMod;
            s.affectProto = sp.affectProto;
            s.isDisease = sp.isDisease;
            s.isBoon = sp.isBoon;
            s.withdrawalSyndrome = sp.withdrawalSyndrome;
            s.withdrawalChance = sp.withdrawalChance;

            // Stack is capped at 100, and only Void resistance scales with it: a template value of
            // 0.05 at stack 3 gives 0.15. Stack 0 keeps the template value.
            if (stack > 100) stack = 100;
            s.stack = stack;
            if (stack >= 1) s.ModResist_Void = sp.ModResist_Void * stack;

            // Diseases read "X has contracted Y" and everything else reads "X gains Y". No popup
            // appears without a PopupMessage instance.
            if (showMessage&&PopupMessage.GetInstance())
                if (sp.isDisease) PopupMessage.GetInstance().ShowMessage(c.GetName() + " has contracted " + s.GetDisplayName()); 
                else PopupMessage.GetInstance().ShowMessage(c.GetName() + " gains " + s.GetDisplayName());
            
            self.AddictCheck(sp, c);

            returning = s;
        } 
        else returning = null;
        return returning;
    }
    
    /// <summary>
    /// Applying ZERK, CHOO or AGRIGEN_NIBBLES purges the first matching paired syndrome on the
    /// character; any other name does nothing.
    /// </summary>
    private void AddictCheck (SyndromePrefab sp, Character c) {
			  var syndromes1 = c.gameObject.GetComponents<Syndrome>();

			  if (sp.internal_name == "ZERK") {
        foreach (var s in syndromes1) {
            if (s && s.internal_name == "ZERK_WITHDRAWAL") {
                s.Purge();
                return;
            }
        }
    }
				else if (sp.internal_name == "CHOO") {
        foreach (var s in syndromes1) {
            if (s && s.internal_name == "CHOO_WITHDRAWAL") {
                s.Purge();
                return;
            }
        }
    }
				else if (sp.internal_name == "AGRIGEN_NIBBLES") {
        foreach (var s in syndromes1) {
            if (s && s.internal_name == "AGRIGEN_HANGRY") {
                s.Purge();
                break;
            }
        }
    }
    }

    public virtual void CureAllSyndromesOn (Character t) => CureAllSyndromesOn(t, false);

    /// <summary>
    /// Cleanses every Syndrome component on the character. With preserveBoons true, boons are
    /// logged and kept; the one-argument form removes boons too.
    /// </summary>
    public virtual void CureAllSyndromesOn(Character t, bool preserveBoons){
        const bool b = true;
        if (!t) return;
        var syndromes1 = t.gameObject.GetComponents<Syndrome>();
        foreach (var s in syndromes1) {
            if(!s) continue;
            if(s.isBoon == b && preserveBoons == b) Debug.Log("Skipping syndrome " + s + " - it is a boon");
            else s.Cleanse();
        }
    }

		  /// <summary>
		  /// Returns the template description with line breaks, or logs and returns null when no
		  /// template has that internal name.
		  /// </summary>
		  public virtual string GetSyndromeDescription (string s) {
        foreach (SyndromePrefab i in syndromes){
            if (i != null && i.internal_name == s)
                return i.display_description.Replace("<BRK>", "\n");
        }
        Debug.Log("Could not find syndrome description for syndrome with internal_name: " + s);
        return null;
    }

		  /// <summary>
		  /// Searches once and caches the result. Unity's null check also forces a new search after
		  /// the cached object is destroyed. With no instance in the scene it logs an error and
		  /// returns null.
		  /// </summary>
		  public static SyndromeManager GetInstance() {
        if (_instance == null) {
            _instance = (SyndromeManager)FindObjectOfType(typeof(SyndromeManager));
            if (_instance == null) { Debug.LogError("ErrorPanel.GetInstance(): No SyndromeManager component found!  Make sure there's exactly one in the scene somewhere if it will be used!"); }
        }
        return _instance;
    }

    [Serializable]
    private class SyndromePrefab {
        public string display_name = string.Empty;
        public string display_description = string.Empty;
        public string display_nameShort = string.Empty;
        public string internal_name = string.Empty;
        public bool isPermanent = false;
        /// <summary>
        /// It is hidden in the Inspector and set at runtime by GrievousWoundCheck.
        /// </summary>
        [HideInInspector]
        public bool isGrievous = false;
        public int Mod_Accuracy = 0;
        public float Mod_Crit = 0.0f;
        public float Mod_CritResist = 0.0f;
        public float Mod_Damage = 0.0f;
        public float Mod_DamageResist = 0.0f;
        public float Mod_Dodge = 0.0f;
        public int Mod_TU = 0;
        public float Mod_Threat = 0.0f;
        public float Mod_Exp = 0.0f;
        public float ModResist_Energy = 0.0f;
        public float ModResist_Fire = 0.0f;
        public float ModResist_Chemical = 0.0f;
        public float ModResist_Nanite = 0.0f;
        public float ModResist_Void = 0.0f;
        public int ModResist_Fear = 0;
        public int PurgeAfterStepCount = 0;
        public string ApplyAfterStepPurge = string.Empty;
        public Faction OnMissionSuccess_ModFavorWith = null;
        public Faction OnMissionFail_ModFavorWith = null;
        public Faction TargetFactionMustBe = null;
        public int ModFavorBy = 0;
        public Faction OnMissionSuccess_NegateRepLossWith = null;
        public Faction OnMissionFail_NegateRepLossWith = null;
        public float CostMod = 0;
        /// <summary>
        /// This defaults to true, so Apply's popup uses the "contracted" wording unless it is
        /// unchecked.
        /// </summary>
        public bool isDisease = true;
        public bool isBoon = false;
        public bool affectProto = false;
        public string withdrawalSyndrome = string.Empty;
        public int withdrawalChance = 0;
    }
}
