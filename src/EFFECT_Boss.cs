/*
 * Flags the owner's explore AI as a boss, hides itself, and ignores removal requests.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_Boss : Effect 
{
	public override void Start()
	{
		var e = gameObject.GetComponent<Enemy_AI_Explore>();
		if(e!=null) e.SetIsBoss();
		isHidden = true;
		base.Start();
	}
	
	public override void RemoveEffect()
	{
		//do nothing
	}
}
