/*
 * A virus debuff that calls the ability's DoMemoryLeakOn on its target each update, counts its
 * duration down, and removes itself when the duration reaches zero or the target is dead. Init
 * stores the damage and duration and, unless isShareware is set, registers the effect with a
 * PASSIVE_Shareware on the caster. Reinfect replays Init and Start with the stored damage and base
 * duration.
 */
using UnityEngine;

public class EFFECT_MemoryLeak : Effect {
	public Ability_Shareware reference;
	PASSIVE_Shareware shareware;
	public int dmg;
	public int base_duration;
	public bool isShareware;

	public override void Reinfect(){
		base.Reinfect();
		Init(target, caster, dmg, base_duration);
		Start();
	}

	public override void Start () {
		isDebuff = true;
		display_name = "Virus: Memory Leak";
		display_description = "Inflicts " + dmg + " damage every turn. " + duration + " turn duration. ";
		base.Start ();
	}
	
	public override void Init (Character tar, Character cas, int d, int dur) {
		effectType = EffectType.Virus;
		duration = dur;
		base_duration = duration;
		target = tar;
		caster = cas;
		dmg = d;
		_effectDelay = 0.5f;
		isVirus = true;
		//check if caster has shareware, if not count yourself in for spreading
		if(!isShareware && caster){
			shareware=caster.gameObject.GetComponent<PASSIVE_Shareware>();
			if(shareware) shareware.Infect(this);
		}
		// The flag is cleared after every Init, so a later Reinfect registers with the caster's
		// shareware again.
		isShareware = false;
	}

	public override float EffectUpdate () {
		if(!target.GetIsAlive()) RemoveEffect();
		else{
			reference.DoMemoryLeakOn(target, dmg);
			duration--;
			if(duration <= 0) RemoveEffect();
			else display_description = "Inflicts " + dmg + " damage every turn. " + duration + " turn duration. ";
			// The 0.5 delay is returned only while the effect has run; a dead target yields 0.
			return _effectDelay;
		}
		return 0f;
	}
	
	public override void RemoveEffect () {
		Destroy (this);
	}

}
