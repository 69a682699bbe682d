/*
 * Animates a mob throwing an item at its target and then resolves the hit. Execute runs a timed
 * sequence: cast sound and animation, wait attachDelay, spawn the item on myItemBone, wait
 * throwDelay, launch it through a ConeTossController, wait damageDelay, then FinishAttack. The
 * item from DoAttachItem is kept in myItem so that DoThrowItem can launch it. The overrides
 * AttachItem and ThrowItem do nothing, so the timing comes only from Execute.
 */
using System;
using UnityEngine;
using System.Collections;

using Boo.Lang;

[System.Serializable]
public class MA_ItemToss : MobAbility_Combat
{
	public int shockChance;
	public GameObject myItemBone;
	private GameObject myItem;
	public GameObject myItemPrefab;
	private int _effectChance;
	private int _tuPenalty;
	public bool doShieldDamage;
	public float attachDelay;
	public float throwDelay;
	public float damageDelay;
	public float impactShake;

	public MA_ItemToss()
	{
		this._effectChance = 100;
		this._tuPenalty = 15;
		this.doShieldDamage = true;
		this.attachDelay = 4f;
		this.throwDelay = 1f;
		this.damageDelay = 4f;
		this.impactShake = 0.01f;
	}

	public override IEnumerator Execute()
	{
		this.PlayCastSound();
		this.DoAbilityAnimation();
		yield return new WaitForSeconds(this.attachDelay);
		this.DoAttachItem();
		yield return new WaitForSeconds(this.throwDelay);
		this.DoThrowItem();
		yield return new WaitForSeconds(this.damageDelay);
		this.FinishAttack();
	}

	public override void FinishAttack()
	{
		bool shouldHit = true;
		if (this.CombatManagerScript.HitCheck(this.mob, this.target, _hitMod) == shouldHit)
		{
			// Shock is rolled only on a hit. The integer Range(1, 101) yields 1 to 100, so a
			// shockChance of 25 applies shock on rolls 1 to 25.
			if (this.shockChance > 0 && UnityEngine.Random.Range(1, 101) <= this.shockChance)
			{
				this.ApplyShock(this.target, this.mob);
			}
			// Example: a roll of 10 with _dmgMod 1 and _casterDmgMod 0.5 gives 10 + 5 = 15 damage.
			float roll = UnityEngine.Random.Range(this.dmgMin, this.dmgMax);
			float amount = roll * this._dmgMod;
			float damage = amount + amount * this._casterDmgMod;
			this.InflictDamage(this.target, this.mob, damage, this._critChance, false, false);
			if (this.doShieldDamage)
			{
				this.ApplyShieldDamage(this.target);
			}
			if (impactShake > 0.0)
			{
				this.DoScreenShake(this.impactShake, 1f);
			}
		}
		else
		{
			this.CombatManagerScript.CreatePopUpMessageFloating(this.target, "MISS");
		}
		// Completes on both a hit and a miss.
		this.StartCoroutine(this.Complete(0.0f));
	}

	private void DoAttachItem()
	{
		if (myItemPrefab != null && myItemBone != null)
		{
			this.myItem = UnityEngine.Object.Instantiate(this.myItemPrefab);
			this.myItem.transform.parent = this.myItemBone.transform;
			this.myItem.transform.localPosition = Vector3.zero;
			this.myItem.transform.localScale = Vector3.one;
			this.myItem.transform.localEulerAngles = Vector3.zero;
		}
	}

	private void DoThrowItem()
	{
		if (myItem != null)
		{
			ConeTossController coneTossController = this.myItem.GetComponent<ConeTossController>();
			if (!(bool)coneTossController)
			{
				// An item without a ConeTossController gets one added, so the throw still runs.
				coneTossController = this.myItem.AddComponent<ConeTossController>();
			}
			// When the parent sits on the positive x side, the toss's horizontal direction is
			// reversed.
			if (this.transform.parent.transform.localPosition.x > 0.0)
			{
				coneTossController.tossDirection.x = -coneTossController.tossDirection.x;
			}
			coneTossController.Pull();
		}
	}

	public override void AttachItem()
	{
	}

	public override void ThrowItem()
	{
	}
}
