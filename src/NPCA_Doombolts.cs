/*
 * Mob attack that fires one bolt particle from mob to mob. Execute picks a start side and launches
 * it. The particle reports its arrival through SM_SlerpControlComplete, which resolves damage or a
 * miss and then jumps to a random mob until the jump budget is spent. After that, EndEffect
 * destroys the particle and completes the ability. Each bolt's end position becomes the next start
 * point through _lastPosition.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class NPCA_Doombolts : MobAbility_Combat
{
	private Vector3 _lastPosition = new Vector3(0,0,-1);
	public int jumpMax = 3;
	int jumpCount;
	int jumpCountMax;
	SlerpControl attackParticle;
	public GameObject p_attack;
	public GameObject p_impact;
	public GameObject p_end;
	bool singleTarget;
	public int targetCount = 3;



	//===============================
	// START / AWAKE
	//===============================
	public override void Start()
	{
		base.Start();
		if(!_caster) _caster=gameObject.GetComponent<Character>();
		// The cost follows the weapon only when the caster, inventory and weapon are all present.
		if(_caster && _caster.Inventory && _caster.Inventory.GetWeapon()) _tuCost = _caster.Inventory.GetWeapon().GetTuCost();
	}
	
	
	
	

	
	
	
	//===============================
	// EXECUTE
	//===============================
	public override IEnumerator Execute()
	{
		_lastPosition = new Vector3(1, -0.2f, -1);
		// The start side is x = 1 or x = -1 with even odds.
		if(UnityEngine.Random.Range(0,100) < 50) _lastPosition.x = -1;
		
		TargetAllMobs();
		// For example, jumpMax 3 with 4 targets allows 12 landings, and the first landing counts
		// as 1.
		jumpCountMax = jumpMax * _targets.Count;
		jumpCount = 1;
		
		PlaySound("event:/abilities/void_psyker/shadowcoil_atk", _target);
		// With only one target, the first hit also applies shield damage.
		if(_targets.Count == 1) singleTarget = true;
		else singleTarget = false;
		JumpTo(_target);
		// Work continues through particle callbacks, so nothing is awaited here.
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	void JumpTo(Character victim, bool isBounce = false)
	{
		_target = victim;
		
		// Each jump rolls a fresh hit check against the new target.
		bool hit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		
		DoAttackParticle(_target, _lastPosition, _target.myHitFx.transform.position, hit, isBounce);
	}
	
	//==========================================
	// CUSTOM DO ATTACK PARTICLE
	//==========================================
	public virtual void DoAttackParticle(Character victim, Vector3 spawnPoint, Vector3 targetLoc, bool isHit, bool isBounce)
	{
		// One particle is reused across jumps. It is created on first use, and again after
		// EndEffect destroys it.
		if(!attackParticle)
		{
			GameObject _particle = Instantiate(p_attack, spawnPoint, Quaternion.identity);
			attackParticle = _particle.GetComponent<SlerpControl>();
			attackParticle.Listener = gameObject;
		}
		if(isBounce) attackParticle.tagPhrase = "DOOMBOLTS_BOUNCE";
		else attackParticle.tagPhrase = "DOOMBOLTS";
		attackParticle.isHit = isHit;
		attackParticle.startLoc = spawnPoint;
		attackParticle.targetLoc = targetLoc;
		attackParticle.targetCharacter = victim;
		// Misses and bounces land up to half a unit away from the hit point.
		if(!isHit || isBounce) {
			attackParticle.targetLoc.y += UnityEngine.Random.Range(-0.5f, 0.5f);
			if(UnityEngine.Random.Range(0,100) <= 50) attackParticle.targetLoc.x += -0.5f;
			else attackParticle.targetLoc.x += 0.5f;
		}
		attackParticle.SetBounce();
		attackParticle.go = true;
	}
	
	public override void SM_SlerpControlComplete(SlerpControl slerp)
	{
		if(slerp.tagPhrase != "DOOMBOLTS_BOUNCE" && slerp.tagPhrase != "DOOMBOLTS") return;
		
		// A bounce jumps again to the same character without spending a jump.
		if(slerp.tagPhrase == "DOOMBOLTS_BOUNCE")
		{
			JumpTo(slerp.targetCharacter);
			return;
		}
		
		Character victim = slerp.targetCharacter;
		
		if(!victim) { StartCoroutine(EndEffect(victim)); return; }
		
		if(victim.GetIsAlive())
		{
			if(slerp.isHit)
			{
				// DO DAMAGE TO NEW VICTIM!
				GameObject _impact = Instantiate(p_impact, victim.myHitFx.transform.position, Quaternion.identity);
				
				// ADD DAMAGE AND APPLY IT TO NEW VICTIM
				DoScreenShake(0.01f,2);
				// For example, a roll of 15 from 10–20 with _dmgMod 0.5 gives 7.5, and
				// _casterDmgMod 0.2 then raises it to 9.
				dmgMin = _casterWeapon.DamageMin;
				dmgMax = _casterWeapon.DamageMax;
				float bouncy = UnityEngine.Random.Range(dmgMin, dmgMax);
			    bouncy *= _dmgMod;
				if (bouncy < 1) bouncy = 1;
				bouncy += bouncy*_casterDmgMod;
				InflictDamage(victim, _caster, bouncy);
				if(singleTarget) 
				{
					ApplyShieldDamage(victim);
					singleTarget = false;
				}
			} else {
				CombatManagerScript.CreatePopUpMessageFloating(victim, "MISS");
			}
			
		}
		
		_lastPosition = slerp.transform.position;


		if(jumpCount < jumpCountMax)
		{
			jumpCount++;
			Character newTarget = CombatManagerScript.GetRandomMob();
			
			if(newTarget == null)
			{
				if(victim) PlayPositionalFMODEvent("event:/abilities/void_psyker/shadowcoil_hit", victim, "final", 1f);
				StartCoroutine(EndEffect(victim));
				return;
			} else {
				if(victim) PlayPositionalFMODEvent("event:/abilities/void_psyker/shadowcoil_hit", victim, "final", 0f);
				// When the same mob is picked again, the bolt takes the bounce path, flying first
				// to an offset point before coming back.
				if(newTarget == victim) JumpTo(newTarget, true);
				else JumpTo(newTarget);	
			}

		} else {
			if(victim) PlayPositionalFMODEvent("event:/abilities/void_psyker/shadowcoil_hit", victim, "final", 1f);
			StartCoroutine(EndEffect(victim));
		}

		
		
		
	}
	
	IEnumerator EndEffect(Character lastVictim)
	{
		if(attackParticle)
		{
			if(p_end) Instantiate(p_end, attackParticle.gameObject.transform.position, Quaternion.identity);
			Destroy(attackParticle.gameObject);
		}
		yield return new WaitForSeconds(0.5f);
		
		 // Waits half a second after the end effect before completing.
		 StartCoroutine(Complete(0.1f));
	}
}
