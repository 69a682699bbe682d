/*
 * Self-only "Energize" ability: after a message and the cast animation, it plays three
 * enemy-shield particle bursts 0.1 s apart. It then restores the caster mob's shields by
 * _restoreAmount and refreshes its tab. FindLinks finds the EnergizeFX particle system and
 * switches it off, and DoEyeCharge later turns it on or stops its emission.
 */
using UnityEngine;
using System.Collections;
public class MA_Energize_Shieldbot : MobAbility_Combat {
	private int _restoreAmount = 1;
	public GameObject myEyeShieldEffect;
	public ParticleSystem myEyeChargeEffect;
	public override void SetStats () {
		_abilityName = "Energize";
		_animString = "castAttack";
		// A cooldown of 2 and a cost of 150 time units.
		_cooldown = 2;
		_tuCost = 150;
		TargetsSelfOnly = true;
	}
	public override void FindLinks () {
		Component[] myBones = null;
		myBones = GetComponentsInChildren(typeof(Transform));
		foreach (Transform ui in myBones)
		{
			if(ui.name == "EnergizeFX") {				
				myEyeChargeEffect = ui.gameObject.GetComponent<ParticleSystem>();
				// Starts inactive; DoEyeCharge(1) activates it again.
				myEyeChargeEffect.gameObject.SetActive (false);
				break;
			}
		}
	}
	public override IEnumerator Execute () {
		CreateMobAbilityMessage (_caster.GetName () + " uses " + _abilityName, 1.0f);
		yield return new WaitForSeconds (0.4f);
		DoAbilityAnimation ();
		yield return new WaitForSeconds (1.5f);
		ParticleManagerScript.DoEnemyShield (mob);
		yield return new WaitForSeconds (0.1f);
		ParticleManagerScript.DoEnemyShield (mob);
		yield return new WaitForSeconds (0.1f);
		ParticleManagerScript.DoEnemyShield (mob);
		// The restore amount is fixed at 1 by the field initializer.
		mob.RestoreShields (_restoreAmount, false);
		mob.UpdateTab ();
		StartCoroutine(Complete(0.1f));
	}
	public override void DoEyeCharge (int numFlag) {
		if (IsActive == false) { return; }
		// Only flag 1 turns the charge on. Any other value stops emission but leaves the object
		// active, so running particles can finish.
		if (numFlag == 1) {
			myEyeChargeEffect.gameObject.SetActive(true);
			myEyeChargeEffect.enableEmission = true;
		}
		else {
			myEyeChargeEffect.enableEmission = false;
		}
	}
	public override void DoEyeShieldEffect () {
		if (IsActive == false) { return; }
	}
}
