/*
 * Overshield effect added to a character, working in one of two modes picked by isAllyShield. In
 * enemy mode, Init records the shield amount on the character, registers this component as its
 * overshieldEffect and attaches a sphere under the character's shield effects. In ally mode,
 * IncomingAttack passes positive hits to the engineer instead. Shatter removes the sphere and then
 * this component.
 */
using UnityEngine;
public class EFFECT_Overshield : Effect {
	private Character myCharacter;
	public Character engineer;
	private GameObject myParticle;
	public bool isAllyShield;
	private int overshieldAmount;
	private int shieldAmount;
	public override void Init(Character cas, int amo) {
		// Ally shields skip all of this setup, so myCharacter stays unset until IncomingAttack
		// looks it up.
		if (!isAllyShield) {
			caster = cas;
			shieldAmount = amo;
			myCharacter = gameObject.GetComponent<Character>();
			myCharacter.overshieldAmount = shieldAmount;
			myCharacter.overshieldEffect = this;
			myParticle = Instantiate(Resources.Load("Prefabs/EFX/Effects/Enemies/Shieldbot/overshieldSphere")) as GameObject;
			myParticle.transform.parent = myCharacter.myShieldFx.transform;
			myParticle.transform.localPosition = Vector3.zero;
			myParticle.GetComponent<OvershieldSphere> ().targetScale = myCharacter.shieldScalar;
		}
	}
	public override float IncomingAttack (Character attacker, float amount, ElementType type) {
		// Enemy-mode shields do nothing here and return 0.
		if (!isAllyShield) return 0.0f;
		if (!myCharacter) myCharacter = gameObject.GetComponent<Character>();
		// A zero or negative amount, or a missing engineer, falls through and returns 0.
		if (amount > 0f && engineer)
		{
			engineer.RedirectDamage (attacker, amount, false, true, true, ElementType.Energy);
			// Returns the negated amount after the engineer has taken the Energy damage.
			return -amount;
		} 
		return 0f;
	}
	public virtual void Shatter() {
		if (myParticle) Destroy (myParticle);
		Destroy (this);
	}
}
