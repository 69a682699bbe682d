/*
 * Stuns the player named in target, using them as their own source, and refreshes their tab. It
 * then removes this component whether or not the player was found.
 */
using UnityEngine;
using System;

[Serializable]
public class ExploreEffect_StunPlayer : ExploreModeEffect
{
	public int stunAmount = 50;
	public string target;

	public override void CombatExecute(Character[] mobs)
	{	
		Character target = CombatManager.GetInstance().GetPlayerByName(this.target);
		if (target)
		{
			EFFECT_Stun stun =target.gameObject.AddComponent<EFFECT_Stun>();
			stun.Init(target, target, this.stunAmount);
			target.UpdateTab();
		}
		Destroy(this);
	}

}
