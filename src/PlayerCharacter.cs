/*
 * Party members built on Character. It tracks availability while a member is away, and picks
 * figure, combat and event sprites from player-supplied images or class defaults. Leveling runs
 * through SetCurrentXp and Ding, which rebuild hit points from LevelScaling, with gear unequipped
 * before and re-equipped after. Death adds a permanent DEATH syndrome, then hands control to the
 * combat manager or to merc and permadeath handling. Serialize and Deserialize move state through
 * PlayerCharacterData, and LoadFrom builds either a merc from its prefab or a bare GameObject
 * holding a new PlayerCharacter.
 */
using UnityEngine;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using System;

[System.Serializable]
public class PlayerCharacter : Character
{
	public CharacterClass Class;

	public bool isAvailable = true;
	public string unavailableTitle = string.Empty;
	public string unavailableReason = string.Empty;
	public int unavailableDuration;

	public string FigureSpriteName = "Full_Placeholder";
	public string BattleSpriteName;
	public string SpriteSetTag;
	public Sprite FigureSprite;

	PlayerMain _owner;
	public int _level = 1;
	public int _currentXp;
	public int DEBUG_characterLevel = -1;
	public bool isNPC;
	public bool isMerc;
	public float mercHpMod;
	public int DeathCount;
    public int SpecialStat_A = -1;

	/// <summary>
	/// A value of -1 means nothing is cached; Start restores any other value as current HP for
	/// mercs only.
	/// </summary>
	[HideInInspector]
	public int cachedHp = -1;

	/********** stuff for custom images ************/
	public int origin_child = -1;
	public int origin_class = 1;
	public int origin_crawler = -1;
	/// <summary>
	/// File names of custom images, kept for saving. The loaded sprites sit in o_fig, o_bat and
	/// o_eve and take precedence over the class defaults in GetSpriteFor.
	/// </summary>
	public string override_figureSprite = string.Empty;
	public string override_battleSprite = string.Empty;
	public string override_eventSprite = string.Empty;
	public Sprite o_fig;
	public Sprite o_bat;
	public Sprite o_eve;

	/// <summary>
	/// Set by Deserialize for mercs and hack programs. Start resets it in place of running mob
	/// leveling, so only one Start is skipped.
	/// </summary>
	bool bypassMobLeveling;
	/// <summary>
	/// Message left by the last failing SetCustomImage or LoadCustomImage call.
	/// </summary>
	string img_failReason=string.Empty;
	/// <summary>
	/// The day count is appended only when a reason is given. For example, reason "Training" with
	/// duration 3 becomes "Training{BRK}( 3 days )"; durations of 1 or less use "day".
	/// </summary>
	public virtual void SetAvailable(bool b, string t, string r, int duration)
	{
		isAvailable = b;
		unavailableTitle = t;
		unavailableReason = r;
		if(r != string.Empty)
		{
			if(duration > 1)
				unavailableReason = unavailableReason + "{BRK}( " + duration + " days )";
			else
				unavailableReason = unavailableReason + "{BRK}( " + duration + " day )";
		}
		unavailableDuration = duration;
	}
	
	public virtual void ClearUnavailable()
	{
		SetAvailable(true, string.Empty, string.Empty, 0);
	}
	
	/// <summary>
	/// time is subtracted from the days left. At zero or below, the popup reads unavailableTitle
	/// before ClearUnavailable empties it, so the message can still name where the member was.
	/// </summary>
	public virtual void UpdateAway(int time)
	{
		unavailableDuration -= time;
		if(unavailableDuration <= 0)
		{
			if(PopupMessage.GetInstance())
				PopupMessage.GetInstance().ShowMessage(GetName() + " has returned from " + unavailableTitle);
			ClearUnavailable();
			unavailableDuration = 0;
		}
	}
	
	public virtual string GetUnavailableTitle()
	{
		return unavailableTitle;
	}
	
	public virtual string GetUnavailableReason()
	{
		return unavailableReason;
	}
	
	public virtual bool GetAvailable()
	{
		return isAvailable;
	}

	public override Sprite GetBattleSprite()
	{
		return GetBattleSprite(0);
	}
	/// <summary>
	/// rando is not used. NPCs return their fixed BattleSprite, and everyone else gets the combat
	/// sprite for their gender.
	/// </summary>
	public override Sprite GetBattleSprite(int rando)
	{
		if(isNpc || isNPC)
		{
			return BattleSprite;
		}
		else
		{
			if(GetGender () == "Female")
				return GetSpriteFor("combat", true);
			else
				return GetSpriteFor("combat", false); 
		}
	}

