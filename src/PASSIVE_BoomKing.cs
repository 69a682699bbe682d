/*
 * Passes a critical hit on to the ability's BurnCritOn when abilityLevel is at least 2 and the
 * victim carries an EFFECT_Burn whose type is Burn. The break makes it fire once, however many
 * burns the victim has.
 */
using UnityEngine;

[System.Serializable]
public class PASSIVE_BoomKing : MonoBehaviour {

	public Character character;
	public float _dmgMod;
	public float critMod;
	public int abilityLevel;
	public Ability_BoomKing reference;
	
	public void SM_CriticalDamage(Character c){
		if(abilityLevel < 2 )
			return;
		
		if(!c)
			return;
		
		EFFECT_Burn[] burns = c.gameObject.GetComponents<EFFECT_Burn>();
		for(int i =0; i<burns.Length;i++)
			if(burns[i] && burns[i].effectType == EffectType.Burn && reference){
				reference.BurnCritOn(c);
				break;
			}
	}
}
