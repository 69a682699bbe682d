//SavingData  ------------------

[System.Serializable]
internal class WeaponItemData {
	/// <summary>
	/// Saved form of a weapon's settings, one field per weapon property, so a weapon can be stored
	/// and restored.
	/// </summary>
	public Item_Weapon.WeaponCategory Category;//weapon type
	public Item_Weapon.SubTypeCategory SubType;
	
	public bool isMelee;//properties
	public bool isRanged;
	public bool isHeavy;
	public bool isMultishot;
	public ElementType elementType;
	
	public int DamageMin;//damages
	public int DamageMax;
	public int ShotCount;
	public float ShotDelay;
	public float ShotDeviation;
	
	public int TUCost;//combat
	public float CriticalChance;
	public float Accuracy;
	
	public string AttackSoundEvent;//sounds
	/// <summary>
	/// Delay in milliseconds from the start of the attack animation to the hit, used to time the
	/// attack sound.
	/// </summary>
	public float AttackSoundMil; //Time in Millisecs which it takes for the attack anim to hit	
	
	public string EffectPath_Attack;//EFFECTS
	public bool AttackOnTarget = true;
	
	public string CustomType = string.Empty;
}
