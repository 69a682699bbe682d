/*
 * Defines the docbot's basic ranged shot: it finds the Eye bone for visuals, waits through message
 * and animation delays, rolls a hit, and on success deals random damage scaled by the ability and
 * caster modifiers, then applies shield damage.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_Shoot_Docbot : MobAbility_Combat 
{
	public string myShootEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopLaser";
	public GameObject myShootBone;
	public string muzzleEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopShootFlash";
	
	public override void SetStats()
	{
		_abilityName = "Shoot";
		_cooldown = 0;
		_animString = "rangedAttack";
		_tuCost = 100;
		_dmgMod = 0.5f;
	}
	
	public override void FindLinks()
	{
		// Searches this object and every child Transform; if several are named Eye, the last one
		// found wins.
		var spawnPoints = this.GetComponentsInChildren(typeof(Transform));
		for(var i=0;i<spawnPoints.Length; i++){
			if(((Transform)spawnPoints[i]).name == "Eye"){
				myShootBone = ((Transform)spawnPoints[i]).gameObject;
			}
		}
	}
	
	public override IEnumerator Execute()
	{
		var hit = true;
		CreateMobAbilityMessage(_caster.GetName()+" uses "+_abilityName+" on "+_target.GetName(), 1);
	
		yield return new WaitForSeconds(0.4f);
		DoAbilityAnimation();
	
		yield return new WaitForSeconds(0.9f);
		if(CombatManagerScript.HitCheck(mob, target, _hitMod) == hit)
		{
			// Damage is a roll between dmgMin and dmgMax, halved by _dmgMod 0.5, then raised by
			// _casterDmgMod; e.g. a roll of 20 gives 10, and a 0.2 caster mod makes it 12.
			float damage = Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			damage += (damage*_casterDmgMod);
			InflictDamage(target, mob, damage, _critChance, false, false);
			ApplyShieldDamage(target);
		}else{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}	
		// Unlike the scan ability there is no trailing wait, so completion starts 1.3 s after
		// Execute begins.
		StartCoroutine( Complete(0.1f));
	}
	public override void DoShootEffect()
	{
		if(!IsActive)return;	
		DoShoot(myShootBone);
	}
	
	public override void DoShoot(GameObject spawn)
	{
		if(!IsActive)return;
		//LASER
		GameObject laserEffect = Instantiate(Resources.Load(myShootEffect), new Vector3(0,0,0), Quaternion.identity) as GameObject;
		SFE_LaserController lc = laserEffect.GetComponent<SFE_LaserController>();
		lc.startPos = spawn.transform.position;
		lc.targetPos = new Vector3(0,0.1f,0);
		laserEffect.transform.parent = spawn.transform;
		laserEffect.transform.localPosition = Vector3.zero;
		laserEffect.transform.localScale = new Vector3(1,1,1);
		
		//MUZZLE
		GameObject muzzleFx = (GameObject)Instantiate(Resources.Load(muzzleEffect), spawn.transform.position, Quaternion.identity);
		muzzleFx.transform.parent = spawn.transform;
		muzzleFx.transform.localPosition = Vector3.zero;
		muzzleFx.transform.localScale = new Vector3(1,1,1);
		muzzleFx.transform.localEulerAngles = new Vector3(0,0,0);
	}
}