	public virtual Sprite GetSpriteFor(string a)
	{
		return GetSpriteFor(a, GetIsFemale ());
	}
	/// <summary>
	/// A loaded override sprite wins over the class defaults; an unknown key returns null.
	/// </summary>
	public virtual Sprite GetSpriteFor(string a, bool isFemale)
	{
		switch(a)
		{
		case "character":			
			if (o_fig != null)return o_fig;
			else
			{
				if(isFemale)
					return Class.DefaultFigureSpriteFemale;
				else
					return Class.DefaultFigureSpriteMale;
			}
		case "combat":	
			if (o_bat != null)return o_bat;
			else
			{
				if(isFemale)
					return Class.DefaultBattleSprite_female;
				else
					return Class.DefaultBattleSprite_male;
			}
		case "event":	
			if (o_eve != null)return o_eve;
			else
				return Class.GetShoutSprite(isFemale);
		default:return null;
		}
	}
	
	public virtual void CopyFrom (Character c)//Copy the base properties of character c to this one
	{
		//not implemented for this case.
	}

	public virtual void BypassMobLeveling() {
		bypassMobLeveling = true;
	}

	/// <summary>
	/// Hack programs register their abilities with HackingControl. NPCs and hack cores get mob
	/// leveling unless Deserialize set the bypass flag. A merc with a cached value resumes that HP,
	/// and a dead character is forced to zero last so nothing above can raise it.
	/// </summary>
	public override void Start()
	{
        bool isHackBool = true;

        if (isHackProgram == isHackBool)
            HackingControl.GetInstance().SetEquippedPrograms(Abilities);
        InitSprites();
        if (isNPC || HasTag("HACK_PLAYER_CORE"))
        {
            if (bypassMobLeveling == true)
                bypassMobLeveling = false;
            else
                InitMobLeveling();
        }

        if (isMerc && cachedHp > -1)
            hP_current = cachedHp;

		if(!_isAlive)
			hP_current = 0;
	}
    /// <summary>
    /// Hack cores take HackingControl's level for both the mob level and the player level.
    /// </summary>
    public override void InitMobLeveling() {
        if (HasTag("HACK_PLAYER_CORE")) {
            _mobLevel = HackingControl.GetLevel();
            _level = HackingControl.GetLevel();
        } else
            base.InitMobLeveling();
    }

	public virtual void InitSprites()
	{
        if (!isHackProgram)
            Game.GetPlayerInfo().SetPlayerSprites(this);
	}
	
	/// <summary>
	/// Base HP is the level curve value scaled by base_healthMod, truncated and floored at 1; a
	/// curve value of 100 with mod 0.2 gives 120. Mercs then scale max HP by mercHpMod, so 120 with
	/// 0.5 gives 180. Non-mercs get their class passives, each added only when missing; ForcePsyker
	/// gets two.
	/// </summary>
	public virtual void InitHp()
	{
        if (!isHackProgram)
        {
            hP_base = LevelScaling.CalculatePlayerHp(GetLevel());
            if (base_healthMod != 0) hP_base = (int)(hP_base + (hP_base * base_healthMod));
            if (hP_base < 1) hP_base = 1;
            hP_max = hP_base;
            hP_current = hP_base;
            if (isMerc && mercHpMod != 0)
            {
                hP_max = (int)(hP_max + (hP_max * mercHpMod));
                hP_current = hP_max;
            }

            if (!isMerc)//Start up classville
            {
                PASSIVE_VoidEnergy pvEnergy = gameObject.GetComponent<PASSIVE_VoidEnergy>();
                if (!pvEnergy && Class.InternalName == CharacterClass.ClassName.VoidPsyker)
                   gameObject.AddComponent<PASSIVE_VoidEnergy>();
                
                PASSIVE_ForceEnergy psEnergy = gameObject.GetComponent<PASSIVE_ForceEnergy>();
                if (!psEnergy && Class.InternalName == CharacterClass.ClassName.ForcePsyker)
                    gameObject.AddComponent<PASSIVE_ForceEnergy>();

                PASSIVE_EmpathicStrike empEnergy = gameObject.GetComponent<PASSIVE_EmpathicStrike>();
                if (!empEnergy && Class.InternalName == CharacterClass.ClassName.ForcePsyker)
                    gameObject.AddComponent<PASSIVE_EmpathicStrike>();
                
                PASSIVE_EngineerJunk engJunk = gameObject.GetComponent<PASSIVE_EngineerJunk>();
                if (!engJunk && Class.InternalName == CharacterClass.ClassName.Engineer)
                    gameObject.AddComponent<PASSIVE_EngineerJunk>();

                PASSIVE_Prototype protoSys = gameObject.GetComponent<PASSIVE_Prototype>();
                if (!protoSys && Class.InternalName == CharacterClass.ClassName.Prototype)
                    gameObject.AddComponent<PASSIVE_Prototype>();
            }
        }
	}

