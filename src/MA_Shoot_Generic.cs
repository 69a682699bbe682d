/*
 * A ranged mob attack that runs as a coroutine. Execute can show a message, plays or schedules the
 * cast sound and spawns a cast particle that follows a bone. It then waits castTime, starts the
 * animation and spawns the shot, either itself after shootDelay or later through ShootEvent,
 * depending on useAnimForTiming. After DamageDelay, Resolve rolls the hit, applies damage and
 * chance-based effects through HitTarget, waits postDelay and completes the ability.
 * SM_CausedHealthDamage runs separately after health damage has been dealt: it fires an optional
 * boost and leeches health to the caster or to mobs with a given internal name.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_Shoot_Generic : MobAbility_Combat
{
	/// <summary>
	/// When true, only ShootEvent spawns the shot particle; when false, Execute spawns it after
	/// shootDelay and ShootEvent does nothing.
	/// </summary>
	public bool useAnimForTiming = true;
	public float shootDelay;
	public float castSoundDelay;
	public GameObject castParticle;
	public GameObject castBone;
	public float castTime;
	public string FMOD_preCastSound = "";
	public BoltControl.MovementType shotMovement;
	/// <summary>
	/// Aim offset for the bolt. Its x is mirrored when the caster's localScale.x is negative, then
	/// scatter is added, so (0,0.1,0) with both scatters at 0.1 lands at x in [-0.1,0.1] and y in
	/// [0,0.2].
	/// </summary>
	public Vector3 shotTargetPos = new Vector3(0, 0.1f, 0);
	public float scatterX = 0.1f;
	public float scatterY = 0.1f;
	
	public GameObject particleShot;
	public GameObject particleMuzzle;
	
	public bool muzzleFollowBone = true;
	public GameObject[] shootBones;
	
	//how the bones will be chosen if there are more than one described above
	public bool shoot_cycle = true;
	/// <summary>
	/// The modes are checked in the order cycle, random, solo, so these two only apply while
	/// shoot_cycle is false; if none is set, no bone is chosen and DoAttackParticle logs an error.
	/// </summary>
	public bool shoot_random;
	public bool shoot_solo;
	/// <summary>
	/// Picked at random on the first solo shot and reused for every later shot from this component.
	/// </summary>
	private GameObject soloBone;
	/// <summary>
	/// Next position in shootBones for cycle mode; it wraps to 0 after the last bone.
	/// </summary>
	private int index = 0;
	
	public bool doMessage;
	
	//resolve
	public float DamageDelay = 1;
	
	//post
	public float postDelay;
	
	//hit fx
	public float impactShake = 0.01f;
	public string FMOD_impactSound = "";
	public bool playImpactSoundOnMiss;
	
	public int dazeAmount;
	
	/// <summary>
	/// Each chance is a percentage rolled against Random.Range(1,101), an integer from 1 to 100, so
	/// 100 always applies and 0 never does.
	/// </summary>
	public int burnChance;
	/// <summary>
	/// A fraction of the hit's damage, passed to ApplyBurn as damage*burnAmount/burnDuration
	/// together with burnDuration; 20 damage, 0.5 and a duration of 4 give 2.5.
	/// </summary>
	public float burnAmount;
	public int shockChance;
	public int blindChance;
	public int corruptChance;
	public int mutagenChance;
	
	public int randomDebuffChance;
	
	/// <summary>
	/// The fraction of health damage that is returned as healing, rounded to a whole number.
	/// </summary>
	public float leechAmount;
	public bool leechHealsCaster;
	public string leechHealsMobsNamed="";
	
	/// <summary>
	/// The fraction of the recipient's max health that is added to its max health and also added to
	/// the heal.
	/// </summary>
	public float leechBoostMaxHealth;
	
	public MA_Boost useBoostOnHealthDamage;
	
	/// <summary>
	/// When positive, the damage multiplier is rolled between the given modifier and this value;
	/// otherwise the modifier is used as it is.
	/// </summary>
	public float maxDmgModRange = -1;
	
	public override bool CheckAvailability()
	{
		return base.CheckAvailability();
	}
	
	public override IEnumerator Execute()
	{
		//decide what animation to use
		if (_animString == "") _animString = "rangedAttack";
		
		if (doMessage)
		{
			CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(),1);
			yield return new WaitForSeconds(.4f);
		}
		
		//make sounds
		//only schedule cast sound coroutine if delay is greater than zero
		if (castSoundDelay > 0) StartCoroutine(DelayedCastSound());
		else PlayCastSound();
		
		//spawn the cast particle
		if (castParticle) DoCastParticle();
		
		//wait for the cast time, allows for animation / cast particle
		if (castTime > 0) yield return new WaitForSeconds(castTime);
		
		//animate
		DoAbilityAnimation();
		
		if (!useAnimForTiming)
		{
			//spawn the attack particle
			yield return new WaitForSeconds(shootDelay);
			DoAttackParticle();
		}
		
		
		//wait for damage
		yield return new WaitForSeconds(DamageDelay);
		
		//hit check
		StartCoroutine(Resolve());
	}
	
	protected virtual IEnumerator DelayedCastSound()
	{
		yield return new WaitForSeconds(castSoundDelay);
		PlayCastSound();
	}
	
	protected virtual IEnumerator Resolve()
	{
		bool hit = true;
		
		// The hit flag is only compared with the result of HitCheck; on a miss a floating MISS
		// appears, and the impact sound plays only if playImpactSoundOnMiss is set.
		if (CombatManagerScript.HitCheck(mob,target,_hitMod) == hit)
		{
			if (FMOD_impactSound != "") PlaySound(FMOD_impactSound);
			HitTarget(target,mob);
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(target,"MISS");
			if (playImpactSoundOnMiss && FMOD_impactSound != "") PlaySound(FMOD_impactSound);
		}
		
		if (postDelay > 0) yield return new WaitForSeconds(postDelay);
		StartCoroutine(Complete(0.1f));
	}
	
	/// <summary>
	/// The default overload uses the ability's own _dmgMod.
	/// </summary>
	protected virtual void HitTarget(Character t, Character c) { HitTarget(t, c, _dmgMod);  }
	
	protected virtual void HitTarget(Character t, Character c, float d)
	{
		//figure out base damage
		float damage = Random.Range(dmgMin,dmgMax);
		
		// With d = 1 and maxDmgModRange = 1.5, the multiplier falls anywhere from 1 to 1.5.
		if (maxDmgModRange > 0) damage *= Random.Range(d, maxDmgModRange);
		else damage *= d;
		
		// _casterDmgMod adds a fraction on top: 10 damage with 0.2 becomes 12.
		damage += damage * _casterDmgMod;
		
		//inflict damage
		//hit fx
		InflictDamage(t,c,damage,_critChance,false,false);
		if (impactShake > 0) DoScreenShake(impactShake,1);
		
		//daze
		if (dazeAmount > 0) TuPushFast(t,dazeAmount);
		
		//burn
		if (burnChance > 0 && burnAmount > 0 && Random.Range(1,101) <= burnChance)
			ApplyBurn(t, c, damage * burnAmount / burnDuration, burnDuration);
		
		//shock
		if (shockChance > 0 && Random.Range(1,101) <= shockChance) ApplyShock(t,c);
		
		//blind
		if (blindChance > 0 && Random.Range(1,101) <= blindChance) ApplyBlind(t,c);
		
		//corrupt
		if (corruptChance > 0 && Random.Range(1,101) <= corruptChance) ApplyCorrupt(t,c);
		
		//mutagen
		if (mutagenChance > 0 && Random.Range(1,101) <= mutagenChance) ApplyMutagen(target,mob);
		
		//random debuff
		if (randomDebuffChance > 0 && Random.Range(1,101) <= randomDebuffChance) ApplyRandomDebuff(target,mob,damage);
		
		//shield
		ApplyShieldDamage(t);
	}
	
	//called from the DamageControl script on the mob after dealing damage
	public virtual void SM_CausedHealthDamage(int healthDamage)
	{
		bool fire = true;
		
		//ignore damage from weakness, shock armor, etc
		if (!enabled) return;
		
		// Zero or negative damage causes no boost and no leech.
		if (healthDamage < 1) return;
		
		//boost
		if (useBoostOnHealthDamage != null && useBoostOnHealthDamage.CheckAvailability() == fire)
		{
			useBoostOnHealthDamage.executingFromEffect = true;
			StartCoroutine(useBoostOnHealthDamage.Execute());
		}
		
		// The boost above fires even when leeching is off.
		if (leechAmount <= 0) return;
		
		//leech
		var leech = (int)(Mathf.Round(leechAmount * healthDamage));
		
		var hpBoost = 0;
		
		Debug.Log("Leech "+Mathf.Round(leechAmount * 100)+"% on " + this + " will heal for "+healthDamage);
		
		if (leech <= 0) return;
		
		if (leechHealsCaster == true && _caster && _caster.GetIsAlive())
		{
			//boost hp first
			if (leechBoostMaxHealth > 0)
			{
				// With 0.1 and a max health of 200, max health becomes 220 and the heal is leech +
				// 20.
				hpBoost = (int)(leechBoostMaxHealth * _caster.GetMaxHealth());
				_caster.SetMaxHealth((int)(_caster.GetMaxHealth() + hpBoost));
			}
			
			//then restore hp
			_caster.RestoreHealth(leech + hpBoost,GetSourceName());
		}
		
		if (leechHealsMobsNamed != "" && CombatManagerScript != null)
		{
			var mobs = CombatManagerScript.GetMobArray();
			// The caster is skipped here, so a caster whose name matches is not healed twice.
			foreach(Character mob in mobs) if (mob != _caster)
			{
				if (mob.GetInternalName() == leechHealsMobsNamed)
				{
					//boost hp first
					hpBoost = 0;
					if (leechBoostMaxHealth > 0)
					{
						hpBoost = (int)(leechBoostMaxHealth * mob.GetMaxHealth());
						mob.SetMaxHealth((int)(mob.GetMaxHealth() + hpBoost));
					}
					
					//then restore hp
					mob.RestoreHealth(leech + hpBoost,GetSourceName());
				}
			}
		}
	}
	
	protected virtual void DoCastParticle()
	{
		//sound
		if (FMOD_preCastSound != "") PlaySound(FMOD_preCastSound,mob);
		
		//spawn particle
		GameObject pp = null;
		// Falls back to the mob's hit-effect object and stores it in castBone, so later casts
		// reuse it.
		if(!castBone) castBone = mob.myHitFx;
		if (castBone)
		{
			pp = MonoBehaviour.Instantiate(castParticle, castBone.transform.position, Quaternion.identity);
			// The particle is parented to the battle box and gets a FollowTransform, added if
			// missing, so it tracks the bone instead of following the mob's hierarchy.
			pp.transform.SetParent(CombatManagerScript.BattleBox.transform);
			var follow = pp.GetComponent<FollowTransform>();
			if (!follow) follow = pp.AddComponent<FollowTransform>();
			follow.targetTransform = castBone.transform;
		}
	}
	
	protected virtual void DoAttackParticle()
	{
		//find the position for the shot
		Vector3 pos = Vector3.zero;
		GameObject shootFrom = null;
		
		if (particleShot)
		{
			// With a shot prefab but no bones, neither the muzzle flash nor the shot spawns.
			if (shootBones.Length == 0) return;
			
			shootFrom = null;
			
			if (shoot_cycle)
			{
				//cycle through shoot bones in order
				shootFrom = shootBones[index];
				++index;
				if (index >= shootBones.Length) index = 0;
			}
			else if (shoot_random)
			{
				//pick a random bone to shoot from
				shootFrom = shootBones[Random.Range(0,shootBones.Length)];
			}
			else if (shoot_solo)
			{
				if (soloBone == null) soloBone = shootBones[Random.Range(0,shootBones.Length)];
				shootFrom = soloBone;
			}
			
			pos = new Vector3();
			// A missing bone logs an error, and the shot starts from the world origin.
			if (!shootFrom) {
				Debug.LogError(this.gameObject + " does not have a shootfrom position defined for " + this,this.gameObject);
				pos = Vector3.zero;
			}
			else pos = shootFrom.transform.position;
		}
		
		//muzzle particle
		if (particleMuzzle)
		{
			var muzzleParticle = Instantiate(particleMuzzle);
			muzzleParticle.transform.SetParent(CombatManagerScript.BattleBox.transform);
			// pos stays at zero when there is no shot prefab, so in that case the muzzle only
			// moves if it follows a bone.
			muzzleParticle.transform.position = pos;
			
			//set the particle to follow the shoot bone
			if (muzzleFollowBone)
			{
				var follow = muzzleParticle.GetComponent<FollowTransform>();
				// With no selected bone the muzzle still follows a random one, if any shoot bones
				// exist.
				if (!shootFrom && shootBones.Length > 0) shootFrom = shootBones[Random.Range(0,shootBones.Length)];
				if (follow && shootFrom) follow.targetTransform = shootFrom.transform;
			}
		}
		
		//shot particle
		if (particleShot)
		{
			//spawn particle
			GameObject pp = null;
			if (particleShot) pp = Instantiate(particleShot,pos,Quaternion.identity);
			else pp = Instantiate(Resources.Load("Prefabs/EFX/Effects/Enemies/Plop/Plop_Shot"),pos,Quaternion.identity) as GameObject;
			
			var bc = pp.GetComponent<BoltControl>();
			
			// Adds a BoltControl if the prefab lacks one, so the bolt is always set up and
			// launched.
			if (!bc) bc = pp.AddComponent<BoltControl>();
			
			if (bc)
			{
				bc.startPos = pos;
				
				bc.targetPos = shotTargetPos;
				// A caster facing left by negative x scale fires toward mirrored x.
				if (_caster.transform.localScale.x < 0) bc.targetPos.x = -bc.targetPos.x;
				
				bc.targetPos += new Vector3(Random.Range(-scatterX,scatterX),Random.Range(-scatterY,scatterY),0); 
				
				bc.explosionCount = 0;
				bc.Movement = shotMovement;
				// Setting go last starts the bolt only after its positions and movement are set.
				bc.go = true;
			}
		}
	}
	
	public override void ShootEvent()
	{
		if (useAnimForTiming)
		{
			// Calls are ignored while the ability is not executing.
			if (!IsActive) return;
		
			//spawn the attack particle
			DoAttackParticle();
		}
	}
}
