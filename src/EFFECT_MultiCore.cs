/*
 * A buff that, in Init, adds dmgShield to the target's damage-taken modifier and dmgBoost to its
 * damage modifier. RemoveEffect reverses both if the target still exists. Its update and the
 * target's death call the ability's EffectEnded only when the effect was cast on oneself. The
 * stack value only sets the numeral in the name and starts at one.
 */
using UnityEngine;

public class EFFECT_MultiCore : Effect {
	
	public float dmgBoost;
	public float dmgShield;
	public int stack;
	
	public Ability_MultiCore reference;

	//Constructor
	public EFFECT_MultiCore(){
		stack=1;
	}
	
	public override void Start () {
		display_name = "Multi Core " + TextFormatter.IntToNumeral(stack);
		// dmgShield is shown by absolute value, so a modifier of -0.2 reads "decreased by 20%".
		display_description = "Damage caused increased by " + Mathf.Round(dmgBoost*100)+ "% and damage taken decreased by " +Mathf.Round(Mathf.Abs(dmgShield)*100) + "%. ";
		isBuff=true;
		base.Start ();
	}
	
	public override void Init (Character tar, Character cas) {
		
		target = tar;
		caster = cas;
		target.UpdateDamageTakenMod(dmgShield);
		target.UpdateDamageMod(dmgBoost);
	}

	public override float EffectUpdate () {
		if(caster==target && reference) reference.EffectEnded();
		return 0f;
	}
	public override void TargetDied(Character t){
		if(caster==target && reference) reference.EffectEnded();
	}


	public override void RemoveEffect () {
		if(target){
			target.UpdateDamageTakenMod(-dmgShield);
			target.UpdateDamageMod(-dmgBoost);
		}
		Destroy (this);
	}
	
}
