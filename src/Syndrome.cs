/*
 * A Unity component attached to a character's GameObject that carries one named condition: stat
 * and elemental-resistance modifiers, faction favor hooks, a display duration rule and an optional
 * step limit. Its fields are filled from a SyndromeData by LoadFrom and written back by Serialize.
 * OnCombatStart turns the modifiers into Effect components and direct Character resistance
 * additions. Purge, Cleanse, MedBayCleanse and SM_Died each may call Destroy, which runs OnDestroy
 * to remove the tracked Effects. OnMissionStart registers step counting, and OnMissionComplete
 * applies favor changes and returns report text.
 */
using Boo.Lang.Runtime;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Syndrome : MonoBehaviour
{
    /// <summary>
    /// Looked up from the same GameObject in Start, so it is null before Start runs; Purge and
    /// StepPurge check it before use.
    /// </summary>
    public Character character;
	public string display_name;
	public string display_description;
	public string display_nameShort;
	public string internal_name;
	public bool isPermanent;
	public bool isGrievous;
	public bool isDisease;
	public bool isBoon;
    public bool affectProto;
    public string withdrawalSyndrome;
    public int withdrawalChance;
	public int Mod_Accuracy;
    public float Mod_Crit;
    public float Mod_CritResist;
	public float Mod_Damage;
	public float Mod_DamageResist;
    public float Mod_Dodge;
    public int Mod_TU;
	public float Mod_Threat;
    public float Mod_Exp;
	public int ModResist_Fear;
	public float ModResist_Energy;
	public float ModResist_Fire;
	public float ModResist_Cryo;
	public float ModResist_Chemical;
	public float ModResist_Nanite;
	public float ModResist_Void;
	public Faction OnMissionSuccess_ModFavorWith;
	public Faction OnMissionFail_ModFavorWith;
	/// <summary>
	/// When set, OnMissionComplete applies nothing unless the mission's target faction has the same
	/// Internal id.
	/// </summary>
	public Faction TargetFactionMustBe;
	/// <summary>
	/// Shared by the success and fail favor hooks; its sign picks the reported direction, and zero
	/// is reported as a decrease.
	/// </summary>
	public int ModFavorBy;
	public Faction OnMissionSuccess_NegateRepLossWith;
	public Faction OnMissionFail_NegateRepLossWith;
	public float CostMod;
    /// <summary>
    /// Zero or less turns step counting off: OnMissionStart registers no listener and ModStepCount
    /// ignores steps.
    /// </summary>
    public int PurgeAfterStepCount;
    /// <summary>
    /// Syndrome name that StepPurge applies to a living character before this one is purged; empty
    /// applies nothing.
    /// </summary>
    public string ApplyAfterStepPurge;
    /// <summary>
    /// Reset to 0 by OnMissionStart, so steps are counted per mission.
    /// </summary>
    int stepCount;
	
	/// <summary>
	/// Cleared by StepPurge and Purge_Silent before they call Purge, so Purge shows no fade popup.
	/// </summary>
	private bool doMessage;

    public int stack;
    
    /// <summary>
    /// Holds the Effect components built by ApplySyndromeCombatEffects so that OnDestroy can remove
    /// them.
    /// </summary>
    private List<Effect> effects;
	/// <summary>
	/// Set by Purge before Destroy, so a second Purge call returns early.
	/// </summary>
	[HideInInspector]
	public bool isPurged;
	
	/// <summary>
	/// Empty strings let the string.Empty comparisons in StepPurge and OnCombatStart work before
	/// LoadFrom runs.
	/// </summary>
	public Syndrome()
	{
		display_name = string.Empty;
		display_description = string.Empty;
        display_nameShort = string.Empty;
		internal_name = string.Empty;
        withdrawalSyndrome = string.Empty;
        ApplyAfterStepPurge = string.Empty;
		doMessage = true;
		this.effects = new List<Effect>();
	}
	
	/// <summary>
	/// Only the field matching the element is added to 0, so any other type returns 0; for example,
	/// Fire with ModResist_Fire 0.25 returns 0.25.
	/// </summary>
	public virtual float GetResistFor( ElementType type )
	{
		float value = 0f;
		
		switch ( type )
		{
			case ElementType.Energy: value += this.ModResist_Energy; break;
			case ElementType.Fire: value += this.ModResist_Fire; break;
			case ElementType.Cryo: value += this.ModResist_Cryo; break;
			case ElementType.Chemical: value += this.ModResist_Chemical; break;
			case ElementType.Nanite: value += this.ModResist_Nanite; break;
			case ElementType.Void: value += this.ModResist_Void; break;
			default: break;
		}

		return value;
	}
		
	public virtual int GetResistForFear()
	{
		return this.ModResist_Fear;
	}
    
    /// <summary>
    /// Example: with a limit of 10 and stepCount 8, a call with i = 3 makes 11, which is at least
    /// 10, so StepPurge runs.
    /// </summary>
    public virtual void ModStepCount( int i )
    {
        if ( PurgeAfterStepCount > 0 )
        {
            stepCount += i;
            if ( stepCount >= PurgeAfterStepCount )
            {
                StepPurge();
            }
        }
    }
    
    public virtual void StepPurge()
    {
        // Cleared first so the Purge at the end shows no fade popup.
        doMessage = false;        
        // The follow-up is applied while this component still exists, before Purge destroys it.
        if ( character && character.GetIsAlive() && ApplyAfterStepPurge != string.Empty ) {
            SyndromeManager.GetInstance().ApplySyndrome( ApplyAfterStepPurge, character );
		}
        Purge();
    }

	public virtual void Purge()
	{
		// Grievous syndromes are never removed here, and the isPurged flag stops repeat calls from
		// showing the message twice.
		if ( isGrievous ) { return; }
		if ( isPurged ) { return; }
		isPurged = true;
		
		// The popup is shown only when messaging is on, the syndrome is not DEATH, a PopupMessage
		// instance exists, and both the character and this component are still alive under Unity's
		// object checks.
		if ( doMessage && internal_name != "DEATH" && (bool)PopupMessage.GetInstance() && character && this ) PopupMessage.GetInstance().ShowMessage( GetDisplayName() + " fades from " + character.GetName() );
        
        // Every removal path runs PubCrawlCheck for BOOZE: Purge, Cleanse, MedBayCleanse and
        // SM_Died.
        if ( internal_name == "BOOZE" ) Game.GetPlayerInfo().PubCrawlCheck();

        UnityEngine.Object.Destroy( this );
	}

	public virtual void Purge_Silent()
	{
		doMessage = false;
		Purge();
	}

	/// <summary>
	/// Destroy triggers this method. It does nothing while leaving a mission or quitting, and
	/// otherwise calls RemoveEffect on each tracked Effect.
	/// </summary>
	public virtual void OnDestroy()
	{           
		if (Game.IsLeavingMission || Game.IsQuitting)
			return;
		
		// remove effects from target
		foreach ( Effect e in effects )
		{
			// Unity's bool check skips entries whose Effect component has already been destroyed.
			if ( e ) 
			{
                e.RemoveEffect();
            }
		}
	}
	
	/// <summary>
	/// Unlike Purge, this does not check isPurged or doMessage, so it always shows a "cured" popup
	/// for non-DEATH syndromes when a PopupMessage instance exists. Grievous syndromes are still
	/// kept.
	/// </summary>
	public virtual void Cleanse()
	{        
		if ( isGrievous ) { return; }
		if ( internal_name != "DEATH" && PopupMessage.GetInstance() ) PopupMessage.GetInstance().ShowMessage( character.GetName() + " is cured of " + GetDisplayName() );
        if ( internal_name == "BOOZE" ) Game.GetPlayerInfo().PubCrawlCheck();
        UnityEngine.Object.Destroy( this );
	}

	/// <summary>
	/// Same as Cleanse but with no isGrievous check, so grievous syndromes are removed too.
	/// </summary>
	public virtual void MedBayCleanse()
	{
		if ( internal_name != "DEATH" && PopupMessage.GetInstance() ) PopupMessage.GetInstance().ShowMessage( character.GetName() + " is cured of " + GetDisplayName() );
        if ( internal_name == "BOOZE" ) Game.GetPlayerInfo().PubCrawlCheck();
        UnityEngine.Object.Destroy( this );
	}

	/// <summary>
	/// Runs without a popup. Grievous syndromes are kept, and the DEATH component is never
	/// destroyed here, although the BOOZE check still runs.
	/// </summary>
	public virtual void SM_Died()
	{
		if ( isGrievous ) { return; }
        if ( internal_name == "BOOZE" ) Game.GetPlayerInfo().PubCrawlCheck();
        if ( internal_name != "DEATH" ) UnityEngine.Object.Destroy( this );
	}

	public virtual void Start()
	{
		character = this.gameObject.GetComponent<Character>();
	}

	/// <summary>
	/// sD is expected to be a SyndromeData; fields are copied one by one, and faction names are
	/// resolved to Faction objects.
	/// </summary>
	public virtual void LoadFrom(object sD)
	{
		SyndromeData data = sD as SyndromeData;
		this.display_name = data.display_name;
		this.display_description = data.display_description;
        this.display_nameShort = data.display_nameShort;
		this.internal_name = data.internal_name;
		this.isPermanent = data.isPermanent;
		this.isGrievous = data.isGrievous;
		this.isDisease = data.isDisease;
		this.isBoon = data.isBoon;
        this.affectProto = data.affectProto;
        this.withdrawalSyndrome = data.withdrawalSyndrome;
        this.withdrawalChance = data.withdrawalChance;
		this.Mod_Accuracy = data.Mod_Accuracy;
        this.Mod_Crit = data.Mod_Crit;
        this.Mod_CritResist = data.Mod_CritResist;
		this.Mod_Damage = data.Mod_Damage;
		this.Mod_DamageResist = data.Mod_DamageResist;
        this.Mod_Dodge = data.Mod_Dodge;
        this.Mod_TU = data.Mod_TU;
		this.Mod_Threat =  data.Mod_Threat;
        this.Mod_Exp = data.Mod_Exp;
		this.ModResist_Energy =  data.ModResist_Energy;
		this.ModResist_Fire =  data.ModResist_Fire;
		this.ModResist_Cryo =  data.ModResist_Cryo;
		this.ModResist_Chemical =  data.ModResist_Chemical;
		this.ModResist_Nanite =  data.ModResist_Nanite;
		this.ModResist_Void =  data.ModResist_Void;
		this.ModResist_Fear =  data.ModResist_Fear;
		this.PurgeAfterStepCount = data.PurgeAfterStepCount;
        this.ApplyAfterStepPurge = data.ApplyAfterStepPurge;
		
		// An empty faction name leaves the matching field unchanged instead of looking up a
		// faction.
		if ( data.OnMissionSuccess_ModFavorWith != string.Empty )
			this.OnMissionSuccess_ModFavorWith = Faction.GetFaction( data.OnMissionSuccess_ModFavorWith );
				
		if ( data.OnMissionFail_ModFavorWith != string.Empty )
			this.OnMissionFail_ModFavorWith = Faction.GetFaction( data.OnMissionFail_ModFavorWith );
		
		if ( data.TargetFactionMustBe != string.Empty )
			this.TargetFactionMustBe = Faction.GetFaction( data.TargetFactionMustBe );
			
		if ( data.OnMissionSuccess_NegateRepLossWith != string.Empty )
			this.OnMissionSuccess_NegateRepLossWith = Faction.GetFaction( data.OnMissionSuccess_NegateRepLossWith );
				
		if ( data.OnMissionFail_NegateRepLossWith != string.Empty )
			this.OnMissionFail_NegateRepLossWith = Faction.GetFaction( data.OnMissionFail_NegateRepLossWith );
		
		this.ModFavorBy = data.ModFavorBy;
		this.CostMod = data.CostMod;
        this.stack = data.stack;
	}

	/// <summary>
	/// Adds one persistent Effect that is marked as a syndrome and carries the display name and
	/// description, then builds the hidden modifier effects.
	/// </summary>
	public virtual void OnCombatStart( Character c )
	{
		Syndrome synd = this;
		Effect eS = c.gameObject.AddComponent< Effect >();
		eS.isPersistent = true;
		eS.isSyndrome = true;
		eS.display_name = GetDisplayName();
		eS.display_description = GetDisplayDescription();
        // The short name is copied only when set; otherwise the Effect keeps its own value.
        if ( display_nameShort != string.Empty ) eS.display_nameShort = display_nameShort;
		eS.internal_name = internal_name;
		synd.ApplySyndromeCombatEffects( c );
	}

	public virtual string GetDisplayNamePlain()
	{
		return this.display_name;
	}
	
	public virtual string GetDisplayName()
	{
        // Rich-text color tags: DEATH is shown in red, all others in orange.
        return internal_name == "DEATH" 
            ? "<color=red>" + display_name + "</color>" 
            : "<color=#feaf35>" + display_name + "</color>";
    }

	/// <summary>
	/// The duration line is chosen in order: DEATH first, then grievous gives "Permanent". For
	/// other permanent syndromes, boons read "until defeated" and the rest "until cured".
	/// Non-permanent ones expire at the end of the mission.
	/// </summary>
	public virtual string GetDisplayDescription()
	{
		string description = display_description;

		if ( internal_name == "DEATH" )
			description += "\nDuration : Permanent until revived.";  // if the player is going to see this, they're alive, but just for safety, this is here
		else if ( !isGrievous )
		{
			if ( isPermanent )
			{                
				if ( !isBoon )
					description += "\nDuration : Permanent until cured.";
				else
					description += "\nDuration : Permanent until defeated.";
			}
			else
				description += "\nDuration : Expires at end of mission.";
		} 
		else
			description += "\nDuration : Permanent.";

		return description;
	}
	
	public virtual bool GetIsPermanent()
	{
		return this.isPermanent;
	}
	
	/// <summary>
	/// Each nonzero combat modifier gets its own Effect, with the character as both source and
	/// target. Elemental and fear resistances are added straight onto Character fields instead of
	/// through Effects.
	/// </summary>
	void ApplySyndromeCombatEffects( Character c )
	{	
		Effect eff = null;
		// A fresh list on each call means OnDestroy only removes Effects from the latest call.
		this.effects = new List<Effect>();
	
		if ( Mod_Accuracy != 0 )
		{
			eff = c.gameObject.AddComponent<EFFECT_ModHitChance>();
			eff.Init( c, c, Mod_Accuracy, 9999 );
			effects.Add(eff);
		}
		
		if ( Mod_Crit != 0 )
		{
			eff = c.gameObject.AddComponent<EFFECT_ModCrit>();
			eff.Init( c, c, this.Mod_Crit, 9999 );
			effects.Add(eff);
		}
		
		if ( Mod_CritResist != 0 )
		{
			eff = c.gameObject.AddComponent<EFFECT_ModCritResistance>();
			eff.Init( c, c, this.Mod_CritResist, 9999 );
			effects.Add(eff);
		}
		
		if ( Mod_Damage != 0 )
		{
			eff = c.gameObject.AddComponent<EFFECT_ModDamageCaused>();
		   eff.Init( c, c, Mod_Damage, 9999 );
		   effects.Add(eff);
		}
		
		if ( Mod_DamageResist != 0 )
		{
			eff = c.gameObject.AddComponent<EFFECT_ModDamageTaken>();
			eff.Init( c, c, Mod_DamageResist, 9999 );
			effects.Add(eff);
		}
		
		if ( Mod_Dodge != 0 )
		{
			eff = c.gameObject.AddComponent<EFFECT_ModDodge>();
			eff.Init( c, c, this.Mod_Dodge, 9999 );
			effects.Add(eff);
		}
        		
        if ( Mod_TU != 0 )
		{
			eff = c.gameObject.AddComponent<EFFECT_ModTuCosts>();
			eff.Init( c, c, this.Mod_TU, 9999 );
			effects.Add(eff);
		}
        
        if ( Mod_Threat != 0 )
		{
			eff = c.gameObject.AddComponent<EFFECT_ThreatBoost>();
			eff.isPersistent = true;
			eff.Init( c, c, Mod_Threat, 9999 );
		    effects.Add(eff);
		}
        
		
		// Example: a character with ModResist_Fire 0.1 and a syndrome with 0.2 ends at 0.3.
		if ( ModResist_Energy != 0 )
			c.ModResist_Energy = c.ModResist_Energy + ModResist_Energy;

		if ( ModResist_Fire != 0 )
			c.ModResist_Fire = c.ModResist_Fire + ModResist_Fire;

		if ( ModResist_Cryo != 0 )
			c.ModResist_Cryo = c.ModResist_Cryo + ModResist_Cryo;

		if ( ModResist_Chemical != 0 )
			c.ModResist_Chemical = c.ModResist_Chemical + ModResist_Chemical;

		if ( ModResist_Nanite != 0 )
			c.ModResist_Nanite = c.ModResist_Nanite + ModResist_Nanite;
			
		if ( ModResist_Void != 0 )
			c.ModResist_Void = c.ModResist_Void + ModResist_Void;
		
		if ( ModResist_Fear != 0 )
			c.ModResist_Fear = c.ModResist_Fear + ModResist_Fear;
		
		// Every modifier Effect is tagged with this syndrome's internal name and made persistent
		// and hidden, so only the label Effect from OnCombatStart is visible.
		foreach ( Effect e in effects )
		{
			if ( e ) 
			{
				e.internal_name = internal_name;
				e.isPersistent = true;
				e.isHidden = true;
			}
		}
	}
	
	/// <summary>
	/// Mirrors LoadFrom. Factions are stored by their Internal id, and a null faction leaves that
	/// data field at its SyndromeData default.
	/// </summary>
	public virtual SyndromeData Serialize()
	{
		SyndromeData data = new SyndromeData();
		data.display_name = this.display_name;
		data.display_description = this.display_description;
        data.display_nameShort = this.display_nameShort;
		data.internal_name = this.internal_name;
		data.isPermanent = this.isPermanent;
		data.isGrievous = this.isGrievous;
		data.isDisease = this.isDisease;
		data.isBoon = this.isBoon;
        data.affectProto = this.affectProto;
        data.withdrawalSyndrome = this.withdrawalSyndrome;
        data.withdrawalChance = this.withdrawalChance;
		data.Mod_Accuracy = this.Mod_Accuracy;
        data.Mod_Crit = this.Mod_Crit;
        data.Mod_CritResist = this.Mod_CritResist;
		data.Mod_Damage = this.Mod_Damage;
		data.Mod_DamageResist = this.Mod_DamageResist;
        data.Mod_Dodge = this.Mod_Dodge;
        data.Mod_TU = this.Mod_TU;
		data.Mod_Threat = this.Mod_Threat;
        data.Mod_Exp = this.Mod_Exp;
		data.ModResist_Energy = this.ModResist_Energy;
		data.ModResist_Fire = this.ModResist_Fire;
		data.ModResist_Cryo = this.ModResist_Cryo;
		data.ModResist_Chemical = this.ModResist_Chemical;
		data.ModResist_Nanite = this.ModResist_Nanite;
		data.ModResist_Void = this.ModResist_Void;
		data.ModResist_Fear = this.ModResist_Fear;
		data.PurgeAfterStepCount = this.PurgeAfterStepCount;
        data.ApplyAfterStepPurge = this.ApplyAfterStepPurge;
		
		if ( this.OnMissionSuccess_ModFavorWith )
			data.OnMissionSuccess_ModFavorWith = this.OnMissionSuccess_ModFavorWith.Internal;
				
		if ( this.OnMissionFail_ModFavorWith )
			data.OnMissionFail_ModFavorWith = this.OnMissionFail_ModFavorWith.Internal;
		
		if ( this.TargetFactionMustBe )
			data.TargetFactionMustBe = this.TargetFactionMustBe.Internal;
			
		if ( this.OnMissionSuccess_NegateRepLossWith )
			data.OnMissionSuccess_NegateRepLossWith = this.OnMissionSuccess_NegateRepLossWith.Internal;
				
		if ( this.OnMissionFail_NegateRepLossWith )
			data.OnMissionFail_NegateRepLossWith = this.OnMissionFail_NegateRepLossWith.Internal;
		
		data.ModFavorBy = this.ModFavorBy;
		data.CostMod = this.CostMod;
        data.stack = this.stack;
		
		return data;
	}
	
	/// <summary>
	/// Returns report text with a bullet line for each favor change or negated reputation loss.
	/// With a required target faction, it returns empty and changes nothing if the mission, its
	/// target faction or the id match is missing.
	/// </summary>
	public virtual string OnMissionComplete( Mission m, bool isSuccess )
	{
		if (TargetFactionMustBe)
		{
			if (!m)
				return string.Empty;
			if (!m.TargetFaction)
				return string.Empty;
			if (m.TargetFaction.Internal != this.TargetFactionMustBe.Internal)
			{
				Debug.Log ( "Mission ended with syndrome active, but mission target faction is " + 
				            m.TargetFaction.Internal + " and != " + TargetFactionMustBe.Internal );
				return string.Empty;
			}
		}
			
		string result = string.Empty;
		if ( isSuccess )
		{
			if ( OnMissionSuccess_ModFavorWith )
			{
				OnMissionSuccess_ModFavorWith.ModFavor( ModFavorBy );
				// Example: ModFavorBy 5 reads "increased", while 0 or -5 reads "decreased".
				if ( ModFavorBy > 0 )
					result += ( "<color=#72caee>• </color>Your favor with " + OnMissionSuccess_ModFavorWith.Name + " has increased.\n\n" );
				else
					result += ( "<color=#72caee>• </color>Your favor with " + OnMissionSuccess_ModFavorWith.Name + " has decreased.\n\n" );
			}
			
			// The favor change needs no mission, but negating reputation loss needs m to be
			// present.
			if ( OnMissionSuccess_NegateRepLossWith && m )
			{
				m.NegateRepLossWith( OnMissionSuccess_NegateRepLossWith );
				result += ( "<color=#72caee>• </color>Reputation loss with " + OnMissionSuccess_NegateRepLossWith.Name + " was negated.\n\n" );
			}
			
		}
		
		if ( !isSuccess )
		{
			if ( OnMissionFail_ModFavorWith )
			{
				OnMissionFail_ModFavorWith.ModFavor( ModFavorBy );
				if ( ModFavorBy > 0 )
					result += ( "<color=#72caee>• </color>Your favor with " + OnMissionFail_ModFavorWith.Name + " has increased.\n\n" );
				else
					result += ( "<color=#72caee>• </color>Your favor with " + OnMissionFail_ModFavorWith.Name + " has decreased.\n\n" );
			}
			
			if ( OnMissionFail_NegateRepLossWith && m )
			{
				m.NegateRepLossWith( OnMissionFail_NegateRepLossWith );
				result += ( "<color=#72caee>• </color>Reputation loss with " + OnMissionFail_NegateRepLossWith.Name + " was negated.\n\n" );
			}
		}
		
		return result;
	}
    
    /// <summary>
    /// Restarts the count for the new mission and registers for step callbacks only when a limit is
    /// set and a PlayerControl instance exists.
    /// </summary>
    public virtual void OnMissionStart()
    {
        stepCount = 0;
        if ( PurgeAfterStepCount > 0 && PlayerControl.GetInstance() )
        {
            PlayerControl.GetInstance().AddSyndromeStepListener( this );
        }
    }
}