	/// <summary>
	/// Same base calculation as InitHp, without merc scaling or gear.
	/// </summary>
	public virtual int GetMaxHealth_NoMod()
	{
		int c = LevelScaling.CalculatePlayerHp(GetLevel());
		if (base_healthMod != 0) c = (int)(c +(c * base_healthMod));
		if (c < 1) c = 1;
		return c;
	}

	#region Leveling
	public virtual void SetOwner(PlayerMain owner)
	{
		_owner = owner;
	}
	public virtual PlayerMain GetOwner()
	{
		return _owner;
	}
	/// <summary>
	/// XP is set to amount, then level-ups are handled. At the level cap, XP is clamped to that
	/// level's threshold. Below the cap, reaching the threshold subtracts it and calls Ding, then
	/// recurses while the remainder covers the next threshold. With thresholds 100 then 120, an
	/// amount of 250 leaves 150, then 30, for two levels.
	/// </summary>
	public virtual void SetCurrentXp(float amount)
	{
		int currentLevel = GetLevel ();
		int currentXp = GetCurrentXp ();
		int nextLevel = Game.CharacterLeveling().GetNextLevelXP(GetLevel ());
		_currentXp = (int)amount;
		if (currentLevel >= CharacterLeveling.GetLevelCap())
		{
			_currentXp = _currentXp;
			if (_currentXp > nextLevel)
			{
				_currentXp = nextLevel;
				Debug.Log("XP capped at " + nextLevel);
			}
		}
		else if (_currentXp >= nextLevel)
		{
			_currentXp = _currentXp - nextLevel;
			if (_currentXp < 0) 
				 _currentXp = 0;

			Ding ();
			
			nextLevel = Game.CharacterLeveling().GetNextLevelXP(GetLevel ());
			if (_currentXp >= nextLevel)
				SetCurrentXp(_currentXp);
			Game.GetPlayerInfo().ShowTpNotification();
		}
	}
	
	/// <summary>
	/// Ability points are added only while the set is under its cap: two on reaching level 2,
	/// otherwise one. Gear is unequipped before HP is rebuilt and re-equipped afterward, so gear
	/// bonuses land on the new base rather than being overwritten. In a mission at non-negative
	/// difficulty, the pre-level current HP is put back, so leveling there does not heal.
	/// </summary>
	public virtual void Ding()
	{
		_level++;
		if (Abilities != null && Abilities.TotalPoints() < Abilities.GetMaxAp())
			if (_level == 2)
				Abilities.AdjustUnspentPoints(2);
			else
				Abilities.AdjustUnspentPoints(1);
		int lastHp = hP_current;
		GetNaked ();
		hP_base = LevelScaling.CalculatePlayerHp(GetLevel());
		if (base_healthMod != 0) hP_base = (int)(hP_base + (hP_base * base_healthMod));
		if (hP_base < 1) hP_base = 1;
		hP_max = hP_base;
		hP_current = hP_base;

		RefreshGear ();

		if (Game.GetPlayerLocation () == "MISSION" && Game.GetDifficulty() >= 0)
			hP_current = lastHp;

		if(PopupMessage.GetInstance()) PopupMessage.GetInstance().ShowMessage_Ding(this, _level);
	}

	/// <summary>
	/// The refund is level plus starting AP, plus one from level 2 on; level 5 with 3 starting AP
	/// gives 9. Investment is zeroed in every tree first, so the check on slots 0 to 4 empties each
	/// equipped slot whose ability now shows no points.
	/// </summary>
	public virtual void ResetAbilityPoints()
	{
		int points = GetLevel() + Game.GetStartingAp();
		if (GetLevel()>=2)
			points++;
		foreach(AbilityTree ui in Abilities.AbilityTrees)
		{
			if (ui != null)
			{
				List<Ability> abilities=ui.GetAllAbilities();
				foreach(Ability ability in abilities)
					ability.SetPointsInvested(0);
			}
		}
		for (int i = 0; i <5 ; i++)
		{
			Ability ability =Abilities.EquippedAbilities[i];
			int investment = ability.PointsInvested();
			if (investment <= 0)
				Abilities.SetNull(i);
		}
		Abilities.SetUnspentPoints(0);
		Abilities.AdjustUnspentPoints(points);
	}
	
