/*
 * Defines an equippable accessory that can grant syndromes and carry a combat ability. On equip or
 * at mission start, when the matching flag is set, it applies one syndrome picked at random from
 * OnEquipSyndromes and keeps it in appliedSyndrome so that OnUnequip can purge it. Equipping also
 * cleanses any syndromes listed for purging, and unequipping can apply one syndrome from
 * OnUnequipSyndromes. Mission-start, combat-start and death-blow events are passed on to
 * CombatAbility when one is assigned. The text methods list non-zero elemental resistances as
 * percentages.
 */
using UnityEngine;
using System;

[Serializable]
public class Item_Accessory : InventoryItem {

	/////////////
	//  Accessory Base Variables
	//	Accessory Weight	
	public int weight;
	public System.Collections.Generic.List<string> OnEquipSyndromes;
	public bool ApplySyndrome_OnEquip;
	public bool ApplySyndrome_OnMissionStart;
	public System.Collections.Generic.List<string> OnEquipPurgeSyndromes;
	public System.Collections.Generic.List<string> OnUnequipSyndromes;
	public bool syndromeIsBoon;
	
	/////////////
	//  Combat Ability
	private Syndrome appliedSyndrome;
	public Ability_Accessory CombatAbility;

	public Item_Accessory()
    {
        weight = 5;
        OnEquipSyndromes = new System.Collections.Generic.List<string>();
        OnEquipPurgeSyndromes = new System.Collections.Generic.List<string>();
        OnUnequipSyndromes = new System.Collections.Generic.List<string>();
        syndromeIsBoon = true;
    }
    public override void ItemEvent_OnCombatKickoff(Character target)
    {
        base.ItemEvent_OnCombatKickoff(target);

		// The ability's cooldown is set to zero at each combat kickoff, so it is ready when combat
		// begins.
		if( CombatAbility )
			CombatAbility.SetCooldownRemaining( 0 );

	}

	/////////////
	//  Combat Ability
	public virtual bool HasCombatAbility(){
		return CombatAbility ? true : false;
	}
	public virtual Ability GetCombatAbility(){
		return CombatAbility;
	}
	/// <summary>
	/// A Null rarity reads as Poor: Common gives "Common Booster Utility" and Null gives "Poor
	/// Booster Utility".
	/// </summary>
	public override string GetUtilityTypeText(){
		var toret = this.Rarity.ToString() + " ";
		if(Rarity == InventoryItem.RarityCategory.Null){
			toret = "Poor ";
		}
		toret += "Booster Utility";
		return toret;
	}
	public override string GetItemTypeText () {
		if(Rarity != InventoryItem.RarityCategory.Null){
			return Rarity.ToString() + " Accessory";
		}else{
			return "Poor Accessory";
		}
		
	}
	public override void Awake() {
		Type = ItemType.Accessory;
	}
	public override string GetDescriptiveText () {
		string toret = string.Empty;
		// The base text comes first, then each non-zero resistance as a rounded percentage; a
		// Resist_Fire of 0.25 adds "Fire Resistance : 25%".
		toret += "\n" + base.GetDescriptiveText ();
		
		if(Resist_Energy != 0){
			toret += "\nEnergy Resistance : " + Mathf.Round(Resist_Energy*100) + "%";
		}
		if(Resist_Fire != 0){
			toret += "\nFire Resistance : " + Mathf.Round(Resist_Fire*100) + "%";
		}
		if(Resist_Chemical != 0){
			toret += "\nChemical Resistance : " + Mathf.Round(Resist_Chemical*100) + "%";
		}
		if(Resist_Nanite != 0){
			toret += "\nNanite Resistance : " + Mathf.Round(Resist_Nanite*100) + "%";
		}
		if(Resist_Void != 0){
			toret += "\nVoid Resistance : " + Mathf.Round(Resist_Void*100) + "%";
		}
		
		return toret;
	}
	/// <summary>
	/// Gives the same resistance lines as GetDescriptiveText, but places them before the base
	/// sub-stat text.
	/// </summary>
	public override string GetSubStatText(){
		string toret = string.Empty;

		if(Resist_Energy != 0){
			toret += "\nEnergy Resistance : " + Mathf.Round(Resist_Energy*100) + "%";
		}
		if(Resist_Fire != 0){
			toret += "\nFire Resistance : " + Mathf.Round(Resist_Fire*100) + "%";
		}
		if(Resist_Chemical != 0){
			toret += "\nChemical Resistance : " + Mathf.Round(Resist_Chemical*100) + "%";
		}
		if(Resist_Nanite != 0){
			toret += "\nNanite Resistance : " + Mathf.Round(Resist_Nanite*100) + "%";
		}
		if(Resist_Void != 0){
			toret += "\nVoid Resistance : " + Mathf.Round(Resist_Void*100) + "%";
		}
		toret += base.GetSubStatText();
		
		return toret;
	}
    public override void InventoryMissionStart()
    {
        if (CombatAbility) { CombatAbility.ItemEvent_OnMissionStart(null); } // reset ability on mission start, since combat might hold on to the same item from you last mission
    }

