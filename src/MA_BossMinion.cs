/*
 * An unselectable minion ability that, on SM_BossDied, has its own Character deal itself twice its
 * current HP as Meta damage.
 */
using UnityEngine;

[System.Serializable]
public class MA_BossMinion : MobAbility_Combat {
	
	public MA_BossMinion () {
}

	public override void SetStats(){
		NotSelectable = true;
	}
	
	public virtual void SM_BossDied(){
		Character charge = gameObject.GetComponent<Character>();
		StartCoroutine(charge.TakeDamage(charge, charge.hP_current * 2, false, false, false, true, ElementType.Meta));
	}
	
}
