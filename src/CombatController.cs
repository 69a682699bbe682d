/*
 * Tracks one fight's outcome and XP reward. StartCombat hands the fight to the combat manager with
 * this controller as the second argument. The On* hooks receive the fight's player, mob and NPC
 * arrays. OnCharacterDied sends each death to a handler for its kind: a player death can set the
 * status to Lost, and a mob death adds XP to _xpReward and can set it to Won. CombatWon,
 * CombatLost and XPReward read that state back, and subclasses override the virtual hooks to
 * change these rules.
 */
using System;
using UnityEngine;

[Serializable]
public class CombatController : MonoBehaviour
{
	[Serializable]
	public enum CombatStatus
	{
		InProgress,
		Won,
		Lost
	}

	/// <summary>
	/// Starts as InProgress and is changed only by the death handlers; nothing in this class sets
	/// it back.
	/// </summary>
	public CombatStatus _combatStatus = CombatStatus.InProgress;

	/// <summary>
	/// Running total for the whole fight; each mob death adds to it.
	/// </summary>
	public float _xpReward;

	private float mobXpBase;

	private float mobXpMod;

	private float mobXpIncreasePerDifficultyLevel;

	private PlayerInfo PI;

	public CombatController()
	{
		mobXpBase = 0.02f;
		mobXpMod = 0.02f;
		mobXpIncreasePerDifficultyLevel = 0.005f;
	}

	public virtual void StartCombat(Enemy_AI_Explore mob)
	{
		CombatManager.GetInstance().StartFight(mob, this);
	}

	public virtual void OnCombatStart(PlayerCharacter[] players, Character[] mobs, Character[] npcs)
	{
	}

	public virtual void OnCombatTurnEnd(PlayerCharacter[] players, Character[] mobs, Character[] npcs)
	{
	}

	public virtual void OnCharacterDied(Character character, PlayerCharacter[] players, Character[] mobs, Character[] npcs)
	{
		// The PlayerCharacter test comes first, so a player character never reaches the NPC or mob
		// handler whatever its flags. A character with neither flag set is ignored.
		if (character is PlayerCharacter)
		{
			OnPlayerCharacterDied(character as PlayerCharacter, players, mobs, npcs);
		}
		else if (character.isNpc)
		{
			OnNPCDied(character, players, mobs, npcs);
		}
		else if (character.isMob)
		{
			OnMobDied(character, players, mobs, npcs);
		}
	}

	protected virtual void OnPlayerCharacterDied(PlayerCharacter character, PlayerCharacter[] players, Character[] mobs, Character[] npcs)
	{
		bool allPlayersDead = true;
		// Stops at the first living player. An empty players array leaves allPlayersDead true, so
		// the fight counts as lost.
		foreach (Character player in players)
		{
			if (player.GetIsAlive())
			{
				allPlayersDead = false;
				break;
			}
		}
		if (allPlayersDead)
		{
			_combatStatus = CombatStatus.Lost;
		}
	}

	protected virtual void OnMobDied(Character character, PlayerCharacter[] players, Character[] mobs, Character[] npcs)
	{
		// XP is added before the survivor check, so the last mob's XP is counted when the fight is
		// won.
		_xpReward += GetXpForMob(character);
		bool allMobsDead = true;
		foreach (Character mob in mobs)
		{
			if (mob.GetIsAlive())
			{
				allMobsDead = false;
				break;
			}
		}
		if (allMobsDead)
		{
			_combatStatus = CombatStatus.Won;
		}
	}

	/// <summary>
	/// Mobs with FlatXp -1 get level-based XP. Example: with 1000 XP for the next level, 0.02 gives
	/// 20, a MobXPMod of 0.5 gives 30, and a scale factor of 0.75 gives 22.
	/// </summary>
	private int GetXpForMob(Character mob)
	{
		// Player info is fetched on first use and cached. If none is found, the scale factor below
		// stays 1.
		if (!PI)
		{
			PI = Game.GetPlayerInfo();
		}
		int result;
		// Any value other than -1, including 0, is returned as is, with no floor or scaling.
		if (mob.FlatXp != -1)
		{
			result = mob.FlatXp;
		}
		else
		{
			int xp = CharacterLeveling.GetInstance().GetNextLevelXP(mob._mobLevel);
			// Raising values below 1 to 1 keeps the later multiplications from starting at zero or
			// a negative number.
			if (xp < 1)
			{
				xp = 1;
			}
			xp = (int)(xp * mobXpBase);
			xp = (int)(xp + xp * mob.MobXPMod);
			float a = 1f;
			if ((bool)PI)
			{
				// Example: playthrough index 1 gives a scale of 30, and index 3 gives 90 + 10 =
				// 100.
				float levelScale = 30 * PI.GetPlaythroughIndex();
				if (PI.GetPlaythroughIndex() >= 3)
				{
					levelScale += 10f;
				}
				// Mathf.Lerp clamps t to 0..1. A level-15 mob with scale 30 gets factor 0.75, and
				// a mob at or above the scale gets 0.5.
				a = Mathf.Lerp(1f, 0.5f, mob._mobLevel / levelScale);
			}
			xp = (int)(xp * a);
			// After truncation, every mob still gives at least 1 XP.
			if (xp < 1)
			{
				xp = 1;
			}
			result = xp;
		}
		return result;
	}

	protected virtual void OnNPCDied(Character character, PlayerCharacter[] players, Character[] mobs, Character[] npcs)
	{
	}

	public virtual void OnCombatEnd()
	{
	}

	public virtual bool CombatWon()
	{
		return _combatStatus == CombatStatus.Won;
	}

	public virtual bool CombatLost()
	{
		return _combatStatus == CombatStatus.Lost;
	}

	public virtual float XPReward()
	{
		return _xpReward;
	}
}
