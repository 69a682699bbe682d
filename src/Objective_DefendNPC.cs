/*
 * Escort objective in which the NPC is led to terminal props, defended through enemy waves, and
 * then taken to an exit. Interacting with an unactivated terminal while the NPC lives and hasn't
 * escaped opens a dialogue whose option sends SM_StartWaveCombat back to this object. The waves
 * are prepared and handed out in blocks, as in Objective_DefendLocation. _wavesInProgress marks a
 * running wave fight so that OnPlayerWinCombat can record whether the NPC died during it.
 * GetProgressText and Log then report three stages: reaching the terminal, surviving the waves and
 * escaping.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Objective_DefendNPC : Objective_Escort {
	protected List<EncounterGroup> _targetEncounterPrefabs;
	protected EventClass _interactEvent;

	#region Wave Combat

	[System.NonSerialized] protected static int MIN_WAVES = 2;
	[System.NonSerialized] protected static int MAX_WAVES = 4;
	[System.NonSerialized] protected static int MIN_FIRST_WAVE_POWERLEVEL = 2;
	[System.NonSerialized] protected static int MAX_FIRST_WAVE_POWERLEVEL = 4;
	[System.NonSerialized] protected static int TOTAL_PL_INCREASE = 10;


	/// <summary>
	/// Set when a wave combat starts and cleared by the next player combat win, which then checks
	/// whether the NPC survived.
	/// </summary>
	protected bool _wavesInProgress;
	/// <summary>
	/// Failure flag for the protect stage; once set, it is never cleared in this class.
	/// </summary>
	protected bool _diedDuringWaves;
	
	protected int _wavesPerCombat;
	protected int _currentWave;
	protected int totalWaves;

	protected MapTheme targetTheme;

	protected bool prepWaves;

	#endregion // Wave Combat

	public Objective_DefendNPC()
	{
		this._targetEncounterPrefabs = new List<EncounterGroup>();
	}

	public override void InitReward (Mission m)
	{
		// XP scales with the number of terminals, so 4 terminals give 0.2. Credits equal an item's
		// retail cost at the mission's effective difficulty.
		this.XpReward = 0.05f * this._numberToInteractWith;

		this.CredReward = ItemGenerator.GetInstance().GetRetailCostForItem(m.GetEffectiveDifficulty());
	}

	public override MissionObjective.PrimaryObjectiveType GetObjectiveType()
	{
		return MissionObjective.PrimaryObjectiveType.Defend_NPC;
	}

	public override void GenerateAdLibElements(MapTheme theme)
	{
		base.GenerateAdLibElements(theme);

		// Integer Random.Range excludes its max, so MAX_WAVES+1 makes 4 reachable: 2, 3 or 4 waves
		// per combat.
		this._wavesPerCombat = Random.Range(MIN_WAVES, MAX_WAVES+1);
		this.targetTheme = theme;
	}

	public override string ActionWord()
	{
		return "protect";
	}

	public override string Description(Faction assigningFaction, Faction targetFaction, Map map, Mission m)
	{
		string description = string.Empty;

		float rewardRand = Random.value;
	
		// assigningFaction must be non-null because its Name is inserted into the text.
		description += " Get an agent in there to hack " + assigningFaction.Name + "'s terminal before they're destroyed.";

		return description;
	}

	public override void SpawnQuestElements(Map map)
	{
		// The dialogue event is created before the base class spawns its own elements.
		this.SpawnInteractEvent ();
		base.SpawnQuestElements(map);
	}

	public override void AdjustThreat()
	{
		foreach (InteractiveProp prop in this._targetInteractives)
		{
			prop.GetRoom().SetThreatLevel( (float)POWER_LEVEL.HIGH );
		}
	}

	protected override void SpawnInteractEvent()
	{
		GameObject EventClassGO = new GameObject("Event_ObjectiveInteraction");
		EventClassGO.transform.parent = this.transform;
		this._interactEvent = EventClassGO.AddComponent<EventClass>();
		this._interactEvent.mainText = "Agent: It's going to take me a while to hack this terminal.  I'll get it done as fast as I can, just keep them off me!";

		GameObject DefaultOptionGO = new GameObject("Option_Exit");
		DefaultOptionGO.transform.parent = EventClassGO.transform;
		EventOption_Default DefaultOption = DefaultOptionGO.AddComponent<EventOption_Default>();
		DefaultOption.mainText = "Let's do this.";
		DefaultOption.exitOnSelect = true;

		this._interactEvent.options = new EventOption[1];
		this._interactEvent.options[0] = DefaultOption;

		// Choosing the single exit option sends SM_StartWaveCombat to this objective's GameObject
		// after a delay of 1.
		EventEffect_SendMessage sendMessage = _interactEvent.options[0].gameObject.AddComponent<EventEffect_SendMessage>();
		sendMessage.message = "SM_StartWaveCombat";
		sendMessage.delay = 1f;
		sendMessage.SetTarget(gameObject);
	}

	public override void SM_StartWaveCombat()
	{
		if(!this.prepWaves) {
			this.prepWaves = true;
			this.PrepWaves();
		}
		
		WaveCombatController waveController = new WaveCombatController();
		List<EncounterGroup> mobs = new List<EncounterGroup>();
		// Hands out the next _wavesPerCombat prepared encounters. With 3 per combat, the second
		// call takes indices 3 to 5.
		for(int i = 0; i < _wavesPerCombat; i ++)
		{
			mobs.Add(this._targetEncounterPrefabs[this._currentWave]);
			this._currentWave ++;
		}
		
		// Marked before the fight starts, so the next player win is attributed to these waves.
		this._wavesInProgress = true;
		waveController.StartCombat(mobs);
	}
	
	private void PrepWaves()
	{
		// Each terminal gets its own block of waves, so 2 terminals with 4 waves each make 8
		// encounters. The second GetMobFor argument rises by one per wave.
		this.totalWaves = this._numberToInteractWith * this._wavesPerCombat;
		
		for (int i = 0; i < this.totalWaves; i++)
		{
			EncounterGroup newMob = MobChartControl.GetInstance().GetMobFor(this.targetTheme, (1 + i));
			this._targetEncounterPrefabs.Add(newMob);
		}
	}

	public override void OnInteractWithProp(InteractiveProp prop)
	{
		// Waves are offered only while the NPC lives and has not escaped, and only for target
		// props not yet activated.
		if (this._combatNPCPermanent.GetIsAlive() && !this._combatNPCHasEscaped && this._targetInteractives.Contains(prop) && !this._activatedTargetInteractives.Contains(prop))
			this._interactEvent.SM_Enter_Parent(null);		

		base.OnInteractWithProp (prop);
	}
	
	public override void OnPlayerWinCombat (Enemy_AI_Explore mob)
	{
		// The base handling runs first; then the NPC's alive state is read to judge the wave fight
		// just won.
		base.OnPlayerWinCombat(mob);
		
		if(this._wavesInProgress) {
			if(!_combatNPCPermanent.GetIsAlive()) this._diedDuringWaves = true;
			this._wavesInProgress = false;
		}
	}

	#region Combat NPC Bonuses

	public override string GetProgressText()
	{
		string description = null;
		
		// Each stage gets a success or fail color prefix, and </color> is appended only when a
		// prefix was added. The string starts as null, which concatenation treats as empty.
		if(base.InteractionIsComplete()) description += successColor;
		else if(base.IsFailed()) description += failColor;
		
		description += "- Escort " + this.SubjectWord( ) + " to the terminal";
		
		if(base.InteractionIsComplete() || base.IsFailed()) description += "</color>";
		
		// A completed interaction outranks _diedDuringWaves, so once the hack is complete the
		// protect stage shows as a success even if the NPC died.
		if(base.InteractionIsComplete()) description += successColor;
		else if(this._diedDuringWaves) description += failColor;
		
		description += "\n- Protect " + this.SubjectWord( ) + " while they hack the terminal";
		
		if(base.InteractionIsComplete() || this._diedDuringWaves) description += "</color>";
		
		if(this._combatNPCHasEscaped) description += successColor;
		else if(base.IsFailed()) description += failColor;
		
		// The exit stage text appears only for a non-empty SubjectWord; its color prefix and
		// closing tag are decided separately from it.
		if(!string.IsNullOrEmpty(this.SubjectWord()))
			description += "\n- Escort " + this.SubjectWord( ) + " safely to an exit";
		
		if(this._combatNPCHasEscaped || base.IsFailed()) description += "</color>";
		
		return description;
	}

	/// <summary>
	/// Writes three milestones, each marked Success or Failure. The protect stage succeeds whenever
	/// _diedDuringWaves is false, which includes the case where no waves ran.
	/// </summary>
	public override void Log(MissionLogEntry logEntry)
	{
		string escort = "Escorted " + SubjectWord() + " to the terminal";
		
		if(InteractionIsComplete()) logEntry.AddMilestone(escort, MissionLogMilestone.MilestoneType.Success);
		else logEntry.AddMilestone(escort, MissionLogMilestone.MilestoneType.Failure);
		
		escort = "Protected " + SubjectWord() + " while they hacked the terminal";

		if(!this._diedDuringWaves) logEntry.AddMilestone(escort, MissionLogMilestone.MilestoneType.Success);
		else logEntry.AddMilestone(escort, MissionLogMilestone.MilestoneType.Failure);

		// Health is appended as current over max, for example "(Health: 40 / 100)".
		escort = "Escorted " + SubjectWord() + " safely to an exit door (Health: " + _combatNPCPermanent.hP_current + " / " + _combatNPCPermanent.hP_max + ")";
		
		if(_combatNPCHasEscaped) logEntry.AddMilestone(escort, MissionLogMilestone.MilestoneType.Success);
		else logEntry.AddMilestone(escort, MissionLogMilestone.MilestoneType.Failure);
	}

	#endregion
}
