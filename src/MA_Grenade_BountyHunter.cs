/*
 * Bounty hunter grenade launcher that starts unselectable and is unlocked by
 * SM_ActivateGrenadeLauncher. Execute rolls HitCheck against each non-null player in turn and
 * deals scaled damage on each hit. The visuals run separately: DoGrenadeEffect fires a shot prefab
 * and a muzzle flare from the WeaponFX bone that FindLinks found, aimed at shootTarget.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MA_Grenade_BountyHunter : MobAbility_Combat {
	public GameObject myShootEffect;
	public GameObject myShootBone;
	public GameObject muzzleEffect;
	public Vector3 shootTarget = new Vector3(0,0,0);
	
	public override void SetStats () {
		_abilityName = "Grenade Launcher";
		_animString = "specialB";
		NotSelectable = true;
		FindLinks();
	}
	
	public override void SM_ActivateGrenadeLauncher () {
		NotSelectable = false;
	}
	
	/// <summary>
	/// Takes the first child transform named WeaponFX. If there is none, myShootBone keeps whatever
	/// value it already had.
	/// </summary>
	public override void FindLinks () {
		Component[] mySelectTransform = null;
		mySelectTransform = GetComponentsInChildren(typeof(Transform));
		foreach(Transform c in mySelectTransform) {
			if(c.name == "WeaponFX") {
				myShootBone = c.gameObject;
				break;
			}
		}
	}
	
	public override IEnumerator Execute() {
		bool hit = true;
		PlayCastSound();
		CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName, 1);
		yield return new WaitForSeconds(0.400f);
		DoAbilityAnimation();
		yield return new WaitForSeconds(0.9f);
		foreach(PlayerCharacter o in (CombatManagerScript.playerArray)) {
			if(o != null) {
				target = o;
				if(CombatManagerScript.HitCheck(mob, target, 0) == hit) {
					// The damage roll is scaled by _dmgMod, then raised by the _casterDmgMod
					// fraction. For example, a roll of 10 with _dmgMod 1.5 and _casterDmgMod 0.2
					// gives 15, then 18.
					float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
					damage *= _dmgMod;
					damage += (damage * _casterDmgMod);
					InflictDamage(target, mob, damage, _critChance, false, false);
				}
				else CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");	
			}
		}
		
		StartCoroutine(Complete(0.100f));
	}
	
	public virtual void DoGrenadeEffect () {
		if(!IsActive) return;
		
		DoGrenade(myShootBone);
	}
	
	public virtual void DoGrenade (GameObject spawn) {
		if(!IsActive) return;
		
		 GameObject myShot = Instantiate (myShootEffect, spawn.transform.position, Quaternion.identity);
		 ShotController myShotController = myShot.GetComponent<ShotController>();
		 myShotController.startPos = spawn.transform.position;
		 myShotController.targetPos = shootTarget;
		 myShotController.Trigger();
		 
		 GameObject flare = Instantiate(muzzleEffect, spawn.transform.position, Quaternion.identity);
		 // The flare is parented to the spawn bone and reset to zero offset, unit scale and no
		 // rotation so that it sits on the bone and moves with it.
		 flare.transform.parent = spawn.transform;
		 flare.transform.localPosition = Vector3.zero;
		 flare.transform.localScale = new Vector3(1, 1, 1);
		 flare.transform.localEulerAngles = new Vector3(0, 0, 0);
	}
}
