/*
 * Stun effect type that inherits all behaviour from EFFECT_Stun unchanged.
 */
using UnityEngine;

[System.Serializable]
public class MA_EFFECT_StunBaton : EFFECT_Stun 
{	
	public MA_EFFECT_StunBaton()
	{}
}
