/*
 * Defines a consumable item that applies a syndrome to a character, either outside combat through
 * ItemEvent_OnConsume or in battle through the ActivateCombatUse coroutine, and can also shift
 * reputation with one faction. The syndrome id comes from GenericString_A unless RandomSyndromes
 * is non-empty, in which case one entry is picked at random. Start builds the description from
 * these fields. SerializeTypeSpecificData and DeserializeTypeSpecificData copy the fields to and
 * from ApplySyndromeItemData, storing the faction by its internal name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class Item_ApplySyndrome : InventoryItem
{


    public int TuCost;
    public bool PrototypeCanUse;
	public bool CanBeUsedInCombat;
	public List<string> RandomSyndromes;

	public Faction OnConsume_ModRepWith;
	public int ModRepBy;
	public bool RepBreaksNeutral;
	/// <summary>
	/// Defaults are 100 time units per use, usable in combat, and an empty random pool, so
	/// GenericString_A is used.
	/// </summary>
	public Item_ApplySyndrome()
    {
        TuCost = 100;
		CanBeUsedInCombat = true;
		RandomSyndromes = new List<string>();
	}
	public override void Start()
    {
        base.Start();
		this.Type = ItemType.Consumable;
		this.Rarity = RarityCategory.Common;
		
		if(GenericString_A != string.Empty){
			ItemMainDescription = "<color=#72caee>Consume to gain </color>:" + "\n" + SyndromeManager.GetInstance().GetSyndromeDescription(GenericString_A);
		}
		// When a faction is set, the description is rebuilt from scratch and the syndrome text
		// above is replaced by the reputation change; ModRepBy -5 prints "-5 reputation with" and
		// the faction's display name, and 0 prints only the header.
		if(OnConsume_ModRepWith){
			ItemMainDescription = "<color=#72caee>Consume to gain </color>:" + "\n";
			if(ModRepBy > 0){
				ItemMainDescription += "\n+"+ModRepBy +" reputation with " + OnConsume_ModRepWith.GetDisplayName()+".";
			}else if(ModRepBy < 0){
				ItemMainDescription +="\n-"+ Mathf.Abs(ModRepBy)+" reputation with " + OnConsume_ModRepWith.GetDisplayName()+".";
			}
		}
		if(DisplayName == string.Empty){
			DisplayName = BaseName;
		}
	}
	public override bool ValidForCombatUse(){
		return CanBeUsedInCombat;
	}
    /// <summary>
    /// Spends one charge per combat use and destroys the item once charges reach zero or below.
    /// </summary>
    public override void UsedInCombat(PlayerInventory pi){
        MusicPlayer.GetInstance().PlayUiPreset("consume");
        AdjustCharges(-1);
        if (GetCharges() <= 0)
        {
            pi.DestroyItem(this);
        }
	}
	public override string GetItemTypeText () {
		return "Consumable";
	}
	public override int GetTuCost()
    {
        return TuCost;
    }
    public override void ItemEvent_OnConsume(Character c)
    {
        if (!c.GetIsAlive())
        {
            ErrorPanel.ShowError(c.GetName() + " is dead");
        }
        else
        {
            // Apply Syn

            PlayerCharacter target = c as PlayerCharacter;
            if (target)
            {
				// NPC characters refuse the item before anything is applied or consumed.
				if(target.isNpc || target.isNPC){
					ErrorPanel.ShowError(c.GetName() + " does not want this!");
					return;
				}
                // Prototype and Riggo classes are turned away unless PrototypeCanUse is set.
                if (!PrototypeCanUse)
                {
                    if (target.Class.InternalName == CharacterClass.ClassName.Prototype || target.Class.InternalName == CharacterClass.ClassName.Riggo)
                    {
                        ErrorPanel.ShowError(c.GetName() + " cannot use!");
                        return;
                    }
                }
            }
			// The random pick is written back into GenericString_A, so the stored id changes each
			// time the item is consumed from the pool.
			if(RandomSyndromes != null && RandomSyndromes.Count > 0){
				GenericString_A = RandomSyndromes[ UnityEngine.Random.Range(0, RandomSyndromes.Count) ]; 
			}
            SyndromeManager.GetInstance().ApplySyndrome(GenericString_A, c);
			// Items tagged BOOZE also apply the BOOZE syndrome and count toward the booze
			// achievement.
			if(HasTag("BOOZE")){
				SyndromeManager.GetInstance().ApplySyndrome("BOOZE", c);
				AchievementControl.BoozeConsumed();
			}
            // During a mission the animation plays on the object named UI_Effect_Camera, and
            // elsewhere on the main camera; either is skipped if it is not found.
            if (Game.GetMission())
            {
				if(GameObject.Find("UI_Effect_Camera"))
					GameObject.Find("UI_Effect_Camera").GetComponent<Animator>().Play("CHEM");
            }
            else
            {
				if( Camera.main && Camera.main.gameObject.GetComponent<Animator>() )
					Camera.main.gameObject.GetComponent<Animator>().Play("CHEM");
            }

            MusicPlayer.GetInstance().PlayUiPreset("consume");
            // The item is taken out of the inventory and the open menu is refreshed before the
            // reputation change and the object's destruction.
            Game.GetPlayerInfo().Inventory.RemoveItem(this);
			if(Menu_CharacterInventory.GetInstance())
            	Menu_CharacterInventory.GetInstance().Refresh();
			// Faction Mod
			if(OnConsume_ModRepWith && ModRepBy != 0){
				FactionManager.GetInstance().AdjustReputation(OnConsume_ModRepWith, ModRepBy, RepBreaksNeutral);
			}
			// destroy consumable item
			Destroy(this.gameObject);
        }

        return;

    }

    /// <summary>
    /// After a half-second wait it checks the class rule, announces the use, applies the syndrome
    /// to t, and refreshes t's tab two seconds later.
    /// </summary>
    public override System.Collections.IEnumerator ActivateCombatUse(Character c, Character t)
    {
        yield return new WaitForSeconds(0.5f);

        if (!PrototypeCanUse)
        {
            PlayerCharacter pc = c as PlayerCharacter;
            if (pc)
                if (pc.Class.InternalName == CharacterClass.ClassName.Prototype || pc.Class.InternalName == CharacterClass.ClassName.Riggo)
                {
                    ErrorPanel.ShowError(c.GetName() + " cannot eat!");
                    yield break;
                }
        }

		
        if (c != t)
            CombatManager.GetInstance().CreateMessage(c.GetName() + " uses " + this.DisplayName + " on " + t.GetName(), 1.5f);
        else
            CombatManager.GetInstance().CreateMessage(c.GetName() + " uses " + this.DisplayName, 1.5f);

        Game.PlayBattleCamAnim("CHEM");
		// Unlike ItemEvent_OnConsume, the random pick goes into a local variable and leaves
		// GenericString_A unchanged.
		string synId = this.GenericString_A;
		if(RandomSyndromes != null && RandomSyndromes.Count > 0){
			synId = RandomSyndromes[ UnityEngine.Random.Range(0, RandomSyndromes.Count) ];
		}
		Syndrome s = SyndromeManager.GetInstance().ApplySyndrome(synId, t);
		// The syndrome is applied while combat is already running, so its combat-start hook is
		// called here directly.
		if(s){
			s.OnCombatStart(t);
		}

        yield return new WaitForSeconds(2);
        t.UpdateTab();
    }

    public override object SerializeTypeSpecificData()
    {
        ApplySyndromeItemData d = new ApplySyndromeItemData();
        d.TuCost = TuCost;
        d.PrototypeCanUse = PrototypeCanUse;
		d.CanBeUsedInCombat = CanBeUsedInCombat;
		d.RandomSyndromes = new List<string>();
		// Null or empty ids are dropped from the saved pool.
		foreach(string s in RandomSyndromes){
			if(string.IsNullOrEmpty(s)){continue;}
			d.RandomSyndromes.Add(s);
		}
		if(OnConsume_ModRepWith){
			d.OnConsume_ModRepWith = OnConsume_ModRepWith.Internal;
		}
		d.ModRepBy = ModRepBy;
		d.RepBreaksNeutral = RepBreaksNeutral;
		
        return d;
    }
    public override void DeserializeTypeSpecificData(object dataObject)
    {
        ApplySyndromeItemData d = dataObject as ApplySyndromeItemData;
        TuCost = d.TuCost;
        PrototypeCanUse = d.PrototypeCanUse;
		CanBeUsedInCombat = d.CanBeUsedInCombat;
		RandomSyndromes = new List<string>();
		foreach(string s in d.RandomSyndromes){
			if(string.IsNullOrEmpty(s)){continue;}
			RandomSyndromes.Add(s);
		}
		// An empty faction name leaves the current OnConsume_ModRepWith as it is.
		if(d.OnConsume_ModRepWith != string.Empty){
			OnConsume_ModRepWith = Faction.GetFaction(d.OnConsume_ModRepWith);
		}
		ModRepBy = d.ModRepBy;
		RepBreaksNeutral = d.RepBreaksNeutral;
    }
}
/// <summary>
/// Save record for Item_ApplySyndrome, with defaults matching the item's constructor and the
/// faction held as an internal-name string that is empty when there is none.
/// </summary>
[Serializable]
class ApplySyndromeItemData
{
    public int TuCost;
    public bool PrototypeCanUse;
	public bool CanBeUsedInCombat;
	public List<string> RandomSyndromes;
	
	public string OnConsume_ModRepWith;
	public bool RepBreaksNeutral;
	public int ModRepBy;
    public ApplySyndromeItemData()
    {
        TuCost = 100;
		CanBeUsedInCombat = true;
		RandomSyndromes = new List<string>();
		OnConsume_ModRepWith = string.Empty;
    }
}
