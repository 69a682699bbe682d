/*
 * Blinding Mist announces the spray, then plays the cast sound and animation on fixed delays. On a
 * successful hit check it applies the base blind to the target several times; on a miss it shows a
 * floating MISS. Execute ends by starting Complete in both cases. MistSpray returns at once unless
 * the ability is active, and otherwise attaches a new mist effect to the mister object.
 */
using System;
using System.Collections;
using UnityEngine;
using ModelShark;
using System.Collections.Generic;
[Serializable]
public class MA_BlindingMist_CleanerBot_Omega : MobAbility_Combat
{
	public GameObject myMister;

	public float blinderAmount;

	public GameObject mistPrefab;

	public MA_BlindingMist_CleanerBot_Omega()
	{
		this.blinderAmount = -15;
	}

	public override void SetStats()
	{
		this._abilityName = "Blinding Mist";
		this._animString = "rangedAttack";
	}

	public override IEnumerator Execute()
	{
		bool shouldHit = true;
		base.CreateMobAbilityMessage(this._caster.GetName() + " sprays " + this._target.GetName() + " with " + this._abilityName, 1f);
		yield return new WaitForSeconds(0.4f);
		base.PlayCastSound();
		base.DoAbilityAnimation();
		yield return new WaitForSeconds(0.8f);
		if (this.CombatManagerScript.HitCheck(this.mob, this.target, 0f) == shouldHit)
		{
			base.CreateMobAbilityMessage(this._target.GetName() + " is blinded!", 1f);
			// The blind count is the absolute value of blinderAmount divided by blindAmount in
			// integer math. With the default -15 and a blindAmount of 5, the loop applies blind
			// three times; a quotient below 1 applies none.
			for (int blindCounter = (int)Mathf.Abs(this.blinderAmount) / this.blindAmount; blindCounter > 0; blindCounter--)
			{
				base.ApplyBlind(this._target, this.mob);
			}
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			this.CombatManagerScript.CreatePopUpMessageFloating(this.target, "MISS");
		}
		this.StartCoroutine(this.Complete(0.1f));
	}

	public override void MistSpray()
	{
		if (!base.IsActive)
		{
			return;
		}
		// The mist is parented under myMister with zeroed local position and rotation and unit
		// scale, so it sits exactly at the mister and follows it.
		GameObject tempMist = Instantiate(this.mistPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
		tempMist.transform.parent = this.myMister.transform;
		tempMist.transform.localPosition = Vector3.zero;
		tempMist.transform.localEulerAngles = Vector3.zero;
		tempMist.transform.localScale = Vector3.one;
		tempMist.SetActive(true);
	}
}
