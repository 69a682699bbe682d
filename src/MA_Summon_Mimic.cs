/*
 * Summons a copy of another mob on the field. CheckAvailability refuses unless at least one
 * non-null mob lacks the DECEPTION_MIMIC tag. ChooseSummonMob picks one such mob at random and
 * builds a hack-mob name from its type tags. WarpIn then attaches an EFFECT_Mimic, linked to the
 * caster, to the summoned character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MA_Summon_Mimic : MA_Summon 
{
	private List<Character> checkCharacters = new List<Character> ();
	public string mimicToSpawn = "HackMob_D_Deception";

	public override bool CheckAvailability (){
		// This is set on every availability check, so the caster hides whenever the summon goes
		// ahead.
		OPT_HideCaster = true;
		checkCharacters = CombatManagerScript.GetMobList ();
		// A mob list of one or fewer returns false before any tag is checked.
		if(checkCharacters.Count <=1){
			Debug.Log ("No other programs to mimic");
			return false;
		}
		foreach (Character c in checkCharacters){
			if(c != null){
				if(c.HasTag("DECEPTION_MIMIC")){
					continue;
				}
				// The first non-null mob without the mimic tag hands the decision to the base
				// check.
				return base.CheckAvailability();
			}
		}
		Debug.Log ("found only other mimics! not mimicing. because mimiception!");
		return false;
	}

	protected override GameObject ChooseSummonMob(){

		//make sure we don't mimic a mimic, that would break everything!
		List<Character> goodChoices = new List<Character>();

		checkCharacters = CombatManagerScript.GetMobList ();
		foreach(Character c in checkCharacters){
			if(c != null){
				if(c.HasTag("DECEPTION_MIMIC")){
					continue;
				}
				goodChoices.Add(c);
			}
		}

		if(goodChoices.Count <=0){
			Debug.Log ("Something went horribly wrong with mimic!");
			return null;
		}
		// The integer Random.Range excludes its upper bound, so every index from 0 to Count-1 can
		// be picked.
		Character chosen = goodChoices[Random.Range(0, goodChoices.Count)];
		// Example: a mob tagged TYPE_B and TYPE_CORRUPTION gives "HackMob_B_Corruption". A missing
		// tag leaves its part out of the name.
		string hmName = "HackMob_";
		if(chosen.HasTag("TYPE_A"))
			hmName += "A_";
		else if(chosen.HasTag("TYPE_B"))
			hmName += "B_";
		else if(chosen.HasTag("TYPE_C"))
			hmName += "C_";
		else if(chosen.HasTag("TYPE_D"))
			hmName += "D_";

		if(chosen.HasTag("TYPE_SECURITY"))
			hmName += "Security";
		else if(chosen.HasTag("TYPE_CORRUPTION"))
			hmName += "Corruption";
		else if(chosen.HasTag("TYPE_DECEPTION"))
			hmName += "Deception";

		Debug.Log ("Mimic a " + hmName + "!");

		return HackingControl.GetInstance().GetHackMob(hmName).gameObject;
	}

	protected override IEnumerator WarpIn(Character who)
	{
		bool check = true;
		StartCoroutine(base.WarpIn (who));
		if (who != null && who.GetIsAlive () == check) {
			if (_caster != null) {
				// The summoned character is passed as both arguments of Init, and the caster is
				// stored as the mimic.
				EFFECT_Mimic m = who.gameObject.AddComponent<EFFECT_Mimic> ();
				m.mimic = _caster;
				m.Init (who, who, 200, 4);
				who.UpdateTab ();
			} else
				Debug.Log ("Mimic fail : _caster is null");
		}
		return new object[0].GetEnumerator();
	}
}
