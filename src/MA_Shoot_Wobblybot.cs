/*
 * A mob's ranged shot with no cooldown, a 200 TU cost and double damage. Execute posts a message,
 * waits, plays the attack animation, waits again, then rolls a hit to deal damage and shield
 * damage or show "MISS", and always completes. The animation calls DoShootEffect, which fires a
 * laser and a muzzle flash from the child named "Railgun_R_FX", found by FindLinks.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_Shoot_Wobblybot : MobAbility_Combat
{
	public GameObject myShootEffect; //effect_laser ray
	public GameObject myShootBone;
	public GameObject muzzleEffect;
	
	public override void SetStats()
	{
		_abilityName = "Unbalanced Shot";
		_cooldown = 0;
		_animString = "rangedAttack";
		_tuCost = 200;
		_dmgMod = 2.0f;
	}
	
	public override void FindLinks()
	{
		Transform[] ts = this.GetComponentsInChildren<Transform>();
		// If several children share the name, the last one found wins; if none match, myShootBone
		// keeps its earlier value.
		foreach(Transform t in ts)
		{
			if(t.name == "Railgun_R_FX")
				myShootBone = t.gameObject;
		}
	}
	
	public override IEnumerator Execute()
	{
		bool hit = true;
		//display this on log and overhead...
		CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName());
		yield return new WaitForSeconds(0.4f);
		//animate
		DoAbilityAnimation();
		//wait & shoot
		yield return new WaitForSeconds(0.9f);
				
		if(CombatManagerScript.HitCheck(mob, target, _hitMod) == hit)
		{
			//damage
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			// Example: a roll of 10 doubles to 20, and a _casterDmgMod of 0.1 brings it to 22.
			damage *= _dmgMod;
			damage += damage * _casterDmgMod;
			
			InflictDamage(target, mob, damage, _critChance, false, false);
			// Shield damage is applied only on a hit, after the normal damage.
			ApplyShieldDamage(target);
		}
		else
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		
		// Runs for hits and misses alike, ending the turn after 0.1 s.
		StartCoroutine(Complete(0.1f));
	}
	
	public override void DoShootEffect() //called from the animation
	{
		//override...
		if(!IsActive)
			return;
		
		DoShoot(myShootBone); 
	}

	public override void DoShoot(GameObject spawn)
	{
		//override...
		if(!IsActive)
			return;
		
		GameObject shootEffect = Instantiate(myShootEffect, new Vector3(0,0,0), Quaternion.identity);
		SFE_LaserController laser = shootEffect.GetComponent<SFE_LaserController>();

		// The laser's start uses the bone's world position; the effect is then parented and zeroed
		// so it sits on the bone.
		laser.startPos = spawn.transform.position;
		laser.targetPos = new Vector3(0,0.1f,0);
		shootEffect.transform.SetParent(spawn.transform);
		shootEffect.transform.localPosition = Vector3.zero;
		shootEffect.transform.localScale = new Vector3(1,1,1);
		
		// The flash is parented and its local transform reset so it follows the bone at unit
		// scale.
		GameObject fx = Instantiate(muzzleEffect, spawn.transform.position, Quaternion.identity); 
		fx.transform.SetParent(spawn.transform);
		fx.transform.localPosition = Vector3.zero; 
		fx.transform.localScale = new Vector3(1,1,1);
		fx.transform.localEulerAngles = new Vector3(0,0,0);

	}
}
