/*
 * Fires a barrage of bolts from two effect bones. Execute first locates the bones through
 * FindLinks, then plays the ability animation and waits three seconds before completing.
 * BarrageGather and the two shoot coroutines return at once unless the ability is active. When
 * active, they spawn effects at those bones, and each shot picks a random player to hit-check and
 * damage.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_InfectedBarrage : MobAbility_Combat {

	public GameObject myPodBoneLeft;
	public GameObject myPodBoneRight;
	
	public string myEyeLaserEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopLaser";
	public string myGatherEffect = "Prefabs/EFX/Effects/Enemies/Plop/Plop_BarrageGatherEffect";
	public string muzzleEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopShootFlash";
	
	int _stunChance = 50;
	int _poisonChance = 50;
	
	public override void SetStats(){
		_abilityName = "Spore Barrage";
		_cooldown = 0;
		_animString = "specialA";//have to put the real return animation in instead of a variable.
	}

	public override void FindLinks(){
		Component[] linkObj = null;
		
		linkObj = GetComponentsInChildren(typeof(Transform));
		
		foreach ( Transform tempObj in linkObj) {
			if(tempObj.name == "WeaponEffect_R") myPodBoneLeft = tempObj.gameObject;
			if(tempObj.name == "WeaponEffect_L") myPodBoneRight = tempObj.gameObject;
		}
		
	}
	
	public override IEnumerator Execute(){
		FindLinks();
		// Waits one frame after the bone search before starting the animation.
		yield return null;		
		DoAbilityAnimation();
		yield return new WaitForSeconds(3); // wait according to animation or event
		StartCoroutine(Complete(0.1f));
	}
	
	public override void BarrageGather(){
		if(!IsActive) return;
		
		// Loads and spawns the gather effect once per bone, parenting it so it follows that bone's
		// movement.
		GameObject fx = Instantiate(Resources.Load(myGatherEffect), myPodBoneLeft.transform.position, Quaternion.identity) as GameObject;
		fx.transform.parent = myPodBoneLeft.transform;
		
		fx = Instantiate(Resources.Load(myGatherEffect), myPodBoneRight.transform.position, Quaternion.identity) as GameObject;
		fx.transform.parent = myPodBoneRight.transform;
	}
	
	public virtual IEnumerator BarrageShootRight() {
		if(!IsActive) yield break;
		
		DoAttackParticle(myPodBoneRight.transform.position,true);
		// The short wait lets the bolt start moving before the hit is resolved.
		yield return new WaitForSeconds(0.1f);
		DamagePlayer(RandomTarget(), true);
	}
	
	public virtual IEnumerator BarrageShootLeft() {
		if(!IsActive) yield break;
		
		DoAttackParticle(myPodBoneLeft.transform.position,false);
		yield return new WaitForSeconds(0.1f);
		DamagePlayer(RandomTarget(),false);
	}
		
	void DamagePlayer(Character target, bool isRed)
	{
			bool hit = true;
			if(target != null)
				if(CombatManagerScript.HitCheck(mob, target, 0) == hit)
				{
					// Float Random.Range includes both bounds; e.g. a roll of 15 with _dmgMod 2
					// gives 30, and _casterDmgMod 0.5 then adds 15 for 45.
					float damage = Random.Range(dmgMin, dmgMax);
					damage *= _dmgMod;
					damage += damage * _casterDmgMod;
				
					InflictDamage(target, mob, damage, _critChance, false, false);
					ApplyShieldDamage(target);
					if(isRed == true)
					{
						if(Random.Range(1,100) <= _stunChance)
						{
						}	
					}
					else
					{
						if(Random.Range(1,100) <= _poisonChance)
						{
						}
					}
				}
				else
					CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
	}
	
	void DoAttackParticle(Vector3 startPos, bool isRed)
	{		
		bool isRedBool = true;
		GameObject bolt = null;
		
		//for visual effect
		if(isRed == isRedBool)
			bolt = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Enemies/Plop/InfectedBolt_Red"), 	new Vector3(0,0,0), Quaternion.identity);
		else
			bolt = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Enemies/Plop/InfectedBolt_Green"), 	new Vector3(0,0,0), Quaternion.identity);
	
		BoltControl controller = bolt.GetComponent<BoltControl>();
		controller.startPos = startPos;
		// Every bolt flies toward a point near the origin at height 0.1, with x scattered within
		// ±0.1 so the shots spread apart.
		controller.targetPos = new Vector3(0,0.1f,0);
		controller.targetPos.x = Random.Range(-0.1f, 0.1f );

		controller.explosionCount = 0;
		controller.go = true;		
	}
	
	private Character RandomTarget()
	{
		Character target = null;
		PlayerCharacter[] targetArray = (PlayerCharacter[])(object)CombatManagerScript.GetPlayerArray();
		// The integer Random.Range excludes its upper bound, so the index always fits the array;
		// an empty player array would make this throw.
		target = targetArray[Random.Range(0, targetArray.Length)];
		
		return target;
	}
}
