/*
 * Holds the bounty level, cash-back value and ability reference; Main does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class PASSIVE_Bounty : MonoBehaviour
{
	public int abilityLevel;

	public float _cashBack;
	
	public Ability_Bounty reference;
	
	public void Main () {}
}
