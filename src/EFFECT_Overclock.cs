/*
 * Applies amount to the target's TU cost modifier while active. After each late update, it adds an
 * EFFECT_ModTuCosts whose value is derived from the TU the target used that turn. When the
 * duration reaches zero, it adds a second EFFECT_ModTuCosts carrying drainPenalty for
 * drainDuration+1 turns and then takes its own modifier off.
 */
using UnityEngine;

public class EFFECT_Overclock : Effect {
	
	public int drainDuration;
	public int drainPenalty;
	public int stackCount;
	
	//Constructor
	public EFFECT_Overclock(){
		stackCount=1;
	}

	public virtual void Init (Character tar, Character cas, float amo, int dur, int drainPen, int drainDur) {
		
		duration = dur;
		amount = amo;
		drainPenalty = drainPen;
		drainDuration = drainDur;
		target = tar;
		caster = cas;
		
		print ("EFFECT Overclock created on " + target.gameObject.name);
		print ("Amount: " + amount);
		print ("Duration: " + duration);
		print ("Drain penalty TU: " + drainPenalty);
		target.UpdateTuCostMod((int)amount);
	}
	
	public override float EffectUpdate () {
		return 0f;
	}
	
	public override void SM_EffectLateUpdate()	{
		EFFECT_Overclock that=this;
		if(!target.GetIsAlive()) RemoveEffect();
		else{
			duration--;
			
			print ("caster just used TU: " + target.usedTu);
			// usedTu is read after the turn has run, which is why this work happens in the late
			// update and EffectUpdate does nothing.
			int overclock = that.GetTuBoost(target.usedTu);
			print ("TU boost: " + overclock);
			// The boost is passed negated and lasts for the remaining duration, which has just
			// been decremented.
			that.Boost(-overclock);
			
			//this completes the effect based on given duration
			if(duration <= 0) {
				that.ApplyDebuff();
				RemoveEffect();
			}
		}
	}

	int GetTuBoost(int usedTU){

		// usedTU/5 is integer division before the product: with a usedTU of 23 and an amount of
		// 0.5, 23/5 gives 4, 4*0.5 rounds to 2, and the result is 10; anything below 5 is raised
		// to 5.
		int overclock = (int)(Mathf.Round(usedTU/5 * amount)*5);
		if(overclock < 5) overclock = 5;
		
		return overclock;
	}
	void Boost(int overclock){
		EFFECT_ModTuCosts effect=null;
		effect = target.gameObject.AddComponent<EFFECT_ModTuCosts>();
		effect.Init(target, target, overclock, duration);
		print ("Added overclock speed boost: " + overclock);
	}
	
	public override void RemoveEffect () {
		//remove the TU cost mod
		target.UpdateTuCostMod((int)-amount);
		print ("EFFECT Overclock has expired on " + target.gameObject.name);
		Destroy (this);
	}
	
	void ApplyDebuff () {
		print ("Drained debuff applied");
		
		EFFECT_ModTuCosts effect=null;
		effect = target.gameObject.AddComponent<EFFECT_ModTuCosts>();
		effect.Init(target, target, drainPenalty, drainDuration+1);
		
	}
}
