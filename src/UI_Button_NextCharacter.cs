/*
 * Cycles the character selector forward, or backward when the flag is set; wrapping and skipping
 * empty party slots happen in UI_CharacterSelector.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;

[Serializable]
public class UI_Button_NextCharacter : MonoBehaviour
{
	public UI_CharacterSelector CharacterSelector;
	public bool SelectsPreviousCharacter;

	public virtual void OnClick ()
	{
		if (SelectsPreviousCharacter)
		{
			CharacterSelector.DecrementCharacterSlot();
		}
		else
		{
			CharacterSelector.IncrementCharacterSlot();
		}
	}
}
