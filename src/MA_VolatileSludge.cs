using System.Collections;
using UnityEngine;

[System.Serializable]
public class MA_VolatileSludge : MobAbility_Combat
{
	public int _slowAmount = 25;
	public ParticleSystem droplets;
	public float preSpewDelay = 0.15f;
	public float fireDelay = 0.8f;
	public float spewDelay = 2.0f;
	public Light myLight;
	public float myLight_intensity = 1.0f;
	
	public override void Awake()
	{
		droplets.enableEmission = false;
	}
	
	public override void SetStats()
	{
		_abilityName = "Volatile Sludge";
		_cooldown = 0;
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
		CreateMobAbilityMessage(_caster.GetName() + " sprays <color=#e3b333>" + _abilityName + "</color>", 1.0f);
		yield return new WaitForSeconds(1.0f);
		
		//Animation, particles, and light
		PlayCastSound();
		DoAbilityAnimation();
		yield return new WaitForSeconds(preSpewDelay);
		
		droplets.enableEmission = true;
		if (myLight)
			myLight.intensity = myLight_intensity;
		
		yield return new WaitForSeconds(spewDelay);
		if (myLight)
			myLight.intensity = 0;
		
		// The spray is stopped only if the particle system still exists, since it may have been
		// destroyed during the wait.
		if (droplets)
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
					
					//Apply Damage
					InflictDamage(target, mob, damage, _critChance, false, false);

					//Apply ignited sludge if required by Fire effect or apply sludge otherwise
					if (target && target.GetIsAlive())
					{
						EFFECT_IgnitedSludge fire = target.gameObject.GetComponent<EFFECT_IgnitedSludge>();
						if (fire)
						{
							fire.RemoveEffect();
							// Putting out the fire does not stop the sludge; ApplyEffect below
							// still runs for this target.
							CreateMobAbilityMessage("<color=#e3b333>Burning Sludge</color> on " + target.GetName() + " is smothered! ", 1.0f);
							
							// The pause runs only for targets whose fire was put out.
							yield return new WaitForSeconds(fireDelay);
						}
						
						ApplyEffect(target);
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
	private void ApplyEffect(Character target)
	{
		//Ensure target exists and is alive
		if (!target) return;
		// The checks repeat those in Execute, so a target that dies between the two is skipped.
		if (!target.GetIsAlive()) return;

		//Check for existing effect
		EFFECT_VolatileSludge sludge = target.gameObject.GetComponent<EFFECT_VolatileSludge>();
		
		//If existing effect, refresh
		if (sludge)
			sludge.Refresh();
		
		//If no existing effect, create one
		else
		{
			sludge = target.gameObject.AddComponent<EFFECT_VolatileSludge>();
			sludge.duration = _duration;
			// _slowAmount is kept as given; no range is enforced here.
			sludge.amount = _slowAmount;
			
			sludge.target = target;
			sludge.caster = _caster;
			
			sludge.Init();
		}
	}
}