	/// <summary>
	/// Unlike GiveGenericXp, this adds no bonus and shows no popup; it returns amount truncated.
	/// </summary>
	public virtual int AdjustCurrentXp(float amount)
	{
		SetCurrentXp (_currentXp + amount);
		return (int)amount;
	}

	/// <summary>
	/// Bonus fractions from equipped gear and from every Syndrome component are summed and applied
	/// once, rounded; 100 XP with gear 0.1 and a syndrome 0.05 gives 115. A sum of zero or below
	/// adds nothing.
	/// </summary>
	public virtual int GiveGenericXp(float amount)
	{
		float gearBonus = 0;
		foreach (InventoryItem gear in Inventory.GetEquippedGear())
		{
            if (gear)
                gearBonus += gear.Mod_Exp;
		}

        Syndrome[] synds = gameObject.GetComponents<Syndrome>();
        foreach (Syndrome syn in synds)
        {
            if (syn)
                gearBonus += syn.Mod_Exp;
        }
		
		if (gearBonus > 0)
			amount = amount + (Mathf.Round(amount * gearBonus));
		SetCurrentXp (_currentXp + amount);
		if (PopupMessage.GetInstance ())
			PopupMessage.GetInstance ().ShowMessage_Xp (this, (int)amount);
		return (int)amount;
	}
	
	/// <summary>
	/// Sums gear only, so syndrome bonuses that GiveGenericXp applies are not counted here.
	/// </summary>
	public virtual float GetExpMod()
	{
		float gearBonus = 0;
		foreach (InventoryItem gear in Inventory.GetEquippedGear())
		{
            if (gear)
                gearBonus += gear.Mod_Exp;
		}

        return gearBonus;
	}
	
	public virtual int GetCurrentXp()
	{
		return _currentXp;
	}
	
	public override int GetLevel() 
	{
		return _level;
	}
	public virtual int GetNextLevelXp()
	{
		Game.CharacterLeveling().GetXpNeededForLevel(GetLevel ());
		return 0;
	}
	public virtual float GetPercentageToNextLevelXP()
	{
		// The float cast avoids integer division; 50 XP against 200 gives 0.25.
		return _currentXp / (float)(Game.CharacterLeveling().GetXpNeededForLevel(GetLevel() + 1));
	}
	public virtual int GetNextLevelXp(int currentLevel)
	{
		return Game.CharacterLeveling().GetXpNeededForLevel(currentLevel);
	}
	
	/// <summary>
	/// OnEquip is called for each filled slot; Ding calls this after GetNaked once HP has been
	/// rebuilt.
	/// </summary>
	public virtual void RefreshGear()
	{
		if (Inventory)
		{
			if (Inventory.GetWeapon()) Inventory.GetWeapon().OnEquip(this);
			if (Inventory.GetShield()) Inventory.GetShield().OnEquip(this);
			if (Inventory.GetArmor()) Inventory.GetArmor().OnEquip(this);
			if (Inventory.GetAccessory()) Inventory.GetAccessory().OnEquip(this);
		}
	}
	
	
	public virtual void GetNaked()
	{
		if (Inventory)
		{
			if (Inventory.GetWeapon()) Inventory.GetWeapon().OnUnequip(this, true);
			if (Inventory.GetShield()) Inventory.GetShield().OnUnequip(this, true);
			if (Inventory.GetArmor()) Inventory.GetArmor().OnUnequip(this, true);
			if (Inventory.GetAccessory()) Inventory.GetAccessory().OnUnequip(this, true);
		}
	}
	#endregion
	
	
	public virtual string GetGender()
	{
		return Gender;
	}

	public virtual bool GetIsFemale()
	{
		return (Gender == "Female") ? true : false;
	}	
	/// <summary>
	/// The tab shakes after the base handling of the hit.
	/// </summary>
	protected override void ApplyOnHitEffects(Character attacker, int shieldDamage, int armorDamage, int healthDamage, int barrierDamage, bool isCritical, ElementType type)
	{
		base.ApplyOnHitEffects(attacker, shieldDamage, armorDamage, healthDamage, barrierDamage, isCritical, type);
		ShakeTab();
	}

	//Called right before die
	public override void DoDeath()
	{
		// SM_Died is sent to the object's components first, then the tab, alive flag and battle
		// icon are updated. The this checks skip the aggro drop and Die if the object has already
		// been destroyed.
		if(gameObject)	gameObject.SendMessage("SM_Died", SendMessageOptions.DontRequireReceiver);

        UpdateTab();
		_isAlive = false;
		if(_tab != null)	_tab.Disable();
        if(_battleIconScript != null) _battleIconScript.SetIsAlive(false);

        if(this)
            DeathAggroDrop();

        if(this)
            Die();
	}
	public override void OnDestroy()
	{
		//Ignore destroy event if quitting game
		if (Game.IsQuitting)
			return;

		base.OnDestroy ();
	}

