/*
 * Keeps a character's four equipment slots on an inventory object and moves items in and out of
 * them. Equip routes an item to a slot by its Type, calls OnUnequip on the previous occupant and
 * OnEquip on the new item, then checks gear achievements for player owners. When a slot field is
 * empty, the slot getters search child objects instead, and the gear list and tag search are built
 * on those getters. LoadFrom runs NewFor before Deserialize because Deserialize needs the owner to
 * be set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

public class CharacterInventory : MonoBehaviour
{
	public Character _owner;
	private Item_Weapon _weapon;
	private Item_Armor _armor;
	private Item_Shield _shield;
	private Item_Accessory _accessory;
	/// <summary>
	/// When set, Equip changes no slot and hands the offered item straight back.
	/// </summary>
	public bool isLocked;

	public virtual void SetOwner(Character owner)
	{
		_owner = owner;
		SetItemOwner(_weapon, _owner);
		SetItemOwner(_armor, _owner);
		SetItemOwner(_shield, _owner);
		SetItemOwner(_accessory, _owner);
	}

	/// <summary>
	/// Sets a slot with none of Equip's side effects: no OnUnequip, no OnEquip, no reparenting, no
	/// sound and no achievement check. An object that is not of the slot's class clears the slot to
	/// null.
	/// </summary>
	public virtual void OverrideEquippedItem(InventoryItem i)
	{
		InventoryItem.ItemType type = i.Type;
		if (type == InventoryItem.ItemType.Weapon)
		{
			_weapon = (i is Item_Weapon ? ((Item_Weapon)i) : null);
		}
		else if (type == InventoryItem.ItemType.Armor)
		{
			_armor = (i is Item_Armor ? ((Item_Armor)i) : null);
		}
		else if (type == InventoryItem.ItemType.Shield)
		{
			_shield = (i is Item_Shield ? ((Item_Shield)i) : null);
		}
		else if (type == InventoryItem.ItemType.Accessory)
		{
			_accessory = (i is Item_Accessory ? ((Item_Accessory)i) : null);
		}
	}

	/// <summary>
	/// Returns the previous occupant of the slot, which may be null, or the offered item when the
	/// inventory is locked. It returns null for a missing item, an unmatched Type or no owner.
	/// isPreview and isSilent only suppress the equip sound.
	/// </summary>
	public virtual InventoryItem Equip(InventoryItem item, bool isPreview, bool isSilent)
	{
		// Unity's bool conversion is false for null and destroyed objects alike.
		if (!(bool)item)
		{
			return null;
		}
		InventoryItem inventoryItem = null;
		bool slotMatched = false;
		if (isLocked)
		{
			inventoryItem = item;
			item = null;
		}
		if (item != null)
		{
			if (item.Type == InventoryItem.ItemType.Weapon)
			{
				// The old weapon is read through the getter, so a child item that is not yet
				// cached still counts as the previous occupant and gets OnUnequip.
				inventoryItem = GetWeapon();
				_weapon = (item is Item_Weapon ? ((Item_Weapon)item) : null);
				slotMatched = true;
			}
			else if (item.Type == InventoryItem.ItemType.Armor)
			{
				inventoryItem = GetArmor();
				_armor = (item is Item_Armor ? ((Item_Armor)item) : null);
				slotMatched = true;
			}
			else if (item.Type == InventoryItem.ItemType.Shield)
			{
				inventoryItem = GetShield();
				_shield = (item is Item_Shield ? ((Item_Shield)item) : null);
				slotMatched = true;
			}
			else if (item.Type == InventoryItem.ItemType.Accessory)
			{
				inventoryItem = GetAccessory();
				_accessory = (item is Item_Accessory ? ((Item_Accessory)item) : null);
				slotMatched = true;
			}
			if (slotMatched) {
				if ((bool)inventoryItem) {
					inventoryItem.OnUnequip(_owner);
				}
				// The owner is looked up on the parent object. If none is found, the item is
				// parked under the inventory, an error is logged and null is returned.
				if (_owner == null) {
					_owner = gameObject.transform.parent.gameObject.GetComponent<Character>();
					if (_owner == null) {
						item.transform.SetParent(transform);
						Debug.LogError("Unable to find Character in parent - aborting");
						return null;
					}
				}
				// Items already under the inventory or under the owner keep their parent.
				if (item.transform.parent != transform && item.transform.parent != _owner.transform) {
					item.transform.parent = transform;
				}
				item.OnEquip(_owner);
				if (!isPreview && !isSilent) MusicPlayer.GetInstance().PlayUiSound("event:/ui/hud_equip");
			}
		}
		CheckEquipAchievements();
		return inventoryItem;
	}

	/// <summary>
	/// Needs a player owner and all four slots filled. The level and rarity tests cover weapon,
	/// armor and shield only. For example, levels 25, 30 and 26 with one Legendary piece grant the
	/// legendary award, while a level of 19 on any of them blocks all three level-based awards.
	/// </summary>
	private void CheckEquipAchievements()
	{
		if (!_owner) return;
		if (!_owner.GetIsPlayer()) return;
		if (_weapon && _armor && _shield && _accessory)
		{
			if (_weapon.RequiredLevel >= 20 && _armor.RequiredLevel >= 20 && _shield.RequiredLevel >= 20)
			{
				if (_weapon.Rarity == InventoryItem.RarityCategory.Rare && _armor.Rarity == InventoryItem.RarityCategory.Rare && _shield.Rarity == InventoryItem.RarityCategory.Rare)
				{
					AchievementControl.GetAchievement("ACH_GEAR_RARE");
				}
				if (_weapon.RequiredLevel >= 25 && _armor.RequiredLevel >= 25 && _shield.RequiredLevel >= 25)
				{
					if (_weapon.Rarity == InventoryItem.RarityCategory.Epic && _armor.Rarity == InventoryItem.RarityCategory.Epic && _shield.Rarity == InventoryItem.RarityCategory.Epic)
					{
						AchievementControl.GetAchievement("ACH_GEAR_EPIC");
					}
					if (_weapon.Rarity == InventoryItem.RarityCategory.Legendary || _armor.Rarity == InventoryItem.RarityCategory.Legendary || _shield.Rarity == InventoryItem.RarityCategory.Legendary)
					{
						AchievementControl.GetAchievement("ACH_GEAR_LEGENDARY");
					}
				}
			}
			if (_weapon.HasTag("UNIQUE_LEGENDARY") || _armor.HasTag("UNIQUE_LEGENDARY") || _shield.HasTag("UNIQUE_LEGENDARY") || _accessory.HasTag("UNIQUE_LEGENDARY"))
			{
				AchievementControl.GetAchievement("ACH_GEAR_ARTIFACT");
			}
		}
	}

	/// <summary>
	/// Refills an empty or destroyed slot field with the first matching component on this object or
	/// its children; the result may still be null.
	/// </summary>
	public virtual Item_Weapon GetWeapon()
	{
		if (!_weapon)
		{
			_weapon = gameObject.GetComponentInChildren<Item_Weapon>();
		}
		return _weapon;
	}

	public virtual Item_Armor GetArmor()
	{
		if (!_armor)
		{
			_armor = gameObject.GetComponentInChildren<Item_Armor>();
		}
		return _armor;
	}

	public virtual Item_Shield GetShield()
	{
		if (!_shield && this)
		{
			_shield = gameObject.GetComponentInChildren<Item_Shield>();
		}
		return _shield;
	}

	public virtual Item_Accessory GetAccessory()
	{
		if (!_accessory && this)
		{
			_accessory = gameObject.GetComponentInChildren<Item_Accessory>();
		}
		return _accessory;
	}

	/// <summary>
	/// Items are added in weapon, armor, shield, accessory order, and empty slots are skipped.
	/// </summary>
	public virtual List<InventoryItem> GetEquippedGear()
	{
		List<InventoryItem> list = new List<InventoryItem>();
		if (GetWeapon())
		{
			list.Add(GetWeapon());
		}
		if (GetArmor())
		{
			list.Add(GetArmor());
		}
		if (GetShield())
		{
			list.Add(GetShield());
		}
		if (GetAccessory())
		{
			list.Add(GetAccessory());
		}
		return list;
	}

	/// <summary>
	/// Returns the first equipped item, in GetEquippedGear order, that has the tag, or null if none
	/// does.
	/// </summary>
	public virtual InventoryItem GetItemWithTag(string s)
	{
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(GetEquippedGear());
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is InventoryItem))
			{
				current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(InventoryItem));
			}
			InventoryItem inventoryItem = (InventoryItem)current;
			if ((bool)inventoryItem && inventoryItem.HasTag(s))
			{
				return inventoryItem;
			}
		}
		return null;
	}

	private void SetItemOwner(InventoryItem item, Character owner)
	{
		if (item != null)
		{
			item.SetOwner(owner);
		}
	}

	public virtual object Serialize()
	{
		CharacterInventoryData characterInventoryData = new CharacterInventoryData();
		characterInventoryData.Weapon = _weapon.Serialize();
		characterInventoryData.Shield = _shield.Serialize();
		characterInventoryData.Armor = _armor.Serialize();
		characterInventoryData.Accessory = _accessory.Serialize();
		return characterInventoryData;
	}

	/// <summary>
	/// Requires _owner to be a PlayerCharacter. Items are re-equipped silently, then health is
	/// restored from the owner's cache when PlayerCachedHealth is above -1.
	/// </summary>
	public virtual void Deserialize(object dataObject)
	{
		CharacterInventoryData characterInventoryData = dataObject as CharacterInventoryData;
		(_owner as PlayerCharacter).InitHp();
		Equip(InventoryItem.LoadFrom(characterInventoryData.Weapon), false, true);
		Equip(InventoryItem.LoadFrom(characterInventoryData.Shield), false, true);
		Equip(InventoryItem.LoadFrom(characterInventoryData.Armor), false, true);
		Equip(InventoryItem.LoadFrom(characterInventoryData.Accessory), false, true);
		if (_owner.PlayerCachedHealth > -1)
		{
			_owner.SetHealthFromCache();
		}
	}

	public static CharacterInventory LoadFrom(object dataObject, Character character)
	{
		CharacterInventory characterInventory = NewFor(character);
		characterInventory.Deserialize(dataObject);
		return characterInventory;
	}

	public static CharacterInventory NewFor(Character character)
	{
		GameObject gameObject = new GameObject("Inventory");
		CharacterInventory characterInventory = gameObject.AddComponent<CharacterInventory>();
		characterInventory.SetOwner(character);
		return characterInventory;
	}

	public virtual void Main()
	{
	}
}
