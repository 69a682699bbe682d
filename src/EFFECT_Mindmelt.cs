/*
 * A virus debuff that deals a random amount between dMin and dMax each update through the
 * ability's InflictDamageOverTime, with a particle attached to the target's "Head" bone. Each
 * Stack resets the duration, raises a counter shown as a numeral, and lowers the target's Nanite
 * resistance by a further resistMod. The total lowering is kept in resistStack so it can be undone
 * before each change and on removal. Init records base values that Reinfect reuses, falling back
 * to master when caster is gone, and Refresh rebuilds the name and text after each change.
 */
using UnityEngine;
using System.Collections;

public class EFFECT_Mindmelt : Effect {
	int stackCount;
	int baseDuration;
	public float dMin;
	public float dMax;
	
	public Ability_Mindmelt reference;
	PASSIVE_Shareware shareware;
	public GameObject myParticle;
	
	float _damagePerTU;

	ParticleManager ParticleManagerScript;
	
	public int base_duration;
	public float base_dMin;
	public float base_dMax;
	public float resistMod;
	public float resistStack;
	
	public bool boosted=false;
	
	public Character master;

	public bool isShareware;
	
	public override void Reinfect(){
		base.Reinfect();
		if(!caster) caster=master;
		// Init resets damage and duration to their base values but leaves stackCount and
		// resistStack unchanged.
		Init(target, caster, base_dMin, base_dMax, base_duration);
		Start();
	}

	public override void Start () {
		EFFECT_Mindmelt that=this;
		isDebuff = true;
		display_name = "Virus: Mindmelt";
		that.Refresh();
		base.Start ();
	}
	private void Refresh(){
		display_name = "Virus: Mindmelt";
		// The numeral in the name is capped at ten, and stackCount itself is clamped to ten here.
		if(stackCount>0){
			if(stackCount>10) stackCount=10;
			display_name = display_name + " " + TextFormatter.IntToNumeral(stackCount);
		}
		
		display_description = "Deals " + Mathf.Round(dMin) + " - " + Mathf.Round(dMax) + " damage each turn";
		// Abs turns the stored negative total into a positive figure: a resistStack of -0.15 reads
		// "reduced 15%".
		if(resistStack != 0) display_description+= " and Nanite resistance reduced " + Mathf.Abs(Mathf.Round(resistStack*100)) + "%";
		display_description += ".\n"+duration+" turn duration. ";
   }

	public override void Init (Character tar, Character cas, float damMin, float damMax, int dur) {
		ParticleManagerScript = ParticleManager.GetInstance();
		
		effectType = EffectType.Virus;
		duration = dur;
		baseDuration=dur;
		// The bounds are rounded once here; for example, 3.6 and 7.4 become 4 and 7, and these
		// rounded values become the base for Reinfect.
		dMin = Mathf.Round(damMin);
		dMax = Mathf.Round(damMax);
		target = tar;
		caster = cas;
		base_dMin = dMin;
		base_dMax = dMax;
		base_duration = duration;
		
		_effectDelay = 0.5f;
		// CreateParticle returns early when myParticle already exists, so calling Init again does
		// not spawn a second particle.
		CreateParticle();
		isVirus = true;
		//check if caster has shareware, if not count yourself in for spreading
		if(!isShareware && caster){
			shareware=caster.gameObject.GetComponent<PASSIVE_Shareware>();
			if(shareware) shareware.Infect(this);
		}
		isShareware = false;
	}

	public override void CreateParticle(){
		//only do this if mindmelt isn't already applied
		if(myParticle) return;
		
		//create the particle on it's target if it's still living
		if(target && target.GetIsAlive()){
			myParticle = ParticleManagerScript.CreateParticleByPath("Prefabs/EFX/Effects/Abilities/Hacker/Mindmelt/Hacker_mindmeltEffect", target, false);
			
			//parent it to the head
			Component[] children = null;
			GameObject parent = null;
			children = target.gameObject.GetComponentsInChildren(typeof(Transform));
			// If no child is named "Head", parent stays null, the particle keeps the position
			// CreateParticleByPath gave it, and the controller gets a null follow bone.
			foreach(Transform child in children){
				if(child.name == "Head"){
				parent = child.gameObject;
				myParticle.transform.parent = parent.transform;
				myParticle.transform.localPosition = Vector3.zero;
				myParticle.transform.localScale = Vector3.one;
				break;}
			}
			
			//set the controller's follow bone
			myParticle.GetComponent<RootHackEffectController>().myFollowBone = parent;
	
		}
	}
	public override void DestroyParticle(){
		if(myParticle){
			myParticle.SendMessage("SM_DestroyParticle", SendMessageOptions.DontRequireReceiver);
			myParticle.transform.parent = null;
		}
	}
	
	void NegateResistStack(){
		// This adds back the whole current total; for example, a resistStack of -0.1 is undone
		// with +0.1, but only while the target is alive.
		if(resistStack != 0 && target && target.GetIsAlive()) target.ModResistance(ElementType.Nanite,-resistStack);
	}
	public override float EffectUpdate ()	{
		EFFECT_Mindmelt that=this;
		if(!target) return 0f;
		else if(!target.GetIsAlive()){ 
			RemoveEffect();
			return 0f;
		}
		
		// The roll is a float between the rounded bounds and is not rounded again before it is
		// inflicted.
		float damage = Random.Range(dMin, dMax);
		

		// Check if caster is null
		// Occasional problem where the caster's spot in the effect gets filled by another character when the effect is transferred/updated.
		if (!caster)
		{
			caster = master;
		}
		if(caster){
			caster.lastAbilityUsed = reference;
			caster.gameObject.SendMessage("SM_HackerMindmelt", this, SendMessageOptions.DontRequireReceiver);
		}

		if(boosted){
			// Undoing first and then applying the new total means the target holds exactly
			// resistStack; for example, with a resistMod of 0.05, two updates leave -0.10 on the
			// target rather than -0.15.
			that.NegateResistStack();
			resistStack-=resistMod;
			target.ModResistance(ElementType.Nanite,resistStack);
		}

		if(reference) {
			if(caster) reference.SetCasterAndTarget(caster, target);
		    reference.InflictDamageOverTime (target, caster, damage, false, false, true);
		}
		duration--;
		// Refresh still runs after RemoveEffect, because Unity's Destroy takes effect only later
		// in the frame.
		if(duration <= 0){
			RemoveEffect();
		} 
		that.Refresh();
	    return _effectDelay;
	}
	
	public virtual void Stack(float rMod){
		EFFECT_Mindmelt that=this;
		// The duration is reset to the value given at the last Init rather than extended.
		duration = baseDuration;
		resistMod=rMod;
		stackCount++;
      	that.NegateResistStack();
		resistStack-=resistMod;
		// This uses target without a null check, so Stack needs a live target.
		target.ModResistance(ElementType.Nanite,resistStack);
		that.Refresh();
	}
	
	public override void RemoveEffect () {
		EFFECT_Mindmelt that=this;
		that.NegateResistStack();
		DestroyParticle();
		Destroy (this);
	}
}
