/*
 * A boss ability that channels for several turns and then strikes every player at once. Each
 * channel turn sets the charging flag, bumps turnCount and costs channelCost TUs. Once turnCount
 * reaches channelTurnCount, the release resets the counter and cost, fires the shoot effects,
 * waits damageDelay and rolls a hit per player. GatherEvent spawns a charge effect held in gather,
 * which the release, interruption and death remove. The ability is offered only while some player
 * is shielded.
 */
using System;
using System.Collections;
using UnityEngine;


[System.Serializable]

public class MA_BadProto_AoE : MobAbility_Combat
{
	public GameObject shootParticle, shootBone, shootMuzzle;
	GameObject particle;
	public GameObject gatherParticle, gatherBone;
	GameObject gather;

	public int initCost, channelCost;
	public float damageDelay;

	public MA_BadProto_AoE()
	{
		initCost = 200;
		channelCost = 200;
		damageDelay = 3f;
	}

	public override void Start()
	{
		_tuCost = initCost;
	}

	public override bool CheckAvailability()
	{
		Character[] players = CombatManagerScript.GetPlayerArray();
		foreach (Character target in players) {
			if (target && target.GetIsShielded()) {
				return true;
			}
		}

		return false;
	}

	public override IEnumerator Execute()
	{
		bool hits = true;

		if (turnCount < channelTurnCount) {
			// turnCount 0 is the first channel turn, the only one that starts the cast animation
			// and charge sound.
			if (turnCount == 0) {
				PlaySound ("event:/enemies/boss/prototype/ab_thunder_charge");
				CreateMobAbilityMessage (_caster.GetName () + " begins to charge an attack...", 1.0f);
				SetBool ("isCharging_cast", true);
				DoAbilityAnimation ();
				PlayCastSound ();
				_tuCost = channelCost;
			}
			else
			{
				PlaySound ("event:/enemies/boss/prototype/ab_thunder_channel");
				CreateMobAbilityMessage (_caster.GetName () + " is charging an attack... ", 1.0f);
				SetBool ("isCharging_cast", true);
				_tuCost = channelCost;
			}
			
			yield return new WaitForSeconds (0.5f);
			turnCount++;
			StartCoroutine (Complete (0.1f));
			yield break;
		} else {
			CreateMobAbilityMessage (_caster.GetName () + " unleashes Thunderclap!", 1.0f);
			
			yield return new WaitForSeconds (1.0f);
			PlaySound ("event:/enemies/boss/prototype/ab_thunder_shoot");
			turnCount = 0;
			_tuCost = initCost;
			SetBool ("isCharging_cast", false);
			PlayAnimImmediate ("CastAttack_Complete");
			DoShootParticle ();
			
			yield return new WaitForSeconds (damageDelay);
			if (gather)
				Destroy (gather);
			
			Character[] players = CombatManagerScript.GetPlayerArray ();
			foreach (Character target in players) {
				if (!target)
					continue;
				this.target = target;
				
				// hits is always true, so this branch takes a successful hit check. Damage is a
				// random roll scaled by _dmgMod and then raised by _casterDmgMod of itself: a roll
				// of 100 with _dmgMod 1.5 and _casterDmgMod 0.2 gives 150, then 180.
				if (CombatManagerScript.HitCheck (mob, target, _hitMod) == hits) {
					float damage = UnityEngine.Random.Range (dmgMin, dmgMax);
					damage *= _dmgMod;
					damage += (damage * _casterDmgMod);
					
					InflictDamage (target, mob, damage, _critChance, false, false);
				} else
					CombatManagerScript.CreatePopUpMessageFloating (target, "MISS");
				
				// Shield damage lands on hit and miss alike.
				ApplyShieldDamage (target);
			}
			
			NotSelectable = true;
			StartCoroutine (Complete (0.1f));
		}
	}

	void DoGatherParticle()
	{
		if (gatherBone && gatherParticle) {
			gather = Instantiate (gatherParticle, gatherBone.transform.position, Quaternion.identity);
			FollowTransform followScript = gather.GetComponent<FollowTransform> ();
			if (followScript)
				followScript.targetTransform = gatherBone.transform;
		}
	}

	/// <summary>
	/// shootBone must be set whenever shootMuzzle or shootParticle is, since both read its
	/// position; the muzzle keeps following the bone through its FollowTransform.
	/// </summary>
	void DoShootParticle()
	{
		if (gather)
			Destroy (gather);
		
		if (shootMuzzle) {
			GameObject muzzle = Instantiate (shootMuzzle);
			muzzle.transform.position = shootBone.transform.position;
			FollowTransform followScript = muzzle.GetComponent<FollowTransform> ();
			if (followScript)
				followScript.targetTransform = shootBone.transform;
		}
		
		if (shootParticle)
			particle = Instantiate (shootParticle, shootBone.transform.position, Quaternion.identity);
	}

	public override void SM_Stunned()
	{
		Interrupt ();
	}

	/// <summary>
	/// Clears the gather effect and the charging flag, and resets the channel to its first turn and
	/// initial cost, so the next use starts over.
	/// </summary>
	public override void Interrupt()
	{	
		if (gather)
			Destroy (gather);
		
		base.Interrupt ();
		
		SetBool ("isCharging_cast", false);
		
		turnCount = 0;
		_tuCost = initCost;
		
		if (gather)
			Destroy (gather);
	}

	public override void SM_Died()
	{
		if (gather)
			Destroy (gather);
		
		Interrupt ();
	}

	public override void GatherEvent()
	{
		if (!IsActive)
			return;
		
		DoGatherParticle ();
	}

	public override void ShootEvent()
	{
		if (!IsActive)
			return;
	}
}
