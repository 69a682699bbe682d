using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*//////////////////////////////////////////////////////////////////////////////
                   Combat Attack One Use Consumable Item Type
*///////////////////////////////////////////////////////////////////////////////

[System.Serializable]
public class Item_Consumable_Combat_Attack : Item_Consumable
{
	//Cached component references.
	private ItemAttack ability;
	
	//Design-time variables.
	public string useWord = "uses";
	public float DmgMod = 0.1f;
	
	//Runtime generated variables.
	public int itemDamage;
	
	//Flags.
	public int effectCount = 1;
	public bool FLAG_SingleTarget = true;
	public string FLAG_TargetMustHaveName = "";
	public bool FLAG_Grenade;
	public bool FLAG_Nanite;
	public int FLAG_PurgeTargetBuffs;
	public bool FLAG_PartyCleanse;
	public float Grenade_AdjacentDmgMod;
	public string FLAG_Summon = "";
	public List<string> FLAG_Effects = new List<string>();
	public int FLAG_StunAmount;
	public int FLAG_DazeAmount;
	public int FLAG_ConfuseDuration;
	public int FLAG_CharmDuration;
	public string CastSound = "";
	
	//////////////////////////////////////////////////////////////////////////////
	
	public override void Start()
	{
		base.Start();
		Init();
	}
	
	//////////////////////////////////////////////////////////////////////////////
	
	//Shared initializer - Called by gameobject initializers or during deserialization.
	public override void Init()
	{
		//Set a minimum of level 1 (in case for some reason the Level param is 0).
		if(RequiredLevel < 1) RequiredLevel = 1;
		
		//Calculate damage.
		itemDamage = (int)LevelScaling.CalculateMobHp(RequiredLevel);
		// Damage is the level's mob HP scaled by DmgMod, e.g. 200 HP at 0.1 gives 20; rounding can
		// yield 0 for small values, so it is clamped to 1 below.
		itemDamage = (int)Mathf.Round(itemDamage*DmgMod);
		if(itemDamage < 1) itemDamage = 1;
		
		//Add item attack ability if its not already there.
		if(!ability) ability = gameObject.AddComponent<ItemAttack>();
		
		//Display name.
		if(DisplayName == "") DisplayName = BaseName;
	}
	
	//////////////////////////////////////////////////////////////////////////////
	
	//Returns simple item description, including what the item does without the flavor text.
	public override string GetMainStatText(Character c)
	{
		string text = "\n<color=#feaf35>On Use : </color>"+ItemMainDescription;
		
		text = text.Replace("<DMG>",itemDamage.ToString());
		text = text.Replace("<DEALDMG>","Deal "+itemDamage+" damage to the target");
		text = text.Replace("<DEALDMG_NANITE>","Deal "+itemDamage+" Nanite damage to the target");
		// Uses effectCount as the number of turns, so the tag reads correctly only when
		// effectCount is the duration.
		text = text.Replace("<DURATION>"," each turn for "+effectCount+" turns");
		text = text.Replace("<JUMPS>",". If the target dies, this effect jumps to a new target");
		// Adjacent damage is computed from the already rounded itemDamage, e.g. 20 at 0.5 shows
		// 10.
		text = text.Replace("<GREN_DMG>"," and "+Mathf.Round(itemDamage*Grenade_AdjacentDmgMod)+" to adjacent targets");
		// The plural check only picks "buffs" or "buff"; with a purge count of 0 any <PURGE> tag
		// is left unreplaced in the text.
		if(FLAG_PurgeTargetBuffs != 0) if(FLAG_PurgeTargetBuffs > 1) text = text.Replace("<PURGE>",". Purge up to "+FLAG_PurgeTargetBuffs+" buffs from targets"); else text = text.Replace("<PURGE>",". Purge up to "+FLAG_PurgeTargetBuffs+" buff from targets");
		text += ".";
		
		return text;
	}
	
	//Name to show for what type of item it is, i.e. "Armor" or "Weapon".
	public override string GetItemTypeText(){return "Combat Consumable";}
	
	//Flag to set if the item has an ability that it casts in combat at the start of the encounter.
	public override bool ValidForCombatUse(){return true;}
	
	//Called when this item is used in combat.
	public override void UsedInCombat(PlayerInventory pi){}
	
	//Method to pack up extra data before serialization.
	public override object SerializeTypeSpecificData()
	{
		ConsumableCombatAttackItemData data = new ConsumableCombatAttackItemData();
		
		data.useWord = useWord;
		
		// TuCost is saved here because GetTuCost reads it per item and it is not restored by Init.
		data.TuCost = TuCost;
		
		data.DmgMod = DmgMod;
		data.effectCount = effectCount;
		data.FLAG_SingleTarget = FLAG_SingleTarget;
		data.FLAG_TargetMustHaveName = FLAG_TargetMustHaveName;
		data.FLAG_Grenade = FLAG_Grenade;
		data.FLAG_Nanite = FLAG_Nanite;
		data.Grenade_AdjacentDmgMod = Grenade_AdjacentDmgMod;
		data.FLAG_PurgeTargetBuffs = FLAG_PurgeTargetBuffs;
		data.FLAG_PartyCleanse = FLAG_PartyCleanse;
		data.FLAG_Summon = FLAG_Summon;
		data.CastSound = CastSound;
		
		//Effects list.
		data.FLAG_Effects = new List<string>();
		// Empty or null effect names are dropped so they never reach the ability or the save file.
		foreach(string ef in FLAG_Effects) if(!string.IsNullOrEmpty(ef)) data.FLAG_Effects.Add(ef);
		
		data.FLAG_StunAmount = FLAG_StunAmount;
		data.FLAG_DazeAmount = FLAG_DazeAmount;
		data.FLAG_ConfuseDuration = FLAG_ConfuseDuration;
		data.FLAG_CharmDuration = FLAG_CharmDuration;
		
		return data;
	}
	
