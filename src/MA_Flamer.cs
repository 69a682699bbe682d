using System.Collections;
using UnityEngine;

[System.Serializable]
public class MA_Flamer : MobAbility_Combat
{
	public ParticleSystem droplets;
	public float _dotDmgMod = 1.0f;
	public float flamePreDelay = 0.15f;
	public float flameDelay = 2.0f;
	public float sludgeDelay = 0.8f;
	public Light myLight;
	public float myLight_intensity = 1.0f;
	public float burnBoostsBurnDmg = 0.0f;
	public bool showUseMessage = true;
	
	public override void Awake()
	{
		// Emission starts off so the spray shows only while Execute is running.
		droplets.enableEmission = false;
	}
	
	public override void SetStats()
	{
		// The name stays as set elsewhere when burns are boosted, so the burn-boosting variant
		// keeps its own name.
		if (burnBoostsBurnDmg <= 0) _abilityName = "Flamethrower";
		_animString = "rangedAttack";
	}
	
	public override void Update()
	{
		//Spray stops if MA is interrupted
		if (!IsActive && droplets)
			droplets.enableEmission = false;
	}
	
	public override IEnumerator Execute() {

		//Notification of mob's use of ability
		if (showUseMessage) CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName, 1.0f);
		yield return new WaitForSeconds(1.0f);
		
		//Animation, particles, and light
		PlayCastSound();
		DoAbilityAnimation();
		yield return new WaitForSeconds(flamePreDelay);
		
		droplets.enableEmission = true;
		if (myLight)
			myLight.intensity = myLight_intensity;
		
		yield return new WaitForSeconds(flameDelay);
		if (myLight)
			myLight.intensity = 0;
		droplets.enableEmission = false;

		//For each player and NPC...
		Character[] players = CombatManagerScript.GetPlayerAndNpcArray();
		for (int i = 0; i < players.Length; i++)
		{
			//check that player exists
			if (players[i])
			{
				//get Character reference from target slot
				target = players[i];

				//Check both possible miss chance from target as well as attacker
				//and whether attack bypasses THIS miss chance
				if (CombatManagerScript.HitCheck(mob, target, 0) == true)
				{
					//Randomize damage
					float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
					
					damage *= _dmgMod;
					
					//Burn Boost for Burning Sludge
					if (burnBoostsBurnDmg > 0)
					{
						EFFECT_Burn[] burn = target.gameObject.GetComponents<EFFECT_Burn>();
						for (int j = 0;  j < burn.Length; j++)
						{
							if (burn[j] && burn[j].effectType == EffectType.Burn)
							{
								// Each boost grows the burn by its own amount times
								// burnBoostsBurnDmg, rounded up: amount 4 with boost 0.5 adds 2,
								// giving 6. The burn also lasts one more turn per boost.
								burn[j].amount = burn[j].amount + Mathf.Ceil(burn[j].amount * burnBoostsBurnDmg);
								burn[j].baseDuration = burn[j].baseDuration + 1;
								burn[j].RefreshDuration();
								burn[j].Refresh();
								target.UpdateTab();
								// Only the first burn of type Burn is boosted, even if the target
								// carries several.
								break;
							}
						}
					}
					
					//Apply Damage
					InflictDamage(target, mob, damage, _critChance, false, false);
					
					//Apply ignited sludge if required by Sludge effect
					if (target && target.GetIsAlive())
					{
						EFFECT_VolatileSludge sludge = target.gameObject.GetComponent<EFFECT_VolatileSludge>();
						if (sludge)
						{
							// The sludge is removed before the fire is applied, so one target
							// never holds both effects; this mirrors Volatile Sludge, which
							// removes the fire before reapplying sludge.
							sludge.RemoveEffect();
							
							// The fire's damage comes from this hit's rolled damage after _dmgMod,
							// not from what InflictDamage actually dealt.
							ApplyEffect(target, damage);
							// This pause runs once per ignited target, so the ability takes longer
							// the more targets carry sludge.
							yield return new WaitForSeconds(sludgeDelay);
						}
					}
				}
				else
				{
					//Create miss text
					CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
				}
			}
		}
		StartCoroutine(Complete(0.1f));
	}
	
	//This MA's main effect
	private void ApplyEffect(Character target, float damage)
	{
		//Check for existing effect
		EFFECT_IgnitedSludge fire = target.gameObject.GetComponent<EFFECT_IgnitedSludge>();
		
		//If existing effect, refresh
		if (fire)
		{
			// A refresh overwrites the duration and damage, so a weaker roll can lower the damage
			// of an existing fire.
			fire.duration = _duration;
			fire.damage = damage * _dotDmgMod;
		}
		
		//If no existing effect, create one
		else
		{
			fire = target.gameObject.AddComponent<EFFECT_IgnitedSludge>();
			fire.duration = _duration;
			fire.damage = damage * _dotDmgMod;
			
			fire.target = target;
			// Target and caster are set only on a new component, before Init.
			fire.caster = _caster;
			
			fire.Init();
		}
		
		CreateMobAbilityMessage("<color=#e3b333>Volatile Sludge</color> on " + target.GetName() + " is ignited! ", 1.0f);
	}
}
