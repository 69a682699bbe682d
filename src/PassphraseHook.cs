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

	/// <summary>
	/// Codes are assigned in Awake, before any Start runs.
	/// </summary>
	public virtual void Awake()
	{
		SetCodes();
	}

	public virtual void SM_SetPasscode(string code)
	{
		EventClass eventClass = gameObject.GetComponent<EventClass>();
		EventOption[] array = eventClass.options;
		int num = 0;
		int length = array.Length;
		for (;;)
		{
			if (num >= length)
			{
				break;
			}
			EventOption eventOption = array[num];
			eventOption.SendMessage("SM_SetUnlockCode", code, SendMessageOptions.DontRequireReceiver);
			num++;
		}
	}

	public virtual void SetCodes()
	{
		EventClass eventClass = gameObject.GetComponent<EventClass>();
		string text = string.Empty;
		text = PassPhrase.GetWord(index);
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		array.Push(text);
		EventOption[] array2 = eventClass.options;
		int num = 0;
		int length = array2.Length;
		for (;;)
		{
			if (num >= length)
			{
				break;
			}
			EventOption eventOption = array2[num];
			if (text != null)
			{
				eventOption.SendMessage("SM_SetUnlockCode", text, SendMessageOptions.DontRequireReceiver);
			}
			string wordExcluding = PassPhrase.GetWordExcluding(index, array);
			eventOption.SendMessage("SM_SetOptionCode", wordExcluding, SendMessageOptions.DontRequireReceiver);
			// Recording each word makes the next option's word distinct from it.
			array.Push(wordExcluding);
			num++;
		}
		(eventClass.options[UnityEngine.Random.Range(0, eventClass.options.Length)] as EventOption_StringCompare).SM_SetOptionCode(text);
	}

	public virtual void Main()
	{
	}
}