	//Method to unpack serialized data.
	public override void DeserializeTypeSpecificData(object dataObject)
	{
		// Assumes the saved data is of this type; any other object gives null and the next line
		// throws.
		ConsumableCombatAttackItemData data = dataObject as ConsumableCombatAttackItemData;
		
		useWord = data.useWord;
		
		TuCost = data.TuCost;
		
		DmgMod = data.DmgMod;
		effectCount = data.effectCount;
		FLAG_SingleTarget = data.FLAG_SingleTarget;
		FLAG_TargetMustHaveName = data.FLAG_TargetMustHaveName;
		FLAG_Grenade = data.FLAG_Grenade;
		FLAG_Nanite = data.FLAG_Nanite;
		FLAG_PurgeTargetBuffs = data.FLAG_PurgeTargetBuffs;
		Grenade_AdjacentDmgMod = data.Grenade_AdjacentDmgMod;
		FLAG_PartyCleanse = data.FLAG_PartyCleanse;
		FLAG_Summon = data.FLAG_Summon;
		CastSound = data.CastSound;
		
		//Effects list.
		FLAG_Effects = new List<string>();
		// Older or partial saves may lack the effects list, so null is tolerated here.
		if(data.FLAG_Effects != null) foreach(string ef in data.FLAG_Effects) if(!string.IsNullOrEmpty(ef)) FLAG_Effects.Add(ef);
		
		FLAG_StunAmount = data.FLAG_StunAmount;
		FLAG_DazeAmount = data.FLAG_DazeAmount;
		FLAG_ConfuseDuration = data.FLAG_ConfuseDuration;
		FLAG_CharmDuration = data.FLAG_CharmDuration;
		
		//Add item attack ability.
		ability = gameObject.AddComponent<ItemAttack>();
	}
	
	//////////////////////////////////////////////////////////////////////////////
	
	//Used in combat coroutine method.
	public override IEnumerator ActivateCombatUse(Character c, Character t)
	{
		//Use ability.
		if(ability)
		{
			// Stats are copied right before every use so design-time or deserialized changes reach
			// the ability.
			SetStats(ability); //This will use the stat settings from the ConsumableCombatAttack item component.
			ability.SetCasterAndTarget(c,t);
			yield return StartCoroutine(ability.Execute());
		}
	}
	
	//Returns the ability (if valid for combat use).
	public virtual Ability GetAbility(){return ability;}
	
	//Returns tooltip.
	public virtual int GetTooltip(FloatingTooltipController tooltip)
	{
		// Requires ability to exist, which Init, SetStats or deserialization guarantees before
		// use.
		return ability.GetTooltip(tooltip);
	}
	
	//Returns the TU cost of the item being used (including modifiers). Overriden for attack consumables.
	public virtual int GetTuCost(int casterMod)
	{
		int cost = TuCost+casterMod;
		// TU cost never drops below 5 however negative the caster modifier is, e.g. 8 with -6
		// gives 5.
		if(cost < 5) cost = 5;
		return cost;
	}
	
	//Sets stats for the Item Attack component.
	public virtual void SetStats()
	{
		Item_Consumable_Combat_Attack a = this;
		
		//Add item attack ability if its not already there.
		if(!ability) ability = gameObject.AddComponent<ItemAttack>();
		
		//Set stats.
		if(ability) a.SetStats(ability);
	}
	
	//Sets stats for the Item Attack component.
	private void SetStats(ItemAttack a)
	{
		// The ability keeps a back reference so it can act on the item that triggered it.
		a.item = this; //Pass a reference back to this item.
		a.ItemDisplayName = DisplayName;
		a.itemDamage = itemDamage;
		a.DmgMod = DmgMod;
		a.effectCount = effectCount;
		a.FLAG_SingleTarget = FLAG_SingleTarget;
		a.FLAG_TargetMustHaveName = FLAG_TargetMustHaveName;
		a.FLAG_Grenade = FLAG_Grenade;
		a.FLAG_Nanite = FLAG_Nanite;
		a.FLAG_PurgeTargetBuffs = FLAG_PurgeTargetBuffs;
		a.Grenade_AdjacentDmgMod = Grenade_AdjacentDmgMod;
		a.FLAG_PartyCleanse = FLAG_PartyCleanse;
		a.FLAG_Summon = FLAG_Summon;
		a.CastSound = CastSound;
		
		//Effects list.
		a.FLAG_Effects = new List<string>();
		// The ability gets its own list, so later edits on either side do not affect the other.
		if(FLAG_Effects != null) foreach(string ef in FLAG_Effects) if(!string.IsNullOrEmpty(ef)) a.FLAG_Effects.Add(ef);
		
		a.FLAG_DazeAmount = FLAG_DazeAmount;
		a.FLAG_StunAmount = FLAG_StunAmount;
		a.FLAG_ConfuseDuration = FLAG_ConfuseDuration;
		a.FLAG_CharmDuration = FLAG_CharmDuration;
	}

	//////////////////////////////////////////////////////////////////////////////
	
}
