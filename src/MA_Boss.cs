/*
 * Marks the boss ability as unselectable. When the boss dies, it sends SM_BossDied to every mob
 * still in the mob array.
 */
using UnityEngine;

[System.Serializable]
public class MA_Boss : MobAbility_Combat {

	public MA_Boss () {
	}

	public override void SetStats(){
		NotSelectable = true;
	}

	public override void SM_Died(){
		Character[] mobArray = CombatManager.GetInstance().GetMobArray();
		
		for(int i = 0; i < mobArray.Length; i++){
			if(mobArray[i])
				mobArray[i].SendMessage("SM_BossDied", SendMessageOptions.DontRequireReceiver);
		}
	}
}
