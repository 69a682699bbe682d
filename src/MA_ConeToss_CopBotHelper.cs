/*
 * A delayed thrown attack. Execute plays the cast sound, posts a message and starts the animation.
 * After attackDelay seconds, FinishAttack rolls the hit and damage and calls Complete. AttachCone
 * puts a cone prefab on the hand bone found by FindLinks, and ThrowCone launches it. Both do
 * nothing while the ability is inactive.
 */
using System;
using UnityEngine;



[System.Serializable]
public class MA_ConeToss_CopBotHelper : MobAbility_Combat
{
	public GameObject myMeleeEffect;		

	private GameObject myConeBone;
	
	private GameObject myCone;
	
	public GameObject myConePrefab;
	
	private int _effectChance = 100;
	
	private int _tuPenalty = 25;

	public float attackDelay = 4.0f;
	
	public override void SetStats()
	{
		_abilityName = "Cone Toss";
		_cooldown = 6;
		_animString = "specialB";
	}
	
	public override void FindLinks()
	{		
		foreach (Transform child in GetComponentsInChildren(typeof(Transform)))
		{
			if(child.name == "MeleeSwipe")
			{
				myMeleeEffect = child.gameObject;
				myMeleeEffect.SetActive(false);
			}
			
			if(child.name == "HandAttach_R")
				myConeBone = child.gameObject;
		}
	}
		
	public override System.Collections.IEnumerator Execute()
	{
		PlayCastSound();
		CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1.0f);
		yield return new WaitForSeconds(0.2f);
		
		DoAbilityAnimation();
		yield return new WaitForSeconds(attackDelay);
		FinishAttack();		
	}
	
	public override void FinishAttack()
	{
		bool hitTest = true;
		
		if(CombatManagerScript.HitCheck(mob, target, _hitMod) == hitTest)
		{
			// Damage scales the roll by _dmgMod, then adds the caster's share: a roll of 10 with
			// _dmgMod 1.0 and _casterDmgMod 0.2 gives 12.
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			damage = damage * _dmgMod;
			damage += (damage * _casterDmgMod);
						
			InflictDamage(target, mob, damage, _critChance, false, false);
			ApplyShieldDamage(target);
		}
		else
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		
		StartCoroutine(Complete(0.1f));
	}
	
	public override void ApplyEffect(Character target)
	{
		TuPushFast(target, _tuPenalty);
	}
	
	/// <summary>
	/// A cone is created only when both the prefab and the HandAttach_R bone are set; it sits at
	/// the bone with zeroed local position and rotation and unit scale.
	/// </summary>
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
	
	/// <summary>
	/// A caster whose parent sits at positive local x throws the other way, so the toss x is
	/// mirrored before Pull.
	/// </summary>
	public override void ThrowCone()
	{
		if(!IsActive) return;
		
		if(myCone != null)
		{
			ConeTossController control = myCone.GetComponent<ConeTossController>();
			if(transform.parent.transform.localPosition.x > 0)
				control.tossDirection.x = -control.tossDirection.x;

			control.Pull();
		}		
	}
}
