/*
 * Animates the XP a character earned in battle on the post-battle screen. Initialize rewinds the
 * character's XP and level to their pre-battle values and adds equipment XP bonuses.
 * StartCountdown enables the component, and Update then feeds the earned XP in whole-number steps
 * over the countdown duration. Each step passes through RefreshXPDisplay, which rolls the level
 * forward and queues an alert for each level crossed. SkipCountdown adds the remainder at once,
 * and CountdownComplete reports when everything has been counted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BattleOutroProfile : UnityEngine.MonoBehaviour
{
	public bool DisplayWeaponLevelUps;
	public float XPBar_MaxWidth;
	public GameObject LevelUpAlertPrefab;
	public GameObject WeaponLevelUpAlertPrefab;
	public float DelayBetweenAlerts;
	public Vector3 LocalAlertSpawnPosition;
	public PlayerCharacter CharacterInstance;
	private float _currentXP;
	private int _currentLevel;
	private float _currentWeaponXP;
	private int _currentWeaponLevel;
	private float _xpToAdd;
	private float _xpAdded;
	private float _xpPendingAdd;
	private float _countdownDuration;
	private bool _countdownComplete;
	private List<GameObject> _alertQueue;
	private float _nextAlertCountdown;

	public BattleOutroProfile()
	{
		DisplayWeaponLevelUps = true;
		XPBar_MaxWidth = 175;
		DelayBetweenAlerts = 0.75f;
		LocalAlertSpawnPosition = new Vector3(0,0,-5);
		_alertQueue = new List<GameObject>();
	}

	public virtual void Initialize(PlayerCharacter character, float xpToAdd, float countdownDuration)
	{
		if (character != null)
		{
			CharacterInstance = character;
			// The character already holds the earned XP, so the starting value is rewound by that
			// amount, back through each level it gained (each giving back its threshold), and
			// floored at zero.
			_currentXP = character.GetCurrentXp() - xpToAdd;
			// Example: a level 3 character at 20 XP who earned 50 starts at -30; adding the
			// threshold from GetNextLevelXP(2), say 100, gives 70 at level 2, and the loop stops.
			for (_currentLevel = character.GetLevel(); _currentXP < 0 && _currentLevel > 1; _currentLevel--)
				_currentXP += Game.CharacterLeveling().GetNextLevelXP(_currentLevel - 1);
			if (_currentXP < 0) _currentXP = 0;
			
			// Only the counted amount is boosted; the rewind above used the unboosted value.
			_xpToAdd = ExpBoostCheck(character, xpToAdd);
			
			_xpAdded = 0;
			_countdownDuration = countdownDuration;
			// Zero or negative earned XP marks the countdown complete at once, so Update goes
			// straight to the alert-queue branch.
			_countdownComplete = _xpToAdd <= 0;

			RefreshXPDisplay();
		}
	}

	private float ExpBoostCheck(PlayerCharacter character, float amount)
	{
		IU_Effect[] effectList = character.gameObject.GetComponents<IU_Effect>();

		float totalModExp = 0;

		var enumerator = character.Inventory.GetEquippedGear().GetEnumerator();

		while (enumerator.MoveNext())
		{
			InventoryItem equippedItem = enumerator.Current;

			if (equippedItem)
			{
				totalModExp += equippedItem.Mod_Exp;
			}
		}

		// Mod_Exp values are summed as fractions: 100 XP with mods of 0.1 and 0.15 gives 100 +
		// Round(25) = 125, while a zero or negative total leaves the amount unchanged.
		if (totalModExp > 0) amount += Mathf.Round(amount * totalModExp);

		return amount;
	}

	public virtual void StartCountdown()
	{
		enabled = true;
	}

	public virtual void SkipCountdown()
	{
		// Acts only while the countdown runs, and adds the whole remainder in one step, so
		// RefreshXPDisplay may queue several level-ups at once.
		if (enabled)
		{
			float deltaXP = _xpToAdd - _xpAdded;
			_xpAdded += deltaXP;
			_currentXP += deltaXP;
			_currentWeaponXP += deltaXP;
			RefreshXPDisplay();
			_countdownComplete = true;
		}
	}

	public virtual bool CountdownComplete()
	{
		return _countdownComplete;
	}

	public virtual void Hide()
	{
	}
	
	public virtual void SetRelativeXOffset(float xOffset)
	{
	}

	public virtual void Update()
	{
		if (CharacterInstance == null)
		{
			enabled = false;
		}
		else if (_countdownComplete)
		{
			if (!CheckAlertQueue())
			{
				enabled = false;
			}
		}
		else
		{
			// XP accrues at _xpToAdd / _countdownDuration per second, so 300 XP over 2 seconds
			// gives 150 per second; only whole units leave _xpPendingAdd, and the fraction carries
			// over to the next frame.
			_xpPendingAdd += _xpToAdd * Time.deltaTime / _countdownDuration;

			if (_xpPendingAdd >= 1f)
			{
				float xpToAddThisFrame = _xpPendingAdd - (_xpPendingAdd % 1f);
				_xpPendingAdd -= xpToAddThisFrame;

				// Clamps the last step so the counted total never passes _xpToAdd.
				if (_xpAdded + xpToAddThisFrame > _xpToAdd)
				{
					xpToAddThisFrame = _xpToAdd - _xpAdded;
				}

				_xpAdded += xpToAddThisFrame;
				_currentXP += xpToAddThisFrame;
				_currentWeaponXP += xpToAddThisFrame;
				RefreshXPDisplay();

				if (_xpAdded >= _xpToAdd)
				{
					enabled = false;
					_countdownComplete = true;
				}
			}
		}
	}

	/// <summary>
	/// Queues one level-up alert each time the counted XP reaches the threshold of the level
	/// counted so far, up to the character's level, carrying the rest into the next level.
	/// </summary>
	private void RefreshXPDisplay()
	{
		if (CharacterInstance != null)
		{
			for (; _currentLevel < CharacterInstance.GetLevel() && _currentXP >= Game.CharacterLeveling().GetNextLevelXP(_currentLevel); _currentLevel++)
			{
				_currentXP -= Game.CharacterLeveling().GetNextLevelXP(_currentLevel);
				QueueLevelUp();
			}

			CheckAlertQueue();
		}
	}

	private void QueueLevelUp()
	{
		_alertQueue.Add(LevelUpAlertPrefab);
	}

	private void QueueWeaponLevelUp()
	{
		_alertQueue.Add(WeaponLevelUpAlertPrefab);
	}

	private bool CheckAlertQueue()
	{
		_nextAlertCountdown -= Time.deltaTime;

		return false;
	}

}
