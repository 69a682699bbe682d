/*
 * Shield generator on the casting mob that hands out enemy-mode overshields. Init finds the
 * WeaponFX child, records the caster and amount, and fills a list of mobs once, then shields one
 * of them. Each SM_OvershieldGenerate call after that re-sorts the stored list into shielded and
 * unshielded mobs. It then gives one random unshielded mob an EFFECT_Overshield and sends a
 * particle from WeaponFX toward it.
 */
using UnityEngine;
using UnityScript.Lang;
public class EFFECT_OvershieldGen : Effect {
	private Array mobs = new Array();
	private Array shieldMobs = new Array();
	private Array nonShieldMobs = new Array();
	private int shieldAmount;
	private GameObject weaponFx;
	public override void Init(Character cas, int amo) {
		Component[] myBones = gameObject.GetComponentsInChildren(typeof(Transform));
		foreach (Transform ui in myBones) {
			if(ui.gameObject.name == "WeaponFX") {
				weaponFx = ui.gameObject;
				break;
			}
		}
		caster = cas;
		shieldAmount = amo;
		// The mob list is filled only here, so later generate calls reuse this snapshot.
		UpdateMobSlots();
		SM_OvershieldGenerate();
	}
	public virtual void SM_OvershieldGenerate() {
		UpdateShieldedMobs();
		
		Character mob = null;
		if (nonShieldMobs.length > 0) {
			// The integer Random.Range excludes its upper bound, so with 3 candidates the index is
			// 0, 1 or 2.
			mob = nonShieldMobs[Random.Range(0,nonShieldMobs.length)] as Character;
		} else {
			print ("all mobs already shielded! so... ");
			return;
		}
		
		EFFECT_Overshield effect = mob.gameObject.AddComponent<EFFECT_Overshield>();
		effect.Init(caster, shieldAmount);
	
		GameObject particle = Instantiate(Resources.Load("Prefabs/EFX/Effects/Enemies/Shieldbot/Shieldbot_OvershieldGen")) as GameObject;
		particle.transform.parent = weaponFx.transform;
		particle.transform.localPosition = new Vector3(0,0,0);
		particle.GetComponent<ParticleAttractor>().attractObject = effect.gameObject;
	}
	public virtual void UpdateMobSlots() {
		mobs = new Array();
		Character mob = null;
		// Checks five slot objects, Slot0 to Slot4, and leaves out the caster.
		for (int i=0;i<=4;i++) {
			mob = GameObject.Find("Slot"+i).GetComponentInChildren<Character>();
			if (mob != null && mob != caster) {
				mobs.Push(mob);
			}
		}
	}
	public virtual void UpdateShieldedMobs() {
		Character mob = null;
		shieldMobs = new Array();
		nonShieldMobs = new Array();
		if (mobs.length == 0) {
			print ("no valid mobs left for shielding!");
		} else {
			foreach (object ui in mobs) {
				mob = ui as Character;
				// A mob counts as shielded while it still has an EFFECT_Overshield component,
				// which Shatter removes.
				if (mob.gameObject.GetComponent<EFFECT_Overshield>() == null) {
					nonShieldMobs.Push(mob);
				} else {
					shieldMobs.Push(mob);
				}
			}
		}
	}
}
