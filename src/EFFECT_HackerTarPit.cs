/*
 * A TU-cost debuff that grows each time the target uses an ability. Every use adds amount to the
 * target's TU cost modifier and to tarpitStack, and notifies the caster. Removal subtracts the
 * whole stack and ends the particle, so two uses at 50 add 100 and removal takes back 100.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_HackerTarPit : Effect{

	public int tarpitStack;
	
	private GameObject myParticle;
	private ParticleManager ParticleManagerScript;
	public int base_duration;
	public int base_amount;
	
	
	public override void Init( Character tar, Character cas, int amo, int dur){
	
		ParticleManagerScript = GameObject.Find("BattleBits").GetComponent<ParticleManager>();
		duration = dur; //Short Debuff
		amount = amo;
		target = tar;
		caster = cas;
		
		// Keeps the starting values separately, since duration counts down as the effect runs.
		base_duration = duration;
		base_amount = (int)amount;
			
		CreateParticle();
	}
	
	
	public override void CreateParticle(){
		myParticle = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Hacker/TarPit/Hacker_TarEffect"), target.transform.position, Quaternion.identity);
	}
	
	
	public override void DestroyParticle(){
		// Hands the particle's shutdown to its controller instead of destroying it here.
		myParticle.GetComponent<TarPitEffectController>().TriggerDeath();
	}
	
	
	
	
	public override void SM_AbilityUse( Ability a){
		
		caster.gameObject.SendMessage("SM_HackerTarPit", this, SendMessageOptions.DontRequireReceiver);
		
		MonoBehaviour.print("Target has acted! Increasing TU costs by: "+amount);
		target.UpdateTuCostMod((int)amount);
		tarpitStack += (int)amount;
		
		
	}
	
	
	public override void SM_EffectLateUpdate(){
		
		// Counts down once per late update and removes itself at zero.
		duration--;
		if(duration<=0){
			RemoveEffect();
		}
		
	}
	
	
	public override void RemoveEffect(){
		DestroyParticle();
		target.UpdateTuCostMod(-tarpitStack);
		Destroy(this);
	}
	
	
	
	
}
