/*
 * Defines a consumable that permanently adds its own stat modifiers to one piece of a character's
 * equipped gear, picked by matching the item's Type against AppliesTo. ItemEvent_OnConsume runs
 * its checks in order: the kind of character, that the character is alive, that matching gear is
 * equipped, the fallback tag, the optional armor or weapon category, and that the gear is not
 * already enhanced. Only after all of them pass does it copy the modifiers, stamp the target's
 * Enhancement marker and spend the enhancement. GetMainStatText and GetModText build the tooltip,
 * either against the real equipped target or as generic loot-table text. The category settings and
 * the time-unit modifier round-trip through EnhancementItemData.
 */
using System;
using UnityEngine;


[Serializable]
public class Item_Enhancement : Item_Consumable
{
	/// <summary>
	/// Item type of the gear this enhancement targets; the consume code and the tooltip code both
	/// pick the equipped item whose Type equals this.
	/// </summary>
	public InventoryItem.ItemType AppliesTo;

	/// <summary>
	/// When set, a weapon target's Category must equal Req_WeaponCategory; consume enforces this
	/// only if AppliesTo is Weapon.
	/// </summary>
	public bool Use_WeaponCategory;
	public Item_Weapon.WeaponCategory Req_WeaponCategory;

	/// <summary>
	/// Added to an armor target's TUModifier on consume; ignored for every other target type.
	/// </summary>
	public int Mod_TUModifier;

	/// <summary>
	/// When set, an armor target's Category must equal Req_ArmorCategory; consume enforces this
	/// only if AppliesTo is Armor.
	/// </summary>
	public bool Use_ArmorCategory;
	public Item_Armor.ArmorCategory Req_ArmorCategory;

	public Item_Enhancement() {}

	public override void Start()
	{
		base.Start();
		// Fallback so an enhancement with no configured display name still shows its base name.
		if(DisplayName==string.Empty)
			DisplayName = BaseName;
	}

	public override string GenerateDisplayName()
	{
		// The result goes into DisplayName and the method returns null, so callers must read
		// DisplayName afterwards.
		DisplayName = TextFormatter.AddRarityColorPrefix(this, BaseName);
		return null;
	}

	public override string GetItemTypeText()
	{
		// Three label forms: with neither flag set it is rarity plus item type; with only the
		// weapon flag it is rarity plus weapon category; with the armor flag set, whatever the
		// weapon flag, it is rarity, armor category and item type. For example, rarity Rare with
		// only the weapon flag gives "Rare <weapon category> Enhancement".
		if(!Use_ArmorCategory  && !Use_WeaponCategory)
			return Rarity+" "+AppliesTo+" Enhancement";
		if(!Use_ArmorCategory && Use_WeaponCategory)
			return Rarity+" "+Req_WeaponCategory+" Enhancement";

			return Rarity+" "+Req_ArmorCategory+" "+AppliesTo+" Enhancement";
	}

	/// <summary>
	/// Left empty; the effect is applied through ItemEvent_OnConsume instead.
	/// </summary>
	public override void UseFromInventory(PlayerInventory inventory)
	{
	}

	public override string GetMainStatText(Character c)
	{
		Item_Enhancement e = this;
		if(c==null)
			c = _owner;

		//main text
		if(isInLoadout)
		{
			// In the loadout the preview targets the party's active character, so the text
			// reflects whatever gear that character has equipped.
			Character character = Game.GetPlayerInfo().Party.GetActiveCharacter();
			if(character!=null)
			{
				string text = string.Empty;

				//see if equipped
				InventoryItem	targetItem = null;
				// Every equipped piece is scanned and each match overwrites the previous one, so
				// if several pieces share the type the last one wins, just as in
				// ItemEvent_OnConsume.
				foreach(InventoryItem anItem in character.Inventory.GetEquippedGear())
				{
					if(anItem!=null)
						if(anItem.Type==AppliesTo)
							targetItem=anItem;
				}

				if(targetItem==null)
				{
					// When no matching gear is equipped, this shows an error and returns null
					// instead of tooltip text.
					ErrorPanel.ShowError(character.GetName()+" no item found");
					return null;					
				}

				text = "\n<color=#72caee>Enhance "+ targetItem.GetDisplayName() + " with </color>: ";

				// Passing the target lets GetModText show a requirement line only when the
				// target's category does not fit.
				text += e.GetModText(targetItem);
				return text;
			} else
					return "Select a character";
		} else //show generic info for loot tables
		{
			// Outside the loadout there is no target, so the text names the item type with an
			// article and GetModText lists every enabled requirement.
			string text = "\n<color=#72caee>Enhance "+ TextFormatter.ArticleWordFor(AppliesTo.ToString()) + " " + AppliesTo.ToString().ToLower() + " with </color>: ";


			text += e.GetModText();

			return text;
		}
	}

