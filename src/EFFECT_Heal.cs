/*
 * Heals its target once per turn for a set number of turns, or removes itself quickly when flagged
 * as temporary through the IsTemporary coroutine. Start fills in buff display text only for
 * visible, non-temporary heals. Temporary heals are removed after tempTime seconds by the
 * coroutine, or at the next update or late update, whichever comes first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class EFFECT_Heal : Effect
{
	public float heal;
	private float tempTime;
	private bool isTemp;
	public EFFECT_Heal()
	{
		this.tempTime = 3f;
	}
	public override void Start()
	{
		if (!this.isHidden && !this.isTemp)
		{
			this.isBuff = true;
			if (this.display_name == string.Empty)
			{
				this.display_name = "Heal";
			}
			if (this.display_description == string.Empty)
			{
				if (this.duration > 0)
				{
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Healing ", Mathf.Round(this.heal)), " damage every turn for "), this.duration), " turns. ");
				}
				else
				{
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Healing ", Mathf.Round(this.heal)), " damage every turn. ");
				}
			}
			base.Start();
		}
	}

	public virtual IEnumerator IsTemporary()
	{
		this.isTemp = true;
		// The wait defaults to 3 seconds, set in the constructor.
		yield return new WaitForSeconds(this.tempTime);
		this.RemoveEffect();
	}

	public override float EffectUpdate()
	{
		float delay;
		if (this.isTemp)
		{
			this.RemoveEffect();
			delay = 0f;
		}
		else if (!this.target)
		{
			this.RemoveEffect();
			delay = 0f;
		}
		else if (!this.target.GetIsAlive())
		{
			this.RemoveEffect();
			delay = 0f;
		}
		else
		{
			// Heal is held at least 1 and then truncated to int, so 2.7 heals 2.
			if (!(this.heal > 1))
			{
				this.heal = 1;
			}
			this.target.RestoreHealth((int)this.heal, this.display_name);
			// Duration drops after the heal, so a heal starting at duration 0 still lands once;
			// the counter then reaches -1 and the effect is removed.
			this.duration--;
			if (this.duration <= 0)
			{
				this.RemoveEffect();
				if (this.target)
				{
					this.target.UpdateTab();
				}
				delay = 0f;
			}
			else
			{
				// A one-second delay follows a heal that leaves turns remaining.
				delay = 1f;
			}
		}
		return(float)delay;
	}

	public override void RemoveEffect()
	{
		UnityEngine.Object.Destroy(this);
	}

	public override void SM_EffectLateUpdate()
	{
		if (this.isTemp)
		{
			this.RemoveEffect();
		}
	}
}
