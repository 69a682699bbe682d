/*
 * Marks an enemy as rare, with stun and taunt hooks shaped like the elite effect but with zero
 * defaults. Unless hidden, Start sets a default name and description and shows the effect as a
 * buff, and SM_Init binds target to the host. Taunts are resisted with a probability of _tauntMod
 * percent, with IMMUNE shown at 100 or more.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_Rare : Effect {
	
	public float _stunMod;
	public int _charmMod;
	public int _tauntMod;
	
	public override void Start()
	{
		if (isHidden) {return;}
		
		if (display_name == string.Empty) {display_name = "Rare";}
		if (display_description == string.Empty) {display_description = "Rare enemies have increases resistance to Charm, Stun, and Taunt effects.";}
		
		showAsBuff = true;
	}

	public override void SM_Init ()
	{
		base.SM_Init ();
		target = gameObject.GetComponent<Character>();
	}

	public override int IncomingStun(EFFECT_Stun e)
	{
		if (_stunMod <= 0) {return 0;}
		
		// _stunMod is only truncated, not scaled by 100, so 0.5 yields 0 while 50 yields 50.
		return (int)(_stunMod);
	}

	public override bool TargetedForTaunt(EFFECT_Taunt e)
	{
		if (_tauntMod > 0 && Random.Range(1,101) <= _tauntMod)
		{
			if (!target) {target = gameObject.GetComponent<Character>();}
			if (target)
			{
				if (_tauntMod >= 100)
				{
					CombatManager.GetInstance().CreatePopUpMessageFloating(target,"IMMUNE");
					ShowCombatLog(target,"is immune to Taunt!");
				}
				else
				{
					CombatManager.GetInstance().CreatePopUpMessageFloating(target,"RESIST");
					ShowCombatLog(target, "resisted Taunt!");
				}
			}
			return false;
		}
		return true;
	}
}
