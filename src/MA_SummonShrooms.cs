/*
 * Summoning ability for the infected scientist. Execute computes free slots from the mob array
 * size; when any slot is taken it re-enables stomp and melee and starts the spew ability instead.
 * Otherwise it announces, animates and spawns one random shroom per free slot, each with a
 * spore-shot impact, a summoned marker, a brief hide and a spore cloud, then re-enables the
 * siblings and completes. Spore launches a separate shot from one of four locator objects.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class MA_SummonShrooms: MobAbility_Combat
{
	
	public string myShootEffect;
	public GameObject myShootBone;

	public string muzzleEffect;
	
	int tuRange_min;
	int tuRange_max;
	
	public GameObject mobToSummon;
	public GameObject[] shrooms;
	
	MA_Stomp_InfectedScientist Ability_Stomp;
	MA_Melee_InfectedScientist Ability_Hack;
	MA_Spew_InfectedScientist Ability_Spew;
	
	public GameObject sporeShotEffect;
	
	public GameObject sporeLoc_1;
	public GameObject sporeLoc_2;
	public GameObject sporeLoc_3;
	public GameObject sporeLoc_4;
	
	public GameObject sporeCloudEffect;

	
	public MA_SummonShrooms() 
	{
		myShootEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopLaser";
		muzzleEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopShootFlash";
		tuRange_min = 1;
		tuRange_max = 50;
	}
    public override void SetStats()
    {
		_abilityName = "Shoot";
		_cooldown = 0;
		_animString = "specialB";
		_tuCost = 100;
		
    }
	
    public override void FindLinks()
    {	
		Component[] components = null;
		components = this.GetComponentsInChildren(typeof(Transform));
			foreach (Transform ui in components)	
			{ 
					if (ui.name == "Head") myShootBone = ui.gameObject;
			}
	}
	
	
    public override IEnumerator Execute()
    {
		if(!Ability_Stomp)
			Ability_Stomp = this.gameObject.GetComponent<MA_Stomp_InfectedScientist>();
		if(!Ability_Hack)
			Ability_Hack = this.gameObject.GetComponent<MA_Melee_InfectedScientist>();
		if(!Ability_Spew)
			Ability_Spew = this.gameObject.GetComponent<MA_Spew_InfectedScientist>();
		
		// Example: a mob array of one entry gives 4, so summoning proceeds; an array of three
		// gives 2, and the spew branch runs instead.
		int count = 4 - (CombatManagerScript.GetMobArray().Length - 1);
		
		if (count != 4)
		{
			
			Ability_Stomp.NotSelectable = false;	
			Ability_Hack.NotSelectable = false;
			StartCoroutine(Ability_Spew.Execute());
		}
		else
		{
			CreateMobAbilityMessage(_caster.GetName() + " shoots spores! ", 1);
			yield return new WaitForSeconds(0.4f);
			DoAbilityAnimation();
			yield return new WaitForSeconds(3f);
			
			Character mob = null;
			// This count is recomputed after the waits, so changes to the mob array during them
			// alter how many spawn.
			int spawns = 4 - (CombatManagerScript.GetMobArray().Length - 1);
			for (int i = 0; i < spawns; i++)
			{
				// A null entry in shrooms is skipped but still uses up one spawn.
				mobToSummon = shrooms[UnityEngine.Random.Range(0, shrooms.Length)];
				if (mobToSummon != null)
				{

					//ANimation and Visual affect
					yield return new WaitForSeconds(0.1f);
					
					// Random.Range with int arguments excludes the maximum, so the roll is 1 to 49
					// and the value passed to AddMob is 5 to 245 in steps of 5.
					double tuRoll = UnityEngine.Random.Range(tuRange_min, tuRange_max);
					var ts = (int)tuRoll;
					ts = ts * 5;
					
					mob = CombatManagerScript.AddMob(mobToSummon, ts, -1);
					
					SpawnImpact(mob.gameObject);
					
					mob.gameObject.AddComponent<EFFECT_Summoned>();
					// The summon is hidden for half a second after its impact is spawned, then
					// shown again.
					mob.gameObject.SetActive(false);
					yield return new WaitForSeconds(0.5f);
					mob.gameObject.SetActive(true);
					
					GameObject cloud = Instantiate(sporeCloudEffect, mob.transform.position, Quaternion.identity);
					// Each summon is handed the caster through SM_SetScientist.
					mob.gameObject.SendMessage("SM_SetScientist", _caster, SendMessageOptions.DontRequireReceiver);
				}
			}
			Ability_Stomp.NotSelectable = false;	
			Ability_Hack.NotSelectable = false;
			yield return new WaitForSeconds(0.9f);
			StartCoroutine(Complete(0.1f));
		}
		
	}
	
	void SpawnImpact(GameObject target)
	{
		// The shot starts at the fixed point (0, 2, 0) and lands on the target; the prefab must
		// carry a SporeShot component.
		var shot = Instantiate(sporeShotEffect, new Vector3(0, 2, 0), Quaternion.identity);
		shot.GetComponent<SporeShot>().Land(target.transform.position);
	}

	public virtual void Spore(int id)
	{
		if (!IsActive) return;	
		
		var shot = Instantiate(sporeShotEffect, this.transform.position, Quaternion.identity);
		
		// Ids 1 to 4 move the shot to the matching locator; any other id leaves it at this
		// object's position, and the id is still passed to Launch.
		switch (id)
		{
			case 1:
				shot.transform.position = sporeLoc_1.transform.position;
			break;

			case 2:
				shot.transform.position = sporeLoc_2.transform.position;
			break;
			
			case 3:
				shot.transform.position = sporeLoc_3.transform.position;
			break;
			
			case 4:
				shot.transform.position = sporeLoc_4.transform.position;
			break;
			
			default:
			break;
		}	
		shot.GetComponent<SporeShot>().Launch(id);
		
	}
}
