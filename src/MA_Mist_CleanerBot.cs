/*
 * A harmless spray ability. After the usual announcement, sound and animation waits, a hit roll
 * picks one of five flavour messages and deals no damage. FindLinks locates the spray point by
 * child name, and MistSpray spawns the mist prefab there while the ability is active.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class MA_Mist_CleanerBot : MobAbility_Combat
{
	public GameObject myMister;
	public GameObject mistPrefab;

	public MA_Mist_CleanerBot()
	{
	}
	
	override public void SetStats()
	{
		_abilityName = "Cleansing Mist";
		_cooldown = 0;
		_animString = "rangedAttack";
		_tuCost = 100;
	}

	override public void FindLinks()
	{
		// Takes the first Transform named SprayFX among this object and its active children; if
		// none matches, myMister keeps its previous value.
		Component[] transforms = GetComponentsInChildren(typeof(Transform));
		foreach (Transform tr in transforms) {
			if (tr.name == "SprayFX") {
				myMister = tr.gameObject;
				break;
			}
		}
	}
	
	override public IEnumerator Execute()
	{
		bool hit = true;
		
		CreateMobAbilityMessage (_caster.GetName () + " sprays " + _target.GetName () + " with " + _abilityName, 1.0f);
		yield return new WaitForSeconds (0.4f);
		PlayCastSound ();	
		DoAbilityAnimation ();
		yield return new WaitForSeconds (0.8f);
		
		if (CombatManagerScript.HitCheck (mob,target, 0) == hit) {

			// The int overload excludes the upper bound, so the roll is 1 to 5 and every value has
			// a case.
			int rando = Random.Range(1,6);
			switch (rando)
			{
			case 1:
				CreateMobAbilityMessage(_target.GetName() + " sparkles with cleanliness!", 1.0f);
				break;
			case 2:
				CreateMobAbilityMessage(_target.GetName() + " feels much cleaner", 1.0f);
				break;
			case 3:
				CreateMobAbilityMessage(_target.GetName() + " feels refreshed!", 1.0f);
				break;
			case 4:
				CreateMobAbilityMessage(_target.GetName() + " looks less grimy", 1.0f);
				break;
			case 5:
				CreateMobAbilityMessage(_target.GetName() + " looks less grubby", 1.0f);
				break;
			}

			yield return new WaitForSeconds(0.5f);
		} else
			CombatManagerScript.CreatePopUpMessageFloating (target, "MISS");
		
		StartCoroutine(Complete(0.1f));
	}
	
	override public void MistSpray()
	{
		if (!IsActive)
			return;

		GameObject pre = Instantiate(mistPrefab,new Vector3(0,0,0), Quaternion.identity);	
		pre.transform.parent = myMister.transform;
		pre.transform.localPosition = Vector3.zero;
		pre.transform.localEulerAngles = Vector3.zero;
		pre.transform.localScale = Vector3.one;
		// Activates the spawned mist explicitly, so it shows even if the prefab is stored
		// inactive.
		pre.SetActive(true);
	}
}
