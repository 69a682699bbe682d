/*
 * A mob ability that brings another mob into the fight. CheckAvailability allows it while uses
 * remain and the mob array holds under five entries. Execute adds the mob at a random TU delay,
 * places it at x of plus or minus 1.5 and marches it back to its spawn slot. A successful summon
 * uses up one use, and once uses run out the ability stops being selectable.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_SummonHelp_Waiterbot : MobAbility_Combat
{
	public GameObject myShootBone;
	int tuRange_min = 1;
	/// <summary>
	/// Random.Range with ints excludes the max, so rolls are 1–29, scaled by 5 to a delay of 5–145
	/// TU.
	/// </summary>
	int tuRange_max = 30;

	public GameObject mobToSummon; //set in inspector

	public override void SetStats()
	{
		_abilityName = "Summon Help";
		_cooldown = 2;
		_tuCost = 100;
		_dmgMod = 0.5f;
	}

	public override void FindLinks()
	{
		//find bone
		Transform[] ts = this.GetComponentsInChildren<Transform>();
		foreach(Transform t in ts)
		{
			if(t.name == "Eye")
				myShootBone = t.gameObject;
		}
	}

	public override bool CheckAvailability()
	{
		// Example: with 5 entries in the mob array, 4 - (5 - 1) is 0, so the ability is
		// unavailable.
		return (useLimit > 0 && (4 - (CombatManagerScript.GetMobArray().Length - 1)) > 0);
	}
	

	public override IEnumerator Execute()
	{
		CreateMobAbilityMessage(_caster.GetName() + " summons help... ");

		yield return new WaitForSeconds(0.4f);
		PlayCastSound();
		DoAbilityAnimation();
		
		yield return new WaitForSeconds(0.9f);
		
		Character helper = null;
		if(mobToSummon != null)
		{
			yield return new WaitForSeconds(0.1f);
			//add the helper

			int summonTime = (UnityEngine.Random.Range(tuRange_min, tuRange_max) * 5); //adjust TU to be scale we use for everything else.
			// The helper acts after the caster, e.g. caster TU 200 plus a 45 delay gives 245.
			helper = CombatManagerScript.AddMob(mobToSummon, mob.GetTu() + summonTime, -1);
			helper.gameObject.AddComponent<EFFECT_Summoned>();
			MarchingOrders mo = helper.gameObject.AddComponent<MarchingOrders>();
			// The spawn slot becomes the march end; the helper is then moved aside and that spot
			// becomes the start.
			mo.endPosition = helper.transform.position;
			SetSummonPosition(helper);
			mo.startPosition = helper.transform.position;
			mo.StartMarch(helper, this);

			yield return new WaitForSeconds(0.5f);
		}
		
		if(helper != null)
		{
			CreateMobAbilityMessage("A wild " + helper.DisplayName +" appears! ");
			if(helper.gameObject.GetComponent<EFFECT_Summoned>() == null)
				helper.gameObject.AddComponent<EFFECT_Summoned>();
			// Uses are spent only when a helper actually appeared.
			useLimit --;
		}
		else
		{
			CreateMobAbilityMessage("... but nothing happens! ");
		}
		
		if(useLimit <= 0)
			NotSelectable = true;
		
		yield return new WaitForSeconds(0.9f);		
		StartCoroutine(Complete(0.1f));
	}

	void SetSummonPosition(Character target)
	{
		// A parent at x 0 or below sends the helper to the left.
		if(target.gameObject.transform.parent.transform.localPosition.x > 0)
		{
			Vector3 lp = target.gameObject.transform.localPosition;
			lp.x = 1.5f;
			target.gameObject.transform.localPosition = lp;
		}
		else
		{
			Vector3 lp = target.gameObject.transform.localPosition;
			lp.x = -1.5f;
			target.gameObject.transform.localPosition = lp;
		}
	}

	public override void MarchComplete(Character marcher)
	{	
	}
	
	/// <summary>
	/// Animation events produce no effect for this ability.
	/// </summary>
	public override void DoShootEffect() //called from the animation
	{
		//override...
		if(!IsActive)
			return;
	}

	public override void DoShoot(GameObject spawn)
	{
		//override...
		if(!IsActive)
			return;
	}

}
