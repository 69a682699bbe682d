/*
 * Each time the owner damages a target, a new EFFECT_ModDamageCaused is added to the owner itself,
 * using effect_dmgMod and effect_duration.
 */
using UnityEngine;

[System.Serializable]
public class PASSIVE_Combo : MonoBehaviour {
	
	public Character character;
	
	public float effect_dmgMod = 0.1f;
	public int effect_duration =1;

	public void Start()
	{
		character = gameObject.GetComponent<Character>();	
	}
	public void SM_DamagedTarget(Character target)
	{
		EFFECT_ModDamageCaused _effect;
		
		// A fresh component is added on every hit rather than reusing one.
		_effect = character.gameObject.AddComponent<EFFECT_ModDamageCaused>();
        _effect.Init(character, character, effect_dmgMod, effect_duration);
        
	}
	public virtual void Main(){}
}