	/// <summary>
	/// Only permanent, non-boon syndromes other than DEATH are cleansed.
	/// </summary>
	public virtual void PurgeAllBadSyndromes()
	{
		bool isPerm = true;
		Syndrome[] syndromes = gameObject.GetComponents<Syndrome>();
		foreach (Syndrome s in syndromes)
        {
            if (s && !s.isBoon && s.internal_name != "DEATH" && s.isPermanent == isPerm)
				s.MedBayCleanse();
		}
	}

	//when character hp reaches 0
	public override void Die()
	{
        // The owner is told first, then the DEATH syndrome is added and base death runs. In
        // combat, the combat manager's PlayerDeath coroutine takes over. Outside combat, mercs
        // leave the party and a non-mob hack program ends the hacking core. Only ordinary party
        // members reach the permadeath step, which acts on the party member found by class.
        bool isHackBool = true;

        if (_owner)
			_owner.OnPartyMemberDied(this);

		if(this)
			ApplyDeathSyndrome();

		base.Die();

        CombatManager combat = CombatManager.GetInstance();
		if (combat && combat.GetIsInCombat())
		{
			StartCoroutine(combat.PlayerDeath(this));
		}
		else
		{
			PlayerInfo player = Game.GetPlayerInfo();

			if (isMerc)
				player.Party.MercDied(this);

            if (!isMob && isHackProgram == isHackBool)
                HackingControl.CoreDeath();

            if (isNpc || isNPC || isMerc || isHackProgram)
				return;

			if(player && player.Settings != null && player.Settings.Permadeath)
			{
				Debug.Log("Permadeath is enabled! " + GetName() + " is about to become history...");
				player.Party.PermadeathOn(player.Party.GetPartyMember_ByClass(Class.InternalName), false);
			}
		}
	}

	
	/// <summary>
	/// Adds at most one DEATH syndrome. It is permanent, and PurgeAllBadSyndromes skips it by name.
	/// </summary>
	private void ApplyDeathSyndrome()
	{
		Syndrome[] synds = gameObject.GetComponents<Syndrome>();
		foreach (Syndrome s in synds)
			if (s && s.internal_name == "DEATH")
				return;

		Syndrome _sDeath = gameObject.AddComponent<Syndrome> ();
		_sDeath.internal_name = "DEATH";
		_sDeath.display_name = "Dead";
		_sDeath.display_description = "Fortunately you are only mostly dead.\nYou should seek immediate medical aid.";
		_sDeath.isPermanent = true;
	}

	/// <summary>
	/// The ability set and inventory objects are shared with other rather than duplicated, and the
	/// inventory is re-owned by other. Void energy is copied only when both have the passive. Force
	/// energy and prototype malfunctions need other to already carry those components.
	/// </summary>
	public virtual void CopyTo(PlayerCharacter other)
	{
		if (!other) return;
		if (other != this)
		{
			other.SetOwner(GetOwner());
			other.Abilities = Abilities;
			other.Inventory = Inventory;
			other.Inventory.SetOwner(other);//RE PARENT!
			other.hP_current = hP_current;
			other.hP_max = hP_max;
			other.SetIsAlive(_isAlive);
			other.Gender = Gender;

            other.o_fig = o_fig;
            other.o_eve = o_eve;
            other.o_bat = o_bat;

            //Restore starting status
            PASSIVE_VoidEnergy voidStart = gameObject.GetComponent<PASSIVE_VoidEnergy>();
            if (voidStart)
            {
                PASSIVE_VoidEnergy voidEnd = other.gameObject.GetComponent<PASSIVE_VoidEnergy>();
                if (voidEnd)
                {
                    voidEnd.voidEnergy = voidStart.voidEnergy;
                    voidEnd.TRINKET_AttunedCrystal_Available = voidStart.TRINKET_AttunedCrystal_Available;
                }
            }
            PASSIVE_ForceEnergy forceStart = gameObject.GetComponent<PASSIVE_ForceEnergy>();
            if (forceStart != null)
                other.gameObject.GetComponent<PASSIVE_ForceEnergy>().forceEnergy = gameObject.GetComponent<PASSIVE_ForceEnergy>().forceEnergy;
			
			if (gameObject.GetComponent<PASSIVE_Prototype>() != null)
                other.gameObject.GetComponent<PASSIVE_Prototype>().CopyMalfunctions(gameObject.GetComponent<PASSIVE_Prototype>());
		}
	}

