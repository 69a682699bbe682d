/*
 * Eye-laser shot for a mob. Execute animates, plays the cast sound and, after 0.9 seconds, rolls a
 * hit, with no announcement message first. The visible bolt comes from ShootEvent, which calls
 * LaserShot on the Eye child found by FindLinks. DoAttackParticle then spawns the bolt and an
 * optional muzzle effect, and sends the bolt toward a fixed point.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_Shoot_Plop : MobAbility_Combat 
{	
	public GameObject myEyeLaserEffectGameObject;	
	public GameObject myEye;
	public GameObject muzzleEffectGameObject;

	public MA_Shoot_Plop()
	{}

	public override void SetStats()
	{
		_abilityName = "Shoot";
		_cooldown = 0;
		_animString = "rangedAttack";
		_tuCost = 100;
		_dmgMod = 0.8f;
	}
	
	public override void FindLinks()
	{
		Component[] tempUIs;
		tempUIs = GetComponentsInChildren(typeof(Transform));
		foreach (Transform ui in tempUIs)
		{
			if (ui.name == "Eye")
				myEye = ui.gameObject;
		}
	}
	
	public override IEnumerator Execute()
	{
		bool hit = true;
		DoAbilityAnimation();
		PlayCastSound();
	    yield return new WaitForSeconds(0.9f);	
		if (CombatManagerScript.HitCheck(mob, target, _hitMod) == hit)
		{
			float damage = (Random.Range(dmgMin, dmgMax));
			damage = damage * _dmgMod;
			damage = damage + (damage * _casterDmgMod);
			InflictDamage(target, mob, damage, _critChance, false, false);
			ApplyShieldDamage(target);
		}
		else	
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");

		StartCoroutine(Complete(0.1f));
	}

	private void DoAttackParticle(Vector3 startPos)
	{
		GameObject effect = null;
		if(!myEyeLaserEffectGameObject)
			myEyeLaserEffectGameObject = (GameObject)Resources.Load("Prefabs/EFX/Effects/Enemies/Plop/Plop_Shot");
		effect = Instantiate(myEyeLaserEffectGameObject, startPos, Quaternion.identity);
		effect.transform.parent = CombatManagerScript.BattleBox.transform;
		
		// The bolt's controller is read here because effect is reused for the muzzle object below.
		BoltControl controller = effect.GetComponent<BoltControl>();
		
		if(muzzleEffectGameObject){
			effect = Instantiate(muzzleEffectGameObject, myEye.transform.position, Quaternion.identity);
			effect.GetComponent<FollowTransform>().targetTransform = myEye.transform;
		}
			
		controller.startPos = startPos;
		controller.targetPos = new Vector3(0, 0.1f, 0);
		controller.explosionCount = 0;
		// go is set last, after the start, target and explosion count are filled in.
		controller.go = true;
	}
	
	public override void ShootEvent()
	{
		if (!IsActive) 
			return; 
		LaserShot(myEye);
	}
	
	public override void LaserShot(GameObject spawn)	
	{
		if (!IsActive) 
			return;		
		DoAttackParticle(spawn.transform.position);
	}
}
