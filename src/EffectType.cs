/*
 * Serializable status effect kinds, each with an explicit value and None as zero.
 */
using System;

[Serializable]
public enum EffectType{
	None           =  0,
	Bleed          =  1,
	Blind          =  2,
	Burn           =  3,
	Corrupt        =  4,
	Poison         =  5,
	Shock          =  6,
	Virus          =  7,
	Vulnerable     =  8,
	
	/// <summary>
	/// Barrier to Stun continue the numbering at 9 to 12, so add new kinds after Stun.
	/// </summary>
	Barrier        =  9,
	Overshield     =  10,
	Haste          =  11,
	Stun            = 12
}