	/// <summary>
	/// Current HP is stored only at positive difficulty or during a mission save. Hack programs
	/// store no ability data. Syndromes include inactive children. Empty tags are dropped, and Tags
	/// stays unset when there are none.
	/// </summary>
	public override object Serialize()
	{
		PlayerCharacterData DATA= new PlayerCharacterData();
		DATA.DisplayName = DisplayName;
		DATA.ClassInternalName = Class.GetInternalName();
        DATA.SpecialStat_A = SpecialStat_A;

		DATA.Level = _level;
		DATA.XP = _currentXp;
		if (Abilities)
			DATA.AP = Abilities._unspentPoints;
		else
			DATA.AP = 0;
		DATA.Alive = GetIsAlive();

		DATA.isNPC = isNPC;
		DATA.isMerc = isMerc;
        DATA.isHackProgram = isHackProgram;
		if(Game.GetDifficulty() > 0 || Game.ExecutingMissionSave)
		{
        	DATA.HealthCurrent = hP_current;
		}
		DATA.DeathCount = DeathCount;
		DATA.Gender = Gender;
		DATA.SpriteSetTag = SpriteSetTag;

        if(!isHackProgram)
		    DATA.AbilityData = Abilities.Serialize();
		DATA.InventoryData = Inventory.Serialize();

		DATA.isAvailable = isAvailable;
		DATA.unavailableTitle = unavailableTitle;
		DATA.unavailableReason = unavailableReason;
		DATA.unavailableDuration = unavailableDuration;

		Syndrome[] synds = gameObject.GetComponentsInChildren<Syndrome>(true);
		DATA.Syndromes = new List<object>();
		foreach (Syndrome s in synds)
			if (s)
				DATA.Syndromes.Add(s.Serialize());

		if (tags!=null && tags.Count>0)
		{
			DATA.Tags = new List<string>();
			foreach (string tag in tags)
				if (!string.IsNullOrEmpty(tag))
					DATA.Tags.Add(tag);
		}

		DATA.origin_child = origin_child;
		DATA.origin_class = origin_class;
		DATA.origin_crawler = origin_crawler;
		DATA.base_hit = base_hit;
		DATA.base_crit = base_crit;
		DATA.base_dodge = base_dodge;
		DATA.base_dmg = base_dmg;
		DATA.base_tuMod = base_tuMod;
		DATA.base_healthMod = base_healthMod;

		DATA.override_figureSprite = override_figureSprite;
		DATA.override_battleSprite = override_battleSprite;
		DATA.override_eventSprite = override_eventSprite;
		
		return DATA;
	}
	
