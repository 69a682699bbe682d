/*
 * Tracks which party member is selected using a 1-based slot that maps to playerParty[slot - 1].
 * Stepping forward or back wraps around and skips empty entries, then asks the parent view to
 * refresh.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using UnityScript.Lang;

[Serializable]
public class UI_CharacterSelector : MonoBehaviour
{
	private UIView _parentUI;
	private PlayerMain _playerInstance;
	private int _selectedCharacterSlot = 1;

	public virtual void Init (UIView parentUI, PlayerMain player)
	{
		_parentUI = parentUI;
		_playerInstance = player;
		// A stored slot beyond the new party's length resets to 1.
		if (_selectedCharacterSlot > Extensions.get_length(_playerInstance.playerParty))
		{
			_selectedCharacterSlot = 1;
		}
	}

	public virtual PlayerCharacter GetSelectedCharacter ()
	{
		return _playerInstance.GetCharacterScript(_selectedCharacterSlot);
	}

	public virtual void IncrementCharacterSlot ()
	{
		int slot = _selectedCharacterSlot;
		// Loops until it finds a non-null member, so the party needs at least one. For example,
		// with length 3, slot 3 goes to 4 and wraps to 1.
		while (true)
		{
			slot++;
			if (slot > Extensions.get_length(_playerInstance.playerParty))
			{
				slot = 1;
			}
			if (!(_playerInstance.playerParty[slot - 1] == null))
			{
				break;
			}
		}
		_selectedCharacterSlot = slot;
		_parentUI.Refresh();
	}

	public virtual void DecrementCharacterSlot ()
	{
		int slot = _selectedCharacterSlot;
		while (true)
		{
			slot--;
			// Below slot 1 it wraps to the last slot; for example, 1 goes to 0, then to length.
			if (slot <= 0)
			{
				slot = Extensions.get_length(_playerInstance.playerParty);
			}
			if (!(_playerInstance.playerParty[slot - 1] == null))
			{
				break;
			}
		}
		_selectedCharacterSlot = slot;
		_parentUI.Refresh();
	}
}