	//no equipped item means display all possible mods (for agent view only!)
	private string GetModText(InventoryItem equipped=null)
	{
		// Builds one line per nonzero modifier. Fractional values are multiplied by 100 and
		// rounded, so Mod_Damage 0.15 gives "15% Damage Boost". Accuracy, TUModifier, Maneuver and
		// FearResist print unscaled. Dodge, shield charge, shield recharge, TU, ShieldBreaker and
		// Hyperburst are rounded but not scaled.
		string text = string.Empty;

		if(Mod_Accuracy!=0)
			text += "\n"+Mod_Accuracy+"% Accuracy";
		if(Mod_ArmorBlock!=0)
			text += "\n"+Mathf.Round(Mod_ArmorBlock*100)+"% Armor Block";
		if(Mod_Crit!=0)
			text += "\n"+Mathf.Round(Mod_Crit*100)+"% Crit Chance";
		if(Mod_CritResist!=0)
			text += "\n"+Mathf.Round(Mod_CritResist*100)+"% Crit Resistance";
		if(Mod_Damage!=0)
			text += "\n"+Mathf.Round(Mod_Damage*100)+"% Damage Boost";
		if(Mod_DamageResist!=0)
			text += "\n"+Mathf.Round(Mod_DamageResist*100)+"% Damage Resistance";
		if(Mod_Dodge!=0)
			text += "\n"+Mathf.Round(Mod_Dodge)+"% Dodge";
		if(Mod_Health!=0)
			text += "\n"+Mathf.Round(Mod_Health*100)+"% Max Health";
		if(Mod_Initiative!=0)
			text += "\n"+Mathf.Round(Mod_Initiative*100)+"% Combat Initiative";
		if(Mod_ShieldBlock!=0)
			text += "\n"+Mathf.Round(Mod_ShieldBlock*100)+"% Shield Block";
		if(Mod_ShieldCharge!=0)
			text += "\n"+Mathf.Round(Mod_ShieldCharge)+" Shield Charges";
		if(Mod_ShieldRecharge!=0)
			text += "\n"+Mathf.Round(Mod_ShieldRecharge)+" Shield Recharge";
		if(Mod_StunResist!=0)
			text += "\n"+Mathf.Round(Mod_StunResist*100)+"% Stun Resistance";
		if(Mod_TU!=0)
			text += "\n"+Mathf.Round(Mod_TU)+" Time Unit Cost";
		if(Mod_TUModifier != 0)
			text += "\n"+Mod_TUModifier+" Time Unit Penalty";
		if(Mod_Maneuver!=0)
			text += "\n+ "+Mod_Maneuver+" Maneuver";
		if(Mod_Exp!=0)
			text += "\n"+Mathf.Round(Mod_Exp*100)+"% Experience Gained";
		if(Mod_Threat!=0)
			text += "\n"+Mathf.Round(Mod_Threat*100)+"% Threat";

		if(Mod_ArmorPierce!=0)
			text += "\n"+Mathf.Round(Mod_ArmorPierce*100)+"% Armor Piercing";
		if(Mod_ShieldPierce!=0)
			text += "\n"+Mathf.Round(Mod_ShieldPierce*100)+"% Shield Piercing";
		if(Mod_CritDamage!=0)
			text += "\n"+Mathf.Round(Mod_CritDamage*100)+"% Crit Damage";
		if(Mod_ShieldBreaker!=0)
			text += "\n"+Mathf.Round(Mod_ShieldBreaker)+" Shield Breaker";
		// Aggression is scaled by 100 like the fractions but is printed without a percent sign.
		if(Mod_Aggression!=0)
			text += "\n"+Mathf.Round(Mod_Aggression*100)+" Aggression";
		if(Mod_Hyperburst!=0)
			text += "\n"+Mathf.Round(Mod_Hyperburst)+"% Guidance";

		if(Resist_Energy!=0)
			text += "\n"+Mathf.Round(Resist_Energy*100)+"% Energy Resistance";
		if(Resist_Fire!=0)
			text += "\n"+Mathf.Round(Resist_Fire*100)+"% Fire Resistance";
		if(Resist_Chemical!=0)
			text += "\n"+Mathf.Round(Resist_Chemical*100)+"% Chemical Resistance";
		if(Resist_Nanite!=0)
			text += "\n"+Mathf.Round(Resist_Nanite*100)+"% Nanite Resistance";
		if(Resist_Void!=0)
			text += "\n"+Mathf.Round(Resist_Void*100)+"% Void Resistance";
		if(Mod_FearResist!=0)
			text += "\n"+Mod_FearResist+"% Fear Resistance";

		// Generic view: every enabled category requirement is listed, because there is no item to
		// test against.
		if(equipped==null)
		{
			if(Use_ArmorCategory)
				text += "\n\n<color=#feaf35>Requires "+Req_ArmorCategory+" Armor.</color>";
			if(Use_WeaponCategory)
				text += "\n\n<color=#feaf35>Requires "+Req_WeaponCategory+".</color>";
		} else
		{
			if(equipped!=null)
			{
				// With a target, a requirement line appears only when the target is of the
				// matching class and its category differs. For example, an armor requirement on a
				// weapon target adds nothing, because the cast yields null.
				if(Use_ArmorCategory)
				{
					Item_Armor a = equipped as Item_Armor;
					if(a!=null && a.Category != Req_ArmorCategory)
						text += "\n\n<color=#feaf35>Requires "+Req_ArmorCategory+" Armor.</color>";
				}

				if(Use_WeaponCategory)
				{
					Item_Weapon w = equipped as Item_Weapon;
					if(w!=null && w.Category != Req_WeaponCategory)
						text += "\n\n<color=#feaf35>Requires "+Req_WeaponCategory+".</color>";
				}
			}
		}
		return text;
	}
	
