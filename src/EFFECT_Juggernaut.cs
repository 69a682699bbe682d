/*
 * Makes the target absorb damage for its allies. Init marks each living ally that is not already
 * guarding as guarded by the target, and lowers the target's damage-taken modifier by
 * dmgReduction. While the effect is active, IncomingAttack records each distinct mob that attacks,
 * but only when retaliate is set. EffectUpdate hands the recorded attackers to the ability's
 * JuggernautEnded and passes its return value back. It then clears the guardian links and removes
 * the effect. RemoveEffect adds dmgReduction back, so Init must have run for the two modifier
 * updates to cancel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class EFFECT_Juggernaut : Effect {
	
	public float dmgReduction;
	public int maxAtk;
	int atk;
	public float heal;
	public float _dmgMod;
	
	public Ability_Juggernaut reference;
	
	bool isShooting;
	public float shootDelay;
	
	float dmgTaken;
	
	/// <summary>
	/// Filled only in Init; EndGuardian walks this array to release every ally from the target.
	/// </summary>
	Character[] allies;
	List<Character>attackers;
	
	public bool retaliate;
	
	public EFFECT_Juggernaut(){
		// The attackers list is created here, so IncomingAttack can add to it without any further
		// setup.
		attackers = new List<Character>();
		retaliate = true;
	}
	
	public override void Start(){
		showAsBuff = true;
		display_name = "Juggernaut";
		Refresh();
		base.Start();
	}
	
	void Refresh(){
		display_description = "You have placed yourself between the enemy and your team and will not yield.\n";
		display_description += "All team damage is redirected to you and reduced " +Mathf.Round(dmgReduction*100)+"%.";
		if(retaliate)
			display_description += "\nWhen Juggernaut ends, you will retalitate against each enemy that attacked you.";
		display_description += "\n1 turn duration.";
	}
	
	public override void Init(){
		allies = CombatManager.GetInstance().GetPlayerAndNpcArray();
		for(int i =0;i<allies.Length;i++)
			if(allies[i] && allies[i] != target && !allies[i].isGuarding)
				allies[i].SetGuardian(target);
		// The negative sign lowers damage taken: with dmgReduction 0.3 the modifier moves by -0.3,
		// and RemoveEffect later moves it by +0.3.
		target.UpdateDamageTakenMod(-dmgReduction);
	}
	
	/// <summary>
	/// When another guardian appears, character c drops its link to this effect's target.
	/// </summary>
	public virtual void SM_NewGuardian(Character c){
		if(c)
			c.EndGuardian(target);
	}
	
	public override void TargetDied(Character t){
		print("THE JUGGERNAUT " + target.GetName() + " IS DEAD. LONG LIVE THE JUGGERNAUT. " );
		EndGuardian();
		RemoveEffect();
	}
	
	void EndGuardian(){
		if (target){
			target.isGuarding = false;
			for(int i =0;i<allies.Length;i++)
				if(allies[i] && allies[i] != target)
					allies[i].EndGuardian(target);
		}
	}
	
	/// <summary>
	/// Retaliation is worked out from the attackers list before the guardian links are cleared and
	/// the component is destroyed.
	/// </summary>
	public override float EffectUpdate(){
		float d = 0;
		if(reference)
			d = reference.JuggernautEnded(attackers);
				
		EndGuardian();
		RemoveEffect();
		return d;
	}
	
	public override void RemoveEffect(){
		
		if (target)
			target.UpdateDamageTakenMod(dmgReduction);
		
        Destroy(this);
    }
	
	/// <summary>
	/// Returns 0 on every path and only records the attacker; an attacker already in the list is
	/// not added again, so it is handed to JuggernautEnded once.
	/// </summary>
	public override float IncomingAttack(Character attacker, float d, ElementType type){
		if(!retaliate)
			return 0;
		if(!attacker)
			return 0;
		if(!attacker.GetIsMob())
			return 0;
		if(!attackers.Contains(attacker))
			attackers.Add(attacker);
		return 0;
	}
	
}
