/*
 * Resolves a mob's combo strike: Execute waits, plays the special animation, then after a further
 * delay runs one hit check on the target and applies scaled damage plus shield damage, or shows a
 * miss popup. The visuals run separately through BarrageGather, LaserShot and the two BarrageShoot
 * overrides. Each does nothing unless IsActive, and spawns gather effects or bolt prefabs at the
 * pod bones that FindLinks stores, so FindLinks has to run first.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_Barrage : MobAbility_Combat {

	public GameObject myPodBoneLeft;
	public GameObject myPodBoneRight;
	
	public string myEyeLaserEffect;
	public string myGatherEffect;
	
	public string muzzleEffect;

	public MA_Barrage () {
		myEyeLaserEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopLaser";
		myGatherEffect = "Prefabs/EFX/Effects/Enemies/Plop/Plop_BarrageGatherEffect";
	
		muzzleEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopShootFlash";
	}
	
	override public void SetStats () {
		_abilityName = "Barrage";
		_cooldown = 0;
		_animString = "specialA";
		_tuCost = 0;
		_dmgMod = 0.8f;
		NotSelectable = true;
	}

	override public void FindLinks () {
		Component[] uiArr = null;
		uiArr = GetComponentsInChildren(typeof(Transform));
		
		// Bones are matched by exact name, and the _R bone lands in myPodBoneLeft while the _L
		// bone lands in myPodBoneRight. If several children share a name, the last in traversal
		// order wins; if none match, the field keeps its previous value.
		foreach (Transform ui in uiArr) {
			if (ui.name == "WeaponEffect_R") {
				myPodBoneLeft = ui.gameObject;
			}
			if (ui.name == "WeaponEffect_L") {
				myPodBoneRight = ui.gameObject;
			}
		}
	}
	
	override public IEnumerator Execute ()
	{
		bool missed = true;
		yield return new WaitForSeconds(0.4f);
	 	DoAbilityAnimation();
		yield return new WaitForSeconds(2.0f);
		
		// Damage is applied when HitCheck returns true, because missed holds true.
		if (CombatManagerScript.HitCheck(mob, target, 0) == missed) {
			// Example: a roll of 100 becomes 80 after _dmgMod 0.8, then 100 again with a
			// _casterDmgMod of 0.25.
			float damage = Random.Range(dmgMin, dmgMax);
			
			damage *= _dmgMod;
			damage += (damage * _casterDmgMod);
			InflictDamage(target, mob, damage, _critChance, false, false);
				
			ApplyShieldDamage(target);
		}
		else {
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}
	}

	private void DoAttackParticle (Vector3 startPos) {
		GameObject newParticle = null;
		newParticle = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/EFX/Effects/Enemies/Plop/Plop_Shot"), startPos, Quaternion.identity);
		
		BoltControl bControl = newParticle.GetComponent<BoltControl>();
		bControl.startPos = startPos;
		
		// The bolt aims at (x, 0.1, 0) with x jittered in [-0.1, 0.1], so successive shots spread
		// slightly; go is set only after all fields are filled.
		bControl.targetPos = new Vector3(0, 0.1f, 0);
		bControl.targetPos.x = Random.Range(-0.1f, 0.1f);
		
		bControl.explosionCount = 0;
		bControl.go = true;
	}

	override public void BarrageGather () {
		if (!IsActive) return;
		
		GameObject beam = (GameObject)GameObject.Instantiate (Resources.Load (myGatherEffect), myPodBoneLeft.transform.position, Quaternion.identity);
        beam.transform.parent = myPodBoneLeft.transform;
        
        beam = (GameObject)GameObject.Instantiate (Resources.Load (myGatherEffect), myPodBoneRight.transform.position, Quaternion.identity);
        beam.transform.parent = myPodBoneRight.transform;
	}

	override public void LaserShot (GameObject spawn) {
		if (!IsActive) return;
		
		DoAttackParticle(spawn.transform.position);
	}
	
	override public void BarrageShootRight () {
		if (!IsActive) return;
		
		DoAttackParticle(myPodBoneRight.transform.position);
	}
	
	override public void BarrageShootLeft () {
		if (!IsActive) return;
		
		DoAttackParticle(myPodBoneLeft.transform.position);
	}
}
