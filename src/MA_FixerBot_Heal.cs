/*
 * A mob ability that heals the most injured ally. CheckAvailability is true when mobs other than
 * the caster are missing any health in total. Execute picks the ally with the largest loss and
 * announces the cast, plays sound and animation, and waits castingDelay. It then removes any
 * spark, heals by healPercentage of that ally's max health and attaches the heal particle under
 * its hit-effect transform. MultitoolEvent places a spark at one of three locations by phase,
 * replacing the previous spark.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]

public class MA_FixerBot_Heal : MobAbility_Combat
{
	public float castingDelay;
	public float healPercentage;
	int healAmount;
	int hpLost;
	
	public GameObject sparkParticle;
	public GameObject healParticle;
	public GameObject sparkLoc_0;
	public GameObject sparkLoc_1;
	public GameObject sparkLoc_2;
	GameObject spark;
	 
	
	public override bool CheckAvailability()
	{
		Character[] allies = CombatManagerScript.GetMobArray();
		int HP = 0;
		if(!_caster){
			_caster = gameObject.GetComponent<Character>();
		}
		foreach(Character a in allies)
		{
			if(a != _caster)
			{
			float maxHP = a.GetMaxHealth();
			float currentHP = a.GetCurrentHp();
			float myHpLost = maxHP - currentHP;
			// The total is truncated at each step, so losses of 3.5 and 2.5 give 3 and then 5.
			HP = (int)(HP + myHpLost);
			}
		}
		if(HP != 0)
		{	
			return(true);
		}
		else{	
			return(false);
		}
	}
	
	
	
	
	public override IEnumerator  Execute ()
	{
	hpLost = 0;
	
	Character[] allies = CombatManagerScript.GetMobArray();
	
	foreach(Character a in allies)
	{
		if(a != _caster)
		{
		float maxHP = a.GetMaxHealth();
		float currentHP = a.GetCurrentHp();
		float myHpLost = maxHP - currentHP;
		
		// A hpLost of 0 means nothing has been chosen yet, so uninjured allies keep replacing the
		// target until a real loss appears. After that only a strictly larger loss wins: losses 0,
		// 10, 10 pick the second ally.
		if(hpLost == 0)
		{
		target = a;
		hpLost = (int)myHpLost;
		// Based on that ally's max health, so 200 with 0.25 heals 50.
		healAmount = (int)(maxHP * healPercentage);
		}
		else
		{
			if(hpLost < myHpLost)
			{
			target = a;
			hpLost = (int)myHpLost;
			healAmount =(int) (maxHP * healPercentage);
			}
		}
	}
}
	
		CreateMobAbilityMessage(_caster.GetName()+" uses "+ _abilityName + " on "+ target.GetName(), 1.0f);
		yield return new WaitForSeconds(0.5f);
		PlayCastSound();
		DoAbilityAnimation();
		yield return new WaitForSeconds (castingDelay);
		
		// Ends a spark left by MultitoolEvent before the heal lands.
		if(spark)
		{
		Destroy(spark);
		}
		target.RestoreHealth(healAmount, _abilityName);
		
		target.UpdateTab();
		if(healParticle)
		{
		GameObject particle = Instantiate(healParticle);
		particle.transform.parent = target.myHitFx.transform;
		particle.transform.localPosition = Vector3.zero;
		particle.transform.localScale = Vector3.one;
		}
		
		yield return new WaitForSeconds (0.1f);
		
		StartCoroutine( Complete(0.1f));
	}
	
	void DoMultitoolParticle(int phase)
	{
		if(sparkParticle)
		{
			if(spark)
			{
			GameObject so = spark;
			Destroy(so);		
			}
		spark = Instantiate(sparkParticle);
					switch (phase)
				{
				case 0:
					if(sparkLoc_0)
					{
					spark.transform.parent = sparkLoc_0.transform;
					}
					break;
				case 1:
					if(sparkLoc_1)
					{
					spark.transform.parent = sparkLoc_1.transform;
					}
					break;
				case 2: 
					if(sparkLoc_2)
					{
					spark.transform.parent = sparkLoc_2.transform;
					}
					break;
				}
		spark.transform.localEulerAngles = new Vector3(90, 0, 0);
		spark.transform.localPosition = Vector3.zero;
	    spark.transform.localScale = Vector3.one;
		}
	}

    /// <summary>
    /// Phases 0 to 2 parent the spark to a location; any other phase leaves it unparented at the
    /// origin.
    /// </summary>
    public virtual void MultitoolEvent(int phase)
    {
        if (!IsActive) return;

        DoMultitoolParticle(phase);
        
    }
	
}
