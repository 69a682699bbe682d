/*
 * A boss ranged attack that charges over several turns before it fires. While turnCount is below
 * channelTurnCount, each Execute plays a charge or channel step, sets the TU cost from
 * channelCost, increments turnCount and ends the turn. The next call after that picks a random
 * player, plays the release, waits damageDelay, and then rolls to hit and for damage. Animation
 * events call GatherEvent and ShootEvent to spawn the particles, but only while the ability is
 * active. Stun and death both go through Interrupt, which clears the charge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MA_BadProto_Shoot : MobAbility_Combat {

	public BoltControl.MovementType shotMovement;
	public Vector3 targetPos = new Vector3(0, 0.1f, 0f);

	public GameObject shootParticle;
	public GameObject shootBone;
	public GameObject shootMuzzle;

	public GameObject gatherParticle;
	public GameObject gatherBone;
	private GameObject gather;

    private GameObject particle;

    private int initCost = 150;
    private int channelCost = 100;

    public float damageDelay = 3f;
    public int channelCost_base = 100;
    public int useCount = 0;
    public int useCostBoost = 50;

    public bool isUnitNine = false;
    public int unitNineTuReduction = 5;
    public int unitNineTuMin = 50;

	public override void Start(){

		// The first use of the attack costs initCost.
		_tuCost = initCost;
		
	}

	public override bool CheckAvailability(){
		return true;
	}

	public override IEnumerator Execute() {

        if(turnCount < channelTurnCount)
        {
            if(turnCount == 0)
            {

                CreateMobAbilityMessage(_caster.GetName() + " begins to charge its Arm Cannon!");
                PlayAnimImmediate("RangedAttack");
                SetBool("isCharging_ranged", true);
                PlaySound("event:/enemies/boss/prototype/ab_cannon_charge");
                DoAbilityAnimation();
                PlayCastSound();

                // The cost is read before the isUnitNine reduction, so the reduction counts from
                // the next step. For example, 100 this step, 95 next, never below unitNineTuMin.
                _tuCost = channelCost;
                if(isUnitNine)
                {
                    channelCost = channelCost - unitNineTuReduction;
                    if (channelCost < unitNineTuMin)
                        channelCost = unitNineTuMin;
                }
                    
            }
            else
            {
                PlayAnimImmediate("RangedAttack_Charging");
                PlaySound("event:/enemies/boss/prototype/ab_cannon_channel");
                CreateMobAbilityMessage(_caster.GetName() + " is charging its Arm Cannon... ");

                _tuCost = channelCost;
                if (isUnitNine)
                {
                    channelCost = channelCost - unitNineTuReduction;
                    if (channelCost < unitNineTuMin)
                        channelCost = unitNineTuMin;
                }

            }

            yield return new WaitForSeconds(0.5f);

            turnCount++;

            
            // Ends this turn without damage, and the next Execute continues the charge.
            StartCoroutine(Complete(0.1f));

            yield break;
        }
        else
        {

            // The target is chosen again at fire time through CombatManager, with the current
            // target passed in.
            target = CombatManagerScript.GetRandomPlayer(target);

            CreateMobAbilityMessage(_caster.GetName() + " fires its Arm Cannon at " + target.GetName() + "! ");

            yield return new WaitForSeconds(1f);

            // Resetting the counter makes the next use start charging from the first step.
            turnCount = 0;
            _tuCost = initCost;
            if (isUnitNine)
            {
                // initCost shrinks only after being copied into _tuCost, so the lower value
                // applies to the next cycle. It stops at unitNineTuMin.
                initCost = initCost - unitNineTuReduction;
                if (initCost < unitNineTuMin)
                    initCost = unitNineTuMin; ;
            }

            SetBool("isCharging_ranged", false);

            PlayAnimImmediate("RangedAttack_Complete");

            yield return new WaitForSeconds(damageDelay);

            useCount++;
            // Each shot raises the channel cost for the next cycle and replaces any isUnitNine
            // reduction. With a base of 100 and a boost of 50, it becomes 150 after the first shot
            // and 200 after the second.
            channelCost = channelCost_base + (useCount * useCostBoost);

            // Hit Check
            if (CombatManagerScript.HitCheck(mob, target, _hitMod) == true)
            {

                // For example, a roll of 20 with a _dmgMod of 1.5 gives 30, and a _casterDmgMod of
                // 0.2 adds 6 for 36.
                float damage = UnityEngine.Random.Range(dmgMin, dmgMax);

                damage *= _dmgMod;
                damage +=  damage * _casterDmgMod;

                InflictDamage(target, mob, damage, _critChance, false, false);
            }
            else
            {
                CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
            }

            StartCoroutine(Complete(0.1f));

        }

	}

	private void DoGatherParticle(){
		
		if(gatherBone && gatherParticle){
			// The charge particle is kept in a field so that shooting, Interrupt or death can
			// destroy it. It follows gatherBone when it has a FollowTransform.
			gather = Instantiate(gatherParticle, gatherBone.transform.position, Quaternion.identity);
			
			FollowTransform followTransform = gather.GetComponent<FollowTransform>();
			if (followTransform) followTransform.targetTransform = gatherBone.transform;
		}
		
	}

	private void DoShootParticle(){

        PlaySound("event:/enemies/boss/prototype/ab_cannon_shoot", _caster);

        // Firing replaces the charge particle.
        if (gather)
            Destroy(gather);

		if(shootMuzzle){

			GameObject go = Instantiate(shootMuzzle);
			go.transform.position = shootBone.transform.position;

			FollowTransform followTransform = go.GetComponent<FollowTransform>();
			if (followTransform) followTransform.targetTransform = shootBone.transform;
		}

		if (shootParticle) {
			particle = Instantiate(shootParticle, shootBone.transform.position, Quaternion.identity);

			BoltControl bc = particle.GetComponent<BoltControl>();

			// Sends the bolt from shootBone toward this ability's targetPos with no explosions.
			bc.startPos = shootBone.transform.position;
			bc.targetPos = targetPos;

			bc.explosionCount = 0;
			bc.Movement = shotMovement;
			bc.go = true;
			
		}
	}

	public override void SM_Stunned(){
		Interrupt();
	}

	public override void Interrupt(){

		base.Interrupt();

		SetBool("isCharging_ranged", false);

		turnCount = 0;

		// Only _tuCost and turnCount are reset here, and channelCost keeps its current value.
		_tuCost = initCost;

		if (gather)
			Destroy(gather);
	}

	public override void SM_Died(){

		if (gather)
			Destroy(gather.gameObject);

		Interrupt();
	}

	public override void GatherEvent(){
		
		// Ignores animation events that arrive while this ability is not running.
		if (!IsActive){ return; };

		DoGatherParticle();

	}

	public override void ShootEvent(){
		if (!IsActive){ return; };

		DoShootParticle();

	}
	
}
