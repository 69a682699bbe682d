/*
 * Either removes a named NPC from the player's party or builds a new mercenary from a prefab and
 * adds it to the party, depending on whether RemoveNpc is set when the effect fires. The add path
 * instantiates the prefab and flags it as an NPC mercenary. It then sets the level, applies name
 * and sprite overrides, and equips a weapon, armor, shield and accessory. Finally it locks the
 * inventory, finishes leveling, optionally scales health and hands the character to the party.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EventEffect_AddNPC : EventEffect {
	public GameObject npcPrefab;
	public bool scaleToMissionLevel;
	public string nameOverride;
	public Sprite spriteOverride;
	public Sprite battleSpriteOverride;
	/// <summary>
	/// Multiplier applied to health after leveling; the default 1 leaves health unchanged, while
	/// 0.5 would halve it.
	/// </summary>
	public float healthCurrentOverride;
	public Item_Weapon weaponOverride;
	public Item_Weapon.WeaponCategory weaponType;
	public InventoryItem.RarityCategory weaponQuality;
	public Item_Armor armorOverride;
	public Item_Armor.ArmorCategory armorType;
	public InventoryItem.RarityCategory armorQuality;
	public Item_Shield shieldOverride;
	public Item_Shield.ShieldCategory shieldType;
	public InventoryItem.RarityCategory shieldQuality;
	public Item_Accessory accessory;
	/// <summary>
	/// A non-empty name switches the effect from adding an NPC to removing this one, passing
	/// CustomNpcLeaveMessage along.
	/// </summary>
	public string RemoveNpc;
	public string CustomNpcLeaveMessage;
	
	public EventEffect_AddNPC() : base() {
		nameOverride = string.Empty;
		healthCurrentOverride = 1;
		weaponQuality = InventoryItem.RarityCategory.Common;
		armorQuality = InventoryItem.RarityCategory.Common;
		shieldQuality = InventoryItem.RarityCategory.Common;
		RemoveNpc = string.Empty;
		CustomNpcLeaveMessage = string.Empty;
	}
	
	public override void TriggerEffect(EventClass caller) {
		if (RemoveNpc == string.Empty) {
			AddNPC();
		}
		else {
			Game.GetPlayerInfo().Party.RemoveNpc(RemoveNpc, CustomNpcLeaveMessage);
		}
	}
	
	private void AddNPC() {
		PlayerCharacter newguy = Instantiate(npcPrefab).GetComponent<PlayerCharacter>();
		newguy.isNpc = true;
		newguy.isNPC = true;
		newguy.isMerc = true;
		newguy.isCombatClone = false;
		newguy.BypassMobLeveling();
		Mission miss = Game.GetMission();
		PlayerInfo player = Game.GetPlayerInfo();
		newguy.transform.SetParent(player.Party.transform);
		
		// With scaling on and a mission present, the mission difficulty sets the level; with no
		// mission, or with scaling off, the party's highest level is used.
		if (scaleToMissionLevel) {
			if (miss) {
				newguy.SetMobLevel(miss.GetDifficulty());
				newguy._level = miss.GetDifficulty();
			}
			else {
				newguy.SetMobLevel(player.Party.HighestLevel());
				newguy._level = player.Party.HighestLevel();
			}
		}
		else {
			newguy.SetMobLevel(player.Party.HighestLevel());
			newguy._level = player.Party.HighestLevel();
		}
		if (nameOverride != string.Empty) {
			newguy.DisplayName = nameOverride;
		}
		if (spriteOverride) {
			newguy.FigureSprite = spriteOverride;
		}
		if (battleSpriteOverride) {
			newguy.BattleSprite = battleSpriteOverride;
		}
		InventoryItem genItem = null;
		int reqlevel = newguy.GetLevel();
		List<InventoryItem> equipmentList = new List<InventoryItem>();
		// Each slot uses either a copy of the override, set to the NPC's level and to scale on
		// creation, or a generated item of the chosen category and quality with its upgrades
		// cleared.
		if (weaponOverride) {
			genItem = Instantiate(weaponOverride);
			genItem.RequiredLevel = reqlevel;
			genItem.autoScaleOnCreation = true;
		}
		else {
			genItem = ItemGenerator_Weapon.GenerateWeapon(weaponType, newguy.Class.FavoredWeaponSubClass, reqlevel, weaponQuality);
			genItem.Upgrades = new ItemUpgrade[0];
		}
		equipmentList.Add(genItem);
		if (armorOverride) {
			genItem = Instantiate(armorOverride);
			genItem.RequiredLevel = reqlevel;
			genItem.autoScaleOnCreation = true;
		}
		else {
			genItem = ItemGenerator_Armor.GenerateArmor(armorType, reqlevel, armorQuality);
			genItem.Upgrades = new ItemUpgrade[0];
		}
		equipmentList.Add(genItem);
		if (shieldOverride) {
			genItem = Instantiate(shieldOverride);
			genItem.RequiredLevel = reqlevel;
			genItem.autoScaleOnCreation = true;
		}
		else {
			genItem = ItemGenerator_Shield.GenerateShield(shieldType, reqlevel, shieldQuality);
			genItem.Upgrades = new ItemUpgrade[0];
		}
		equipmentList.Add(genItem);
		// With no accessory assigned, a random one is picked.
		if (!accessory) {
			genItem = ItemGenerator.GetRandomAccessory();
		}
		else {
			genItem = Instantiate(accessory);
		}
		equipmentList.Add(genItem);
		foreach (var item in equipmentList) {
			// Null entries are skipped, so an empty result leaves that slot unequipped.
			if (item) {
				newguy.Inventory.Equip(item, false, true);
			}
		}
		// Locked only after all four items have been equipped.
		newguy.Inventory.isLocked = true;
		newguy.InitMobLeveling();
		if (healthCurrentOverride != 1f) {
			newguy.SetHealth(newguy.GetHealth() * healthCurrentOverride);
		}
		
		player.Party.AddMerc(newguy);
	}
}
