/*
 * Deals the damage stored by the prism mirror back to a target as Energy damage, split evenly over
 * its turns, and refreshes its status text each turn.
 */
using UnityEngine;

public class EFFECT_Prism_Mirror_DoT : Effect {

	public float damage;
	GameObject myParticle;
	ParticleManager ParticleManagerScript;


	public override void Start(){
		showAsDebuff = true;
		display_name = "Force Feedback";	
		display_description = "Suffering "+damage+" Energy damage every turn for "+duration+" turns. ";
		
		base.Start();
	}

	public virtual void Init (Character tar, float dam, int dur) {
		duration = dur;
		// Example: 75 absorbed over 3 turns gives 25 per turn. Because of rounding, the total
		// dealt can differ from the amount passed in.
		damage = Mathf.Round( dam/dur);
		target = tar;
		_effectDelay = 0.5f;
	}

	public override void CreateParticle () {
		myParticle = ParticleManagerScript.CreateParticleByPath ("Prefabs/EFX/Effects/Abilities/Hacker/FirePit/Hacker_firePitEffect", target, false);
	}

	public override void DestroyParticle () {
		Destroy (myParticle);
	}

	public override float EffectUpdate () {
		// The turn is counted before the alive check. If the target is dead, the effect ends
		// without dealing further damage.
		duration--;
		if (!target.GetIsAlive ()) {
			RemoveEffect();
		}else {
			target.SetDamageSource("Force Feedback");
			StartCoroutine(target.TakeDamage(target, damage, false, false, false, true, ElementType.Energy));
			if(duration <= 0){
				RemoveEffect();
			}else{
				Start();
			}
		}
		
		return _effectDelay;
	}

	public override void RemoveEffect(){
		Destroy(this);
	}
}
