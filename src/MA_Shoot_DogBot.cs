/*
 * Ranged shot for a mob. Start sets the ability's name, cooldown and animation and calls FindLinks
 * to find the Weapon_FX bone. Execute announces, animates and rolls a hit with no extra modifier,
 * dealing damage or showing a miss. DoEyeBeamEffect spawns the visible shot from that bone through
 * DoShoot, which launches a projectile loaded from a resource path and attaches a muzzle flash to
 * the bone.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_Shoot_DogBot : MobAbility_Combat 
{	
	public string myShootEffect = "Prefabs/EFX/Effects/Enemies/BountyHunter/DogBot_Shot";
	public GameObject myShootBone;	
	public string muzzleEffect = "Prefabs/EFX/Effects/Enemies/BountyHunter/DogBotShootFlash";
	
	private Vector3 shootTarget = new Vector3 (0, 0, -1);
	
	public override void Start()
	{
		_abilityName = "Shoot";
		_cooldown = 0;
		_animString = "rangedAttack";
		FindLinks();
	}
	
	public override void FindLinks()
	{
		Component[] tempUis;
		tempUis = GetComponentsInChildren(typeof(Transform));
		foreach (Transform ui in tempUis)
		{
			if (ui.name == "Weapon_FX")
			{
				myShootBone = ui.gameObject;
				// Stops at the first match.
				break;
			}
		}
	}
	
	public override IEnumerator Execute()
	{
		bool hit = true;
		CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1);
		yield return new WaitForSeconds(0.4f);
		DoAbilityAnimation();
	    yield return new WaitForSeconds(0.9f);	
		if (CombatManagerScript.HitCheck(mob, target, 0) == hit)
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
	
	public override void DoEyeBeamEffect()
	{
		if (!IsActive) 
			return; 	
		DoShoot(myShootBone);
	}
	
	public override void DoShoot(GameObject spawn)	
	{
		if (!IsActive) 
			return; 
				
		GameObject shot = Instantiate(Resources.Load(myShootEffect), spawn.transform.position, Quaternion.identity) as GameObject;
		ShotController controller = shot.GetComponent<ShotController>();
		controller.startPos = spawn.transform.position;
		// The shot starts 0.02 above the bone; both positions are set before Trigger is called.
		controller.startPos.y += 0.02f;
		controller.targetPos = shootTarget;
		// The target's x is negated when the caster stands at positive x.
		if (gameObject.transform.position.x > 0)
			controller.targetPos.x = -shootTarget.x;
		controller.Trigger();
		
		GameObject effect = (GameObject)Instantiate(Resources.Load(muzzleEffect), spawn.transform.position, Quaternion.identity);	//Muzzle effect
		// Parenting the flash and resetting its local position, scale and rotation pin it to the
		// bone.
		effect.transform.parent = spawn.transform;
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localScale = new Vector3(1, 1, 1);
		effect.transform.localEulerAngles = new Vector3(0,0,0);				
	}	
	
}
