/*
 * On Awake, gives every EventOption of the sibling EventClass the passphrase word at index as its
 * unlock code and a separate decoy word as its option code. It then sets one option, picked at
 * random, to show the real word. SM_SetPasscode can later replace the unlock code on all options.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class PassphraseHook : MonoBehaviour
{
	public int index;

	public PassphraseHook()
	{
		index = 1;
	}

	public virtual void Awake()
	{
		SetCodes();
	}

	public virtual void SM_SetPasscode(string code)
	{
		EventClass eventClass = gameObject.GetComponent<EventClass>();
		EventOption[] options = eventClass.options;
		int i = 0;
		int length = options.Length;
		for (;;)
		{
			if (i >= length)
			{
				break;
			}
			EventOption eventOption = options[i];
			eventOption.SendMessage("SM_SetUnlockCode", code, SendMessageOptions.DontRequireReceiver);
			i++;
		}
	}

	public virtual void SetCodes()
	{
		EventClass eventClass = gameObject.GetComponent<EventClass>();
		string text = string.Empty;
		text = PassPhrase.GetWord(index);
		UnityScript.Lang.Array usedWords = new UnityScript.Lang.Array();
		usedWords.Push(text);
		EventOption[] options = eventClass.options;
		int i = 0;
		int length = options.Length;
		for (;;)
		{
			if (i >= length)
			{
				break;
			}
			EventOption eventOption = options[i];
			// A null word leaves unlock codes unset, but decoys are still assigned.
			if (text != null)
			{
				eventOption.SendMessage("SM_SetUnlockCode", text, SendMessageOptions.DontRequireReceiver);
			}
			// The exclusion list holds the real word and every decoy handed out so far.
			string wordExcluding = PassPhrase.GetWordExcluding(index, usedWords);
			eventOption.SendMessage("SM_SetOptionCode", wordExcluding, SendMessageOptions.DontRequireReceiver);
			usedWords.Push(wordExcluding);
			i++;
		}
		(eventClass.options[UnityEngine.Random.Range(0, eventClass.options.Length)] as EventOption_StringCompare).SM_SetOptionCode(text);
	}

	public virtual void Main()
	{
	}
}
