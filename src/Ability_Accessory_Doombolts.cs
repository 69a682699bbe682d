/*
 * Drives a once-per-mission bolt that strikes a chain of enemies in turn. Execute spends a use,
 * fixes the strike budget at jumpMax times the target count and fires the first bolt, then returns
 * at once. One SlerpControl particle is reused for every strike, and each arrival comes back
 * through SM_SlerpControlComplete. That callback resolves the strike, moves the start point to
 * where the particle stopped, and picks the next random enemy. The chain ends when the budget is
 * used up or no enemy is found; EndEffect then removes the particle and calls Complete.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Accessory_Doombolts : Ability_Accessory
{
	/// <summary>
	/// Start point for the particle's next flight; Execute resets it and each completed strike
	/// moves it to where the particle stopped.
	/// </summary>
	private Vector3 _lastPosition = new Vector3(0, 0, -1);
	public int jumpMax = 3;
	/// <summary>
	/// Strikes made so far in the current chain, counting the opening strike as 1.
	/// </summary>
	private int jumpCount;
	private int jumpCountMax;
	private SlerpControl attackParticle;
	public GameObject p_attack;
	public GameObject p_impact;
	public GameObject p_end;
	/// <summary>
	/// Set in Execute when there is exactly one target, and cleared after the first hit, so shield
	/// damage lands at most once per cast.
	/// </summary>
	private bool singleTarget;
	public int targetCount = 3;

	public override void ItemEvent_OnMissionStart(Character t)
	{
		// Refills the charges at each mission start; RequirementsAreMet allows a cast only while
		// at least one is left.
		useLeftMission = useCountMission;
		
		base.ItemEvent_OnMissionStart (t);
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		if(useLeftMission > 0)
		{ return true; }
		else
		{ return false; }
	}

	public override void Init()
	{
	}

	public override string GetDescriptiveText()
	{
		string message = "Once per mission, unleash the Writhing Horror to Stun, Corrupt, and deal " + Mathf.Round(_dmgMod * 100) + "% weapon damage to up to " + targetCount + " enemies.";
		return message;
	}

	public override string GetMenuText()
	{
		return GetDescriptiveText();
	}
	
	public override string GetMenuText_NextLevel()
	{
		return GetDescriptiveText();
	}

	public override int GetTuCost()
	{
		// The scaled cost is rounded to a multiple of five before _casterTuMod is added, and the
		// total is raised to 5 if it falls below that.
		int theTuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if(theTuCost < 5)
		{ theTuCost = 5;}
		return theTuCost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		tooltip.text_title.text = _name;
		int theTuCost = 0;
		
		if(useLeftMission > 0)
		{
			
			TargetAllMobs();
			
			// With jumpMax 3 and two targets, the tooltip plans 6 strikes and scales the damage
			// range by that count.
			jumpCountMax = jumpMax * _targets.Count;
			
			theTuCost = GetTuCost();
			_critChanceMod = 0;
			dmgMin = _casterWeapon.DamageMin;
			dmgMax = _casterWeapon.DamageMax;
			dmgMin *= _dmgMod;
			dmgMax *= _dmgMod;
			// Caster bonus is a fraction added on top. For example, weapon 10-20 with _dmgMod 0.5
			// gives 5-10, a caster mod of 0.2 gives 6-12, and 6 strikes show 36-72.
			dmgMin += (dmgMin * _casterDmgMod);
			dmgMax += (dmgMax * _casterDmgMod);
			dmgMin *= jumpCountMax;
			dmgMax *= jumpCountMax;
			hC = GetHitChance();
			string hitChanceString = GetHitString(hC);
			
			tooltip.text_TU.text = theTuCost + " Time Units";
			tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
			tooltip.SetDamageHeader("TOTAL DAMAGE ( " + (_targets.Count * jumpMax) + " ATTACKS )");
			tooltip.text_hit.text = hitChanceString;
			tooltip.text_special.text = GetDescriptiveText();
			if(useLeftMission == 1)
			{ tooltip.text_special.text += "\n" + useLeftMission + " use left for this mission."; }
			else
			{ tooltip.text_special.text += "\n" + useLeftMission + " uses left for this mission."; }
			
			tooltipCreated = tooltip;
		}
		else
		{ tooltip.text_special.text = "ALL CHARGES EXPENDED";}
		
		return theTuCost;
	}
	
	public override IEnumerator Execute()
	{
		// A use is spent before anything is fired, and the count is clamped so it never goes
		// negative.
		useLeftMission--;
		if(useLeftMission < 0){ useLeftMission = 0;}
		
		_lastPosition = new Vector3(1, -0.2f, -1);
		// Random.Range(0,100) returns 0-99, so the first bolt starts on the left or the right side
		// with even odds.
		if(UnityEngine.Random.Range(0,100) < 50) _lastPosition.x = -1;
		
		jumpCountMax = jumpMax * _targets.Count;
		jumpCount = 1;
		
		//DO WOOSH SOUND
		PlayPositionalFMODEvent("event:/abilities/void_psyker/shadowcoil_atk", _target);
		
		if(_targets.Count == 1)
		{ singleTarget = true;}
		else
		{ singleTarget = false;}
		
		
		JumpTo(_target, false);
		
		//Wait for slerpComplete
		
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	private void JumpTo(Character victim, bool isBounce)
	{
		_target = victim;
		
		// The hit is rolled at launch and stored on the particle, so the arrival callback only
		// reads the result.
		bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		
		DoAttackParticle(_target, _lastPosition, _target.myHitFx.transform.position, isHit, isBounce);
	}

	public override void SM_SlerpControlComplete(SlerpControl slerp)
	{
		// The particle callback is filtered by tag, so slerps with any other tag are ignored.
		if(slerp.tagPhrase != "DOOMBOLTS_BOUNCE" && slerp.tagPhrase != "DOOMBOLTS")
		{ return; }

		if(slerp.tagPhrase == "DOOMBOLTS_BOUNCE")
		{
			// A bounce flight only swings the particle away from its target; on arrival it
			// relaunches a normal strike at the same character, which rolls a new hit and does not
			// add to jumpCount.
			JumpTo(slerp.targetCharacter, false);

		}
		else
		{
			Character victim = slerp.targetCharacter;
			
			if(victim.GetIsAlive())
			{
				if(slerp.isHit)
				{
					GameObject impactclone = Instantiate(p_impact, victim.myHitFx.transform.position, Quaternion.identity);
					
					DoScreenShake(0.01f, 2);
					ApplyCorrupt(victim, _caster);
					ApplyStun(victim, _caster, GetTuCost());
					
					dmgMin = _casterWeapon.DamageMin;
					dmgMax = _casterWeapon.DamageMax;
					// Damage is rolled again from the weapon range for each strike and floored at
					// 1 before the caster bonus. For example, a roll of 1.5 with _dmgMod 0.5 gives
					// 0.75, which becomes 1, and a bonus of 0.2 makes it 1.2.
					float theDmg = UnityEngine.Random.Range(dmgMin, dmgMax);
					theDmg *= _dmgMod;
					if(theDmg < 1){ theDmg = 1;}
					theDmg += (theDmg * _casterDmgMod);
					
					InflictDamage(victim, _caster, theDmg, true, true, true);
					
					if(singleTarget == true)
					{
						ApplyShieldDamage(victim);
						singleTarget = false;
					}
				}
				else
				{
					CombatManagerScript.CreatePopUpMessageFloating(victim, "MISS");
				}
			}
				
			// Each new flight starts where this one stopped, so the bolt travels from enemy to
			// enemy.
			_lastPosition = slerp.transform.position;
			if(jumpCount < jumpCountMax)
			{
				//INCREASE
				jumpCount++;
				
				Character nextVictim = CombatManagerScript.GetRandomMob();
				
				if(nextVictim == null)
				{
					//FINAL DESTINATION
					PlayPositionalFMODEvent("event:/abilities/void_psyker/shadowcoil_hit", victim, "final", 1);
					
					StartCoroutine(EndEffect(victim));
				}
				else
				{
					//Another bounce
					PlayPositionalFMODEvent("event:/abilities/void_psyker/shadowcoil_hit", victim, "final", 0);
					
					// When the random pick is the same enemy, a bounce flight is sent so the bolt
					// visibly leaves and comes back.
					if(nextVictim == victim)
					{
						//ONLY ONE MOB! refire on them again
						JumpTo(nextVictim, true);
					}
					else
					{
						JumpTo(nextVictim, false);
					}
				}
			}
			else
			{
				//FINAL DESTINATION
				PlayPositionalFMODEvent("event:/abilities/void_psyker/shadowcoil_hit", victim, "final", 1);
				
				StartCoroutine(EndEffect(victim));
			}
		}
	}
	
	private IEnumerator EndEffect(Character lastVictim)
	{
		//DESTROY TRANSFER PROJECTILE
		if(attackParticle)
		{
			if(p_end)
			{ GameObject endclone = Instantiate(p_end, attackParticle.gameObject.transform.position, Quaternion.identity); }
			Destroy(attackParticle.gameObject);
		}
		
		yield return new WaitForSeconds(0.5f);
		// Complete runs only after the half-second wait, so the end effect can play first.
		Complete(0.1f);
	}
	
	public override void DoAttackParticle(Character victim, Vector3 spawnPoint, Vector3 targetLoc, bool isHit, bool isBounce)
	{
		//CREATE ATTACK FX
		if(!attackParticle)
		{
			GameObject attackclone = Instantiate(p_attack, spawnPoint, Quaternion.identity);
			attackParticle = attackclone.GetComponent<SlerpControl>();
			attackParticle.Listener = gameObject;
		}
		
		if(isBounce)
		{
			attackParticle.tagPhrase = "DOOMBOLTS_BOUNCE";
		}
		else
		{
			attackParticle.tagPhrase = "DOOMBOLTS";
		}
		attackParticle.isHit = isHit;
		attackParticle.startLoc = spawnPoint;
		attackParticle.targetLoc = targetLoc;
		attackParticle.targetCharacter = victim;
		
		// Misses and bounces aim at a jittered spot: y shifts by up to ±0.5 and x by 0.5 to one
		// side, so the bolt passes beside the hit point.
		if(isHit == false || isBounce == true)
		{
			attackParticle.targetLoc.y += Random.Range(-0.5f, 0.5f);
			if(Random.Range(0, 100) <= 50)
			{
				attackParticle.targetLoc.x += -0.5f;
			}
			else
			{
				attackParticle.targetLoc.x += 0.5f;
			}
		}
		
		attackParticle.SetBounce();
		
		attackParticle.go = true;
	}

}
