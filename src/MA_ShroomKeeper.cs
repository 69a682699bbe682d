using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MA_ShroomKeeper : MobAbility_Combat
{
	public override void SetStats()
	{
		NotSelectable = true;
	}

	/// <summary>
	/// After a 0.1-second pause before each mob, SM_ScientistDied is sent to every entry in the mob
	/// array, so the shrooms die one by one.
	/// </summary>
	public virtual IEnumerator SM_Died()
	{
		Character[] mobArray = CombatManagerScript.GetMobArray();
		int j = 0;
		int length = mobArray.Length;
		while (j < length)
		{
			yield return new WaitForSeconds(0.1f);
			mobArray[j].gameObject.SendMessage("SM_ScientistDied", SendMessageOptions.DontRequireReceiver);
			j++;
		}
	}
}
