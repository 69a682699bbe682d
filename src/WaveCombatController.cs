/*
 * Runs a fight as a series of waves. StartCombat with a list takes the first encounter as wave 1,
 * spawns it at the player's current nav node and starts the fight through the base. When every mob
 * is dead, the fight is won if no waves remain. Otherwise a flag is set, and the next
 * OnCombatTurnEnd spawns the next wave into the running fight. The caller's list is stored and
 * consumed from the front as each wave starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class WaveCombatController : CombatController
{
	private List<EncounterGroup> _waves;

	private int _totalWaves;

	private int _completedWaves;

	private EncounterGroup _currentWave;

	private bool _spawnWaveOnNextTurn;

	public virtual void StartCombat(List<EncounterGroup> encounters)
	{
		if (RuntimeServices.EqualityOperator(encounters, null))
		{
			Debug.LogError("Tried to start Wave-based Combat, but passed encounter list was null.");
		}
		else if (encounters.Count <= 0)
		{
			Debug.LogError("Tried to start Wave-based Combat, but passed encounter list was empty.");
		}
		else
		{
			_waves = encounters;
			_totalWaves = encounters.Count;
			// Wave 1 is removed at once, so _waves holds only the waves still to come.
			_currentWave = _waves[0];
			_waves.RemoveAt(0);
			Enemy_AI_Explore enemy_AI_Explore = _currentWave.SpawnExploreAI(PlayerControl.GetCurrentNavNode().gameObject.transform.position);
			enemy_AI_Explore.introMessage = RuntimeServices.op_Addition("WAVE 1 of ", _totalWaves).ToString();
			// This calls the override below, which passes because _waves was set just above.
			StartCombat(enemy_AI_Explore);
		}
	}

	public override void StartCombat(Enemy_AI_Explore mob)
	{
		// Passes only after the list overload has set _waves.
		if (RuntimeServices.EqualityOperator(_waves, null))
		{
			Debug.LogError("Tried to start Wave-based Combat, but used StartCombat(Enemy_AI_Explore).  Must use StartCombat(List.<Encounter>) instead!");
		}
		else
		{
			base.StartCombat(mob);
		}
	}

	/// <summary>
	/// Unlike the base handler, this one adds no XP to _xpReward.
	/// </summary>
	protected override void OnMobDied(Character character, PlayerCharacter[] players, Character[] mobs, Character[] npcs)
	{
		bool allDead = true;
		foreach (Character mob in mobs)
		{
			if (mob.GetIsAlive())
			{
				allDead = false;
				break;
			}
		}
		if (allDead)
		{
			if (_waves.Count <= 0)
			{
				_combatStatus = CombatStatus.Won;
			}
			else
			{
				// Spawning waits for the turn to end instead of happening inside the death
				// handler.
				_spawnWaveOnNextTurn = true;
			}
		}
	}

	public override void OnCombatTurnEnd(PlayerCharacter[] players, Character[] mobs, Character[] npcs)
	{
		if (_spawnWaveOnNextTurn)
		{
			// The flag is cleared before spawning, so each cleared wave triggers one spawn.
			_spawnWaveOnNextTurn = false;
			StartCoroutine(SpawnNextWave());
		}
	}

	/// <summary>
	/// The body has no yield, so it runs in full when called, and StartCoroutine receives an
	/// enumerator that has already finished.
	/// </summary>
	private IEnumerator SpawnNextWave()
	{
		_currentWave = _waves[0];
		_waves.RemoveAt(0);
		// Incremented before the intro, so the intro numbers this wave as _completedWaves + 1.
		_completedWaves++;
		int entryTu = 50;
		ShowWaveIntro();
		Character[] activeCharacters = _currentWave.GetActiveCharacters();
		foreach (Character character in activeCharacters)
		{
			CombatManager.GetInstance().AddMob(character.gameObject, entryTu);
			// Newcomers join at staggered entry times: 50, 55, 60 and so on in list order.
			entryTu += 5;
		}
		return UnityRuntimeServices.EmptyEnumerator;
	}

	private void ShowWaveIntro()
	{
		BattleIntro battleIntro = CombatManager.GetInstance().battleIntro;
		// With 3 waves, the second spawn shows "WAVE 2 / 3" and the third shows "LAST WAVE!".
		if (_completedWaves + 1 == _totalWaves)
		{
			battleIntro.Message("LAST WAVE!");
		}
		else
		{
			battleIntro.Message(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("WAVE ", _completedWaves + 1), " / "), _totalWaves).ToString());
		}
		battleIntro.StartIntro();
	}
}
