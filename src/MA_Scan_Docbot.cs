/*
 * Defines a docbot ability that posts a message, plays its animation, rolls a hit and on success
 * attaches a scan effect initialised with -30 and a duration of 3. It also spawns laser and muzzle
 * visuals parented to the shoot bone.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_Scan_Docbot : MobAbility_Combat 
{
	public string myShootEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopLaser";
	public GameObject myShootBone;
	public string muzzleEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopShootFlash";
	private int scanDodgeReduction = -30;
	private int scanDuration = 3;
	
	public override void SetStats()
	{
		_abilityName = "Scan Vitals";
		// Cooldown 3, half the TU cost of the shot, no damage and a hit modifier of 100.
		_cooldown = 3;
		_animString = "castAttack";
		_tuCost = 50;
		_dmgMod = 0f;
		_hitMod = 100;
	}
	
	/// <summary>
	/// FindLinks does nothing here, so myShootBone has to be set beforehand or DoShoot dereferences
	/// a null spawn; the shoot variant finds it by name instead.
	/// </summary>
	public override void FindLinks(){}
	
	public override IEnumerator Execute()
	{
		var hit = true;
		CreateMobAbilityMessage(_caster.GetName()+" uses "+_abilityName+" on "+_target.GetName(), 1);
	
		yield return new WaitForSeconds(0.4f);
		DoAbilityAnimation();
	
		yield return new WaitForSeconds(0.9f);
		// A miss shows a floating MISS popup instead of applying the effect.
		if(CombatManagerScript.HitCheck(mob, target, _hitMod) == hit)
		{
			ApplyEffect();
		}else{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}	
	
		// A further 0.9 s wait, so completion starts 2.2 s after Execute begins (0.4 + 0.9 + 0.9).
		yield return new WaitForSeconds(0.9f);
		StartCoroutine( Complete(0.1f));
	}
	
	void ApplyEffect()
	{
		var ef = _target.gameObject.AddComponent<MA_EFFECT_Scan>();
		ef.Init(_target, _caster, scanDodgeReduction, scanDuration);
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
		// targetPos is a fixed point 0.1 above the origin, not the target's position.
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
