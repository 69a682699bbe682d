/*
 * "Overshield" ability: the casting mob gets one EFFECT_OvershieldGen component, created on first
 * use and reused afterward. Each use then shields one more unshielded ally.
 */
using UnityEngine;
using System.Collections;
public class MA_Overshield_Shieldbot : MobAbility_Combat {

	public GameObject myEffect;
	public override void SetStats () {
		_abilityName = "Overshield";
		_animString = "castAttack";
		_tuCost = 150;
	}
	public override void FindLinks () {
		Component[] myBones = null;
		myBones = GetComponentsInChildren(typeof(Transform));
		foreach (Transform ui in myBones)
		{
			if(ui.name == "WeaponFX") {
				myEffect = ui.gameObject;
				break;
			}
		}
	}
	public override IEnumerator Execute () {
		yield return new WaitForSeconds(0.5f);
		DoAbilityAnimation ();

		// Fixed amount handed to the generator, which passes it to every overshield it creates.
		int shieldAmount = 2000;
		if (mob.gameObject.GetComponent<EFFECT_OvershieldGen>()!=null) {
			// Reuses the existing generator by message, so its stored mob list is not rebuilt.
			mob.gameObject.SendMessage("SM_OvershieldGenerate",SendMessageOptions.DontRequireReceiver);
		} else {
			EFFECT_OvershieldGen generator = mob.gameObject.AddComponent<EFFECT_OvershieldGen>();
			// The mob is passed as the caster, so the generator leaves it out of its own shield
			// targets.
			generator.Init(mob, shieldAmount);
		}
	StartCoroutine(Complete(0.1f));
	}
	public virtual void OvershieldMessage (Character tar) {
		CreateMobAbilityMessage(_caster.GetName()+" creates an Overshield on " + tar.GetName(), 1.0f);
	}
}
