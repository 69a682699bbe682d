/*
 * Interaction objective in which activating each target prop sets off waves of enemies.
 * GenerateAdLibElements picks the waves per combat and stores the theme. SpawnQuestElements builds
 * a one-option dialogue event whose exit option sends SM_StartWaveCombat back to this object. On
 * the first such message PrepWaves fills a list with every wave's encounter. Each call then hands
 * the next _wavesPerCombat entries to a new WaveCombatController and advances _currentWave.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Objective_DefendLocation : Objective_Interact
{
	protected List<EncounterGroup> _targetEncounterPrefabs;
	protected EventClass _interactEvent;

	#region Wave Combat

	[System.NonSerialized] protected static int MIN_FIRST_WAVE_POWERLEVEL = 1;
	[System.NonSerialized] protected static int MAX_FIRST_WAVE_POWERLEVEL = 3;
	[System.NonSerialized] protected static int TOTAL_PL_INCREASE = 10;

	protected int MIN_WAVES;
	protected int MAX_WAVES;

	/// <summary>
	/// Guards PrepWaves so the encounter list is filled only once, on the first wave combat.
	/// </summary>
	protected bool prepWaves;
	protected int _wavesPerCombat;
	/// <summary>
	/// Index of the next prepared encounter to hand out; it keeps rising across combats and is
	/// never reset here.
	/// </summary>
	protected int _currentWave;
	protected int totalWaves;

	protected MapTheme targetTheme;

	#endregion // Wave Combat

	public Objective_DefendLocation()
	{
		this._targetEncounterPrefabs = new List<EncounterGroup>();

		MIN_WAVES = 2;
		MAX_WAVES = 4;
	}

	public override void InitReward (Mission m)
	{
		// totalWaves is set only in PrepWaves, so before the first wave combat this gives zero.
		// For example, 3 props with 2 waves each is 6 waves, which gives 0.3 XP and 300 credits.
		this.XpReward = 0.05f * totalWaves;
		this.CredReward = 50 * totalWaves;
	}

	public override MissionObjective.PrimaryObjectiveType GetObjectiveType()
	{
		return MissionObjective.PrimaryObjectiveType.Defend_Location;
	}

	public override void GenerateAdLibElements(MapTheme theme)
	{
		base.GenerateAdLibElements(theme);

		// Integer Random.Range excludes its max, hence the +1: with MIN_WAVES 2 and MAX_WAVES 4
		// this picks 2, 3 or 4.
		this._wavesPerCombat = Random.Range(MIN_WAVES, MAX_WAVES+1);
		this.targetTheme = theme;
	}

	public override string ActionWord()
	{
		return "defend";
	}

	public override string Description(Faction assigningFaction, Faction targetFaction, Map map, Mission m)
	{
		string description = string.Empty;

		float rewardRand = Random.value;

		description += " We need you to hold off attacks and hacks some terminals, yo.";

		return description;
	}

	public override void SpawnQuestElements(Map map)
	{
		// Builds the dialogue event first, then lets the base class spawn its own elements.
		this.SpawnInteractEvent ();
		base.SpawnQuestElements(map);
	}

	protected override void SpawnInteractEvent()
	{
		GameObject EventClassGO = new GameObject("Event_ObjectiveInteraction");
		EventClassGO.transform.parent = this.transform;
		this._interactEvent = EventClassGO.AddComponent<EventClass>();
		// Uses the first selected party character's name, so at least one character must be
		// selected.
		PlayerCharacter selected = Game.GetPlayerInfo().Party.SelectedCharacters[0];
		string selectedName = selected.DisplayName;

		string numString = "Multiple";
		// Only 3, 4 or 5 get a word; with the default range of 2 to 4 waves, a count of 2 shows
		// "Multiple".
		if (this._wavesPerCombat == 3)
			numString = "Three";
		else if (this._wavesPerCombat == 4)
			numString = "Four";
		else if (this._wavesPerCombat == 5)
			numString = "Five";

		this._interactEvent.mainText = selectedName + ": They're coming in! " + numString + " marks at 2-10!\n" + selectedName + ": Stay on target!";

		GameObject DefaultOptionGO = new GameObject("Option_Exit");
		DefaultOptionGO.transform.parent = EventClassGO.transform;
		EventOption_Default DefaultOption = DefaultOptionGO.AddComponent<EventOption_Default>();
		DefaultOption.mainText = "Stay on target!";
		DefaultOption.exitOnSelect = true;

		this._interactEvent.options = new EventOption[1];
		this._interactEvent.options[0] = DefaultOption;

		// The effect sits on the exit option, so choosing it sends SM_StartWaveCombat to this
		// objective's GameObject after a delay of 1.
		EventEffect_SendMessage sendMessage = _interactEvent.options[0].gameObject.AddComponent<EventEffect_SendMessage>();
		sendMessage.message = "SM_StartWaveCombat";
		sendMessage.delay = 1f;
		sendMessage.SetTarget(gameObject);
	}

	public override void AdjustThreat()
	{
		foreach (InteractiveProp prop in this._targetInteractives)
		{
			prop.GetRoom().SetThreatLevel( (float)POWER_LEVEL.HIGH );
		}
	}

	public override void OnInteractWithProp (InteractiveProp prop)
	{
		// Only target props not yet in the activated list open the wave dialogue; repeat
		// interactions skip it but still reach the base handler.
		if (this._targetInteractives.Contains(prop) && !this._activatedTargetInteractives.Contains(prop))
			this._interactEvent.SM_Enter_Parent(null);

		base.OnInteractWithProp (prop);
	}

	#region Wave Combat

	public override void SM_StartWaveCombat()
	{
		if(!this.prepWaves) {
			this.prepWaves = true;
			this.PrepWaves();
		}
		
		WaveCombatController waveController = new WaveCombatController();
		List<EncounterGroup> mobs = new List<EncounterGroup>();
		// Takes the next block of prepared encounters. With 2 per combat, the first call uses
		// indices 0 and 1 and the second uses 2 and 3.
		for(int i = 0; i < _wavesPerCombat; i ++)
		{
			mobs.Add(this._targetEncounterPrefabs[this._currentWave]);
			this._currentWave ++;
		}
		
		waveController.StartCombat(mobs);
	}

	private void PrepWaves()
	{
		// There is one block of waves per prop to interact with, so 3 props with 3 waves each
		// gives 9 encounters.
		this.totalWaves = this._numberToInteractWith * this._wavesPerCombat;
		for (int i = 0; i < this.totalWaves; i++)
		{
			// The second argument climbs 1, 2, up to totalWaves, one step per wave in the order
			// the waves are handed out.
			EncounterGroup newMob = MobChartControl.GetInstance().GetMobFor(this.targetTheme, (1 + i));
			this._targetEncounterPrefabs.Add(newMob);
		}
	}
	
	#endregion // Wave Combat
}
