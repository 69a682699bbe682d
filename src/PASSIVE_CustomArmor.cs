/*
 * Hidden passive that, on SM_Init, gives the character a lasting bonus based on the equipped
 * armor's category. Light armor raises damage caused, medium raises crit and heavy lowers TU
 * costs. The triggered flag limits this to the first SM_Init after the passive is created or
 * removed. At level 2 and above it adds a sponsor bonus from the armor maker's faction reputation:
 * factionBoost is scaled by a tier multiplier of 1 to 5 and applied as matching damage-caused and
 * damage-taken effects. At level 3 and above the ability also applies health regen chosen by that
 * multiplier.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class PASSIVE_CustomArmor : Effect {

	public float LIGHT_dmg;			// Increased Damage
	public float MEDIUM_crit;		// Flat increase crit
	public float HEAVY_tuMod;		// Reduced TU Costs
	
	public int abilityLevel;
	
	public float dmg;
	
	public float factionBoost;
	public string armorManufacturer;
	
	Item_Armor armor;
	Item_Weapon weapon;
	
	bool triggered;
	
	bool doLight;
	bool doMedium;
	bool doHeavy;
	
	Effect effect;
	
	public Ability_CustomArmor reference;
	
	public PASSIVE_CustomArmor(){
		armorManufacturer = string.Empty;
	}
	
	public override void Start() {
		isHidden = true;
	}	

	public override void SM_Init(){
		if(abilityLevel == 0)
			return;
		
		if(effect){
			effect.RemoveEffect();
			Debug.Log("You should never see this!");
		}
		
		doLight = false;
		doMedium = false;
		doHeavy = false;
		
		caster = gameObject.GetComponent(typeof(Character)) as Character;
		armor = caster.Inventory.GetArmor();
		weapon = caster.Inventory.GetWeapon();
		armor =	caster.Inventory.GetArmor();
		// With no armor all three flags stay false, so neither a category bonus nor a sponsor
		// bonus is added.
		if(armor)
			switch(armor.Category){
				case Item_Armor.ArmorCategory.Lite:
					doLight =true;
					break;
				case Item_Armor.ArmorCategory.Medium:
					doMedium = true;
					break;
				case Item_Armor.ArmorCategory.Heavy:
					doHeavy = true;
					break;
			}
		
		if(!triggered){
			triggered = true;
			if(doHeavy){
				effect = caster.gameObject.AddComponent(typeof(EFFECT_ModTuCosts)) as EFFECT_ModTuCosts;
				effect.display_name = "Custom Heavy Armor";
				// GetTuMod negates and truncates: HEAVY_tuMod 2.7 gives -2.
				effect.Init(caster, caster, GetTuMod(), 9999);
			}
			if(doLight){
				effect = caster.gameObject.AddComponent(typeof(EFFECT_ModDamageCaused)) as EFFECT_ModDamageCaused;
				effect.display_name = "Custom Light Armor";
				effect.Init(caster, caster, LIGHT_dmg, 9999);
			}
			if(doMedium){
				effect = caster.gameObject.AddComponent(typeof(EFFECT_ModCrit)) as EFFECT_ModCrit;				
				effect.display_name = "Custom Tactical Armor";
				// The crit effect's Init takes an extra 0 before the duration.
				effect.Init(caster, caster, MEDIUM_crit, 0, 9999);
			}
			// The switch sets at most one flag, so effect holds the single category bonus, if any.
			if(effect){
				effect.display_nameShort = "Custom Armor";
				effect.showAsBuff = true;
				effect.isPersistent = true;
			}
			
			//Corp Sponsor
			if(reference && abilityLevel >= 2 && armor && armor.ManufacturerTag != string.Empty ){
				
				string mfg = string.Empty;
				bool license = false;
				int repli = 1;
				
				switch(armor.ManufacturerTag ){
					case "TITAN":
						mfg = "Titan";
						break;
					case "FOXKIN":
						mfg = "FoxKin";
						break;
					case "BOOMSLANG":
						mfg = "Boomslang";
						break;
					case "DABLUEYUTAKI":
						mfg = "Dablue";
						break;
					case "EMERLT":
						mfg = "Emer";
						break;
					default:
						mfg = string.Empty;
						break;
				}
				
				Faction faction = null;
				// For a known maker the bonus is granted only at Neutral with positive reputation
				// or at Valued through Allied; any other tier, or a faction that is not found,
				// gives nothing.
				if(mfg != string.Empty){
					armorManufacturer = mfg;
					faction = FactionManager.GetInstance().GetFactionByInternalName(mfg);
					if(faction){
						FactionReputation rep = FactionManager.GetInstance().GetFactionReputation(faction);
						string tier = rep.Category();
						if(tier == "Neutral")
							if(rep.Reputation > 0){
								license = true;
								repli = 1;
							}
						if(tier == "Valued"){
							license = true;
							repli = 2;
						}
						if(tier == "Respected"){
							license = true;
							repli = 3;
						}
						if(tier == "Trusted"){
							license = true;
							repli = 4;
						}
						if(tier == "Allied"){
							license = true;
							repli = 5;
						}
					}
				}
				else{
					// An unmapped tag still earns the bonus at multiplier 1, named "Corporate
					// Sponsor" since no faction is set.
					license = true;
					repli = 1;
				}
				
				if(license){
					EFFECT_ModDamageCaused boostDmg = caster.gameObject.AddComponent(typeof(EFFECT_ModDamageCaused)) as EFFECT_ModDamageCaused;
					boostDmg.isPersistent = true;
					boostDmg.showAsBuff = true;
					if(faction)
						boostDmg.display_name = "Sponsored by "+ faction.GetDisplayName();
					else
						boostDmg.display_name = "Corporate Sponsor";	
					boostDmg.display_nameShort = "Corp Sponsor";
					// With factionBoost 0.05 at Respected (3), damage caused changes by 0.15 and
					// the text reads 15%.
					boostDmg.Init(caster, caster, factionBoost*repli, 9999);
					// Abs keeps the shown percentage positive whatever the sign of factionBoost.
					boostDmg.display_description = "Damage dealt increased "+Mathf.Round(Mathf.Abs(factionBoost) *100*repli)+"%.";
					boostDmg.display_description +="\nDamage taken decreased "+Mathf.Round(Mathf.Abs(factionBoost) *100*repli)+"%.";
					if(faction)
						boostDmg.display_description +="\nThis beatdown is brought to you by "+ faction.GetDisplayName()+"!";
					EFFECT_ModDamageTaken boostProt = caster.gameObject.AddComponent(typeof(EFFECT_ModDamageTaken)) as EFFECT_ModDamageTaken;
					boostProt.isHidden = true;
					boostProt.isPersistent = true;
					// The taken-damage half is hidden; the visible damage effect's text describes
					// both halves.
					boostProt.Init(caster, caster, -factionBoost*repli, 9999);
					
					//Reputation Restores Hp
					if(abilityLevel >= 3 && caster){
						// Regen per level runs 1%, 2%, 3% and then 5%; level 5 (Allied) gets the
						// 5% of level 4.
						float regain = 0; 
						switch(repli){
							case 1:
								regain = 0.01f;
								break;
							case 2:
								regain = 0.02f;
								break;
							case 3:
								regain = 0.03f;
								break;
							case 4:
							case 5:
								regain = 0.05f;
								break;
						}
						if(reference && regain > 0)
							reference.ApplyRegen(caster, caster, regain);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Only the category effect held in effect is removed. Clearing triggered lets the next SM_Init
	/// add bonuses again.
	/// </summary>
	public override void RemoveEffect() {
		if(triggered)
			triggered = false;
		
		if(effect)
			effect.RemoveEffect();
    }
    
    /// <summary>
    /// Negative so the heavy-armor value lowers TU costs.
    /// </summary>
    int GetTuMod(){
    	return (int)(-HEAVY_tuMod);
    }
}
