/*
 * Builds random shield icons from layered sprite parts, and finds sprites by name for an existing
 * shield. GetShieldSprites stores the shield category and rarity in private fields, then calls
 * GetSprites. GetSprites reads those fields to choose the batch array, keeps batches that match
 * the rarity and an optional colour scheme, and draws one random sprite from each part array.
 * GetSpriteByName searches the category's batches through CheckBatch, then UniqueSprites. If both
 * fail, it logs an error and returns DEBUG_Shield_Sprite.
 */
using UnityEngine;

[System.Serializable]
public class SpriteBatch_Shield{
	public string						name 		= "SHIELD BATCH NAME HERE";
	public string						colorScheme  = "";
	
	public		InventoryItem.RarityCategory[]		rarities;
	public		Item_Shield.ShieldCategory[]		types;
	
	public Sprite[]						parts_0;
	public Sprite[]						parts_1;
	public Sprite[]						parts_2;
	public Sprite[]						parts_3;
}
public class IconGenerator_Shield : MonoBehaviour {
	/// <summary>
	/// Threshold for the optional fourth layer: GetSprites rolls 1 to 100 and attaches when the
	/// roll is at least this value. The default 50 attaches on 51 of 100 rolls, a value of 1 or
	/// less always attaches, and a value above 100 never does.
	/// </summary>
	public int							attachChance = 50;
	
	public	SpriteBatch_Shield[]				Light_Batches;
	public	SpriteBatch_Shield[]				Medium_Batches;
	public	SpriteBatch_Shield[] 				Heavy_Batches;
	
	private		Item_Shield.ShieldCategory			_type;
	private 	InventoryItem.RarityCategory		_rarity;
	
	public 		Sprite[]			UniqueSprites;
	
	public Sprite DEBUG_Shield_Sprite;
	
	public virtual Sprite[] GetShieldSprites (InventoryItem item, Item_Shield.ShieldCategory type, InventoryItem.RarityCategory rarity){
		return GetShieldSprites(item, type, rarity, "");
	}
	/// <summary>
	/// An empty c turns off colour filtering in GetSprites; any other value must equal a batch's
	/// colorScheme exactly.
	/// </summary>
	public virtual Sprite[] GetShieldSprites (InventoryItem item, Item_Shield.ShieldCategory type, InventoryItem.RarityCategory rarity, string c) {
		Sprite[] sprites = null;
		
		_type 			= type;
		_rarity 		= rarity;
		sprites = GetSprites(c);
		
		return sprites;
	}
	
	public virtual Sprite GetSpriteByName(InventoryItem i, string name){
		var item = i as Item_Shield;
		
		Sprite sprite = null;
		
		if(item.Category == Item_Shield.ShieldCategory.Lite){
			sprite = CheckBatch(Light_Batches, name);
		}
		if(item.Category == Item_Shield.ShieldCategory.Medium){
			sprite = CheckBatch(Medium_Batches, name);
		}
		if(item.Category == Item_Shield.ShieldCategory.Heavy){
			sprite = CheckBatch(Heavy_Batches, name);
		}
		
		if (sprite == null){
			foreach (var s in UniqueSprites){
				if (s.name == name){
					sprite = s;
					break;
				}
			}
			
			if (sprite == null){
				Debug.LogError("Could not find sprite in: " + item.Category + " Shield with name: " + name + " for item " + item.DisplayName);
				sprite = DEBUG_Shield_Sprite;
			}
		}
		
		return sprite;
	}
	/// <summary>
	/// Returns the first sprite named n, checking batches in array order and, within each batch,
	/// parts_0 through parts_3, skipping null arrays and null entries; returns null when nothing
	/// matches.
	/// </summary>
	Sprite CheckBatch(SpriteBatch_Shield[] a, string n) {
		SpriteBatch_Shield batch = null;
		
		foreach (SpriteBatch_Shield b in a){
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
	
	private Sprite[] GetSprites(string c){
		Sprite[] 		sprites 			= null;

		sprites = new Sprite[4];
		
		SpriteBatch_Shield 	batch		= null;
		SpriteBatch_Shield[] batches 	= null;
		
		switch (_type){
			case Item_Shield.ShieldCategory.Lite:
				batches = Light_Batches;
			break;
			case Item_Shield.ShieldCategory.Medium:
				batches = Medium_Batches;
			break;
			case Item_Shield.ShieldCategory.Heavy:
				batches = Heavy_Batches;
			break;
		}
		var bs = new UnityScript.Lang.Array();
		foreach (var b in batches){
			// Only rarity and colour are checked here, not the batch's types; a batch that lists
			// the same rarity twice is pushed twice, which doubles its chance in the draw below.
			foreach (var rr in b.rarities){
				if (rr == _rarity){
					if (c == ""){
						bs.Push(b);
					}else if (b.colorScheme == c){
						bs.Push(b);
					}
				}
			}
		}

		var list = bs.ToBuiltin(typeof(SpriteBatch_Shield)) as SpriteBatch_Shield[];
		batch = list[Random.Range(0, list.Length)];
		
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
