/*
 * Melee ability that draws a random player as its target, shows a profanity emote, waits half a
 * second, then rolls a hit and either deals scaled damage plus shield damage or shows a floating
 * miss popup.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_DogPile : MobAbility_Combat
{
    public override void SetStats()
    {
		_abilityName = "DogPile";
		_animString = "meleeAttack";
		
		isFree = true;
		NotSelectable = true;
    }
    public override IEnumerator Execute()
    {
		
		bool success = true;
		
		// A fresh random target is drawn on each execution.
		target = CombatManagerScript.GetRandomPlayer(null);
		DoAbilityAnimation();
		
		//Play Animation & Caster Speech
		if(_caster.SpeechBubble) _caster.SpeechBubble.ShowIcon("Emote_Profanity", 1f);
		
		yield return new WaitForSeconds(0.5f);
		if (CombatManagerScript.HitCheck(mob, target, 0) == success) //Hit
		{
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			// Example: a roll of 10 with _dmgMod 1.5 gives 15, and _casterDmgMod 0.2 adds 3 for
			// 18.
			damage = damage + (damage * _casterDmgMod);
			InflictDamage(target, mob, damage, _critChance, false, false);
            ApplyShieldDamage(target);		
		}
		else //Miss
		{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}
	}
	
	
    public override void MeleeAttack()
    {
		if (!IsActive) return;
	}
}