	public override void ItemEvent_OnConsume(Character c)
	{
		// A character that is not a PlayerCharacter skips this check; one flagged isNPC, isNpc or
		// isMerc is refused, and the enhancement is kept.
		PlayerCharacter pc = c as PlayerCharacter;

		if(pc)
			if(pc.isNPC || pc.isNpc || pc.isMerc)
			{
				ErrorPanel.ShowError(c.GetName()+" cannot use this");
				return;
			}



		// A dead character gets an error and nothing else happens, so the enhancement is neither
		// applied nor spent.
		if(!c.GetIsAlive())
			ErrorPanel.ShowError(c.GetName()+" is dead");
		else
 		{

 			//see if equipped
	 		InventoryItem	targetItem = null;
	 		// Same last-match-wins scan as the tooltip. Every early return below leaves the
	 		// enhancement in the inventory untouched.
	 		foreach(InventoryItem anItem in c.Inventory.GetEquippedGear())
	 		{
	 			if(anItem!=null)
	 				if(anItem.Type==AppliesTo)
	 					targetItem=anItem;
	 		}

	 		if(targetItem==null)
	 		{
	 			ErrorPanel.ShowError(c.GetName()+" no item found");
	 			return;			
	 		}

	 		// Gear tagged FALLBACK_GEAR is refused outright.
	 		if(targetItem.HasTag("FALLBACK_GEAR"))
	 		{
	 			ErrorPanel.ShowError("Item cannot be enhanced");
	 			return;
	 		}


	 		// The category checks run only when AppliesTo and the matching flag agree, and they
	 		// reject only when the cast succeeds and the category differs.
	 		if(targetItem!=null)
	 		{
	 		//check restrictions
	 		if(AppliesTo==InventoryItem.ItemType.Armor
	 			&& Use_ArmorCategory)
	 		{
	 			Item_Armor a = targetItem as Item_Armor;

	 			if(a)
	 			{
	 				if(a.Category != Req_ArmorCategory)
					{
						ErrorPanel.ShowError("Invalid item type!");
						return;
	 				}
	 			}
	 		}
	 		if(AppliesTo==InventoryItem.ItemType.Weapon && Use_WeaponCategory)
	 		{
	 			Item_Weapon a = targetItem as Item_Weapon;

	 			if(a)
	 			{
	 				if(a.Category != Req_WeaponCategory)
	 				{
						ErrorPanel.ShowError("Invalid item type!");
						return;
	 				}
	 			}
	 		}

	 		//any enhancement
	 		if(targetItem.Enhancement!=string.Empty)
	 		{
				// Reached when the target's Enhancement marker is non-empty, so each item takes at
				// most one enhancement of any kind.
				ErrorPanel.ShowError(AppliesTo+" already enhanced");
				return;
	 		}
	  		}//targetItem!=null

	  		if(targetItem!=null)
	  		{


			// Every check has passed by here. Each nonzero modifier is added to the target's
			// matching field, so the bonus stacks on top of the item's existing values.
			PopupMessage pm = PopupMessage.GetInstance();

			if(Mod_Accuracy!=0)
				targetItem.Mod_Accuracy += Mod_Accuracy;
			if(Mod_ArmorBlock!=0)
				targetItem.Mod_ArmorBlock += Mod_ArmorBlock;
			if(Mod_CritResist!=0)
				targetItem.Mod_CritResist += Mod_CritResist;
			if(Mod_Damage!=0)
				targetItem.Mod_Damage += Mod_Damage;
			if(Mod_DamageResist!=0)
				targetItem.Mod_DamageResist += Mod_DamageResist;
			if(Mod_Dodge!=0)
				targetItem.Mod_Dodge += Mod_Dodge;
			if(Mod_Health!=0)
				targetItem.Mod_Health += Mod_Health;
			if(Mod_Initiative!=0)
				targetItem.Mod_Initiative += Mod_Initiative;
			if(Mod_ShieldBlock!=0)
				targetItem.Mod_ShieldBlock += Mod_ShieldBlock;
			if(Mod_ShieldCharge!=0)
				targetItem.Mod_ShieldCharge += Mod_ShieldCharge;
			if(Mod_ShieldRecharge!=0)
				targetItem.Mod_ShieldRecharge += Mod_ShieldRecharge;
			if(Mod_StunResist!=0)
				targetItem.Mod_StunResist += Mod_StunResist;
			if(Mod_TU!=0)
				targetItem.Mod_TU += Mod_TU;
			if(Mod_TreasureFind!=0)
				targetItem.Mod_TreasureFind += Mod_TreasureFind;
			if(Mod_Special_A!=0)
				targetItem.Mod_Special_A += Mod_Special_A;
			if(Mod_Special_B!=0)
				targetItem.Mod_Special_B += Mod_Special_B;
			if(Mod_Special_C!=0)
				targetItem.Mod_Special_C += Mod_Special_C;
			if(Mod_Exp!=0)
				targetItem.Mod_Exp += Mod_Exp;
			if(Mod_Threat!=0)
				targetItem.Mod_Threat += Mod_Threat;

			if(Mod_ArmorPierce!=0)
				targetItem.Mod_ArmorPierce += Mod_ArmorPierce;
			if(Mod_ShieldPierce!=0)
				targetItem.Mod_ShieldPierce += Mod_ShieldPierce;

			// Crit goes into a weapon's CriticalChance as whole points, so Mod_Crit 0.05 adds 5;
			// any other target gets the raw fraction in Mod_Crit.
			if(Mod_Crit!=0)
			{
				if(targetItem.Type==InventoryItem.ItemType.Weapon)
				{
					Item_Weapon w = targetItem as Item_Weapon;
					w.CriticalChance+=Mathf.Round(Mod_Crit*100);
				} //weapon
				else
				{
					targetItem.Mod_Crit += Mod_Crit;
				}	

			}//if crit!=0
			if(Mod_CritDamage!=0)
				targetItem.Mod_CritDamage += Mod_CritDamage;
			if(Mod_ShieldBreaker!=0)
				targetItem.Mod_ShieldBreaker += Mod_ShieldBreaker;
			if(Mod_Aggression!=0)
				targetItem.Mod_Aggression += Mod_Aggression;
			if(Mod_Hyperburst!=0)
				targetItem.Mod_Hyperburst += Mod_Hyperburst;

			if(Mod_Maneuver!=0)
				targetItem.Mod_Maneuver += Mod_Maneuver;
			if(Mod_ShieldPower!=0)
				targetItem.Mod_ShieldPower += Mod_ShieldPower;
			if(Mod_ShieldRegen!=0)
				targetItem.Mod_ShieldRegen += Mod_ShieldRegen;
			if(Mod_ShieldGuard!=0)
				targetItem.Mod_ShieldGuard += Mod_ShieldGuard;
			// TUModifier is applied only to armor; other target types ignore it.
			if(Mod_TUModifier!=0)
				if(targetItem.Type==InventoryItem.ItemType.Armor)
				{
					Item_Armor al = targetItem as Item_Armor;
					al.TUModifier+=Mod_TUModifier;
				}

			if(Resist_Energy!=0)
				targetItem.Resist_Energy += Resist_Energy;
			if(Resist_Fire!=0)
				targetItem.Resist_Fire += Resist_Fire;
			if(Resist_Chemical!=0)
				targetItem.Resist_Chemical += Resist_Chemical;
			if(Resist_Nanite!=0)
				targetItem.Resist_Nanite += Resist_Nanite;
			if(Resist_Void!=0)
				targetItem.Resist_Void += Resist_Void;
			if(Mod_FearResist != 0)
				targetItem.Mod_FearResist += Mod_FearResist;

			// When this enhancement has that exact display name, a tag with the same text is added
			// to the target.
			if(DisplayName=="Lunar Wisdom Charm")
				targetItem.AddTag("Lunar Wisdom Charm");

			if(pm)
				pm.ShowMessage(targetItem.GetDisplayName()+" has been enhanced!");

			// Plays the upgrade preset. After that, the target's sell value grows by this item's
			// value only when both values are positive, so 100 and 40 give 140. The target's
			// Enhancement marker is then set to GenericString_A, which is the field the
			// already-enhanced check reads.
			MusicPlayer mp = MusicPlayer.GetInstance();
			if(mp)
				mp.PlayUiPreset("upgrade");

			//cost
			if(targetItem.SellValue>0 && SellValue>0)
				targetItem.SellValue+=SellValue;

			///applied
			targetItem.Enhancement = GenericString_A;

		  } //targetitem!=null



			// Spending: single-use enhancements are destroyed from the player inventory. Charged
			// ones lose one charge and are destroyed at zero only when DestroyAtZeroCharges is
			// set.
			if(DestroyOnConsume)
			{
				Game.GetPlayerInfo().Inventory.DestroyItem(this);
		 	}else //items used by charges
			{
					if(AdjustCharges(-1) <= 0)
						if(DestroyAtZeroCharges)
							Game.GetPlayerInfo().Inventory.DestroyItem(this);
			}

		}
	}//end

