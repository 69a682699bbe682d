/*
 * Runs a mob's multi-shot attack. Execute may spawn charge particles, pick a target and show
 * messages, then starts the animation and cast sound and fires a rolled number of shots spaced by
 * shotDelay. Each shot goes through DoAttackParticle, which spawns the bolt visuals and starts a
 * MultiShoot coroutine. After DamageDelay, that coroutine rolls the hit, damage and debuffs. The
 * fields initialShoot, shieldDamaged and alt carry state between shots; the first two are reset on
 * each Execute, while alt keeps its value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MA_Shoot_Multi_Generic : MobAbility_Combat
{
	public int shotsToShoot = 5;
	public int shotsToShootMin = -1;
	public string perShotEvent = string.Empty;
	public string perShotImpactEvent = string.Empty;
	public float impactShake = 0.01f;
	public float animDelay;
	public float castSoundDelay;
	public float castDelay = 0.1f;
	public float shotDelay = 0.1f;
	public BoltControl.MovementType shotMovement = default(BoltControl.MovementType);
	public GameObject preShootParticle;
	public GameObject particleShot;
	public float shotMoveSpeed = 1f;
	public GameObject myShootBone;
	public GameObject myShootBoneAlt;
	/// <summary>
	/// Picks which bone fires next; when an alternate bone exists it flips on every shot and keeps
	/// its value across executions.
	/// </summary>
	bool alt;
	public GameObject muzzleFlash;
	public float scatterX = 0.4f;
	public float scatterY = 0.3f;
	public Vector3 shotTargetPos = new Vector3(0, 0.1f, 0);
	public bool doMessage;
	public bool doMessageTarget;
	public float DamageDelay = 0.5f;
	public float CompleteDelay = 1f;
	public bool FLAG_doesShieldDamage = true;
	public bool FLAG_DamageShieldPerHit;
	public bool FLAG_singleTarget = true;
	public bool FLAG_particleOnFirstShotOnly;
	public string OPT_shootCompleteAnimTrigger = string.Empty;
	public string SecondShot_Sound = string.Empty;
	public float DelaySecondShot_Sound = 0f;
	/// <summary>
	/// Set after the first shot when FLAG_particleOnFirstShotOnly is on, so later shots skip
	/// visuals and sound; cleared at the end of Execute.
	/// </summary>
	bool initialShoot;

	/// <summary>
	/// Guards the once-per-execution shield damage used when FLAG_DamageShieldPerHit is off.
	/// </summary>
	bool shieldDamaged;

	public override bool CheckAvailability()
	{
		// When an effect is required, the ability is unavailable unless some player or NPC carries
		// it.
		if (RequireTargetEffect != string.Empty)
		{
			Character[] targets = CombatManagerScript.GetPlayerAndNpcArray();
			bool found = false;
			foreach (Character t in targets)
			{
				if (t && t.HasEffect(RequireTargetEffect))
				{
					found = true;
				    break;
				}
			}

		    if (!found)
			    return false;
        }

        // Needs at least targetMin characters in the combined array; with 3 characters and
        // targetMin 2, 3 - 2 = 1 >= 0, so it passes.
        if (CombatManagerScript.GetPlayerAndNpcArray().Length - targetMin >= 0)
			return true;

        return false;
	}

    /// <summary>
    /// Minimum number of players and NPCs that CheckAvailability requires.
    /// </summary>
    public int targetMin = 2;
	public override IEnumerator Execute()
	{
        // Spawns a charge particle on each configured bone and makes it follow that bone if it has
        // a FollowTransform.
        if (preShootParticle)
        {
            GameObject pre = null;
            FollowTransform ft = null;
            if (myShootBone)
            {
                pre = Instantiate(preShootParticle, myShootBone.transform.position, Quaternion.identity);
                ft = pre.GetComponent<FollowTransform>();
                if (ft)
                    ft.targetTransform = myShootBone.transform;
                CombatManagerScript.AddToBattleBox(pre);
            }

            if (myShootBoneAlt)
            {
                pre = Instantiate(preShootParticle, myShootBoneAlt.transform.position, Quaternion.identity);
                ft = pre.GetComponent<FollowTransform>();
                if (ft)
                    ft.targetTransform = myShootBoneAlt.transform;
                CombatManagerScript.AddToBattleBox(pre);
            }
        }

		if (RequireTargetEffect != string.Empty)
		{
			Character[] targets = CombatManagerScript.GetPlayerAndNpcArray();
			bool found = false;
			List<Character> targs = new List<Character>();
			foreach (Character t in targets)
			{
				if (t && t.HasEffect(RequireTargetEffect))
					targs.Add(t);
			}

		    if (targs.Count > 0)
			{
				// Targets a random holder of the required effect and replaces any earlier target;
				// if nobody holds it, target is left as it was.
				target = targs[Random.Range(0, targs.Count)];

				if (doMessage && doMessageTarget && target)
				{
					CreateMobAbilityMessage(_caster.GetName() + " is focusing on " + target.GetName() + "... ", 2f);	
					yield return new WaitForSeconds(2f);
				}
			}
		}

		if (doMessage)
		{
			if(FLAG_singleTarget && doMessageTarget && target)
				CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + target.GetName() + "!", 1f);
			else
				CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + "!", 1f);

			yield return new WaitForSeconds(0.4f);
		}

		// Reset here so the first hit of this execution can damage shields again.
		shieldDamaged = false;

		if(animDelay > 0)
			StartCoroutine(DelayAttackAnimation());
		else
		{
			DoAbilityAnimation();
		}

        if (castSoundDelay > 0)
            yield return new WaitForSeconds(castSoundDelay);

        PlayCastSound();

		//shots default cast time
        yield return new WaitForSeconds(castDelay);
    
		int s;
        // Random.Range with ints excludes the upper bound, hence the +1: min 3 and shotsToShoot 5
        // gives 3, 4 or 5 shots.
        if (shotsToShootMin > 0)
			s = Random.Range(shotsToShootMin, shotsToShoot + 1);
        else
            s = shotsToShoot;
    
    
        // i is incremented before use, so shots carry 2, 3, ... s+1; MultiShoot's i == 2 check
        // therefore matches the first shot.
        int i = 1;
        while (i <= s)
        {
            i++;
		    // With an alternate bone, shots swap between the two bones; the (-1,-1,-1) position
		    // means no bone, so no bolt or muzzle flash is spawned, but sound and damage still
		    // happen.
		    if (myShootBoneAlt)
		    {
			    if (alt == true)
			    {
				    alt = false;
				    DoAttackParticle(myShootBoneAlt.transform.position, i);
			    }
			    else
			    {
				    alt = true;
				    DoAttackParticle(myShootBone.transform.position, i);
			    }
	
			    
 
		    }
		    else if (myShootBone)
		    {
			    alt = true;
			    DoAttackParticle(myShootBone.transform.position, i);
		    }
		    else
			    DoAttackParticle(new Vector3(-1, -1, -1), i);
 
            // Damage coroutines run on their own, so hits overlap the remaining shots; each lands
            // DamageDelay after its shot.
            yield return new WaitForSeconds(shotDelay);
        }  

        if (impactParticle)
        {
            GameObject ip = Instantiate(impactParticle);
            CombatManagerScript.AddToBattlebox(ip);
        }
    
        // At default values the last hit lands 0.5s after its shot, within this 1s wait before
        // completion starts.
        yield return new WaitForSeconds(CompleteDelay);

		if(OPT_shootCompleteAnimTrigger != string.Empty)
			SetAnimTrigger(OPT_shootCompleteAnimTrigger);
    
		initialShoot = false;

		StartCoroutine(Complete(0.1f));
    
	    
	}

    private IEnumerator DelayAttackAnimation()
	{
		yield return new WaitForSeconds(animDelay);
		DoAbilityAnimation();
	}

	private void DoAttackParticle(Vector3 startPos, int i)
	{
		// After the first shot with FLAG_particleOnFirstShotOnly, only the hit roll runs.
		if(initialShoot)
		{
			StartCoroutine(MultiShoot(i));
		}
		else
		{
			if(FLAG_particleOnFirstShotOnly)
				initialShoot = true;

			GameObject go = null;

			if (particleShot && startPos != new Vector3(-1, -1, -1))
				go = Instantiate(particleShot, startPos, Quaternion.identity);


			if (perShotEvent != string.Empty)
				PlaySound(perShotEvent, _caster);


			if (muzzleFlash && startPos != new Vector3(-1, -1, -1))
				Instantiate(muzzleFlash, startPos, Quaternion.identity);

			if (go)
			{
				if (startPos != new Vector3(-1, -1, -1))
				{
					//program bolt shot
					BoltControl b = go.GetComponent<BoltControl>();
					if (!b)
						b = go.gameObject.AddComponent<BoltControl>();

					if (b)
					{
						b.startPos = startPos;
						b.targetPos = shotTargetPos;
						// The aim point is shotTargetPos jittered on each axis; the defaults give
						// x in [-0.4, 0.4] and y in [-0.2, 0.4].
						b.targetPos = b.targetPos + new Vector3(Random.Range(-scatterX, scatterX),
							Random.Range(-scatterY, scatterY), 0);
						b.Movement = shotMovement;
						b.speedMod = shotMoveSpeed;

						b.go = true;
					}
				}

			}
			

			StartCoroutine(MultiShoot(i));
		}


	}

    //override this for actual multi-shot effect
	public virtual IEnumerator MultiShoot(int i)
	{
		yield return new WaitForSeconds(DamageDelay);

		if(i == 2 && SecondShot_Sound != string.Empty)
		{
				yield return new WaitForSeconds(DelaySecondShot_Sound);
				Debug.Log(SecondShot_Sound);
				PlaySound(SecondShot_Sound, _caster);
		}

		// Multi-target mode picks the target again on every hit, so each shot may strike someone
		// different.
		if(FLAG_singleTarget == false)
			target = CombatManagerScript.GetRandomPlayer(target);
		
		if (perShotImpactEvent != string.Empty)
			PlaySound(perShotImpactEvent);


		if (CombatManagerScript.HitCheck(mob, target, _hitMod) == true)
		{
			float damage = 0;

			damage = Random.Range(dmgMin, dmgMax);
				
			//do damage mod here so we can use that damage
			damage *= _dmgMod;

			// Roll, then scale: a roll of 10 with _dmgMod 1.5 gives 15, and _casterDmgMod 0.2 adds
			// 3, for 18.
			damage += damage * _casterDmgMod;

			InflictDamage(target, mob, damage, _critChance, false, false);
				
			if (impactShake > 0)
				DoScreenShake(impactShake, 1f);

			if (DEBUFF_Speed > 0)
				ApplySlow(target);

			if (target && target.GetIsAlive())
			{
				// Random.Range(0, 101) yields 0 to 100, so stunChance 100 always stuns.
				if(stun > 0)
					if(Random.Range(0, 101) <= stunChance)
						ApplyStun(target, mob, stun);
				
		
				// dazeMax is raised to dazeMin on the field itself; the roll is inclusive and
				// scaled by 5, so min 1 and max 3 give 5, 10 or 15.
				if(dazeMin > 0)
				{
					if(dazeMax < dazeMin)
						dazeMax = dazeMin;
					
					dazeAmount = Random.Range(dazeMin, dazeMax + 1) * 5;
				}
				
				// The chance rolls from here on use 1 to 100, so a chance of 100 always applies
				// and 0 never does.
				if(dazeAmount > 0)
				{
					if(Random.Range(1, 101) <= dazeChance)
						TuPushFast(target, dazeAmount);
				}
						
						
				
			
				// The burn amount is the hit's damage times burnAmount divided by burnDuration,
				// e.g. 18 * 0.5 / 3 = 3.
				if (burnAmount > 0)
				if (burnChance > 0)
				if(Random.Range(1, 101) <= burnChance)	
					ApplyBurn(target, mob, Mathf.Round(damage * burnAmount / burnDuration), burnDuration);

				if (blindChance > 0)
				if(Random.Range(1, 101) <= blindChance)
					ApplyBlind(target, mob);
					
				if(shockChance > 0)
				if(Random.Range(1, 101) <= shockChance)
					ApplyShock(target, mob);
					
				if(corruptChance > 0)
				if(Random.Range(1, 101) <= corruptChance)
					ApplyCorrupt(target, mob);
					
				if(mutagenChance > 0)
				if(Random.Range(1, 101) <= mutagenChance)
					ApplyMutagen(target, mob);
					
				if(randomDebuffChance > 0)
				if(Random.Range(1, 101) <= randomDebuffChance)
					ApplyRandomDebuff(target, mob, damage);
			}
			
			
			if(FLAG_doesShieldDamage)
			{
				if(FLAG_DamageShieldPerHit)//for charging move where each hit does dmg
					ApplyShieldDamage(target);
				else
				{
					// Without per-hit shield damage, only the first successful hit of this
					// execution damages shields.
					if(!shieldDamaged)
					{
						shieldDamaged = true;
						ApplyShieldDamage(target);
					}
				}
			}



		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		
		}

	}
	
	/// <summary>
	/// Merges this mob's earlier slows on the target into one effect: each matching one is removed,
	/// and with slowStacks its amount is added, so an existing 2 plus DEBUFF_Speed 3 gives 5 for
	/// slowDuration.
	/// </summary>
	void ApplySlow(Character t)
	{
		EFFECT_ModTuCosts[] modsSlow = t.gameObject.GetComponents<EFFECT_ModTuCosts>();
		int s = DEBUFF_Speed;
		
		foreach (EFFECT_ModTuCosts eff in modsSlow) //remove previous sames effects, combine them
		{
			if(eff && eff.internal_name == mob.GetName() + "_MULTI_SLOW")
			{
				if(slowStacks)
					s = (int)(s + eff.amount);
				
				eff.RemoveEffect();
			}
		}
		
		EFFECT_ModTuCosts e = t.gameObject.AddComponent<EFFECT_ModTuCosts>();
		e.internal_name = mob.GetName() + "_MULTI_SLOW";
		e.Init(t, mob, s, slowDuration);
	}


//with animation event
    public override void AttackEvent()
    {
    }

    /// <summary>
    /// When set, the ability needs a character carrying this effect and targets one of them.
    /// </summary>
    public string RequireTargetEffect = string.Empty;

    //debuff moves from hit.cs
    public int slowDuration = 3;
    public int stun = 0;
    public int stunChance = 100;
    public int dazeChance = 100;
    /// <summary>
    /// Overwritten on each hit when dazeMin &gt; 0; otherwise it is used as a fixed push amount.
    /// </summary>
    public int dazeAmount = 0;
    public int dazeMin = 0;
    public int dazeMax = 0;
    public int burnChance;
    public float burnAmount;
    public int blindChance;
    public int shockChance;
    public int corruptChance;
    public int mutagenChance;
    public int randomDebuffChance;
    public int DEBUFF_Speed = 0;
    public bool slowStacks = true;
    /// <summary>
    /// Spawned once after all shots, not on each hit.
    /// </summary>
    public GameObject impactParticle;

}
