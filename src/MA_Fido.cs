/*
 * Unselectable ability on Fido that, when it dies, sends SM_FidoDied to every non-null mob in the
 * combat mob array.
 */
using System;
using UnityEngine;

[Serializable]
public class MA_Fido : MobAbility_Combat {
	public override void Start () {
		NotSelectable = true;
	}
	
	public override void SM_Died () {
		foreach(Character mob in CombatManagerScript.mobArray) {
			if(mob != null) mob.SendMessage("SM_FidoDied", SendMessageOptions.DontRequireReceiver);
		}
	}
}
