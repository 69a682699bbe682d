/*
 * Triggering sets the DocBarControl instance's background sprite to setTo, doing nothing without
 * an instance.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EventEffect_DocBarControl : EventEffect
{
	public Sprite setTo;

	public override void TriggerEffect(EventClass caller)
	{
		if ((bool)DocBarControl.GetInstance())
			DocBarControl.GetInstance().SetBgSprite(setTo);
	}
}
