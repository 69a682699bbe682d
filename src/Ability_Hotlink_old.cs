/*
 * Implements a virus ability that, on a hit, puts an EFFECT_Hotlink component on the target. That
 * component carries the rolled damage, the duration, the caster and a Haste amount in Time Units.
 * Init sets the fixed values and then calls SetLeveledStats, which picks damage and Haste by
 * invested points. The text methods build rich-text descriptions wrapped in color tags. Execute
 * rolls the hit, plays sound and particle, waits, then calls ApplyVirus or records a miss before
 * completing.
 */
using UnityEngine;
using System.Collections;
using ChromaSDK = Corale.Colore.Core;

[System.Serializable]
public class Ability_Hotlink_old : Ability
{
private string mod = "<color=#76DC0F>";
private string esc = "</color>";
private string gry = "<color=grey>";
/// <summary>
/// _speedMod is the Haste amount shown in the texts and copied onto each new EFFECT_Hotlink in
/// ApplyVirus.
/// </summary>
private int _speedMod;private int speedAmount;

public Ability_Hotlink_old ()
		{
		 	
		}

public override void Init(){
	_name = "Virus: Hotlink";
	_tuMod = .3f;
	_duration = 5;
	_cooldown = 1;
	_isVirus = true;
	// This call must come last in Init, since it overwrites _dmgMod and _speedMod for the current
	// rank.
	SetLeveledStats(this.PointsInvested());
}


	
public override void SetLeveledStats ( int points  )
	{
		// Points outside 0 to 3 match no case and leave the previous values; for example, 2 points
		// give _dmgMod .2, shown as 20%.
		switch(points){
		case 0:
			_dmgMod = .1f;
			_speedMod = 10;
			break;
		case 1:
			_dmgMod = .1f;
			_speedMod = 10;
			break;
		case 2:
			_dmgMod = .2f;
			_speedMod = 15;
			break;
		case 3:
			_dmgMod = .3f;
			_speedMod = 20;
			break;
				
		}
		
	}
		
public override string GetDescriptiveText (){
	var txt = string.Empty;
	txt += "Infect the target with a Hotlink virus.\n";
	// Mathf.Round(_dmgMod*100) turns a modifier such as .3 into 30 for display, and the same
	// figure is used for both the damage and the increase.
	txt += "Each turn Hotlink deals "+ mod + Mathf.Round(_dmgMod*100) + "%" + esc + " weapon damage " ;
	txt += "and increases damage by " + mod + Mathf.Round(_dmgMod*100) + "%" + esc + " weapon damage.";
	txt += "\n" + _duration + " turn duration. ";
	txt += "\n\nWhen Hotlink deals damage your allies gain Haste, reducing the cost of their actions by " + mod + _speedMod + esc + " Time Units.";
		
	if (this.PointsInvested() >= 3)
		txt += "\n" + optiText;
	return txt;
}

public override string GetMenuText () {
	var txt = GetDescriptiveText();
	
	// Below 2 points the grey rank-three preview is appended after the full description.
	if(this.PointsInvested() < 2)
		txt += "\n" + _rankThreeTextPreview + gry + optiTextPreview +esc;
	
	return txt;
}

public override string GetMenuText_NextLevel () {
	var txt = string.Empty;
	txt += "Hotlink deals " + mod + Mathf.Round(_dmgMod*100) + "%" + esc + " weapon damage and grants Haste " ;
	txt += "for " + mod + _speedMod + esc + " Time Units. " ;

	if(this.PointsInvested() == 2)
		txt +=  "\n" + _rankThreeText + mod + optiText + esc;
	
	return txt;
}

public override int GetTuCost (){
	// With weapon TUCost 50 and _tuMod .3, 50/5 is 10, times .3 is 3, rounded 3, times 5 is 15,
	// plus _casterTuMod; results under 5 are raised to 5.
	var cost = (int) (Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
	if (cost < 5)
		cost = 5;
	return cost; 
}
	
public override int GetSpeedMod (float mod){
	// Same rounding to steps of 5 as GetTuCost, but with the given modifier and no caster
	// modifier.
	var mod_ = (int) (Mathf.Round(_casterWeapon.TUCost / 5 * mod) * 5 );
	if (mod_ < 5)
		mod_ = 5;
	return mod_; 
	
}

public override int GetTooltip(FloatingTooltipController tooltip){
	var tu = -1;
	tu = GetTuCost();

	hC = GetHitChance();
	string hitString = GetHitString(hC);
		
	CalculateDamageRange(_dmgMod);
	tooltip.text_damage.text = Mathf.Round (dmgMin) + " - " + Mathf.Round (dmgMax);
	tooltip.SetDamageHeader("DAMAGE PER TURN");
	tooltip.text_TU.text = tu.ToString() + " Time Units";
	tooltip.text_title.text = _name;
	tooltip.text_hit.text = hitString;
	tooltip.text_special.text = "Infect the target with a Hotlink virus, dealing increasing damage each turn and granting Haste to your team. ";
	tooltipCreated = tooltip;
	
	// The tooltip flags failure when the target already carries Hotlink, matching
	// RequirementsAreMet below.
	var found_effect = _target.gameObject.GetComponent<EFFECT_Hotlink>();
	if (found_effect){
		AbilityFail("Target is already infected with Hotlink virus ");
	}
	
	CombatTargetingScript.CreateElipse(_target, true); // create red ring

	return tu;
}
	
public override bool RequirementsAreMet (Character caster, Character target){
	var found_effect = target.gameObject.GetComponent<EFFECT_Hotlink>();
	return found_effect == null;
		
}
	
 
public override IEnumerator Execute (){
	bool success = true;
		
	// success is always true, so the branch further down depends only on isHit.
	bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		
	// PLAY SOUND
	if (isHit)
		PlaySound("event:/abilities/hacker/hotlink", "hit", 1.0f);
	else 
		PlaySound("event:/abilities/hacker/hotlink", "hit", 0.0f);
		
	CreateParticle(isHit);
		
	yield return new WaitForSeconds(1.0f); //extra to allow particle obj to time
 
		// APPLY VIRUS
	if (isHit == success)
		ApplyVirus(_target);
	else
		DoAbility_Miss(_target, 0); // MISS 
		 
	Complete(0.1f);
}

public override void HotLinkTriggered(Character target){
	StartCoroutine(CreateParticleOnTab(Resources.Load("Prefabs/EFX/Effects/Abilities/Hacker/Hotlink/Hotlink_Tab_Particle") as GameObject, target));	
}


public override void CreateParticle(bool isHit){
	var particle_ = ParticleManagerScript.CreateParticleByPath("Prefabs/EFX/Effects/Abilities/Hacker/Hotlink/Hacker_Hotlink_Spell", _target, false);
		
	// Searches every child transform for one named "Head" and moves the particle there, offset
	// -0.1 on z; with no match it stays where it was created.
	var children = _target.gameObject.GetComponentsInChildren(typeof(Transform));
	foreach(Transform tr in children){
		if(tr.name=="Head")
		{
				var particlePos = tr.gameObject; //does this grab bone or child mesh?
				particle_.transform.position = particlePos.transform.position+  new Vector3(0,0,-0.1f);
			break;
		}
	}
	 
	particle_.GetComponent<HackerSpell>().isHit = isHit;
}

public override void ApplyVirus(Character target){
	// An existing Hotlink is removed first, so a target never carries two.
	var ae = target.gameObject.GetComponent<EFFECT_Hotlink>();
	if(ae != null)
		ae.RemoveEffect();
		
	CalculateDamageRange(_dmgMod);
	ae = target.gameObject.AddComponent<EFFECT_Hotlink>();	
	ae.stack = 1;
	// Damage is rolled once, within the range CalculateDamageRange just set from _dmgMod, and cast
	// to int for the effect.
	ae.dmg = (int)UnityEngine.Random.Range(dmgMin, dmgMax);
	ae.isDebuff = true;
	ae.duration = _duration;
	ae.caster = _caster;
	ae.target = target;
	ae._speedMod = _speedMod;
		
	// From 3 points the hit also runs HackerOptimization.
	if(this.PointsInvested() >= 3)
		HackerOptimization();
}
		 

}
