/*
 * Drives a thrown-item attack for a combat mob. Execute plays the cast sound and the
 * "rangedAttack" animation, waits attackDelay seconds, then FinishAttack rolls hit or miss,
 * applies damage, an optional random debuff and shield damage, and starts Complete. AttachCone
 * spawns the cone prefab on the HandAttach_R bone, and ThrowCone launches it, so ThrowCone does
 * nothing unless AttachCone has already run. FindLinks must run first to fill the bone and
 * swipe-effect references that these methods use.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]


public class MA_ItemToss_02_BusserBot : MobAbility_Combat 
{
	
	public GameObject myMeleeEffect;
	private GameObject myConeBone;
	private GameObject myCone;
	public GameObject myConePrefab;
	private int _effectChance = 100;
	private int _tuPenalty = 15;
	/// <summary>
	/// Seconds between starting the animation and resolving the hit in FinishAttack.
	/// </summary>
	public float attackDelay = 4;
	
	/// <summary>
	/// Percent chance compared against a 1–100 roll. 0 turns the debuff off and 100 or more always
	/// applies it.
	/// </summary>
	public int randomDebuffChance = 0;
	
	
	public override void SetStats()
	{
		//No cooldown
		_cooldown = 0;
		
		_animString = "rangedAttack";
	}
	
	public override void FindLinks()
	{
		
		//*** If ability has special abilities that have extra effects, do a search for the effects that go with those abiliites ***

		Component[] scripts;
		// The non-generic overload skips inactive children, so MeleeSwipe must be active when this
		// runs. The loop has no break, so if a name repeats, the last match wins.
		scripts = GetComponentsInChildren(typeof (Transform));
		
		foreach (Transform uiResourceItem in scripts)
		{
			if(uiResourceItem.name == "MeleeSwipe")
			{
				myMeleeEffect = uiResourceItem.gameObject;
				myMeleeEffect.SetActive(false);
			}
			
			if(uiResourceItem.name == "HandAttach_R")
				myConeBone = uiResourceItem.gameObject;
		}
	}

	
	
	public override IEnumerator Execute()
	{
		
		PlayCastSound();
		DoAbilityAnimation();
		
		//wait
		yield return new WaitForSeconds(attackDelay);
		FinishAttack();
	}
	
	public override void FinishAttack()
	{
		bool hitCheck = true;
	
		//check hit or miss
		if(CombatManagerScript.HitCheck(mob, target, _hitMod) == hitCheck)
		{
			//find base weapon dmg
			float item_dmg = Random.Range(dmgMin, dmgMax);
			
			//modify weapon damage by mob said
			item_dmg *= _dmgMod;
			// Example: a roll of 15 with _dmgMod 1.2 gives 18, and a _casterDmgMod of 0.5 adds 9,
			// for 27 in total.
			item_dmg += item_dmg * _casterDmgMod;
			
			if(randomDebuffChance > 0 && Random.Range(1,101) <= randomDebuffChance)				ApplyRandomDebuff(target, mob, item_dmg);
			
			InflictDamage(target, mob, item_dmg, _critChance, false, false);
			
			ApplyShieldDamage(target);
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}
	
		//Done animating now
		StartCoroutine(Complete(.1f));
	}
	
	public override void ApplyEffect(Character target)
	{
		TuPush(target, _tuPenalty);
	}
	
	public override void AttachCone()
	{
		if(!IsActive) return;
		
		if(myConePrefab != null && myConeBone != null)
		{
			myCone = Instantiate(myConePrefab);
			myCone.transform.parent = myConeBone.transform;
			myCone.transform.localPosition = Vector3.zero;
			myCone.transform.localScale = Vector3.one;
			myCone.transform.localEulerAngles = Vector3.zero;
		}
	}
	
	public override void ThrowCone()
	{
		if(!IsActive) return;
		
		if(myCone != null)
		{
			ConeTossController myConeController = myCone.GetComponent<ConeTossController>();
			
			//check to see if I should flip the shoot direction
			if(transform.parent.transform.localPosition.x > 0)
				myConeController.tossDirection.x = -myConeController.tossDirection.x;
			
			myConeController.Pull();
		}
	}
	
	public override IEnumerator DoMeleeSwipeEffect()
	{
		if(!IsActive) yield break;
		
		// Needs FindLinks to have found a MeleeSwipe child, or myMeleeEffect is still null here.
		myMeleeEffect.SetActive(true);
		
		yield return new WaitForSeconds(.1f);
		
		myMeleeEffect.SetActive(false);
	}
}
