/*
 * Critical-hit passive that does nothing while abilityLevel is 0 or less. SM_Init raises crit
 * once, guarded by triggered, and RemoveEffect takes that raise back. With critGrow set, each
 * EffectUpdate replaces the temporary crit effect with one carrying its old amount plus critGrow,
 * so the bonus builds turn by turn. A critical hit clears that bonus, heals a share of max health
 * and taunts a mob victim.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class PASSIVE_Bloodthirst : Effect {

	public float heal;				//percent to heal on crit
	public float critTemp;			//amount to increase crit by temporarily
	public float critGrow;			//amount to increase the crit by each TU
	public float critBoost;			//amount to increase crit by permenantly.
	
	private EFFECT_ModCrit tempCritEffect;
	private bool triggered;
	
	public int abilityLevel;
	
	public PASSIVE_Bloodthirst(){
		
	}
	
	void Refresh(){
		// Rebuilds the text by rerunning Start.
		Start();
	}
	
	public override void Start(){
		if(abilityLevel <= 0){
			isHidden = true;
			return;
		}
		
		showAsBuff = true;
		isHidden = false;
		display_name = "Bloodthirst";
		display_description =  "Dealing critical damage heals for "+Mathf.Round(heal*100)+"% of max health ";
		display_description += "and Taunts the target to attack you.";
		
		if(abilityLevel >= 2){
			display_description += "\nCrit chance is boosted "+Mathf.Round(critBoost*100)+"%";
			if(abilityLevel >= 3){
				display_description += " and increases "+Mathf.Round(critGrow * 100)+"% each turn until a critical hit occurs.";
			}
			else
				display_description += ".";
		}
		
		base.Start();
	}
	
	public override void SM_Init(){
		if(abilityLevel <= 0)
			return;
		// Target and caster are both the character on this same object.
		target = gameObject.GetComponent(typeof(Character)) as Character;
		caster = target;
		if(!triggered){
			triggered = true;
			if(target && critBoost > 0)
				target.UpdateCritMod(critBoost,0);
		}
	}
	
	public override float EffectUpdate(){
		if(abilityLevel <= 0)
			return 0;
		
		if(critGrow > 0){
			// With critGrow 0.05 and an existing amount of 0.10, the new one-turn effect carries
			// 0.15.
			float temp = critGrow;
			if(tempCritEffect){
				temp += tempCritEffect.amount;
				tempCritEffect.RemoveEffect();
			}
			tempCritEffect = caster.gameObject.AddComponent(typeof(EFFECT_ModCrit)) as EFFECT_ModCrit;
			tempCritEffect.isPersistent = true;
			tempCritEffect.display_name = "Bloodthirsty";
			tempCritEffect.Init(caster, caster, temp, 1);
		}
        return 0;
    }
	
	public override void SM_CriticalDamage(Character c){
		if(abilityLevel <= 0)
			return;
		
		if(caster && caster.GetIsAlive()){
			if(tempCritEffect)
				tempCritEffect.RemoveEffect();
			// The cast truncates: hP_max 99 with heal 0.15 gives 14.85, which becomes 14.
			caster.RestoreHealth((int)(caster.hP_max * heal), display_name);
			if(c && c.GetIsMob()){
				if(caster)
					caster.gameObject.SendMessage("SM_SoldierTaunt", SendMessageOptions.DontRequireReceiver);
				// The taunt is placed on the victim's own object, lists the victim and lasts 1
				// turn.
				EFFECT_Taunt t = c.gameObject.AddComponent(typeof(EFFECT_Taunt)) as EFFECT_Taunt;
				t.targets.Add(c);
				t.caster = caster;
				t.target = c;
				t.duration = 1;
				t.Init();
			}
		}
	}
	
	public override void RemoveEffect(){
		if(abilityLevel <= 0)
			return;
		
		// triggered makes sure the permanent crit boost is added and taken away only once each.
		if(triggered){
			triggered = false;
			if(target && critBoost > 0)
				target.UpdateCritMod(-critBoost,0);
		}
	}
	
}
