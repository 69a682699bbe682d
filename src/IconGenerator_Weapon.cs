/*
 * Builds random weapon icons from layered sprite parts, and finds sprites by name for existing
 * weapons. GetWeaponSprites stores category, subtype and rarity in private fields before calling
 * GetSprites. GetSprites maps category and subtype to one batch array, keeps batches matching
 * rarity, subtype and an optional colour scheme, picks one at random, and draws a sprite from each
 * part array. GetSpriteByName maps the item the same way and searches through CheckBatch, then
 * UniqueSprites. If both fail, it logs an error and returns DEBUG_Weapon_Sprite.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpriteBatch_Weapon{
	public string						name 		= "WEAPON BATCH NAME HERE";
	public string						colorScheme  = "";
	
	public		InventoryItem.RarityCategory[]		rarities;
	public		Item_Weapon.SubTypeCategory[]		types;
	
	public Sprite[]						parts_0;
	public Sprite[]						parts_1;
	public Sprite[]						parts_2;
	public Sprite[]						parts_3;
}

public class IconGenerator_Weapon : MonoBehaviour {
	/// <summary>
	/// Threshold for the fourth layer: a roll of 1 to 100 attaches it when the roll is at least
	/// this value, so the default 50 attaches on 51 of 100 rolls.
	/// </summary>
	public int							attachChance = 50;
	
	public	SpriteBatch_Weapon[]				Pistol_Batches;
	public	SpriteBatch_Weapon[]				Pistol_Heavy_Batches;
	public	SpriteBatch_Weapon[]				SMG_Batches;
	public	SpriteBatch_Weapon[]				SMG_Heavy_Batches;
	public	SpriteBatch_Weapon[]				Shotgun_Batches;
	public	SpriteBatch_Weapon[]				Rifle_Batches;
	public	SpriteBatch_Weapon[] 				Heavy_Batches;
	public	SpriteBatch_Weapon[]	 			Melee_Basic_Batches;
	public	SpriteBatch_Weapon[] 				Melee_Multishot_Batches;
	public	SpriteBatch_Weapon[] 				Melee_Heavy_Batches;
	
	private		Item_Weapon.WeaponCategory 				_type;
	private		Item_Weapon.SubTypeCategory 			_subType;
	private 	InventoryItem.RarityCategory			_rarity;
	
	public 		Sprite[]			UniqueSprites;
	
	public Sprite DEBUG_Weapon_Sprite;

	/// <summary>
	/// Category selects the batch array. Pistol, SMG and Melee also branch on SubType: for Pistol
	/// and SMG, Basic and Multishot share one array and Heavy has its own, while Shotgun, Rifle and
	/// Heavy ignore SubType. Categories are exclusive, so at most one branch assigns sprite before
	/// the UniqueSprites fallback.
	/// </summary>
	public virtual Sprite GetSpriteByName(InventoryItem i, string name){
		var item = i as Item_Weapon;
		
		Sprite sprite = null;
		
		if(item.Category == Item_Weapon.WeaponCategory.Pistol){
			if (item.SubType == Item_Weapon.SubTypeCategory.Basic){
				sprite = CheckBatch(Pistol_Batches, name);
			}else if (item.SubType == Item_Weapon.SubTypeCategory.Multishot){
				sprite = CheckBatch(Pistol_Batches, name);
			}else if (item.SubType == Item_Weapon.SubTypeCategory.Heavy){
				sprite = CheckBatch(Pistol_Heavy_Batches, name);
			}
		}
		if(item.Category == Item_Weapon.WeaponCategory.Shotgun){
			sprite = CheckBatch(Shotgun_Batches, name);
		}
		if(item.Category == Item_Weapon.WeaponCategory.Rifle){
			sprite = CheckBatch(Rifle_Batches, name);
		}
		if(item.Category == Item_Weapon.WeaponCategory.Heavy){
			sprite = CheckBatch(Heavy_Batches, name);
		}
		if (item.Category == Item_Weapon.WeaponCategory.Melee) {
			if (item.SubType == Item_Weapon.SubTypeCategory.Basic){
				sprite = CheckBatch(Melee_Basic_Batches, name);
			}else if (item.SubType == Item_Weapon.SubTypeCategory.Multishot){
				sprite = CheckBatch(Melee_Multishot_Batches, name);
			}else if (item.SubType == Item_Weapon.SubTypeCategory.Heavy){
				sprite = CheckBatch(Melee_Heavy_Batches, name);
			}
		}
		if(item.Category == Item_Weapon.WeaponCategory.SMG){
			if (item.SubType == Item_Weapon.SubTypeCategory.Basic){
				sprite = CheckBatch(SMG_Batches, name);
			}else if (item.SubType == Item_Weapon.SubTypeCategory.Multishot){
				sprite = CheckBatch(SMG_Batches, name);
			}else if (item.SubType == Item_Weapon.SubTypeCategory.Heavy){
				sprite = CheckBatch(SMG_Heavy_Batches, name);
			}
		}
		
		if (sprite == null){
			foreach (var s in UniqueSprites){
				if (s.name == name){
					sprite = s;
					break;
				}
			}
			
			if (sprite == null){
				// Passing item.gameObject as the context lets the Unity console highlight that
				// object when the log entry is selected.
				Debug.LogError("Could not find sprite in: " + item.SubType + " " + item.Category + " Weapon with name: " + name + " for item " + item.DisplayName, item.gameObject);
				sprite = DEBUG_Weapon_Sprite;
			}
		}
		
		return sprite;
	}
	/// <summary>
	/// Same first-match search as the shield version: batches in order, then parts_0 to parts_3,
	/// skipping null arrays and entries; returns null when nothing matches.
	/// </summary>
	Sprite CheckBatch(SpriteBatch_Weapon[] a, string n) {
		SpriteBatch_Weapon batch = null;
		
		foreach (SpriteBatch_Weapon b in a){
			batch = b;
			if (batch.parts_0 != null){
				foreach (var part in batch.parts_0){
					if (part != null && part.name == n){
						return part;
					}
				}
			}
			if (batch.parts_1 != null){
				foreach (var part in batch.parts_1){
					if (part != null && part.name == n){
						return part;
					}
				}
			}
			if (batch.parts_2 != null){
				foreach (var part in batch.parts_2){
					if (part != null && part.name == n){
						return part;
					}
				}
			}
			if (batch.parts_3 != null){
				foreach (var part in batch.parts_3){
					if (part != null && part.name == n){
						return part;
					}
				}
			}
		}
		
		return null;
	}
	
	public virtual Sprite[] GetWeaponSprites (InventoryItem item, Item_Weapon.WeaponCategory type, Item_Weapon.SubTypeCategory subType, InventoryItem.RarityCategory rarity){
		return GetWeaponSprites(item, type, subType, rarity, "");
	}
	/// <summary>
	/// An empty c skips the colour check; otherwise only batches whose colorScheme equals c exactly
	/// can be chosen.
	/// </summary>
	public virtual Sprite[] GetWeaponSprites (InventoryItem item, Item_Weapon.WeaponCategory type, Item_Weapon.SubTypeCategory subType, InventoryItem.RarityCategory rarity, string c) {
		Sprite[] sprites = null;
		
		_type 			= type;
		_subType		= subType;
		_rarity 		= rarity;
		sprites = GetSprites(c);
		
		return sprites;
	}
	private Sprite[] GetSprites(string c){
		Sprite[] sprites = null;
		sprites = new Sprite[4];
		
		List<SpriteBatch_Weapon>		bs				= new List<SpriteBatch_Weapon>();
		
		SpriteBatch_Weapon 	batch		= null;
		SpriteBatch_Weapon[] batches 	= null;

		// GetSpriteByName uses this same category and subtype mapping, which lets a sprite drawn
		// here be found again there; keep the two in step.
		switch (_type){
			case Item_Weapon.WeaponCategory.Pistol:
				switch (_subType){
					case Item_Weapon.SubTypeCategory.Basic:
						batches = Pistol_Batches;
					break;
					case Item_Weapon.SubTypeCategory.Multishot:
						batches = Pistol_Batches;
					break;
					case Item_Weapon.SubTypeCategory.Heavy:
						batches = Pistol_Heavy_Batches;
					break;
				}
			break;
			case Item_Weapon.WeaponCategory.SMG:
				switch (_subType){
					case Item_Weapon.SubTypeCategory.Basic:
						batches = SMG_Batches;
					break;
					case Item_Weapon.SubTypeCategory.Multishot:
						batches = SMG_Batches;
					break;
					case Item_Weapon.SubTypeCategory.Heavy:
						batches = SMG_Heavy_Batches;
					break;
				}
			break;
			case Item_Weapon.WeaponCategory.Shotgun:
				batches = Shotgun_Batches;
			break;
			case Item_Weapon.WeaponCategory.Rifle:
				batches = Rifle_Batches;
			break;
			case Item_Weapon.WeaponCategory.Heavy:
				batches = Heavy_Batches;
			break;
			case Item_Weapon.WeaponCategory.Melee:
				switch (_subType){
					case Item_Weapon.SubTypeCategory.Basic:
						batches = Melee_Basic_Batches;
					break;
					case Item_Weapon.SubTypeCategory.Multishot:
						batches = Melee_Multishot_Batches;
					break;
					case Item_Weapon.SubTypeCategory.Heavy:
						batches = Melee_Heavy_Batches;
					break;
				}
			break;
		}

		// A batch is added once for every matching rarity and subtype pair, so duplicate entries
		// weight it more heavily in the draw. For example, rarities listing the target twice and
		// types listing it once adds the batch twice.
		foreach (SpriteBatch_Weapon b in batches){
			foreach ( var r in b.rarities){
				if (r == _rarity){
					foreach (var st in b.types){
						if (st == _subType){
							if (c == ""){
								bs.Add(b);
							}else if (b.colorScheme == c){
								bs.Add(b);
							}
						}
					}
				}
			}
		}
		
		// Random.Range with int arguments excludes the upper bound, so roll stays below bs.Count
		// whenever a batch matched; the logged branch is reached only when bs is empty.
		int roll = Random.Range(0, bs.Count);
		if (roll >= bs.Count){
			Debug.LogError("Out of range with roll: " + roll + " while creating sprites for a " + _subType + " : " + _type);
		}
		batch = bs[roll];
		
		// Slots 0 to 2 are always filled, so each chosen batch needs non-empty parts_0 to parts_2;
		// slot 3 stays null when the attach roll fails.
		sprites[0] = batch.parts_0[Random.Range(0, batch.parts_0.Length)];
		sprites[1] = batch.parts_1[Random.Range(0, batch.parts_1.Length)];
		sprites[2] = batch.parts_2[Random.Range(0, batch.parts_2.Length)];
		
		int i = Random.Range(1, 101);
		if (i >= attachChance){
			sprites[3] = batch.parts_3[Random.Range(0, batch.parts_3.Length)];
		}else{
			sprites[3] = null;
		}
		
		return sprites;
	}
}
