/*
 * Defines a weapon inventory item: its damage, shot, accuracy, cost and effect settings, the text
 * shown for it in item views, and how it is saved and restored. The display methods build strings
 * piece by piece with RuntimeServices.op_Addition, which here joins text and numbers in order.
 * OnEquip gives a player character either a strike or a shoot ability in equipped slot 5, chosen
 * by isMelee. SerializeTypeSpecificData and DeserializeTypeSpecificData copy the same field list
 * to and from WeaponItemData, so a newly saved field has to be added to both.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class Item_Weapon : InventoryItem
{
	[System.Serializable]
	public enum WeaponCategory
	{
		Pistol,
		SMG,
		Shotgun,
		Rifle,
		Heavy,
		Melee
	}
	
	[System.Serializable]
	public enum SubTypeCategory
	{
		Basic,
		Heavy,
		Multishot
	}

	/// <summary>
	/// Drives GetWeaponType, the wording in GetItemTypeText, and the strike versus shot wording in
	/// GetMainStatText.
	/// </summary>
	public Item_Weapon.WeaponCategory Category;

	public Item_Weapon.SubTypeCategory SubType;

	/// <summary>
	/// When not empty, GetItemTypeText shows this after the rarity in place of the wording built
	/// from Category and SubType.
	/// </summary>
	public string CustomType;

	/// <summary>
	/// OnEquip reads this flag, not Category, to choose Ability_Strike over Ability_Shoot.
	/// </summary>
	public bool isMelee;

	public bool isRanged;

	public bool isHeavy;

	public bool isMultishot;

	public ElementType elementType;

	public int DamageMin;

	public int DamageMax;

	/// <summary>
	/// Above 1, GetMainStatText divides DamageMin and DamageMax by this to show per-shot damage.
	/// </summary>
	public int ShotCount;

	public float ShotDelay;

	public float ShotDeviation;

	/// <summary>
	/// Shown as the weapon's speed and used as the divisor for damage per TU in GetSubStatText.
	/// </summary>
	public int TUCost;

	public float CriticalChance;

	public float CounterChance;

	/// <summary>
	/// Displayed clamped to 0..100 and truncated to a whole percent; a value of 0 hides the
	/// accuracy line.
	/// </summary>
	public float Accuracy;

	public AudioClip AttackSound;

	public string AttackSoundEvent;

	public float AttackSoundMil;

	/// <summary>
	/// Resources path for the attack effect, loaded on demand by GetAttackParticle.
	/// </summary>
	public string EffectPath_Attack;

	public bool AttackOnTarget;

	/// <summary>
	/// Filled on the first GetAttackParticle call and reused on later calls.
	/// </summary>
	private GameObject attackParticleReference;

	public Sprite artComponent_0;

	public Sprite artComponent_1;

	public Sprite artComponent_2;

	public Sprite artComponent_3;

	public ElementType workingElement;

	/// <summary>
	/// The defaults give one shot of 0 to 1 physical damage, since DamageMin is left at 0.
	/// </summary>
	public Item_Weapon()
	{
		this.CustomType = string.Empty;
		this.elementType = ElementType.Physical;
		this.DamageMax = 1;
		this.ShotCount = 1;
		this.ShotDeviation = 0.01f;
		this.EffectPath_Attack = "Prefabs/EFX/Effects/Weapons/3RndBurst";
		this.AttackOnTarget = true;
		this.workingElement = ElementType.Null;
	}

	public virtual GameObject GetAttackParticle()
	{
		// Unity's object truth test treats a destroyed reference like null, so either case
		// triggers a load. If the asset is missing or is not a GameObject, the field stays null
		// and the next call tries to load it again.
		if (!this.attackParticleReference)
		{
			object attackParticleReference = Resources.Load(this.EffectPath_Attack);
			this.attackParticleReference = attackParticleReference as GameObject;
		}
		return this.attackParticleReference;
	}

	public virtual bool GetAttackOnTarget()
	{
		return this.AttackOnTarget;
	}
	
	/// <summary>
	/// Tags this item's Type as Weapon.
	/// </summary>
	public override void Awake()
	{
		this.Type = InventoryItem.ItemType.Weapon;
	}

	/// <summary>
	/// Returns the mean of DamageMin and DamageMax, rounded up. For example, 3 and 6 give 4.5,
	/// which is returned as 5.
	/// </summary>
	public virtual float GetAverageDamage()
	{
		return Mathf.Ceil((DamageMin + (float)this.DamageMax) / 2f);
	}

	public virtual void SetElementType(ElementType t)
	{
		this.elementType = t;
	}

	public virtual ElementType GetElementType()
	{
		return this.elementType;
	}

	public override int GetTuCost()
	{
		return this.TUCost;
	}

	/// <summary>
	/// True for the six listed element types. It reads through GetElementType, so a subclass
	/// override is respected. Physical and any other value give false.
	/// </summary>
	public virtual bool IsElemental()
	{
		ElementType elementType = this.GetElementType();
		return elementType == ElementType.Energy || elementType == ElementType.Fire || elementType == ElementType.Cryo || elementType == ElementType.Chemical || elementType == ElementType.Nanite || elementType == ElementType.Void;
	}

	/// <summary>
	/// Maps Category to a lowercase name; a value outside the six enum members leaves the empty
	/// string.
	/// </summary>
	public virtual string GetWeaponType()
	{
		string result = string.Empty;
		Item_Weapon.WeaponCategory category = this.Category;
		if (category != Item_Weapon.WeaponCategory.Pistol)
		{
			if (category != Item_Weapon.WeaponCategory.SMG)
			{
				if (category != Item_Weapon.WeaponCategory.Shotgun)
				{
					if (category != Item_Weapon.WeaponCategory.Rifle)
					{
						if (category != Item_Weapon.WeaponCategory.Heavy)
						{
							if (category == Item_Weapon.WeaponCategory.Melee)
							{
								result = "melee";
							}
						}
						else
						{
							result = "heavy";
						}
					}
					else
					{
						result = "rifle";
					}
				}
				else
				{
					result = "shotgun";
				}
			}
			else
			{
				result = "smg";
			}
		}
		else
		{
			result = "pistol";
		}
		return result;
	}

	/// <summary>
	/// Returns the rarity name plus a space, followed by Offense Utility; a Null rarity is shown as
	/// Poor, so Null gives Poor Offense Utility.
	/// </summary>
	public override string GetUtilityTypeText()
	{
		string text = RuntimeServices.op_Addition(this.Rarity.ToString(), " ");
		if (this.Rarity == InventoryItem.RarityCategory.Null)
		{
			text = "Poor ";
		}
		return RuntimeServices.op_Addition(text, "Offense Utility");
	}

	/// <summary>
	/// Builds the rarity, an optional prefix, the category name and a noun, each followed by a
	/// space. For Melee with Multishot and Null rarity the result is Poor Paired Melee Weapons with
	/// a trailing space. A Heavy SubType on the Heavy Category skips the Heavy prefix, so it reads
	/// Poor Heavy Weapon instead of repeating Heavy.
	/// </summary>
	public override string GetItemTypeText()
	{
		string text = RuntimeServices.op_Addition(this.Rarity.ToString(), " ");
		if (this.Rarity == InventoryItem.RarityCategory.Null)
		{
			text = "Poor ";
		}
		// This compares with string.Empty, so a null CustomType takes the else branch as well.
		if (this.CustomType == string.Empty)
		{
			if (this.SubType == Item_Weapon.SubTypeCategory.Heavy && this.Category != Item_Weapon.WeaponCategory.Heavy)
			{
				text = RuntimeServices.op_Addition(text, "Heavy ");
			}
			if (this.Category == Item_Weapon.WeaponCategory.Melee && this.SubType == Item_Weapon.SubTypeCategory.Basic)
			{
				text = RuntimeServices.op_Addition(text, "Light ");
			}
			if (this.Category == Item_Weapon.WeaponCategory.Melee && this.SubType == Item_Weapon.SubTypeCategory.Multishot)
			{
				text = RuntimeServices.op_Addition(text, "Paired ");
			}
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(this.Category.ToString(), " "));
			if (this.Category == Item_Weapon.WeaponCategory.Heavy)
			{
				text = RuntimeServices.op_Addition(text, "Weapon ");
			}
			if (this.Category == Item_Weapon.WeaponCategory.Melee)
			{
				if (this.SubType == Item_Weapon.SubTypeCategory.Multishot)
				{
					text = RuntimeServices.op_Addition(text, "Weapons ");
				}
				if (this.SubType == Item_Weapon.SubTypeCategory.Basic)
				{
					text = RuntimeServices.op_Addition(text, "Weapon ");
				}
				if (this.SubType == Item_Weapon.SubTypeCategory.Heavy)
				{
					text = RuntimeServices.op_Addition(text, "Weapon ");
				}
			}
		}
		else
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(" ", this.CustomType));
		}
		return text;
	}

	/// <summary>
	/// Delegates with no character, so the overload falls back to the owner.
	/// </summary>
	public override string GetMainStatText()
	{
		return this.GetMainStatText(null);
	}

	/// <summary>
	/// Starts with a newline. For any non-Physical element it wraps the text in a rich-text color
	/// tag and names the element before Damage.
	/// </summary>
	public override string GetMainStatText(Character c)
	{
		string text = "\n";
		if (!c)
		{
			c = this._owner;
		}
		string elementSuffix = string.Empty;
		if (this.elementType != ElementType.Physical)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=", TextFormatter.GetElementColorString(this.elementType)), ">"));
			elementSuffix = RuntimeServices.op_Addition(" ", this.elementType.ToString());
		}
		// Damage is split per shot with integer division before rounding. DamageMin 10, DamageMax
		// 14 and ShotCount 3 give 3 and 4, shown as 3 - 4 Damage per shot (3 shots). Per-shot
		// values below 1 are shown as 1.
		if (this.ShotCount > 1)
		{
			float shotDamageMin = (float)Mathf.Round(this.DamageMin / this.ShotCount);
			float shotDamageMax = (float)Mathf.Round(this.DamageMax / this.ShotCount);
			if (shotDamageMin < 1f)
			{
				shotDamageMin = 1f;
			}
			if (shotDamageMax < 1f)
			{
				shotDamageMax = 1f;
			}
			if (shotDamageMin != shotDamageMax)
			{
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(TextFormatter.AddCommas((int)shotDamageMin), " - "), TextFormatter.AddCommas((int)shotDamageMax)), elementSuffix), " Damage "));
			}
			else
			{
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(TextFormatter.AddCommas((int)shotDamageMin), elementSuffix), " Damage "));
			}
			if (this.Category == Item_Weapon.WeaponCategory.Melee)
			{
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("per strike (", this.ShotCount), " strikes)"));
			}
			else
			{
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("per shot (", this.ShotCount), " shots)"));
			}
		}
		else if (this.DamageMin != this.DamageMax)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(TextFormatter.AddCommas(this.DamageMin), " - "), TextFormatter.AddCommas(this.DamageMax)), elementSuffix), " Damage "));
		}
		else
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(TextFormatter.AddCommas(this.DamageMin), elementSuffix), " Damage "));
		}
		// Closes the color tag that was opened above under the same condition.
		if (this.elementType != ElementType.Physical)
		{
			text = RuntimeServices.op_Addition(text, "</color>");
		}
		return text;
	}

	/// <summary>
	/// The accuracy and critical lines are added only when their values are nonzero, and the
	/// critical chance is shown as its absolute value. The speed line and the base text are always
	/// appended.
	/// </summary>
	public override string GetSubStatText()
	{
		string text = string.Empty;
		if (this.Accuracy != 0)
		{
			int accuracy = (int)Mathf.Clamp(this.Accuracy, 0f, 100f);
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("Accuracy : ", accuracy), "% "));
		}
		if (this.CriticalChance != 0)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("\nCritical Chance : ", Mathf.Abs(this.CriticalChance)), "%"));
		}
		// Gives average damage per TU rounded to two decimals: DamageMin 10, DamageMax 13 and
		// TUCost 3 give 11.5 / 3 = 3.833, shown as 3.83. With TUCost 0 the float division yields
		// infinity, or NaN when both damage values are 0.
		float damagePerTu = (DamageMin + (float)this.DamageMax) / 2f / (TUCost * 1f);
		damagePerTu *= 100f;
		damagePerTu = (float)Mathf.Round(damagePerTu);
		damagePerTu /= 100f;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\nSpeed : ", this.TUCost), " TU ("), damagePerTu), " damage per TU) "), base.GetSubStatText()));
		return text;
	}

	/// <summary>
	/// Shows the same stats in a shorter form. The critical line takes its sign from
	/// TextFormatter.SignOf and then prints the absolute value, so a negative chance keeps a
	/// visible sign.
	/// </summary>
	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(this.TUCost, " TU"));
		if (this.Accuracy != 0)
		{
			text = RuntimeServices.op_Addition(text, "\n");
			int accuracy = (int)Mathf.Clamp(this.Accuracy, 0f, 100f);
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(accuracy, "% Accuracy"));
		}
		if (this.CriticalChance != 0)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition("\n", TextFormatter.SignOf(this.CriticalChance)));
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(Mathf.Abs(this.CriticalChance), "% Critical Chance"));
		}
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition("\n", base.GetDescriptiveText()));
		return text;
	}

	/// <summary>
	/// Only characters not flagged as mob, NPC or hack program get an attack ability from the
	/// weapon.
	/// </summary>
	public override void OnEquip(Character character)
	{
		base.OnEquip(character);
		if (character != null && !character.isMob && !character.isNpc && !character.isHackProgram)
		{
			if (this.isMelee)
			{
				// An existing component is reused rather than a duplicate being added. It is
				// placed in slot 5 before Init runs.
				Ability_Strike ability_Strike = character.GetComponent<Ability_Strike>();
				if (ability_Strike == null)
				{
					ability_Strike = character.gameObject.AddComponent<Ability_Strike>();
				}
				character.Abilities.EquippedAbilities[5] = ability_Strike;
				ability_Strike.Init();
				// Returns early so a melee weapon does not also install Ability_Shoot.
				return;
			}
			Ability_Shoot ability_Shoot = character.GetComponent<Ability_Shoot>();
			if (ability_Shoot == null)
			{
				ability_Shoot = character.gameObject.AddComponent<Ability_Shoot>();
			}
			character.Abilities.EquippedAbilities[5] = ability_Shoot;
			ability_Shoot.Init();
		}
	}

	/// <summary>
	/// CounterChance, AttackSound, the art sprites and workingElement are not written here.
	/// </summary>
	public override object SerializeTypeSpecificData()
	{
		return new WeaponItemData
		{
			Category = this.Category,
			SubType = this.SubType,
			isMelee = this.isMelee,
			isRanged = this.isRanged,
			isHeavy = this.isHeavy,
			isMultishot = this.isMultishot,
			elementType = this.elementType,
			DamageMin = this.DamageMin,
			DamageMax = this.DamageMax,
			ShotCount = this.ShotCount,
			ShotDelay = this.ShotDelay,
			ShotDeviation = this.ShotDeviation,
			TUCost = this.TUCost,
			CriticalChance = this.CriticalChance,
			Accuracy = this.Accuracy,
			AttackSoundEvent = this.AttackSoundEvent,
			AttackSoundMil = this.AttackSoundMil,
			EffectPath_Attack = this.EffectPath_Attack,
			AttackOnTarget = this.AttackOnTarget,
			CustomType = this.CustomType
		};
	}

	public override void DeserializeTypeSpecificData(object dataObject)
	{
		// The as cast yields null for any other type, and the next line then throws a
		// NullReferenceException.
		WeaponItemData weaponItemData = dataObject as WeaponItemData;
		this.Category = weaponItemData.Category;
		this.SubType = weaponItemData.SubType;
		this.isMelee = weaponItemData.isMelee;
		this.isRanged = weaponItemData.isRanged;
		this.isHeavy = weaponItemData.isHeavy;
		this.isMultishot = weaponItemData.isMultishot;
		this.elementType = weaponItemData.elementType;
		this.DamageMin = weaponItemData.DamageMin;
		this.DamageMax = weaponItemData.DamageMax;
		this.ShotCount = weaponItemData.ShotCount;
		this.ShotDelay = weaponItemData.ShotDelay;
		this.ShotDeviation = weaponItemData.ShotDeviation;
		this.TUCost = weaponItemData.TUCost;
		this.CriticalChance = weaponItemData.CriticalChance;
		this.Accuracy = weaponItemData.Accuracy;
		this.AttackSoundEvent = weaponItemData.AttackSoundEvent;
		this.AttackSoundMil = weaponItemData.AttackSoundMil;
		this.EffectPath_Attack = weaponItemData.EffectPath_Attack;
		this.AttackOnTarget = weaponItemData.AttackOnTarget;
		this.CustomType = weaponItemData.CustomType;
	}
}
