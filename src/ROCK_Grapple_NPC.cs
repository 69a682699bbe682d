/*
 * These are two combat effects that change who an attack hits. EFFECT_Grapple_Bolty sits on both
 * the blocker and the blocked character. When the blocked character attacks, the blocker becomes
 * the target and starts BlockTheShot. Only the blocker's copy counts down duration, heals, and
 * reports BlockEnded. EFFECT_Target_Redirect sends every attack on its host to target while target
 * lives.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_Grapple_Bolty : Effect {
	public Ability_Grapple_Bolty reference;
	Character me;
	bool ignore;
	bool casterVersion;
	public float heal;

	public override Character TargetedForAttack (Character attacker) {
		// An attack is only intercepted when the attacker is the grappled target and the caster
		// can act. Otherwise, null leaves targeting unchanged.
		if (!ignore && attacker == target && caster && caster.CanAct()) {
			if (reference) StartCoroutine(reference.BlockTheShot());
			return caster;
		} else return null;
	}
	
	
	public override void Start () {
		// The caster's copy reads as a buff and the target's copy as a debuff.
		if (!ignore && me != target) {
			showAsBuff = true;
			display_name = "Shotblocker";
			display_description = caster.GetName() + " is blocking attacks made by " + target.GetName() + ".";
		}
		if (me == target) {
			showAsDebuff = true;
			display_name = "Shotblocker";
			display_description = caster.GetName() + " is blocking attacks made by this target.";
		}
		base.Start();
	}
	
	public override void Init () {
		if (!me) me = gameObject.GetComponent<Character>();
		if (me == caster) casterVersion = true;
	}
	
	public override float EffectUpdate () {
		if (!caster) {RemoveEffect(); return 0 ;}
		if (!caster.GetIsAlive()) {RemoveEffect(); return 0 ;}
		
		if (!target) { RemoveEffect(); return 0; }
		if (!target.GetIsAlive()) { RemoveEffect(); return 0; }

		if (me == caster) {
			// The heal is rounded up from a fraction of max health. For example, max health 85
			// with heal 0.1 gives 8.5, which becomes 9.
			if (heal > 0) caster.RestoreHealth( (int)Mathf.Ceil( caster.GetMaxHealth() * heal), display_name);
			duration --;
			if (duration <= 0) { RemoveEffect(); return 0; }
		}
		
		return 0f ;
	}
	
	public override void RemoveEffect () {
		// Only the caster's copy calls BlockEnded, so one block reports its end once.
		if (casterVersion && reference)reference.BlockEnded();
		Destroy(this);
	}
	
	/// <summary>
	/// Unlike RemoveEffect, this skips the BlockEnded callback.
	/// </summary>
	public override void DestroyEffect () { Destroy(this); }
}

[System.Serializable]
public class EFFECT_Target_Redirect : Effect {

	public override Character TargetedForAttack (Character attacker) {
		// Once the redirect target is gone or dead, null stops the redirection.
		if (!target || !target.GetIsAlive()) return null;
		else return target;
	}
	
	public override void Start () {
		showAsBuff = true;
		if (caster && target) display_description = "Attacks targeting " + caster.GetName() + " are redirected to " + target.GetName() + ".";
		base.Start();
	}
	
	public override float EffectUpdate () {
		if (!caster) { RemoveEffect(); return 0 ;}
		if (!caster.GetIsAlive()) { RemoveEffect(); return 0 ;}
		
		if (!target) { RemoveEffect(); return 0; }
		if (!target.GetIsAlive()) { RemoveEffect(); return 0; }
		
		return 0f ;
	}
}
