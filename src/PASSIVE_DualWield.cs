/*
 * Holds dual-wield modifiers. SM_Init caches the Character on this GameObject into _caster, and
 * Main does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class PASSIVE_DualWield : MonoBehaviour
{
	public int abilityLevel;

	public float _tuCostMod;
	
	public float _dmgMod;
	public float _dmgModB;
	
	public Ability_DualWield reference;
	public Character _caster;
	
	public void SM_Init ()
	{
		_caster = this.gameObject.GetComponent<Character> ();
	}
	
	public void Main () {}
}
