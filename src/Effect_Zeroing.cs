using UnityEngine;

[System.Serializable]
public class EFFECT_Zeroing : Effect
{
	public int acc;
	
	public EFFECT_Zeroing() {}
	
	override public void Start()
	{
		showAsBuff = true;
		display_name = "Zeroing";
		Refresh();
		base.Start();
	}
	private void Refresh()
	{
		// When there is no live target, the effect removes itself during Start.
		if(target && target.GetIsAlive() == true)
			display_description = "Chance to hit " + target.GetName() + " increased by " + acc + "% until a hit occurs.";
		else
			RemoveEffect();
	}
	override public void Init(Character t, Character c, int amo)
	{
		acc = amo;
		target = t;
		caster = c;
	}
	
	override public void RemoveEffect()
	{
		Destroy(this);
	}
	
	//hook into chance to hit formulas, grab extra chance to hit and apply.
	override public int HitCheckOn(Character t, Character c)
	{
		// The bonus applies only when both the attacker and the defender match the pair this
		// effect was made for.
		if(t && target && c && caster && t == target && c == caster)
			return acc;
		else
			return 0;
	}
	//maintenence:
	override public float EffectUpdate()
	{
		//end effect when target is destroyed:
		if(target)
		{
			if(!target.GetIsAlive()) RemoveEffect();
		}
		else RemoveEffect();
		
		return 0;
	}
}