	/// <summary>
	/// Non-merc, non-hack characters destroy their old ability set, together with its own
	/// GameObject when separate, then load and parent a new one. Mercs and hack programs keep their
	/// existing set and set bypassMobLeveling, so the next Start skips mob leveling.
	/// </summary>
	public override void Deserialize(object dataObject)
	{
        bool isHackBool = true;
        PlayerCharacter me = this;
		PlayerCharacterData DATA = dataObject as PlayerCharacterData;

		DisplayName = DATA.DisplayName;
        SpecialStat_A = DATA.SpecialStat_A;
		_currentXp = DATA.XP;
		_level = DATA.Level;
		if (DATA.isNPC != null)
		{
			isNPC = DATA.isNPC;
			if (isNPC) isNpc = true;
		}
		if (DATA.isMerc != null)
			isMerc = DATA.isMerc;

        if (DATA.isHackProgram != null)
            isHackProgram = DATA.isHackProgram;

		Class = CharacterClass.GetClass(DATA.ClassInternalName);
		Gender = DATA.Gender;
		SpriteSetTag = DATA.SpriteSetTag;

		if (!isMerc && !isHackProgram)
		{
			if (Abilities != null)
			{
				if (Abilities.gameObject == gameObject)
					GameObject.Destroy(Abilities);
				else
					GameObject.Destroy(Abilities.gameObject);
			}
			Abilities = AbilitySet.LoadFrom(DATA.AbilityData, this);
			Abilities.transform.parent = transform;//RE PARENT!
			Abilities._unspentPoints = DATA.AP;
		}
		else//force npc's and mercs to do padding and leveling like other npcs (because we don't save the data).
		{
			bypassMobLeveling = true;	
		}

        // Hack programs register their abilities again here, as Start also does.
        if (isHackProgram == isHackBool)
            HackingControl.GetInstance().SetEquippedPrograms(Abilities);

		// The old inventory is destroyed the same way before the saved one is loaded, owned by
		// this character and parented under it.
		if (Inventory != null)
		{
			if (Inventory.gameObject == gameObject)
				GameObject.Destroy(Inventory);
			else
				GameObject.Destroy(Inventory.gameObject);
		}
		
		base_hit = DATA.base_hit;
		base_crit = DATA.base_crit;
		base_dodge = DATA.base_dodge;
		base_dmg = DATA.base_dmg;
		base_tuMod = DATA.base_tuMod;
		base_healthMod = DATA.base_healthMod;
		// Saved HP goes to PlayerCachedHealth, not to hP_current.
		PlayerCachedHealth = DATA.HealthCurrent;
		
		Inventory = CharacterInventory.LoadFrom(DATA.InventoryData, this);
		Inventory.SetOwner(this);
		Inventory.transform.parent = transform;//RE PARENT!
		
		_isAlive = DATA.Alive;
		DeathCount = DATA.DeathCount;

		// A member with no title counts as available. With no title and no reason, the day count
		// is also cleared.
		if(string.IsNullOrEmpty(DATA.unavailableTitle))
			DATA.isAvailable = true;
		
		isAvailable = DATA.isAvailable;
		unavailableDuration = DATA.unavailableDuration;
		unavailableTitle = DATA.unavailableTitle;
		unavailableReason = DATA.unavailableReason;
		if(unavailableTitle == string.Empty && unavailableReason == string.Empty)
		{
			unavailableDuration = 0;
			isAvailable = true;
		}
		
		// Each saved syndrome becomes a new component. A dead character gets DEATH only when none
		// was loaded, so exactly one copy exists.
		bool hasDeathSyndromeAlready = false;
		foreach (object piggy in DATA.Syndromes)
		{
			if (RuntimeServices.ToBool(piggy))
			{
				Syndrome _syndrome = gameObject.AddComponent<Syndrome>();
				_syndrome.LoadFrom(piggy);
				if (!_isAlive && _syndrome.internal_name == "DEATH")
					hasDeathSyndromeAlready = true;
			}
		}
		if(this && !_isAlive && !hasDeathSyndromeAlready)
			me.ApplyDeathSyndrome();

		isCombatClone = false;
		if (DATA.Tags != null)
		{
			tags = new List<string>();
			foreach (string tag in DATA.Tags)
				if (!string.IsNullOrEmpty(tag))
					tags.Add(tag);
		}

		origin_child = DATA.origin_child;
		origin_class = DATA.origin_class;
		origin_crawler = DATA.origin_crawler;

		// Custom images reload at each field's fixed size. If the file is gone, the sprite stays
		// null while its name is still kept.
		override_figureSprite = DATA.override_figureSprite;
		if (override_figureSprite != string.Empty)
			o_fig = me.LoadCustomImage(override_figureSprite, 1024, 1024);

		override_battleSprite = DATA.override_battleSprite;
		if (override_battleSprite != string.Empty)
			o_bat = me.LoadCustomImage(override_battleSprite, 256, 128);

		override_eventSprite = DATA.override_eventSprite;
		if (override_eventSprite != string.Empty)
			o_eve = me.LoadCustomImage(override_eventSprite, 265, 393);
	}

	public virtual string GetImgFailReason()
	{
		return img_failReason;
	}

