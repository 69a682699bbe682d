using UnityEngine;
using System.Collections;

public class EFFECT_Optimization: Effect {
	int bqy;
	
	int stackMax;
	public Ability reference;

	public EFFECT_Optimization(){
		stackMax=10;
	}
	
	public override void Start(){
		EFFECT_Optimization that=this;
		isBuff=true;
		that.Refresh();
		base.Start();
	}
	
	void Refresh(){
		display_name = "Optimization " + TextFormatter.IntToNumeral(bqy);
		display_nameShort = display_name;
      // With amount 0.05 and 3 stacks, this shows a 15% damage boost.
      if(bqy == 1) display_description = "Damage boosted " + Mathf.Round(amount*bqy*100)+ "%.\n"+ bqy +" stack. Loses 1 stack each turn. ";
      else display_description = "Damage boosted " + Mathf.Round(amount*bqy*100) + "%.\n"+ bqy + " stacks. Loses 1 stack each turn. ";
	}
	
	public virtual void Init (Character tar, Character cas, float amo) {
		amount = amo;
		target = tar;
		caster = cas;
		bqy=1;
		duration=1;
		target.UpdateDamageMod(amount);
	}
	
	/// <summary>
	/// The full old bonus is removed and the new total applied, so the target holds only amount*bqy
	/// however often it stacks.
	/// </summary>
	public override void Stack(){
		EFFECT_Optimization that=this;
		target.UpdateDamageMod(-(amount*bqy));
		bqy++;
		if(bqy>stackMax) bqy=stackMax;
		target.UpdateDamageMod(amount*bqy);
      that.Refresh();
	}
	
	public override void LoseStack(){
      target.UpdateDamageMod(-(amount*bqy));
      bqy--;
      if(bqy>stackMax) bqy=stackMax;
		// At zero stacks no bonus is reapplied, so none remains on the target.
		if(bqy<=0) bqy=0;
		else target.UpdateDamageMod(amount*bqy);
	}
	
	public override float EffectUpdate () {
		return 0f;
	}
	
	public override void SM_EffectLateUpdate()	{
		EFFECT_Optimization that=this;
		that.LoseStack();
		
      if(bqy<=0){
			if(!that.RefreshCheck()){
				that.RemoveEffect();
				return;
			}
			else{
				// A refresh at zero stacks turns the stored duration back into stacks, one per
				// unit, capped by stackMax in Stack.
				while(duration>0){
					that.Stack();
					duration--;
				}
				duration=0;
			}
		}
		that.Refresh();
	}
	
	public override void RemoveEffect () {
		if(target) target.UpdateDamageMod(-(amount*bqy));
		Destroy (this);
	}
}
