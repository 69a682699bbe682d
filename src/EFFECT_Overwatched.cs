/*
 * Plays one of two roles, depending on whether caster equals target. On the caster it is the
 * visible Overwatch buff, with text chosen by the weapon category and a particle spawned at the
 * caster's tab. Its first EffectUpdate removes it and tells the ability to end overwatch. On any
 * other character it is hidden, and each EffectUpdate has the ability shoot that character. The
 * shot happens only if both characters are alive and the caster is not stunned.
 */
using UnityEngine;
using Boo.Lang;


[System.Serializable]
public class EFFECT_Overwatched : Effect {
	
	public Ability_Overwatch reference;
	public Item_Weapon weapon;
	
	public float pistol_dmg;			//Reduces target's damage output
	public int pistol_duration;
	public int shotgun_slow;			//Slows the target's time units
	public float rifle_crit;			//Increases rifle attack's crit modifier
	public int smg_atk;					//Increases smg attacks allowed
	public float heavy_dmg;				//Increases damage taken
	
	public override void Start(){

		// weapon must be set before Start on the caster's copy, because its Category is read here.
		if(caster == target){
			showAsBuff = true;
			display_name = "Overwatch";
			string desc = "Attack when enemies take action.";
			if(weapon.Category == Item_Weapon.WeaponCategory.Pistol)
				desc += "\nTargets deal 10% less damage for "+pistol_duration+" turns.";
			if(weapon.Category == Item_Weapon.WeaponCategory.SMG)
				desc+= "\nIncrease maximum number of attacks by "+smg_atk+".";
			if(weapon.Category == Item_Weapon.WeaponCategory.Rifle)
				desc+= "\nIncrease attack crit chance by "+Mathf.Round(rifle_crit*100)+"%.";
			if(weapon.Category == Item_Weapon.WeaponCategory.Shotgun)
				desc+= "\nargets are Slowed by "+shotgun_slow+" Time Units.";
			if(weapon.Category == Item_Weapon.WeaponCategory.Heavy)
				desc+= "\nTargets take "+Mathf.Round(heavy_dmg*100)+"% more damage for 1 turn.";
			display_description = desc;
			StartCoroutine(SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Overwatch/Overwatch_EFX"), caster.GetTab()));
		}
		else isHidden = true;
		base.Start();
	}
	
	public override float EffectUpdate() {
		if(caster == target){
			RemoveEffect();
			return 0;
		}
        if(caster.GetIsAlive() && !caster.GetIsStunned() && target.GetIsAlive())
			reference.DoOverwatchShoot(target);
		// The delay of _effectDelay plus 0.5 seconds is returned even when no shot was fired.
		return _effectDelay+0.5f;
    }
    
    public override void RemoveEffect(){
    	// Only the caster's own copy ends overwatch; removing a target's hidden copy leaves the
    	// ability running.
    	if(caster == target)
        	reference.EndOverwatch();
        Destroy(this);
    }
    
    /// <summary>
    /// Destroys the component without calling EndOverwatch, even on the caster's copy.
    /// </summary>
    public virtual void TriggerCountRemove(){
		Destroy(this);
	}
    
}
