/*
 * Marks an enemy as elite. Unless hidden, Start fills in a default name and description and shows
 * the effect as a buff, and SM_Init binds target to the host Character. The stun hook scales
 * _stunMod to a percentage. The taunt hook resists with a probability of _tauntMod percent,
 * showing IMMUNE at 100 or more and RESIST below that.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_Elite : Effect {
	
	public string customEnemyType = string.Empty;
	public float _stunMod = 0.5f;
	public int _charmMod = 50;
	public int _tauntMod;
	
	public override void Start()
	{
		if (isHidden) {return;}
		
		if (display_name == string.Empty) {display_name = "Elite";}
		if (display_description == string.Empty) {display_description = "Elite enemies have increases resistance to Charm, Stun, and Taunt effects.";}
		
		showAsBuff = true;
	}

	public override void SM_Init ()
	{
		base.SM_Init ();
		target = gameObject.GetComponent<Character>();
	}

	public override int IncomingStun(EFFECT_Stun e)
	{
		// Zero or negative removes the stun modifier; a fraction like the default 0.5 gives 50
		// percent stun resistance.
		if (_stunMod <= 0) {return 0;}
		
		return (int)(_stunMod * 100);
	}

	public override bool TargetedForTaunt(EFFECT_Taunt e)
	{
		// The roll covers 1 to 100, so _tauntMod 30 resists about 30 percent of taunts. A resisted
		// taunt returns false.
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
