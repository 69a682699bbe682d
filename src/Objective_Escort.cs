using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Objective_Escort : Objective_Interact
{
	[System.NonSerialized]
	protected static int INCREASED_THREAT_RADIUS = 3;
	[System.NonSerialized]
	protected static float THREAT_AT_CENTER = 8f;
	[System.NonSerialized]
	protected static int MIN_EXITMOB_PL = 10;
	[System.NonSerialized]
	protected static int MAX_EXITMOB_PL = 25;
	
	
	public QuestNpc _combatNPCPrefab;
	
	protected PlayerCharacter _combatNPCPermanent;
	
	protected PlayerCharacter _combatNPCInstance;
	
	protected PlayerCharacter NPC_PlayerCharacter;
	
	
	protected bool _combatNPCHasEscaped = false;
	
	protected bool _escortNPCisDead = false;
	
	public int ChaseMob_ThreatMod = 0;
	
	public GameObject EscortEvent_Start;
	
	public Sprite EscortEvent_Image;
	
	public Sprite EscortEvent_Sprite;
	
	public Sprite EscortEvent_BattleSprite;
	
	public string EscortEvent_NameLong;
	
	public string EscortEvent_Name;
	
	public string EscortEvent_Statement_BattleSkill;
	
	
	// Overrides
	
	public override void InitReward( Mission m )
	{
		XpReward = 0.15f+(0.005f*_numberToInteractWith);
		CredReward = ItemGenerator.GetInstance().GetRetailCostForItem( m.GetEffectiveDifficulty() );
		
		CredReward += 10 * Random.Range(0,MAX_INTERACTIONS+1);
		
		ModifyReward();
	}
	
	public override MissionObjective.PrimaryObjectiveType GetObjectiveType()
	{
		return MissionObjective.PrimaryObjectiveType.Escort;
	}
	
	public override void GenerateAdLibElements( MapTheme theme )
	{
		Random.seed = (int)objectiveSeed;
		
		_combatNPCPrefab = AdLibber.GetCombatNPC(theme);
		
		base.GenerateAdLibElements( theme );
		
		SetNumberToInteractWith( Random.Range(MIN_INTERACTIONS,MAX_INTERACTIONS+1) );
		
		EscortEvent_Name = _combatNPCPrefab.Name;
		EscortEvent_NameLong = _combatNPCPrefab.NameLong;
		
		EscortEvent_Image = _combatNPCPrefab.EventImage;
		EscortEvent_Sprite = _combatNPCPrefab.EventSprite;
		EscortEvent_BattleSprite = _combatNPCPrefab.BattleSprite;
		
		EscortEvent_Statement_BattleSkill = _combatNPCPrefab.Get_Statement_BattleSkill();
	}
	
	public override string ActionWord()
	{
		return "escort";
	}
	
	public override string SubjectWord()
	{
		return "agent";
	}
	
	public override string ArticleWord()
	{
		return "an ";
	}
	
	public override string TypeWord()
	{
		return "escort";
	}
	
	public override string Description( Faction assigningFaction, Faction targetFaction, Map map, Mission m )
	{
		string description = string.Empty;
		
		float rand = UnityEngine.Random.value;
		
		description += assigningFaction.Name + " needs to get " + ArticleWord() +SubjectWord() + " to a terminal.  ";
		description += "They'd like you to provide an escort.  Be wary of " + targetFaction.Name + ", as they may try to stop you.";
		
		return description;
	}
	
	public override string Debriefing( Faction assigningFaction, Faction targetFaction, Map map, bool passed, Mission m )
	{
		string debrief = string.Empty;
		
		float rand = UnityEngine.Random.value;
		if (passed) {
			if (_debriefing_win != string.Empty) {
				return _debriefing_win;
			}
			if (rand <= 0.33f) {
				debrief += "[72caee]" + assigningFaction.Name + ":[-] Our ??? reports that you were safe and professional.  We don't know how much you paid them, but we're pleased that the job is done.";
			} else if (rand <= 0.66f) {
				debrief += "[72caee]" + assigningFaction.Name + ":[-] You can't know how happy we are, crawler.  The hiring process for agents is not cheap.";
			} else {
				debrief += "[72caee]" + assigningFaction.Name + ":[-] Nice work, even though our ??? did most of it.";
			}
		} else {
			if (_debriefing_fail != string.Empty) {
				return _debriefing_fail;
			}
			if (rand <= 0.33f) {
				debrief += "[72caee]" + assigningFaction.Name + ":[-] The task was simple, crawler.  We're disappointed, to say the least.";
			} else if (rand <= 0.66f) {
				debrief += "[72caee]" + assigningFaction.Name + ":[-] We've taken out a new Eliminate class contract, crawler.  Let's just say you'll... hear about it soon.";
			} else {
				debrief += "[feaf35]" + targetFaction.Name + ":[-] Oh man, you're in sooo much trouble, crawler!";
				debrief += "\n[72caee]" + assigningFaction.Name + ":[-] At least you've brought " + targetFaction.Name + " and ourselves together on something.";
			}
		}
		
		return debrief;
	}
	
	public override MissionObjectiveData SerializeTypeSpecific( MissionObjectiveData data )
	{
		data = base.SerializeTypeSpecific( data );
		
		EscortData escortData = new EscortData();
		
		if (!_combatNPCPermanent) {
			escortData.EscortIsAlive = false;
		} else {
			escortData.EscortIsAlive = _combatNPCPermanent.GetIsAlive();
			escortData.EscortHealth = _combatNPCPermanent.GetHealth();
		}
		
		data.EscortData = escortData;
		
		return data;
	}
	
	private bool isLoading = false;
	public override void LoadFromTypeSpecific( MissionObjectiveData data )
	{
		base.LoadFromTypeSpecific( data );
		
		isLoading = true;
		
		EscortData escortData = data.EscortData as EscortData;
		if (escortData != null) {
			if (escortData.EscortIsAlive == false) {
				_combatNPCPermanent.SetIsAlive(false);
				_combatNPCPermanent.SetHealth(0);
				EscortNPCDied();
			} else {
				_combatNPCPermanent.SetHealth(escortData.EscortHealth);
			}
		}
	}
	
	public override void SpawnQuestElements( Map map )
	{
		Random.seed = (int)objectiveSeed;
		
		_combatNPCPermanent = Instantiate(_combatNPCPrefab).GetComponent<PlayerCharacter>();
		_combatNPCPermanent.isNpc = true;
		_combatNPCPermanent.isNPC = true;
		_combatNPCPermanent.SetMobLevel(Game.GetMission().GetDifficulty());
		_combatNPCPermanent._level = Game.GetMission().GetDifficulty();
		
		_combatNPCPermanent.transform.parent = this.transform;
		_combatNPCPermanent.DisplayName = EscortEvent_NameLong;
		
		_combatNPCPermanent.BattleSprite = EscortEvent_BattleSprite;
		
		EscortEvent_Statement_BattleSkill = _combatNPCPrefab.Get_Statement_BattleSkill();
		
		base.SpawnQuestElements( map );
		
		if (!isLoading) {
			if (InteractObject_Event) {
				foreach ( EventTrigger trigger in InteractEvent_Triggers ) {
					if (EscortEvent_Image) {
						EventEffect_SetImage_EscortNPC[] imageSets = trigger.gameObject.GetComponentsInChildren<EventEffect_SetImage_EscortNPC>(true);
						
						foreach (EventEffect_SetImage_EscortNPC set in imageSets) {
							set.sprite = EscortEvent_Sprite;
						}
					}
				}
			}
		}
	}
	
	public override IEnumerator MissionStart()
	{
		StartCoroutine(base.MissionStart());
		yield return null;
		
		// NPC Init in Combat
		NPC_PlayerCharacter = _combatNPCPermanent.gameObject.GetComponent<PlayerCharacter>();
		NPC_PlayerCharacter.isNpc = true;
		NPC_PlayerCharacter.isNPC = true;
		
		NPC_PlayerCharacter.FigureSprite = _combatNPCPrefab.EventSprite;
		NPC_PlayerCharacter.EventSprite = _combatNPCPrefab.EventSprite;
		
		NPC_PlayerCharacter.Class.DefaultShoutSpriteMale = _combatNPCPrefab.EventSprite;
		NPC_PlayerCharacter.Class.DefaultShoutSpriteFemale = _combatNPCPrefab.EventSprite;
		
		if (!isLoading) {
			if (EscortEvent_Start) {
				GameObject @event = Instantiate( EscortEvent_Start );
				
				if (EscortEvent_Image) {
					EventEffect_SetImage_EscortNPC[] imageSets = @event.GetComponentsInChildren<EventEffect_SetImage_EscortNPC>(true);
					
					foreach (EventEffect_SetImage_EscortNPC set in imageSets) {
						set.sprite = NPC_PlayerCharacter.GetSpriteFor("event", NPC_PlayerCharacter.GetIsFemale());
					}
				}
				
				EventTrigger trigger = @event.GetComponent<EventTrigger>();
				
				if (trigger) {
					trigger.Trigger();
				}
			}
		}
		
		yield return null;
		
		InventoryItem inv = null;
		int lvl = NPC_PlayerCharacter.GetLevel();
		float itemSeed = Game.GetMission().GetOriginalMissionSeed();
		
		inv = ItemGenerator_Weapon.GenerateWeapon_FromSeed( NPC_PlayerCharacter.Class.FavoredWeaponClass, lvl, (int)itemSeed, InventoryItem.RarityCategory.Common );
		NPC_PlayerCharacter.Inventory.Equip(inv, false, true);
		
		inv = ItemGenerator_Armor.GenerateArmor_FromSeed( NPC_PlayerCharacter.Class.FavoredArmorClass, lvl, (int)itemSeed, InventoryItem.RarityCategory.Common );
		NPC_PlayerCharacter.Inventory.Equip(inv, false, true);
		
		inv = ItemGenerator_Shield.GenerateShield_FromSeed( NPC_PlayerCharacter.Class.FavoredShieldClass, lvl, (int)itemSeed, InventoryItem.RarityCategory.Common );
		NPC_PlayerCharacter.Inventory.Equip(inv, false, true);
		
		inv = ItemGenerator.GenerateNPCAccessory( Game.GetMission().GetAssigningFaction() );
		NPC_PlayerCharacter.Inventory.Equip(inv, false, true);
		
		yield return null;
		
		NPC_PlayerCharacter.Inventory.isLocked = true;
		
		Game.GetPlayerInfo().Party.AddNPC(NPC_PlayerCharacter);
		
		ExitDoor[] exitDoors = Game.GetMap().gameObject.GetComponentsInChildren<ExitDoor>(true);
		foreach (ExitDoor exitDoor in exitDoors) {
			InteractiveProp prop = exitDoor.GetComponent<InteractiveProp>();
			if (prop != null) {
				prop.AddListener( this );
			}
		}
		
	}
	
	public override void OnPlayerEnterCombat( Enemy_AI_Explore mob )
	{
		
	}
	
	public override GameObject GetCombatNpc()
	{
		if (_combatNPCPermanent.GetIsAlive() && !_combatNPCHasEscaped) {
			return _combatNPCPermanent.gameObject;
		}
		
		return null;
	}
	
	public override IEnumerator SetCombatNpc( Character c )
	{
		_combatNPCInstance = (PlayerCharacter)c;
		
		yield return null;
		
		if (_combatNPCInstance) {
			_combatNPCInstance.SetCurrentHp(_combatNPCPermanent.hP_current);
			_combatNPCInstance.UpdateTab();
		}
	}
	
	public override void OnPlayerWinCombat( Enemy_AI_Explore mob )
	{
		if (_combatNPCInstance != null) {
			_combatNPCPermanent.SetCurrentHp( _combatNPCInstance.hP_current );
			_combatNPCPermanent.SetIsAlive(_combatNPCInstance.GetIsAlive());
			_combatNPCInstance = null;
			
			// NPC may have been finished off after combat
			if (!_escortNPCisDead) {
				if (!_combatNPCPermanent.GetIsAlive()) {
					#if UNITY_EDITOR
					Debug.Log("You killed the npc, target interactive #"+_targetInteractives.Count);
					#endif
					
					EscortNPCDied();
				}
			}
		}
	}
	
	public virtual void EscortNPCDied()
	{
		if (_escortNPCisDead == true)
			return;
		
		_escortNPCisDead = true;
		Fail();

		foreach ( EventTrigger trigger in InteractEvent_Triggers ) {
			trigger.UseAltTrigger();
		}
		
		Game.UpdateMission();
	}
	
	public override void OnInteractWithProp( InteractiveProp prop )
	{
		if (_combatNPCPermanent.GetIsAlive()) {
			if (_targetInteractives.Contains(prop)) {
				base.OnInteractWithProp( prop );
				
				ExitDoor[] exitDoors = FindObjectsOfType<ExitDoor>();
				foreach (ExitDoor exitDoor in exitDoors) {
					foreach ( Room room in exitDoor.GetRooms() ) {
						EncounterGroup mobGroup = MobChartControl.GetInstance().GetMobFor(Game.GetMap().Theme, (int)(room.GetThreat()+ChaseMob_ThreatMod) );
						MobPlacer.SpawnEncounter(mobGroup, room.GetRandomDoorNode());
					}
				}
				
			} else if (InteractionIsComplete()) {
				ExitDoor exitDoor = prop.GetComponent<ExitDoor>();
				if (exitDoor != null) {
					#if UNITY_EDITOR
					Debug.Log("You ESCAPED?");
					#endif
					
					_combatNPCHasEscaped = true;
					Game.UpdateMission();
				}
			}
		}
	}
	
	protected virtual bool InteractionIsComplete()
	{
		int numNeeded = _numberToInteractWith;
		
		if (numNeeded > _activatedTargetInteractives.Count) {
			return false;
		}
		
		return true;
	}

	public override bool IsComplete()
	{
		bool interacted = false;
		
		if (!IsFailed()) {
			if (InteractionIsComplete() && _combatNPCHasEscaped)
				interacted = true;
		}
		
		_isComplete = interacted;
		return interacted;
	}
	
	public override bool IsFailed()
	{
		if (!_isFailed && _combatNPCPermanent) {
			if (!_combatNPCPermanent.GetIsAlive()) {
				_isFailed = true;
			}
		}
		
		return _isFailed;
	}

	public override string GetProgressText()
	{
		string text = null;
		
		if (InteractionIsComplete()) {
			text += successColor;
		} else if (IsFailed()) {
			text += failColor;
		}
		
		int div1 = _numberToInteractWith - _activatedTargetInteractives.Count;
		if (div1 > 0) {
			text += TextFormatter.CapitalizeFirst(ActionWord()) + " " + SubjectWord() + " to " + _activatedTargetInteractives.Count + " of " + _numberToInteractWith + " terminal";
			if (_numberToInteractWith > 1) text += "s";
		}
		
		if (div1 <= 0) {
			text += TextFormatter.CapitalizeFirst(ActionWord()) + " " + SubjectWord() + " to " + _activatedTargetInteractives.Count + " of " + _numberToInteractWith + " terminals";
		}
		
		if (InteractionIsComplete() || IsFailed()) {
			text += "</color>";
		}
		
		if (_combatNPCHasEscaped) {
			text += successColor;
		} else if (IsFailed()) {
			text += failColor;
		}
		if (!string.IsNullOrEmpty(SubjectWord()))
			text += "\nand safely to an exit";
		if (_combatNPCHasEscaped || IsFailed()) {
			text += "</color>";
		}
		
		return text;
	}
	
	public override void Log( MissionLogEntry logEntry )
	{
		string milestone = "Escorted " + SubjectWord() + " to the terminal.";
		
		if (InteractionIsComplete()) {
			logEntry.AddMilestone(milestone, MissionLogMilestone.MilestoneType.Success);
		} else {
			logEntry.AddMilestone(milestone, MissionLogMilestone.MilestoneType.Failure);
		}
		
		milestone = "Escorted " + SubjectWord() + " safely to an exit door (Health: "
		+ _combatNPCPermanent.hP_current + " / " + _combatNPCPermanent.hP_max + ")";
		
		if (_combatNPCHasEscaped) {
			logEntry.AddMilestone(milestone, MissionLogMilestone.MilestoneType.Success);
		} else {
			logEntry.AddMilestone(milestone, MissionLogMilestone.MilestoneType.Failure);
		}
	}
	
	public override void CleanUp()
	{
		if (_combatNPCPermanent != null)
			Destroy(_combatNPCPermanent.gameObject);
		
		if (_combatNPCInstance != null)
			Destroy(_combatNPCInstance.gameObject);
		
		base.CleanUp();
	}
}
