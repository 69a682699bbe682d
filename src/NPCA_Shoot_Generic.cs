using UnityEngine;
using System.Collections;

[System.Serializable]
public class NPCA_Shoot_Generic : MobAbility_Combat {

	public bool doMessage;
	public string customMessage; //If this has a string, this message overrides the default 'caster uses ability on target' message

	public NPCA_Shoot_Generic() {
		doMessage = true;
		customMessage = "";
	}

	public override void Start(){
		base.Start();

		// Fall back to the Character on this object if no caster was assigned before Start.
		if (!_caster) _caster = this.gameObject.GetComponent<Character>();

		//Accurately calculate TU cost of a weapon ability
		if (_caster && _caster.Inventory && _caster.Inventory.GetWeapon()) {
			// The TU cost follows the equipped weapon's cost. Without a weapon, the cost set by
			// the base class stays.
			_tuCost = _caster.Inventory.GetWeapon().GetTuCost();
		}
	}

	public override IEnumerator Execute() {
		
		if (doMessage && _caster && _target){
			//Create an ability message for the mob
			if (customMessage == ""){
				CreateMobAbilityMessage (_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1);
			} else {
				CreateMobAbilityMessage (customMessage.Replace("{CASTER}", _caster.GetName()).Replace("{TARGET}", _target.GetName()), 1);
			}
			// Wait so the message shows before the shot. With no message, or no caster or target,
			// the attack starts at once.
			yield return new WaitForSeconds (0.4f);
		}

		_completeDelay = 0.1f;
		// The attack runs as its own coroutine and is not awaited. Completion is scheduled after
		// _completeDelay plus 0.1s, whether or not the attack has finished.
		StartCoroutine(DoWeaponAttack (_dmgMod, true));
		yield return new WaitForSeconds(_completeDelay);
		StartCoroutine(Complete (0.1f));
	}
}
