/*
 * Forwards a passcode to every EventOption of the EventClass on the same GameObject by message, so
 * options without an SM_SetUnlockCode handler are skipped without error.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class PasscodeHook : MonoBehaviour
{
	public PasscodeHook()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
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

	public virtual void Main()
	{
	}
}
