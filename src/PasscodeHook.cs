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
			// Options without an SM_SetUnlockCode receiver are skipped rather than raising an
			// error.
			eventOption.SendMessage("SM_SetUnlockCode", code, SendMessageOptions.DontRequireReceiver);
			num++;
		}
	}

	public virtual void Main()
	{
	}
}
