/*
 * Mob ability that hides the caster and fills free mob slots with clones, each carrying an
 * EFFECT_Decoy that points back here. One clone is picked at random as the caster's decoy. When
 * that decoy dies or is removed, CasterCloneKilled returns the caster to that decoy's slot and
 * kills the other clones. The removed flag is reset by each Execute, so this return happens once
 * per cast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MA_Decoy : MobAbility_Combat
{
	public GameObject decoyToSpawn;
	EFFECT_Decoy casterDecoy;
	/// <summary>
	/// Holds the current cast's decoy effects. Entries test false once their component is
	/// destroyed, which is why each loop checks them.
	/// </summary>
	List<EFFECT_Decoy> decoys = new List<EFFECT_Decoy>();
	public int castLimit = 1;
	/// <summary>
	/// Slot of the caster's decoy, where the caster is synced back when it reappears.
	/// </summary>
	CombatMobSlot decoySlot;

	public GameObject vanishParticle;
	public GameObject teleportParticle;

	public float castDelay = 1.0f;
	public float summonDelay = 0.5f;
	public float multiSummonDelay = 0.2f;

	public int summon_tuRange_min = 1;
	public int summon_tuRange_max = 30;
	public int summon_staticHealth;
	public string summon_FMOD_event = "event:/enemies/general/teleport_in";

	public string battleCamAnim = "BattleCam_Hacker_ExMachina";
	public string decoyEnds_FMOD_event = "";

	public float healAmount;

	bool removed;

	public override void SetStats ()
	{
		useLimit = castLimit;
	}

	public override bool CheckAvailability ()
	{
		if (useLimit <= 0)
			return false;
		
		foreach (EFFECT_Decoy decoy in decoys)
		{
			if (decoy)
			{
				print ("Decoys already deployed");
				return false;
			}
		}
		
		// With 3 mobs, 4 - (3 - 1) = 2 and the ability is available. At 5 or more mobs the amount
		// is at most 0.
		int amount = 4 - (CombatManagerScript.GetMobArray().Length - 1);
		
		if (amount <= 0)
		{
			return false;
		}

		return true;
	}

	public override IEnumerator Execute ()
	{
		removed = false;
		
		if (!CombatManagerScript)
			CombatManagerScript = CombatManager.GetInstance();
		
		foreach (EFFECT_Decoy decoy in decoys)
		{
			if (decoy)
			{
				decoy.RemoveEffect ();
			}
		}
		
		yield return null;
		
		decoys = new List<EFFECT_Decoy>();
		
		CombatManagerScript.GetMobSlotByOccupant(_caster).Unoccupy ();
		CreateMobAbilityMessage (_caster.GetName() + " vanishes!", 1);

		if (vanishParticle)
			Instantiate(vanishParticle, _caster.transform.position, Quaternion.identity);

		if (healAmount > 0)
			_caster.RestoreHealth((int)Mathf.Round(_caster.GetMaxHealth() * healAmount), _abilityName);
		
		_caster.gameObject.transform.parent = CombatManagerScript.BattleBox.transform;
		
		// The caster stays under BattleBox but is lifted to local y 1000 while vanished, and
		// CasterCloneKilled later syncs it back to a slot.
		int moveY = 1000;
		_caster.gameObject.transform.localPosition = new Vector3(_caster.gameObject.transform.localPosition.x, moveY, _caster.gameObject.transform.localPosition.z);
		_caster.SetIsVanish(true);

		if (battleCamAnim != "")
			Game.PlayBattleCamAnim(battleCamAnim);

		yield return new WaitForSeconds (0.4f);

		PlayCastSound();
		DoAbilityAnimation ();
		
		yield return new WaitForSeconds (castDelay);

		Character newChar = null;

		// The spawn count uses 5 where CheckAvailability uses 4. With 3 mobs, 5 - 2 = 3 clones are
		// attempted.
		int amount = 5 - (CombatManagerScript.GetMobArray().Length - 1);
		
		while (amount > 0)
		{
			amount -= 1;
			
			if (decoyToSpawn)
			{
				// The integer Random.Range excludes its max, so with the defaults it yields 1 to
				// 29 and tuMod ranges from 5 to 145 in steps of 5.
				int tuMod = Random.Range(summon_tuRange_min, summon_tuRange_max) * 5;
				newChar = CombatManagerScript.AddMob(decoyToSpawn, tuMod, -1, _caster.GetLevel());
				
				if (newChar)
				{
					newChar.gameObject.AddComponent<EFFECT_Summoned>();
					
					if (summon_FMOD_event != "")
						PlaySound(summon_FMOD_event, newChar);

					if (teleportParticle)
					{
						GameObject teleportParticleInstance = Instantiate(teleportParticle);
						teleportParticleInstance.transform.parent = CombatManagerScript.BattleBox.transform;
						teleportParticleInstance.transform.position = newChar.transform.position;
					}

					newChar.gameObject.SetActive(false);
					
					EFFECT_Decoy casterClone = newChar.gameObject.AddComponent<EFFECT_Decoy>();
					casterClone.caster = _caster;
					casterClone.target = newChar;
					casterClone.reference = this;

					decoys.Add(casterClone);

					yield return new WaitForSeconds (summonDelay);

					StartCoroutine(WarpIn(newChar));
				}

				yield return null;
				
				yield return null;
				
				// A positive summon_staticHealth gives every clone that fixed health. Otherwise
				// each clone copies the caster's current and max health.
				if (summon_staticHealth > 0)
				{
					if (newChar)
					{
						newChar.hP_max = summon_staticHealth;
						newChar.hP_current = summon_staticHealth;
						newChar.UpdateTabImmediate ();
					}
				}
				else
				{
					if (newChar)
					{
						newChar.hP_max = _caster.hP_max;
						newChar.hP_current = _caster.hP_current;
						newChar.UpdateTabImmediate ();
					}
				}
			}
			
			if (amount > 0 && multiSummonDelay > 0)
			{
				yield return new WaitForSeconds (multiSummonDelay);
			}
		}

		if (decoys != null && decoys.Count > 0)
		{
			// The integer Random.Range excludes Count, so any clone can be chosen and the index
			// stays in range.
			casterDecoy = decoys[Random.Range(0, decoys.Count)];
			casterDecoy.isCaster = true;

			decoySlot = CombatManagerScript.GetMobSlotByOccupant(casterDecoy.target);
		}

		// newChar holds only the last spawn result, so a use is charged only if the final attempt
		// produced a mob.
		if (newChar)
			useLimit -= 1;

		if (useLimit <= 0)
			NotSelectable = true;

		if (_caster)
			_caster.UpdateTab();
		
		StartCoroutine ( Complete(0) );
	}

	IEnumerator WarpIn(Character who)
	{
		float percent = 0;
		// Scales X from 0 back to its original value at 3 per second, about a third of a second,
		// then plays the deploy animation.
		float targetScaleX = who.gameObject.transform.localScale.x;
		
		who.gameObject.transform.localScale = new Vector3(0, who.gameObject.transform.localScale.y, who.gameObject.transform.localScale.z);
		who.gameObject.SetActive(true);
		
		while (percent < 1)
		{
			percent += (Time.deltaTime * 3);
			var result = Mathf.Lerp(0, targetScaleX, percent);
			who.gameObject.transform.localScale = new Vector3(result, who.gameObject.transform.localScale.y, who.gameObject.transform.localScale.z);
			yield return null;
		}
		
		yield return null;
		
		who.mobAnimControllerScript.PlayAnim ("doDeploy");
	}

	public virtual void CasterCloneKilled ()
	{
		// Both IncomingDeath and RemoveEffect of the caster's decoy call here, and this flag keeps
		// the return to one time.
		if (removed) return;
		removed = true;

		_caster.SetIsVanish(false);

		if (decoySlot)
			CombatManagerScript.SynchMobToSlot(_caster, decoySlot.SlotID);

		foreach (EFFECT_Decoy decoy in decoys)
		{
			if (decoy)
			{
				decoy.DestroyClone();
			}
		}

		CreateMobAbilityMessage (_caster.GetName() + " appears!", 1);

		if (vanishParticle)
			Instantiate(vanishParticle, _caster.transform.position, Quaternion.identity);

		if (decoyEnds_FMOD_event != "")
			PlaySound(decoyEnds_FMOD_event, _caster);
	}
}