	/// <summary>
	/// Enhancements cannot be used in combat.
	/// </summary>
	public override bool ValidForCombatUse() => false;

	/// <summary>
	/// Writes only the type-specific settings; DeserializeTypeSpecificData reads the same six
	/// fields back.
	/// </summary>
	public override object SerializeTypeSpecificData()
	
	{
		//generic
		EnhancementItemData data = new EnhancementItemData();
			data.AppliesTo = AppliesTo;
			data.Mod_TUModifier = Mod_TUModifier;
			
			data.Use_ArmorCategory = Use_ArmorCategory;
			data.Req_ArmorCategory = Req_ArmorCategory;
			data.Use_WeaponCategory = Use_WeaponCategory;
			data.Req_WeaponCategory = Req_WeaponCategory;
		return data;
		}

	public override void DeserializeTypeSpecificData(object dataObject)
	{
		// dataObject must be an EnhancementItemData; anything else leaves data null, and the next
		// line throws a NullReferenceException.
		var data = dataObject as EnhancementItemData;
		//generic
			AppliesTo = data.AppliesTo;
			Mod_TUModifier = data.Mod_TUModifier;

			Use_ArmorCategory = data.Use_ArmorCategory;
			Req_ArmorCategory = data.Req_ArmorCategory;
			Use_WeaponCategory = data.Use_WeaponCategory;
			Req_WeaponCategory = data.Req_WeaponCategory;
		}

	public override void Main()
	{

	}
}//cl
