/*
 * Holds each character class's default equipment prefabs plus a starting backpack and credit
 * amount in one scene component, and turns those prefabs into live or serialized items on demand.
 * Prefab references are never handed out directly: SpawnItem clones them, and the clone is either
 * equipped (EquipOn), added to the player's inventory (GiveTo), or serialized and destroyed again
 * (GetSerializedDefault). The static GetSerializedDefault finds the single scene instance through
 * GetInstance and picks the equipment set by matching the class's internal name.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DefaultCharacterEquipment
{
	public Item_Weapon Weapon;
	public Item_Weapon.WeaponCategory WeaponCategory = Item_Weapon.WeaponCategory.Pistol;

	public Item_Shield Shield;
	public Item_Shield.ShieldCategory ShieldCategory = Item_Shield.ShieldCategory.Lite;

	public Item_Armor Armor;
	public Item_Armor.ArmorCategory ArmorCategory = Item_Armor.ArmorCategory.Lite;

	public Item_Accessory Accessory;

	/// <summary>
	/// Each assigned slot gets its own fresh clone, equipped in the order weapon, shield, armor,
	/// accessory. Empty slots are skipped, and a null character does nothing.
	/// </summary>
	public virtual void EquipOn(Character character)
	{
		if (character != null)
		{
			if (Weapon != null)
			{
				character.Inventory.Equip(DefaultInventory.SpawnItem(Weapon), false, true);
			}
			if (Shield != null)
			{
				character.Inventory.Equip(DefaultInventory.SpawnItem(Shield), false, true);
			}
			if (Armor != null)
			{
				character.Inventory.Equip(DefaultInventory.SpawnItem(Armor), false, true);
			}
			if (Accessory != null)
			{
				character.Inventory.Equip(DefaultInventory.SpawnItem(Accessory), false, true);
			}
		}
	}

	/// <summary>
	/// Only the slot matching type is cloned. The clone is serialized and then destroyed, so the
	/// prefab itself is never modified. Any other ItemType, or an empty slot, leaves i null; that
	/// logs an error and returns null. For example, asking for Shield while Shield is unassigned
	/// makes SpawnItem return null, so the error is logged and null comes back.
	/// </summary>
	public virtual object GetSerializedDefault(InventoryItem.ItemType type)
	{
        InventoryItemData serial = null;
		InventoryItem i = null;
		
		switch (type)
		{
            case InventoryItem.ItemType.Weapon:
                i = DefaultInventory.SpawnItem(Weapon);
                break;
			
            case InventoryItem.ItemType.Shield:
                i = DefaultInventory.SpawnItem(Shield);
                break;
			
            case InventoryItem.ItemType.Armor:
                i = DefaultInventory.SpawnItem(Armor);
                break;
		
            case InventoryItem.ItemType.Accessory:
                i = DefaultInventory.SpawnItem(Accessory);
                break;
		}

        if (i != null)
        {
			// The cast requires Serialize to return an InventoryItemData for every item type used
			// here.
			serial = (InventoryItemData)i.Serialize();
			UnityEngine.Object.Destroy(i.gameObject);
        }

        else
        {
            UnityEngine.Debug.LogError("No default found for " + type);
        }

		return serial;
	}
}

[Serializable]
public class DefaultInventory : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Passed to SetCredits at the end of GiveTo, after the backpack items have been added.
	/// </summary>
	public int StartingCredits;

	/// <summary>
	/// One equipment set per character class, chosen by iGetSerializedDefault from the class's
	/// InternalName string.
	/// </summary>
	public DefaultCharacterEquipment SoldierItems = new DefaultCharacterEquipment();
	public DefaultCharacterEquipment HackerItems = new DefaultCharacterEquipment();
	public DefaultCharacterEquipment VoidPsykerItems = new DefaultCharacterEquipment();
	public DefaultCharacterEquipment NinjaItems = new DefaultCharacterEquipment();
	public DefaultCharacterEquipment EngineerItems = new DefaultCharacterEquipment();
	public DefaultCharacterEquipment ForcePsykerItems = new DefaultCharacterEquipment();
	public DefaultCharacterEquipment PrototypeItems = new DefaultCharacterEquipment();
    public DefaultCharacterEquipment SmugglerItems = new DefaultCharacterEquipment();
    public DefaultCharacterEquipment RiggoItems = new DefaultCharacterEquipment();

	/// <summary>
	/// These entries are prefabs; GiveTo clones each of them rather than adding the references.
	/// </summary>
	public List<InventoryItem> BackpackItems = new List<InventoryItem>();

	public virtual void GiveTo(PlayerInfo playerInfo)
	{
        foreach (InventoryItem i in BackpackItems)
		{
			// The clone is placed at this component's position and rotation. GetComponent then
			// fetches the InventoryItem on the new GameObject.
			InventoryItem NewBackpackItem = UnityEngine.Object.Instantiate(i, transform.position, transform.rotation).GetComponent<InventoryItem>();
			playerInfo.Inventory.AddItem(NewBackpackItem);
		}

		playerInfo.Inventory.SetCredits(StartingCredits);
	}

	/// <summary>
	/// Requires a DefaultInventory in the scene. If GetInstance returns null, the instance call
	/// throws.
	/// </summary>
	public static object GetSerializedDefault(CharacterClass characterClass, InventoryItem.ItemType type)
	{
		return GetInstance().iGetSerializedDefault(characterClass, type);
	}

	private object iGetSerializedDefault(CharacterClass characterClass, InventoryItem.ItemType type)
	{
		InventoryItemData serial = null;

		// The internal name must match a case exactly; "Cyberninja" selects NinjaItems. An
		// unmatched name returns null without logging, unlike an empty slot inside
		// GetSerializedDefault.
		switch (characterClass.InternalName.ToString())
		{
            case "Cyberninja":
                serial = (InventoryItemData)NinjaItems.GetSerializedDefault(type);
                break;

            case "VoidPsyker":
                serial = (InventoryItemData)VoidPsykerItems.GetSerializedDefault(type);
                break;

            case "Soldier":
                serial = (InventoryItemData)SoldierItems.GetSerializedDefault(type);
                break;

            case "Hacker":
                serial = (InventoryItemData)HackerItems.GetSerializedDefault(type);
                break;

            case "Engineer":
                serial = (InventoryItemData)EngineerItems.GetSerializedDefault(type);
                break;

            case "ForcePsyker":
                serial = (InventoryItemData)ForcePsykerItems.GetSerializedDefault(type);
                break;

            case "Prototype":
                serial = (InventoryItemData)PrototypeItems.GetSerializedDefault(type);
                break;

            case "Riggo":
                serial = (InventoryItemData)RiggoItems.GetSerializedDefault(type);
                break;

            case "Smuggler":
                serial = (InventoryItemData)SmugglerItems.GetSerializedDefault(type);
                break;
        }

		return serial;
	}

	/// <summary>
	/// Cached after the first scene search. Unity's overloaded null check also treats a destroyed
	/// component as null, which triggers a fresh search.
	/// </summary>
	private static DefaultInventory _instance;
	public static DefaultInventory GetInstance()
	{
		if (_instance == null)
		{
			_instance = (DefaultInventory)FindObjectOfType(typeof(DefaultInventory));

            if (_instance == null)
			{
				UnityEngine.Debug.LogError("DefaultInventory.GetInstance(): No DefaultInventory component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
			}
		}

		return _instance;
	}

	/// <summary>
	/// Passing null through lets callers hand in empty slots without checking first.
	/// </summary>
	public static InventoryItem SpawnItem(InventoryItem i)
	{
		if (i == null)
		{
			return null;
		}

		return UnityEngine.Object.Instantiate(i);
	}
}
