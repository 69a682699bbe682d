/*
 * Replaces a placeholder loot item on this GameObject with a generated one, once, from Start. The
 * item level is the mission's effective difficulty or, with no mission, the party's highest level.
 * Unique and named-legendary settings may choose an item first; otherwise an item of the set type
 * and rarity is generated, with optional forces on the shared generators. The new item takes the
 * placeholder's place in the parent LootContainer's package, and this GameObject is destroyed.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RandomGearLoot : MonoBehaviour
{
    public InventoryItem.ItemType ItemType;
    public InventoryItem.RarityCategory Rarity;
	public bool UseWeaponCategory=false;
    public Item_Weapon.WeaponCategory WeaponType;
	public bool UseWeaponSubCategory=false;
    public Item_Weapon.SubTypeCategory WeaponSubType;
	public bool UseArmorCategory=false;
	public Item_Armor.ArmorCategory ArmorType;
	public bool UseShieldCategory=false;
	public Item_Shield.ShieldCategory ShieldType;
	public bool useManufacturer=false;
	
    /// <summary>
    /// Set once DoMod has produced an item, so later Start or DoMod calls return without generating
    /// again.
    /// </summary>
    private bool modded = false;
	
	// Unique stuff
	public bool isUnique=false;
	/// <summary>
	/// When this is non-empty and the player already holds the key, a random item replaces the
	/// unique one.
	/// </summary>
	public string uniqueKeyMustBeNull = "";
	public InventoryItem uniqueAltItem=null;

	// Crap system for generating named legendaries
	public bool isGear=false;
	public bool isLegendary=false;
	/// <summary>
	/// Each candidate is filtered by a key built from its second tag plus the playthrough index.
	/// </summary>
	public List<InventoryItem> namedLegendaries = new List<InventoryItem>();

    public virtual void Start()
	{
        if (modded)
            return;
        DoMod();
        modded = true;
    }

    public virtual InventoryItem DoMod ()
	{
        // This is the placeholder InventoryItem on the same GameObject; its Tags and
        // ManufacturerTag drive the choices below.
        InventoryItem lootItem = gameObject.GetComponent<InventoryItem>();
        if (modded)
            return lootItem;

        InventoryItem newItem=null;
        int lev = 1;
        if( Game.GetMission() )
		{
            lev = Game.GetMission().GetEffectiveDifficulty();
        }
		else
		{
            lev = Game.GetPlayerInfo().Party.HighestLevel();
        }
		
        LootContainer lootContainer = gameObject.GetComponentInParent<LootContainer>();
        LootPackage LootPack =null;
        if(lootContainer)
            LootPack=lootContainer.GetLootPackage();
        
		if(true==isUnique)
		{
			if( uniqueKeyMustBeNull != "" && Game.GetPlayerInfo().HasKey(uniqueKeyMustBeNull) )
			{
				Debug.Log("Player has key "+uniqueKeyMustBeNull+ " - unique item will not drop");
				newItem = ItemGenerator.GetRandomItem(lev, Rarity);
			}
			
			if( newItem == null )
			{
				// If the stash or the inventory already has the placeholder's first tag,
				// uniqueAltItem or a random item is used instead. Otherwise only this component is
				// removed, and the placeholder is returned unchanged.
				if (lootItem.Tags.Count>0 && (Game.GetPlayerInfo().Stash.HasTag(lootItem.Tags[0]) || Game.GetPlayerInfo().Inventory.HasTag(lootItem.Tags[0])))
				{
					if(uniqueAltItem!=null) newItem = Object.Instantiate(uniqueAltItem);
					else newItem = ItemGenerator.GetRandomItem(lev, Rarity);
				}
				else
				{
					Destroy(this);
					return lootItem;
				}
			}
		}
		// This runs even when the unique branch has already chosen an item, and it overrides that
		// item if any candidate remains. Example: Tags[1] "Blade" on playthrough 2 checks key
		// "Blade2", and one of the items not excluded this way is picked at random.
		if(isLegendary)
		{
			PlayerInfo player_info = Game.GetPlayerInfo();
			if(player_info)
			{
				List<InventoryItem> namesThatArentDropped = new List<InventoryItem>();
				foreach(InventoryItem item in namedLegendaries)
				{
					if(item!= null)
					{
						if(!player_info.HasKey(item.Tags[1]+player_info.GetPlaythroughIndex().ToString()))
						{
							namesThatArentDropped.Add(item);
						}
					}
				}
				if(namesThatArentDropped.Count>0)
					newItem = Object.Instantiate(namesThatArentDropped[Random.Range(0, namesThatArentDropped.Count)]);
			}
		}
		if(newItem==null)
		{
			// if this is a gear item pick a random item type
			if(true==isGear)
			{
				//make a random number between 1 and 3 inclusive to control which item we drop
				int ItemTypeIndex = Random.Range(1,4);
				// Integer Random.Range excludes its upper bound, so the index is 1, 2 or 3.
				switch(ItemTypeIndex)
				{
				case 1:
					ItemType = InventoryItem.ItemType.Weapon;
					break;
				case 2:
					ItemType = InventoryItem.ItemType.Shield;
					break;
				case 3:
					ItemType = InventoryItem.ItemType.Armor;
					break;
				default:
					ItemType = InventoryItem.ItemType.Weapon;
					break;
				}
			}
			switch(ItemType)
			{
			case InventoryItem.ItemType.Null:
				newItem = ItemGenerator.GetRandomItem(lev, Rarity);
				break;
			// The generator is a shared instance, so forces are set before generating, and a
			// category force is reset afterwards.
			case InventoryItem.ItemType.Weapon:
				if(true==useManufacturer)
				{
					if(lootItem.ManufacturerTag != "")
						ItemGenerator_Weapon.GetInstance().Set_FORCE_Manufacturer(lootItem.ManufacturerTag);
					else
						Debug.Log("Psst - "+this.gameObject.name+" has force manufacturer on but no ManufacturerTag defined",this.gameObject);
				}
				if(true==UseWeaponCategory) ItemGenerator_Weapon.GetInstance().Set_FORCE_Type(WeaponType);
				if(true==UseWeaponSubCategory) ItemGenerator_Weapon.GetInstance().Set_FORCE_SubType(WeaponSubType);
				newItem = ItemGenerator_Weapon.GenerateWeapon_Random(lev, Rarity);
				if(true==UseWeaponCategory || true==UseWeaponSubCategory) ItemGenerator_Weapon.GetInstance().ResetAllForces();
				break;
			case InventoryItem.ItemType.Armor:
				if(true==useManufacturer)
				{
					if(lootItem.ManufacturerTag != "")
						ItemGenerator_Armor.GetInstance().Set_FORCE_Manufacturer(lootItem.ManufacturerTag);
					else
						Debug.Log("Psst - "+this.gameObject.name+" has force manufacturer on but no ManufacturerTag defined",this.gameObject);
				}
				if(true==UseArmorCategory) ItemGenerator_Armor.GetInstance().Set_FORCE_Type(ArmorType);
				newItem = ItemGenerator_Armor.GenerateArmor_Random(lev, Rarity);
				if(true==UseArmorCategory) ItemGenerator_Armor.GetInstance().ResetAllForces();
				break;
			case InventoryItem.ItemType.Shield:
				if(true==useManufacturer)
				{
					if(lootItem.ManufacturerTag != "")
						ItemGenerator_Shield.GetInstance().Set_FORCE_Manufacturer(lootItem.ManufacturerTag);
					else
						Debug.Log("Psst - "+this.gameObject.name+" has force manufacturer on but no ManufacturerTag defined",this.gameObject);
				}
				if(true==UseShieldCategory) ItemGenerator_Shield.GetInstance().Set_FORCE_Type(ShieldType);
				newItem = ItemGenerator_Shield.GenerateShield_Random(lev, Rarity);
				if(true==UseShieldCategory) ItemGenerator_Shield.GetInstance().ResetAllForces();
				break;
			case InventoryItem.ItemType.AutoCipher:
				newItem = ItemGenerator.GetRandomUtilityItem();
				break;
			default:
				newItem = ItemGenerator_Weapon.GenerateWeapon_Random(lev, Rarity);
				break;
			}
		}
		
        // Without a LootContainer, the new item is returned but is not added to any package or
        // reparented.
        if(newItem != null && LootPack !=null)
        {
            LootPack.Remove(lootItem);
            LootPack.Add(newItem);
            newItem.transform.parent = lootContainer.transform;
        }
		// Unity delays Destroy until the end of the frame, so newItem can still be returned.
		// lootItem sits on this GameObject, so both calls target the same object.
		Destroy(lootItem.gameObject);
        Destroy(gameObject);

        if(newItem != null)
        {
            modded = true;
            return newItem;
        }
		return null;
    }
}
