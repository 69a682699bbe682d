/*
 * Spends the caster's void energy in fixed chunks and fires one homing bolt at the target for each
 * chunk. Execute spends energy and spawns a bolt particle per chunk on a shrinking delay; each
 * particle's SlerpControl gets this object as Listener and a tag, and on arrival
 * SM_SlerpControlComplete rolls damage and counts crits. The bolt flagged final, or a missing or
 * dead target, starts TorrentComplete, which applies rank-3 vulnerability and calls Complete. Menu
 * and tooltip text read the values SetLeveledStats stores, so Init must run before them.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Torrent : Ability{

	float dmgBoost = .02f;
	float voidPower = .05f;
	float dmgStack;
	
	int ve;
	
	SlerpControl particleScript;
	PASSIVE_VoidEnergy voidEnergyEffect;

	public float torrentDelay = 1;
	
	public GameObject p_attack;
	public GameObject p_impact;

	float boostCrit = .02f;
	int crits; //for rank 3
	/// <summary>
	/// Guards TorrentComplete so its effects run once, even though several bolts or a dead target
	/// can each start it.
	/// </summary>
	bool torrentIsComplete;

	/// <summary>
	/// Distance at which a bolt's spawn point sits from the stage origin, measured as |x| + |y| in
	/// DoAttackParticle.
	/// </summary>
	public float p_attackRadius = .5f;

	// All abilities need an Init() function

	public override void Init(){
		
		_name = "Torrent";
		_tuMod = 1.0f;	// Modifier percentage for ability time unit cost
		_cooldown = 5;	// Number of turns for ability cooldown
		_abilityCanMiss = false;

		// Sets the rank data
		// Requires all Ability needs a SetLeveledStats() function!
		
		SetLeveledStats(this.PointsInvested());
	}
	
	// Set the stats according the level the rank
	// Requires all Ability needs a SetLeveledStats() function!
	
	override public void SetLeveledStats(int points){
		
		// Zero and one points share rank-one values. Any other count leaves whatever values were
		// stored before.
		switch (points){
			
			case 0:case 1:
				_dmgMod = .3f;       // Modifier percentage for ongoing damage
				voidCost = 7;
				dmgBoost = .01f;
				break;
			
			case 2:
				_dmgMod = .32f;       // Modifier percentage for ongoing damage
				voidCost = 6;
				dmgBoost = .02f;
				break;
			
			case 3:
				_dmgMod = .35f;       // Modifier percentage for ongoing damage
				voidCost = 5;
				dmgBoost = .03f;
				break;
		}

		// Built after the switch so the text shows the cost for the current rank.
		_useReqMetText = "Requires " + voidCost + " Void Energy";
	}
	

	// Menu Information
	
	public override string GetDescriptiveText(){
		
		string s = string.Empty;
		
		s += "Consume all " + voidWord + " to channel raw power directly into the target, firing a bolt for every " + lC + voidCost + lCe + " energy that " ;
		s += "deals " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage.";
		if (this.PointsInvested() >= 2){
			s += "\n\nEach bolt boosts crit chance of the next " + lC + Mathf.Round(boostCrit*100) + "%" + lCe;
			if (this.PointsInvested() >= 3)
				s += " and crits make the target " + vulnerableWord + ", boosting damage taken " + lC + "1%" + lCe + " until their next turn.";
			else 
				s+= ".";
		}
		s += "\n\n" + _name + " cannot miss or be dodged, but cannot penetrate shields.";
		return s;
	}

	public override string GetMenuText(){
		
		string s = GetDescriptiveText();

		if (this.PointsInvested() < 1)
			s += "\n" + _rankTwoTextPreview + lG + "Each bolt boosts crit chance of the next " + Mathf.Round(boostCrit*100) + "%." + lCe;		
		
		if (this.PointsInvested() < 2)
			s += "\n" + _rankThreeTextPreview + lG + "Crits make the target Vulnerable, boosting damage taken 1% until their next turn." + lCe;	

		return s;
	}

	public override string GetMenuText_NextLevel(){
		string s = string.Empty;
		s += "Fire a bolt every " + lC + voidCost + lCe + " points of energy that " ;
		s += "deals " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage.";

		if (this.PointsInvested() == 1)
			s += "\n" + _rankTwoText + lC + "Each bolt boosts crit chance of the next " + Mathf.Round(boostCrit*100) + "%." + lCe;		
		
		if (this.PointsInvested() == 2)
			s += "\n" + _rankThreeText + lC + "Crits make the target Vulnerable, boosting damage taken 1% until their next turn." + lCe;	

		return s;
	}

	// Action tooltip
	
	public override int GetTuCost(){

		// Rounds the weapon cost, scaled by _tuMod, to a multiple of five and then adds the caster
		// modifier. For example, TUCost 20 with _tuMod 1 and no caster modifier gives 20/5 = 4,
		// then 4 * 5 = 20.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost/5 * _tuMod)*5 + _casterTuMod);
		if (tuCost < 5)
			tuCost = 5;

		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip){

		bool isTrue = true;

		// Reads current energy so the damage range and the failure message match what Execute
		// would spend.
		voidEnergyEffect = GetVoidEnergy(_caster);
		ve = voidEnergyEffect.GetVoidEnergy();
		int tuCost = 5;
		
		tuCost = GetTuCost();

		CalculateDamageRange(_dmgMod);

		_critChanceMod = 0;

		tooltip.text_TU.text = tuCost.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = string.Empty;
		if (ve >= voidCost){
			// The shown range is per-bolt damage times the bolt count. For example, 20 energy at
			// cost 6 gives 3 bolts.
			int shots = ve / voidCost;
			if (shots > 0)
				tooltip.text_damage.text = Mathf.Round(dmgMin*shots).ToString() + " - " + Mathf.Round(dmgMax*shots).ToString();
		}
		tooltip.text_special.text = "Consume all Void Energy to attack multiple times. ";

		if (this.PointsInvested() >= 3)
			tooltip.text_special.text += "Crits add Vulnerability, boosting damage taken. ";

		tooltip.text_special.text += "Cannot miss or be dodged.";

		tooltipCreated = tooltip;

		tooltip.ShowVoidCost(voidCost); // shows void icon in the tooltip

		// Failure messages are added after the tooltip is filled, so the text stays visible
		// alongside the reason.
		if (ve < voidCost)
			AbilityFail(_useReqMetText);

		if (_target.GetIsShielded() == isTrue)
			AbilityFail(_name + " cannot penetrate shields.");

		CombatTargetingScript.CreateElipse(_target, true);
		
		return tuCost;
	}
	
	// Requirement Check

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		bool isTrue = true;
		voidEnergyEffect = GetVoidEnergy(caster);
		ve = voidEnergyEffect.GetVoidEnergy();

		if (ve < voidCost)
			return false;

		if (target.GetIsShielded() == isTrue)
			return false;

		return true;
	}

	// DO ACTION

	public override IEnumerator Execute(){

		// Reset per cast because these fields persist on the component between uses.
		torrentIsComplete = false;

		dmgStack = 0;
		voidEnergyEffect = GetVoidEnergy(_caster);
		ve = voidEnergyEffect.GetVoidEnergy();

		crits = 0;
		_critChanceMod = 0;

		bool isHit = true;
		int hits = 0;
		float expendedEnergy = 0;
		// Integer division, so leftover energy below one chunk is not spent. For example, 20
		// energy at cost 6 fires 3 bolts and leaves 2.
		int boltCount = ve / voidCost;

		float shotDelay = torrentDelay;
		// Each wait shrinks by this step, so waits run torrentDelay, then 3/4, 1/2 and 1/4 of it
		// for four bolts, speeding the volley up.
		float shotDelayMod = torrentDelay/boltCount;

		if (boltCount <= 0){
			Complete(0);
			yield break;
		}

		bool finalBolta = false;

		for (int i = 0; i < boltCount; i++){

			// Energy is taken per bolt, so breaking out early leaves the energy for the unfired
			// bolts in place.
			voidEnergyEffect.SM_LoseVoidEnergy(voidCost);
			if (i == boltCount-1)
				finalBolta = true;
			// DO DAMAGE PROCCESSING
			
			if (isHit){
				// A false result means the target is gone or dead and TorrentComplete has already
				// been started.
				if (!DoAttackParticle(isHit, finalBolta)){
					break;
				}
				// crit rage add
				if (this.PointsInvested() >= 2){
					// The crit bonus builds up with every bolt fired and is cleared only in
					// TorrentComplete.
					_critChanceMod += boostCrit;
				}
				hits++;
			} else {
				if (!DoAttackParticle(isHit, finalBolta))
					break;
			}

			DoChromaEffect();

			yield return new WaitForSeconds(shotDelay);
			shotDelay -= shotDelayMod;
			// Floor matters only past twenty bolts, when a step would drop below 0.05 seconds.
			if (shotDelay < .05f)
				shotDelay = .05f;
		}			
	}
	
	IEnumerator TorrentComplete(){

		if (!torrentIsComplete){
			torrentIsComplete = true;

			if (this.PointsInvested() >= 3 && crits > 0){
				// Vulnerability scales at 1% per crit counted across all bolts.
				ApplyVulnerable(_target, _caster, crits*.01f);
				crits = 0;
			}

			yield return new WaitForSeconds(.5f);
			_critChanceMod = 0;
			// Completion is deferred by half a second so the last impact can play out.
			Complete(.1f);
		}
	}
	
	public override void SM_SlerpControlComplete(SlerpControl script){

		bool isTrue = true;

		if (!script)
			return;
		
		// Ignores arrivals from particles that other abilities spawned.
		if (script.tagPhrase != "VoidPsyker_Torrent")
			return;

		if (!script.targetCharacter){
			StartCoroutine(TorrentComplete());
			return;
		}
		else if (!script.targetCharacter.GetIsAlive()){
			StartCoroutine(TorrentComplete());
			return;
		}

		CalculateDamageRange(_dmgMod);
		
		float dmgDone = Random.Range(dmgMin, dmgMax);
		// Every landed bolt deals at least 1 damage.
		if (dmgDone < 1)
			dmgDone = 1;
		
		if (script.isHit == isTrue){
			
			// A true result from InflictDamage is counted in crits, which feeds rank-3
			// vulnerability.
			if (InflictDamage(script.targetCharacter, _caster, dmgDone, true, true, true)) // WUP WUP CRIT RAGE
				crits++;
			DoImpactParticle(script.gameObject.transform.position);
		} else 
			DoAbility_Miss(script.targetCharacter, (int)dmgDone);
			
		// Only the last bolt ends the ability here, so the earlier bolts do not finish it early.
		if (script.isFinal)
			StartCoroutine(TorrentComplete());
	}
	
	virtual public bool DoAttackParticle(bool hit, bool isFinal){
		
		if (!_target){
			StartCoroutine(TorrentComplete());
			return false;
		} else if (!_target.GetIsAlive()){
			StartCoroutine(TorrentComplete());
			return false;
		}
		
		// The particle emitter is placed somehwere on the stage, and then
		// Flies to the target.
		Vector3 posOrigin = new Vector3(0, 0, -0.1f);
		float radius = p_attackRadius;
		
		// Splitting the radius between x and y places spawn points on a diamond around the origin.
		// With radius .5, rx .2 gives ry .3.
		float rx = Random.Range(0, radius);
		float ry = radius - rx;
		
		// Random.Range on integers excludes 100, so each sign flips 51 times in 100.
		if (Random.Range(0,100) <= 50) rx = -rx;
		if (Random.Range(0,100) <= 50) ry = -ry;
		posOrigin.x += rx;
		posOrigin.y += ry;
		
		PlayPositionalFMODEvent("event:/abilities/void_psyker/torrent_atk", _target);
		GameObject particle = Instantiate(p_attack, posOrigin, Quaternion.identity);
		// Assign properties on the script for the new instance
		particleScript = particle.GetComponent<SlerpControl>();      
		particleScript.isHit = hit;
		particleScript.isFinal = isFinal;
		// Arrival callbacks come back to this object, and SM_SlerpControlComplete handles them.
		particleScript.Listener = gameObject;           
		particleScript.tagPhrase = "VoidPsyker_Torrent";
		particleScript.startLoc = posOrigin;
		particleScript.targetCharacter = _target;
		particleScript.targetLoc = _target.myHitFx.transform.position;

		// Misses are aimed half a unit to either side of the hit point.
		if (!hit){
			if (Random.Range(0,100) <= 50)
				particleScript.targetLoc.x += -.5f;
			else
				particleScript.targetLoc.x += .5f;
		}

		return true;
	}
	

	override public void DoImpactParticle(Vector3 impactPosition){

		PlayPositionalFMODEvent("event:/abilities/void_psyker/torrent_hit", _target);
		GameObject particle = Instantiate(p_impact, impactPosition, Quaternion.identity);    
		// Each impact adds a small shake, so a long torrent shakes once per landed bolt.
		DoScreenShake(.05f, 2);
	}
	
}
