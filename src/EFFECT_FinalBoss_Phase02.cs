/*
 * Runs the final boss's second phase: damaging elemental hits on the boss feed a stacking damage
 * boost to the matching cannon, or to the boss for Energy, while damage the boss takes heals its
 * most wounded cannon. At 1 health the boss gains invulnerability once, and EffectUpdate, which
 * also resets the repeat-hit guard each tick, ends the phase and starts phase three.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EFFECT_FinalBoss_Phase02 : Effect 
{
	private FinalBossControl fbc;
	private CombatManager cm;
	public Character fireCannon;
	public Character chemicalCannon;
	public Character naniteCannon;
	public Character voidCannon;
	public bool phaseTwoComplete;
	private bool alive = true;
	public List<Character> cannons = new List<Character>();
	private Character lastPlayer = null;
	private ElementType lastElement = ElementType.Null; 
	public GameObject boostParticle;
	public Color energyColor;
	public Color fireColor;
	public Color chemicalColor;
	public Color naniteColor;
	public Color voidColor;
	private MA_Boss bossMode;
	private bool immuneDeployed = false;
	public GameObject shieldParticle;
	private EFFECT_Invulnerable inv;
	
	/// <summary>
	/// Replaces any existing cannon boost on c with one new boost sized this effect's amount plus
	/// the old boost's amount, then flies a tinted particle from the boss to c.
	/// </summary>
	private void Boost(Character c, string n)
	{
		if(caster==null)return;
		if(!caster.GetIsAlive()) return;
		if(c==null)return;
		if(!c.GetIsAlive())return;
		var boostAmount = amount;
		
		Effect[] myEffects = c.gameObject.GetComponents<Effect>();
		// Only the first effect tagged with the boost name is merged and removed; e.g. amount 0.1
		// over an old 0.2 gives 0.3, shown as 30%.
		foreach(Effect ef in myEffects){
			if(ef!=null && ef.internal_name == "FINAL_BOSS_CANNON_BOOST"){
				boostAmount += ef.amount;
				ef.RemoveEffect();
				break;
			}
		}
		
		var boost = c.gameObject.AddComponent<EFFECT_ModDamageCaused>();
		boost.internal_name = "FINAL_BOSS_CANNON_BOOST";
		boost.display_name = n + " Boost";
		boost.display_description = n+" damage caused increased by "+Mathf.Round(boostAmount*100)+"%.";
		boost.isPersistent = true;
		boost.Init(c, caster, boostAmount, -1);
		
		if(boostParticle!=null){
			GameObject fx = GameObject.Instantiate(boostParticle, caster.myHitFx.transform.position,Quaternion.identity);
			SlerpControl sc = fx.GetComponent<SlerpControl>();
			ParticleSystem[] particles = fx.gameObject.GetComponentsInChildren<ParticleSystem>(true);
			for (var p=0;p<particles.Length;p++)
			{
				if(particles[p] != null)
				{
					// Tints every child particle system with the colour matching the boost name;
					// other names leave the prefab's colours.
					switch(n) {
						case "Energy":
							particles[p].startColor = energyColor;
							break;
						case "Fire":
							particles[p].startColor = fireColor;
							break;
						case "Nanite":
							particles[p].startColor = naniteColor;
							break;
						case "Chemical":
							particles[p].startColor = chemicalColor;
							break;
						case "Void":
							particles[p].startColor = voidColor;
							break;
					}
				}
			}
			sc.startLoc = caster.myHitFx.transform.position;
			sc.targetLoc = c.myHitFx.transform.position;
			sc.SetBounce();
		}
	}
	
	
	public override float IncomingAttack(Character attacker, float amount, ElementType type)
	{
		// lastPlayer and lastElement are cleared in EffectUpdate, so each attacker gets one boost
		// per element between updates; a different element or attacker counts again.
		if(attacker == lastPlayer && type == lastElement) return 0; //prevent players from using multihit elements to boost themselves
		lastPlayer = attacker;
		lastElement = type;
		// Only positive amounts boost; elements outside the five listed boost nothing but still
		// update the guard.
		if(amount>0){
			switch(type) {
				case ElementType.Energy:
					Boost(caster, "Energy");
					break;
				case ElementType.Fire:
					Boost(fireCannon, "Fire");
					break;
				case ElementType.Nanite:
					Boost(naniteCannon, "Nanite");
					break;
				case ElementType.Chemical:
					Boost(chemicalCannon, "Chemical");
					break;
				case ElementType.Void:
					Boost(voidCannon, "Void");
					break;
			}
		}
		return 0;
	}
	
	public override void Start()
	{
		if(caster == null) caster = gameObject.GetComponent<Character>();
		if(cm == null) cm = CombatManager.GetInstance();
		fbc = FinalBossControl.GetInstance();
		isSyndrome = true;
		display_name = "Overlord";
		display_description = "The Overlord is absorbing energy from incoming elemental damage.";
		base.Start();
	}
	
	public override void SM_TookDamage(float d)
	{
		if(cm==null)cm = CombatManager.GetInstance();
		if(cannons.Count <=0) return;
		
		var lowestHealth = Mathf.Infinity;
		Character lowestHealthCannon = null;
		foreach(Character c in cannons){
			// Picks the living, not-full cannon with the lowest current health; ties keep the
			// earliest in the list.
			if(c!=null && c.GetIsAlive() && c.GetHealth() != c.GetMaxHealth() && c.GetHealth() < lowestHealth){
				lowestHealth = c.GetHealth();
				lowestHealthCannon = c;
			}
		}
		// The boss's damage d is given back to that one cannon; the flinch runs even if no cannon
		// was healed.
		if(lowestHealthCannon!=null)lowestHealthCannon.RestoreHealth(d);
		StartCoroutine(FlinchCannons());
		
		if(caster==null)caster = gameObject.GetComponent<Character>();
		// Adds the invulnerability effect only the first time the boss's health reaches 1 or less.
		if(!immuneDeployed && caster.GetHealth() <=1 )
		{
			immuneDeployed = true;
			inv = caster.gameObject.AddComponent<EFFECT_Invulnerable>();
			inv.display_name = "Overlord";
			inv.display_description = "The Overlord seems invulnerable to harm!";
			inv.caster = caster;
			inv.target = caster;
			inv.spawnThisParticleOnMob = shieldParticle;
		}
	}
	
	/// <summary>
	/// Flinches the cannons one by one with a short random pause between each, skipping missing
	/// ones.
	/// </summary>
	private IEnumerator FlinchCannons() {
		if(fireCannon!=null) {
			fireCannon.DoFlinch();
			yield return new WaitForSeconds(Random.Range(0.01f, 0.1f));
		}
		if(naniteCannon!=null) {
			naniteCannon.DoFlinch();
			yield return new WaitForSeconds(Random.Range(0.01f, 0.1f));
		}
		if(voidCannon!=null) {
			voidCannon.DoFlinch();
			yield return new WaitForSeconds(Random.Range(0.01f, 0.1f));
		}
		if(chemicalCannon!=null) chemicalCannon.DoFlinch();
	}
	
	public override float EffectUpdate()
	{
		if(phaseTwoComplete) return 0;
		lastPlayer = null;
		lastElement = ElementType.Null;
		
		// Health of 1 or less ends the phase: the boss-mode ability is told of the death, health
		// drops to 0, phase three begins and this effect removes itself.
		if(caster.GetHealth()<=1)alive = false;
		if(!alive)
		{
			var ba = gameObject.GetComponent<MA_Boss>();
			ba.SM_Died();
			phaseTwoComplete = true;
			caster.SetHealth(0);
			caster.UpdateTab();
			fbc.BeingPhase03();
			RemoveEffect();
			return 1f; //effect has finished its job
		}else{
			return 0;
		}
	}
	
	public override void RemoveEffect()
	{
		if(spawnedParticle!=null)Destroy(spawnedParticle);
		Destroy(this);
	}
}