    public override void ItemEvent_OnMissionStart(Character t)
    {
        base.ItemEvent_OnMissionStart(t);
		
		// apply syndromes
		if(ApplySyndrome_OnMissionStart && OnEquipSyndromes.Count > 0 && t){
			SyndromeManager synManager = SyndromeManager.GetInstance();
			if(synManager){
				// Only the most recently applied syndrome is kept in appliedSyndrome. If both the
				// equip and the mission-start paths run, the earlier syndrome is no longer tracked
				// for purging.
				string selectedSyndrome = OnEquipSyndromes[UnityEngine.Random.Range(0, OnEquipSyndromes.Count)];
				appliedSyndrome = synManager.ApplySyndrome(selectedSyndrome, t);
			}
		}
		
		
		if(CombatAbility){
			CombatAbility.ItemEvent_OnMissionStart(t);}
    }
    public override void ItemEvent_OnCombatStart(Character t)
    {
        base.ItemEvent_OnCombatStart(t);

        if(CombatAbility)
        {
            // Init is called at every combat start, before the ability's own combat-start handler.
            CombatAbility.Init();

            CombatAbility.ItemEvent_OnCombatStart(t);
		}
	}
	
	public override void ItemEvent_DeathBlow(Character victim, Character attacker)
    {
		base.ItemEvent_DeathBlow(victim, attacker);
		if(CombatAbility)
			CombatAbility.ItemEvent_DeathBlow(victim, attacker);
    }

    public override void OnEquip(Character character)
    {
        base.OnEquip(character);
		// apply syndromes
		if(ApplySyndrome_OnEquip && OnEquipSyndromes.Count > 0 && character){
			SyndromeManager synManager = SyndromeManager.GetInstance();
			if(synManager){
				string selectedSyndrome = OnEquipSyndromes[UnityEngine.Random.Range(0, OnEquipSyndromes.Count)];
				appliedSyndrome = synManager.ApplySyndrome(selectedSyndrome, character);
			}
		}

		if ((OnEquipPurgeSyndromes.Count > 0) && character)
		{
			// Every Syndrome component on the character is checked, and each one whose
			// internal_name is listed is cleansed.
			Syndrome[] syndromes = character.gameObject.GetComponents<Syndrome>();

			foreach (Syndrome syndrome in syndromes)
			{
				if (!syndrome) continue;
				if (OnEquipPurgeSyndromes.Contains(syndrome.internal_name))
				{
					Debug.Log("Equipping " + gameObject + " cured " + character.GetName() + " of " + syndrome.GetDisplayName());
					syndrome.Cleanse();
				}
			}
		}
    }

    public override void OnUnequip( Character character, bool isLevelUp )
    {

        
        base.OnUnequip( character, isLevelUp );

        // A level-up unequip skips all syndrome handling, so the tracked syndrome stays and no
        // unequip syndrome is applied.
        if (!isLevelUp)
        {

			// remove syndromes
			if (appliedSyndrome && character) {
				appliedSyndrome.Purge();
			}
			if(OnUnequipSyndromes.Count > 0 && character){
				SyndromeManager synManager = SyndromeManager.GetInstance();
				if(synManager){
					// This syndrome is not stored in appliedSyndrome, so a later unequip will not
					// purge it.
					string selectedSyndrome = OnUnequipSyndromes[UnityEngine.Random.Range(0, OnUnequipSyndromes.Count)];
					synManager.ApplySyndrome(selectedSyndrome, character);
					Debug.Log(GetDisplayName() + " : applying accessory syndrome on unequip to " + character.GetName());
				}
			}
        }

    }
}
