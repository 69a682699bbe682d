/*
 * Ranged mob ability. Execute follows the same announce, animate, hit-check and damage sequence as
 * a melee strike, with a 0.9-second wait. DoShootEffect spawns a laser and a muzzle flash at the
 * WeaponFX bone found by FindLinks. Both prefabs load through Resources by the stored path
 * strings, so those paths must match the assets.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_Shoot_Shieldbot : MobAbility_Combat
{
	public string myShootEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopLaser";
	public GameObject myShootBone;
	public string muzzleEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopShootFlash";

	public override void SetStats ()
	{
		_abilityName = "Zap";
		_cooldown = 0;
		_animString = "rangedAttack";
		_tuCost = 100;
		_dmgMod = 0.3f;
	}

	public override void FindLinks ()
	{
		Component[] Joints = GetComponentsInChildren(typeof(Transform));
		// The loop stops at the first WeaponFX child.
		foreach (Transform t in Joints) {
			if (t.name == "WeaponFX") {
				myShootBone = t.gameObject;
				break;
			}
		}
	}

	public override IEnumerator Execute ()
	{
		const bool HIT = true;
		
		CreateMobAbilityMessage (_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1);
		yield return new WaitForSeconds (0.4f);

		DoAbilityAnimation ();
		yield return new WaitForSeconds (0.9f);
		if (CombatManagerScript.HitCheck(mob, target, _hitMod) == HIT)
		{
			var damage = Random.Range(dmgMin,dmgMax);

			// Damage is scaled by 0.3 and then raised by the caster's modifier. A roll of 20
			// becomes 6, and with _casterDmgMod 0.5 it becomes 9.
			damage *= _dmgMod;

			damage += (damage * _casterDmgMod);
			InflictDamage(target, mob, damage, _critChance);
			ApplyShieldDamage(target);
		}
		else
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");

		StartCoroutine (Complete (0.1f));
	}

	public override void DoShootEffect ()
	{
		if (!IsActive)
			return;

		DoShoot(myShootBone);
	}

	public override void DoShoot(GameObject spawn)
	{
		if (!IsActive)
			return;

		GameObject my_Laser = Instantiate(Resources.Load(myShootEffect),new Vector3(0,0,0),Quaternion.identity) as GameObject;
		SFE_LaserController ls = my_Laser.GetComponent<SFE_LaserController>();
		ls.startPos = spawn.transform.position;
		// The laser's targetPos is a fixed point and is not taken from the attack target.
		ls.targetPos = new Vector3(0, 0.1f, 0);
		my_Laser.transform.parent = spawn.transform;
		my_Laser.transform.localPosition = Vector3.zero;
		my_Laser.transform.localScale = new Vector3(1,1,1);
		
		// The flash is parented to the spawn bone and zeroed locally, so it follows the bone.
		GameObject my_Flash = Instantiate(Resources.Load(muzzleEffect), spawn.transform.position, Quaternion.identity) as GameObject;
		my_Flash.transform.parent = spawn.transform;
		my_Flash.transform.localPosition = Vector3.zero;
		my_Flash.transform.localScale = new Vector3(1,1,1);
		my_Flash.transform.localEulerAngles = new Vector3(0,0,0);
	}
}
