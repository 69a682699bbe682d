/*
 * Stun whose IncreaseStun adds boost to both the target's stun count and amount, keeping them
 * equal.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class EFFECT_Stun_Reason : EFFECT_Stun
{
	public override void IncreaseStun(int boost)
	{
		print("current: " + amount);
		print("increasing stun by: " + boost);
		base.target.SetIsStunned(boost);
		amount += boost;
	}
}
