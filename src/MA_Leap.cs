/*
 * Mob melee ability that acts on the living combatant, other than the caster, that comes first in
 * CombatManagerScript.BI_Sort order. CheckAvailability stores that combatant in nextCharacter and
 * sets the TU cost from it. Execute reuses it, announces a leap onto a player or a vault over a
 * mob, then resolves one hit with an optional stun. After ReturnDelay it shakes the screen and
 * calls Complete.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MA_Leap : MA_Melee_Generic
{
	/// <summary>
	/// useMob and usePlayer allow the ability only when the next combatant is, respectively, a mob
	/// or not a mob; with both set, no combatant passes.
	/// </summary>
	public bool useMob;
	public bool usePlayer;
	private Character ogTarget;
	private Character nextCharacter;
	private bool isLeaping;
	
	public float ReturnDelay;
	public float returnShake;
	
	public MA_Leap()
	{
		ReturnDelay = 1.0f;
		returnShake = 0.1f;
	}
	
	public override void SetStats()
	{ }
	
	public override bool CheckAvailability()
	{
		const bool goodCheck = true;
		bool abilityWorking = true;
		isLeaping = false;
		nextCharacter = null;
		
		//Need to find out which monsters are still in battle and then determine who has the highest TU
		UnityScript.Lang.Array icons = new UnityScript.Lang.Array(CombatManagerScript.BI_GetBattleIcons_Living());
		if ((icons == null) || (icons.length <= 0))
			return !goodCheck;
		else
		{
			//First remove the caster from this list so that it doesn't get returned as the character.
			for(int i = 0; i < icons.length; ++i)
			{
				Character chara = ((BattleIcon) icons[i]).character;
				if (chara == _caster)
				{
					icons.RemoveAt(i);
					break;
				}
			}
			BattleIcon[] actualIcons = icons.ToBuiltin(typeof(BattleIcon)) as BattleIcon[];
			BattleIcon[] sortedIcons = CombatManagerScript.BI_Sort(actualIcons);
		
			// The first entry of the sorted result becomes the leap's subject and is kept for
			// Execute.
			nextCharacter = sortedIcons[0].GetCharacter();
			if (nextCharacter == null)
				return !goodCheck; //failsafe
			if (nextCharacter.GetIsAlive() == false)
				return !goodCheck;
			if (useMob)
			{
				if (nextCharacter.isMob == false)
					abilityWorking = false;
				else
					isLeaping = true;
			}
			if (usePlayer)
			{
				if (nextCharacter.isMob == true)
					abilityWorking = false;
				else
					isLeaping = true;
			}
			// The cost copies the next combatant's current tu, so a next combatant at 40 TU makes
			// the cost 40.
			_tuCost = nextCharacter.tu;
			
			return (abilityWorking);
		}
	}
	
	public override IEnumerator Execute()
	{
		const bool goodCheck = true;
		ogTarget = _target;
		// nextCharacter is normally left set by CheckAvailability; the same caster removal and
		// sort runs here only when it is null.
		if (nextCharacter == null)
		{
			UnityScript.Lang.Array icons = new UnityScript.Lang.Array(CombatManagerScript.BI_GetBattleIcons_Living());
			for(int i = 0; i < icons.length; ++i)
			{
				Character chara = ((BattleIcon) icons[i]).character;
				if (chara == _caster)
				{
					icons.RemoveAt(i);
					break;
				}
			}
			BattleIcon[] actualIcons = icons.ToBuiltin(typeof(BattleIcon)) as BattleIcon[];
			BattleIcon[] sortedIcons = CombatManagerScript.BI_Sort(actualIcons);
			
			nextCharacter = sortedIcons[0].character;
		}
		_target = nextCharacter;
		
		if (_target.GetIsMob() == false)
		{
			if (doMessage)
			{
				CreateMobAbilityMessage(_caster.GetName() + " leaps onto " + _target.GetName() + "!", 1.0f);
				yield return new WaitForSeconds(0.5f);
			}
		}
		else
		{
			if (doMessage)
			{
				CreateMobAbilityMessage(_caster.GetName() + " vaults over " + _target.GetName() + " to attack!", 1.0f);
				yield return new WaitForSeconds(0.5f);
			}
		}
		
		// Vaulting over a mob still strikes the original target unless the caster is confused or
		// very confused, in which case the mob is hit; leaping onto a player keeps that player as
		// the target.
		if (_target.GetIsMob() == true && _caster.isConfused == false && _caster.isVeryConfused == false)
			_target = ogTarget;
		
		PlayCastSound();
	
		if (animDelay > 0)
			yield return new WaitForSeconds(animDelay);
	
		DoAbilityAnimation();

		yield return new WaitForSeconds(DamageDelay);
		if (CombatManagerScript.HitCheck(_caster, _target, _hitMod) == goodCheck)
		{
			// The roll lies between dmgMin and dmgMax, is scaled, then raised by the caster
			// modifier: 10 with _dmgMod 1.5 gives 15, and _casterDmgMod 0.2 adds 3 for 18.
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			damage += (damage * _casterDmgMod);
			
			if (impactShake > 0)
				DoScreenShake(impactShake, 1.0f);
			InflictDamage(_target, _caster, damage, _critChance, false, false);

			//Apply Stun Test
			if (stun > 0)
			{
				//Only 1 of each stun effect can be on a character
				if (UnityEngine.Random.Range(0, 101) <= stunChance)
				{
					// Random.Range(0, 101) yields 0 to 100, so stunChance 100 always stuns;
					// matching on internal_name removes only stuns that carry this GameObject's
					// name, which the new effect also receives.
					EFFECT_Stun[] stunEffects = _target.gameObject.GetComponentsInChildren<EFFECT_Stun>(true);
					foreach (EFFECT_Stun stunEffect in stunEffects)
					{
						if (stunEffect.internal_name == this.gameObject.name)
							stunEffect.RemoveEffect();
					}
					EFFECT_Stun stunEffect2 = _target.gameObject.AddComponent<EFFECT_Stun>();
					stunEffect2.display_name = "Stunning Blow";
					stunEffect2.display_description = "Stunned for " + stun + " Time Units";
					stunEffect2.internal_name = this.gameObject.name;
					stunEffect2.Init(_target, _caster, stun);
				}
			}

			ApplyShieldDamage(_target);
			
		}
		else
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		
		yield return new WaitForSeconds(ReturnDelay);
		DoScreenShake(returnShake, 1.0f);
		StartCoroutine(Complete(0f));	
	}
}
