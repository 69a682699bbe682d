/*
 * Unselectable ability on Spot that, when it dies, sends SM_SpotDied to every non-null mob.
 */
using System;
using UnityEngine;

[Serializable]
public class MA_Spot : MobAbility_Combat {
	public override void Start () {
		NotSelectable = true;
	}
	
	public override void SM_Died () {
		foreach(Character mob in CombatManagerScript.mobArray) {
			if(mob != null) mob.SendMessage("SM_SpotDied", SendMessageOptions.DontRequireReceiver);
		}
	}
}