	/// <summary>
	/// Loads a PNG from the Images folder under persistentDataPath and assigns it to "character",
	/// "combat" or "event". The 1 x 1 sprite only checks that the bytes decode. The real sprite is
	/// then reloaded at the required size and its rect is checked against it. On failure,
	/// img_failReason holds the message, the old image and its name stay, and the method returns
	/// false. An unknown field still returns true without assigning anything.
	/// </summary>
	public virtual bool SetCustomImage(string fileName, string field)
	{
		PlayerCharacter me = this;
		string filePath = Application.persistentDataPath + "/Images/" + fileName + ".png";

		img_failReason = "n";
		if (System.IO.File.Exists(filePath))
		{
			byte[] fileData = System.IO.File.ReadAllBytes(filePath);
			if (fileData != null)
			{
				if(fileData.Length > 0)
				{
					Texture2D tex = new Texture2D(2, 2);
					tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
					Sprite newSprite = Sprite.Create(tex, 
						new Rect(0.0f, 
					         0.0f, 
					         1F, 
					         1F),
						new Vector2(0.5f, 0.5f));
					if (newSprite != null)
					{
						switch(field)
						{
							case "character":
								newSprite = me.LoadCustomImage(fileName, 1024, 1024);
								if (newSprite == null) return false;
								// The rect was requested at exactly this size, so any other size
								// rejects the image before o_fig or its name change.
								if (newSprite.rect.width != 1024 || newSprite.rect.height != 1024)
								{
									Debug.Log("Incorrect dimensions on " + newSprite);
									img_failReason = "Incorrect " + field + " dimensions to display " + fileName + " : " + newSprite.rect.width + " x " + newSprite.rect.height + " pixels (requires 1024 x 1024 pixels)";
									return false;
								}
								o_fig = newSprite;
								override_figureSprite = fileName;
								break;
							case "combat":
								newSprite = me.LoadCustomImage(fileName, 256, 128);
								if (newSprite == null) return false;
								if (newSprite.rect.width != 256 || newSprite.rect.height != 128)
								{
									Debug.Log("Incorrect dimensions on " + newSprite);
									img_failReason = "Incorrect " + field + " dimensions to display " + fileName + " : " + newSprite.rect.width + " x " + newSprite.rect.height + " pixels (requires 256 x 128 pixels)";
									return false;
								}
								o_bat = newSprite;
								override_battleSprite = fileName;
								break;
							case "event":
								newSprite = me.LoadCustomImage(fileName, 265, 393);
								if (newSprite == null) return false;
								if (newSprite.rect.width != 265 || newSprite.rect.height != 393)
								{
									Debug.Log("Incorrect dimensions on " + newSprite);
									img_failReason = "Incorrect " + field + " dimensions to display " + fileName + " : " + newSprite.rect.width + " x " + newSprite.rect.height + " pixels (requires 265 x 393 pixels)";
									return false;
								}
								o_eve = newSprite;
								override_eventSprite = fileName;
								break;
						}
							img_failReason = string.Empty;
							return true;
					}
						
					else
					{
						img_failReason = "Could not create image.";
						return false;
					}
	
				}
				else
				{
					img_failReason = "Could not read file at path: " + filePath;
					return false;
				}
			}
			else
			{
			img_failReason = "Could not read file at path: " + filePath;
			return false;
			}
		}
		else
		{
			img_failReason = "No file found at path: " + filePath;
			return false;
		}
	}

	/// <summary>
	///This is not a stand alone function. Use it in conjunction with SetCustomImage in order to keep the image.
	///The Values coming in are the same from the json; like the file name AKA url, and the image field to check if it needs to be 1024x1024,265x393, ect...
	/// </summary>
	private Sprite LoadCustomImage(string filePath, float width, float height)
	{
		if (string.IsNullOrEmpty(filePath))
			return null;
		if (filePath == string.Empty)
			return null;

		string holder = filePath;
		filePath = Application.persistentDataPath + "/Images/" + filePath + ".png";
		if (System.IO.File.Exists(filePath))
		{
			byte[] fileData = System.IO.File.ReadAllBytes(filePath);
			if (fileData != null)
			{
				if(fileData.Length > 0)
				{
					Texture2D tex = new Texture2D(2, 2);
					tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
					Sprite newSprite = Sprite.Create(tex, 
					                                 new Rect(0.0f, 
					         0.0f, 
					         width, 
					         height),
						new Vector2(0.5f, 0.5f));
					if (newSprite != null)
						return newSprite;
					Debug.Log("Incorrect dimensions on : "+ holder);
					img_failReason = "Incorrect dimensions on image " + holder + " - required size is " + width + " x " + height + " pixels";
				}
			}
		}
		return null;

	}

	/// <summary>
	/// Mercs are instantiated from their class's merc prefab and forced to be NPC and merc. If no
	/// instance results, or for any other character, a new GameObject with a PlayerCharacter is
	/// built instead. Either way the object is named after the display name, plus the class when
	/// one is set.
	/// </summary>
	public static PlayerCharacter LoadFrom(object dataObject)
	{
		bool isMercBool = true;
		PlayerCharacterData DATA = dataObject as PlayerCharacterData;

		if (DATA.isMerc == isMercBool)
		{
			PlayerCharacter merc = Instantiate<PlayerCharacter>(Game.GetInstance().GetMercPrefab(DATA.ClassInternalName));
			if (merc)
			{
				merc.Deserialize(dataObject);
				merc.isNpc = true;
				merc.isNPC = true;
				merc.isMerc = true;
				merc.gameObject.name = merc.DisplayName;
				if (merc.Class)
					merc.gameObject.name = merc.gameObject.name + " (" + merc.Class.GetDisplayName() + ")";
				return merc;
			}
		}

		GameObject holder = new GameObject();
		PlayerCharacter character = holder.AddComponent<PlayerCharacter>();
		character.Deserialize(dataObject);
		holder.name = character.DisplayName;
		if (character.Class)
			holder.name = holder.name + " (" + character.Class.GetDisplayName() + ")";
		return character;
	}
}
