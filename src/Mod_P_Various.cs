/*
 * Applies a set of stat modifiers to an item on activation. Each value goes into the concrete
 * weapon, armor or shield stats when the item is that type. Otherwise it is added to the item's
 * generic Mod_ fields, which carry it as a bonus instead. Some values, such as armor block, crit
 * resist, health and the resists, go to the generic fields for every item type. All changes are
 * additive, so a second activation applies them again.
 */
using UnityEngine;

[System.Serializable()]
public class Mod_P_Various : Mod {	
	
	public int		Mod_Accuracy;
	public float	Mod_ArmorBlock;
	public float	Mod_Crit;
	public float	Mod_CritResist;
	public float	Mod_Damage;
	public float	Mod_DamageResist;
	public float	Mod_Dodge;
	public float	Mod_Health;
	public float	Mod_Initiative;
	public float	Mod_ShieldBlock;
	public int		Mod_ShieldCharge;
	public int		Mod_ShieldRecharge;
	public float	Mod_ShieldGuard;
	public float	Mod_ShieldEmpower;
	public int		Mod_TU;
	public float	Mod_TreasureFind;
	public float	Mod_Special_A;
	public float	Mod_Special_B;
	public float	Mod_Special_C;
	public int		Mod_StunResist;
	public float	Mod_Exp;
	public float	Mod_Threat;
	
	public float	Mod_ArmorPierce;
	public float	Mod_ArmorDestroy;
	public float	Mod_ShieldPierce;
	public float	Mod_CritDamage;
	public int		Mod_ShieldBreaker;
	public float	Mod_Aggression;
	public int		Mod_Zeroing;
	public int		Mod_Hyperburst;
	public int		Mod_Maneuver;
	
	public float Resist_Energy;
	public float Resist_Fire;
	public float Resist_Chemical;
	public float Resist_Nanite;
	public float Resist_Void;
	
	public int Mod_ShotCount;

	
	
	
	public Mod_P_Various(){}
	
	public override void Activate (InventoryItem ite){
		base.Activate(ite);
		Item_Weapon _weap = _item as Item_Weapon;
		int raw = 0;
		
		// These two go to every item type, before any type check.
		_item.Mod_ArmorBlock += Mod_ArmorBlock;
		_item.Mod_CritResist += Mod_CritResist;
		
		
		
		if (_weap != null) {
			_weap.Accuracy += Mod_Accuracy;
			// On a weapon Mod_Crit is a fraction scaled to percentage points (0.05 adds 5), while
			// other items store the raw fraction in Mod_Crit.
			if (Mod_Crit != 0)
				_weap.CriticalChance += Mod_Crit*100;
			if (Mod_CritDamage != 0)
				_weap.Mod_CritDamage += Mod_CritDamage;
			if (Mod_Damage != 0){
				// Mod_Damage is a fraction of current damage, truncated toward zero, and a
				// positive mod adds at least 1: DamageMin 3 with 0.1 gives 0.3, cast to 0, raised
				// to 1, so 4.
				raw = (int)(_weap.DamageMin*Mod_Damage);
				if (Mod_Damage > 0 && raw < 1) {raw = 1;}
				_weap.DamageMin += raw;
				
				raw = (int)(_weap.DamageMax*Mod_Damage);
				if (Mod_Damage > 0 && raw < 1) {raw = 1;}
				_weap.DamageMax += raw;
				
				// Keeps both bounds at least 1 and max no lower than min, which a large negative
				// mod could otherwise undo.
				if (_weap.DamageMax < 1) _weap.DamageMax = 1;
				if (_weap.DamageMin < 1) _weap.DamageMin = 1;
				if (_weap.DamageMax < _weap.DamageMin) _weap.DamageMax = _weap.DamageMin;
			}
			if (Mod_ShotCount != 0){
				_weap.ShotCount += Mod_ShotCount;
				// Shot count is floored at 1.
				if (_weap.ShotCount < 1) _weap.ShotCount = 1;
			}
		}
		else {
			_item.Mod_Damage += Mod_Damage;
			_item.Mod_Accuracy += Mod_Accuracy;
			_item.Mod_Crit += Mod_Crit;
			_item.Mod_CritDamage += Mod_CritDamage;
		}
		
		
		Item_Armor _armor = _item as Item_Armor;
		
		if (_armor != null) {
			// Dodge is added as a flat amount and the sum truncated to int: 10 plus 2.7 gives 12.
			_armor.DodgeChance = (int)(_armor.DodgeChance+Mod_Dodge);
			// Armor reduction grows by a rounded fraction of itself: 20 with 0.15 adds 3.
			_armor.DamageReduction += Mathf.Round(_armor.DamageReduction*Mod_DamageResist);
		}
		else {
			_item.Mod_Dodge += Mod_Dodge;
			_item.Mod_DamageResist += Mod_DamageResist;
		}
		
		
		Item_Shield _shield = _item as Item_Shield;
		if (_shield != null) {
			// Block is a rounded fraction of the current reduction, and the result is then floored
			// at 1.
			_shield.DamageReduction += Mathf.Round(_shield.DamageReduction*Mod_ShieldBlock);
			if (_shield.DamageReduction < 1) _shield.DamageReduction = 1;
			_shield.MaxCapacity += Mod_ShieldCharge;
			// Refills the shield to its new maximum after the capacity change.
			_shield.CurrentCapacity = _shield.MaxCapacity;
			_shield.Mod_ShieldRegen += Mod_ShieldRecharge;
			_shield.Mod_ShieldGuard += Mod_ShieldGuard;
			_shield.Mod_ShieldPower += Mod_ShieldEmpower;
		}
		else {
			_item.Mod_ShieldBlock += Mod_ShieldBlock;
			_item.Mod_ShieldCharge += Mod_ShieldCharge;
			_item.Mod_ShieldRegen += Mod_ShieldRecharge;
			_item.Mod_ShieldGuard += Mod_ShieldGuard;
			_item.Mod_ShieldPower += Mod_ShieldEmpower;
		}
		
		
		// From here on every value goes to the generic item modifiers, whatever the item type.
		_item.Mod_Health += Mod_Health;
		_item.Mod_Initiative += Mod_Initiative;
		_item.Mod_TU += Mod_TU;
		_item.Mod_TreasureFind += Mod_TreasureFind;
		
		_item.Mod_Special_A += Mod_Special_A;
		_item.Mod_Special_B += Mod_Special_B;
		_item.Mod_Special_C += Mod_Special_C;
		
		_item.Mod_StunResist += Mod_StunResist;
		
		_item.Mod_Exp += Mod_Exp;
		_item.Mod_Threat += Mod_Threat;
		
		
		_item.Mod_ArmorPierce += Mod_ArmorPierce;		
		_item.Mod_ArmorDestroy += Mod_ArmorDestroy;
		_item.Mod_ShieldPierce += Mod_ShieldPierce;
		_item.Mod_ShieldBreaker += Mod_ShieldBreaker;
		_item.Mod_Aggression += Mod_Aggression;
		_item.Mod_Zeroing += Mod_Zeroing;
		_item.Mod_Hyperburst += Mod_Hyperburst;
		_item.Mod_Maneuver += Mod_Maneuver;
		
		_item.Resist_Energy += Resist_Energy;
		_item.Resist_Fire += Resist_Fire;
		_item.Resist_Chemical += Resist_Chemical;
		_item.Resist_Nanite += Resist_Nanite;
		_item.Resist_Void += Resist_Void;
	}
	
}
