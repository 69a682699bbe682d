/*
 * Implements a charge-based rocket barrage. SM_Inflict_Burn adds one charge, capped at rokkitz.
 * Execute spends every charge by picking a random enemy slot per charge, shuffling the picks and
 * launching one rocket every 0.1 s. Each rocket's SlerpControl reports back to
 * SM_SlerpControlComplete, which damages living targets near the landing point, at rank 2
 * strengthens a Burn on each survivor, and at rank 3 drops bomblets. CombatStart attaches a
 * PASSIVE_Hellfire pointing back to this ability, and MissionStart clears charges.
 */
using UnityEngine;
using System.Collections;
using System;
[Serializable]

public class Ability_HellfireSalvo : Ability {
	
	/// <summary>
	/// Charge cap. Init overwrites it through SetLeveledStats with 10, 15 or 20; for point counts
	/// outside 0 to 3 no case matches and these initial values stay.
	/// </summary>
	private int rokkitz		= 15;
	private float burn		= 0.25f;
	private int rokkitBomba	= 3;
	
	private SlerpControl attackParticle;
	private float impactRange	= 0.3f;
	private float hitRange		= 0.3f;
	/// <summary>
	/// Hit counter for bomblets. It counts hit characters, not rockets, so one rocket hitting two
	/// enemies adds 2. It is reset at the start of Execute and each time it reaches rokkitBomba.
	/// </summary>
	private int strike			= 0;
	
	private GameObject rocketParticle;
	private GameObject impactParticle;
	
	public int charges;
	private int	chargeMax		= 20;
	private int	burnBoostDuration	= 1;
	private float burnDmgBoost	= 0.3f;
	
	private PASSIVE_Hellfire _passiveEffect;
	
	public virtual void SM_Inflict_Burn () {
		charges++;
		// With a cap of 10, an eleventh burn leaves charges at 10.
		charges = Mathf.Clamp(charges,0,rokkitz);
	}
	
	public override void Init () {
		_name		= "Hellfire Salvo";
		_tuMod		= 1.0f;
		_cooldown	= 4;
		_dmgMod		= 0;
		_duration	= 3;
		_useReqMetText = "Requires at least 1 charge";
		SetLeveledStats(PointsInvested());
		
		rocketParticle	= (GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Hellfire/HellfireRocket");
	}
	
	public override void AbilityIcon_Enable (AbilityIcon aI) {
		// The icon particle appears only once charges are full.
		if(charges >= rokkitz){
			aI.SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Prototype/ArmCannon/ArmCannon_Icon_Particle"));
		}
	}
	
	public override bool RequirementsAreMet (Character caster, Character target) {
		_caster = caster;
		// Records the caster as a side effect; one charge is enough to cast.
		return charges > 0;
	}
	
	public override void CombatStart () {
		if ( PointsInvested() <= 0 ) return;
		if( !CombatManagerScript )
			CombatManagerScript = CombatManager.GetInstance();
		
		_caster = null;
		if(CombatManagerScript){
			Character[] gunners;
			gunners = CombatManagerScript.GetPlayerArray();
			for(int i = 0; i < gunners.Length; i++){
				// The first living-slot player whose class is Soldier becomes the caster; the loop
				// stops there.
				if( gunners[i] && ((gunners[i]) as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.Soldier ){
					_caster = gunners[i];
					break;
				}
			}
		}
		
		if ( _caster && _caster.GetIsAlive() == true ) {
			// The passive is added only for a live caster, so with no Soldier no charges can come
			// from it.
			_passiveEffect = _caster.gameObject.AddComponent<PASSIVE_Hellfire>();
			_passiveEffect.reference = this;
			_passiveEffect.caster = _caster;
		}
		
	}
	public override void MissionStart () {
		charges = 0;
	}
	
	public override void SetLeveledStats (int points) {
		// Ranks 0 and 1 share the same stats.
		switch( points ) {
			case 0:
			case 1:
				_dmgMod			= 0.4f;
				rokkitz			= 10;
				burn			= 0.10f;
				break;
			case 2:
				_dmgMod			= 0.45f;
				rokkitz			= 15;
				burn			= 0.20f;
				break;
			case 3:
				_dmgMod			= 0.5f;
				rokkitz			= 20;
				burn			= 0.3f;
				break;
		}
	}
	
	public override string GetDescriptiveText () {
		string msg				= string.Empty;
		
		// Later paragraphs are appended only once their rank is reached.
		msg += "If you "+ burnWord +" a target, "+ _name +" gains 1 charge. Max "+lC+rokkitz+lCe+" charges. ";
		msg += "Activate to use all charges and launch a rocket for every charge. ";
		
		msg += "\n\nEach rocket strikes randomly on the battlefield and deals "+lC+Mathf.Round(_dmgMod*100)+"%"+lCe+" weapon damage if it hits an enemy. ";

		if( PointsInvested() >= 2 )
			msg += "\n\nIf a rocket strikes a target afflicted by "+burnWord+", boost the effect duration by "+lC+burnBoostDuration+lCe+" and the damage "+lC+Mathf.Round(burnDmgBoost*100)+"%"+lCe+".";
		
		if( PointsInvested() >= 3 ) {
			msg += "\n\n"+GetBombletsText(false);
			msg += "\nEvery 3rd rocket that hits an enemy drops a bomb.";
		}
		
		return msg;
	}
	
	public override string GetMenuText () {
		string msg = GetDescriptiveText();
		
		// Appends greyed previews of rank features the player does not have yet.
		if( PointsInvested() < 1 )
			msg += "\n"+_rankTwoTextPreview+lG+"If a rocket strikes a target afflicted by Burn, boost the effect duration by "+burnBoostDuration+" and the damage "+Mathf.Round(burnDmgBoost*100)+"%."+lCe;
		if( PointsInvested() < 2 ) {
			msg += "\n"+_rankThreeTextPreview+lG+GetBombletsText(true);
			msg += "\nEvery 3rd rocket that hits an enemy drops a bomb."+lCe;
		}
		return msg;
	}
	
	public override string GetMenuText_NextLevel () {
		string msg = string.Empty;
		msg += "Max "+lC+rokkitz+lCe+" rockets that deal "+lC+Mathf.Round(_dmgMod*100)+"%"+lCe+" weapon damage.";
		
		// Only the feature unlocked by the next rank is added.
		if( PointsInvested() == 1 )
			msg += "\n"+_rankTwoText+lC+"If a rocket strikes a target afflicted by Burn, boost the effect duration by "+burnBoostDuration+" and the damage "+Mathf.Round(burnDmgBoost*100)+"%."+lCe;
		if( PointsInvested() == 2 ) {
			msg += "\n"+_rankThreeText+lC+GetBombletsText(false);
			msg += "\nEvery 3rd rocket that hits an enemy drops a bomb."+lCe;
		}
		
		return msg;
	}
	
	public override int GetTuCost () {
		// Rounds the weapon cost to a multiple of 5 scaled by _tuMod, then adds _casterTuMod. For
		// example, TUCost 37 with mod 1 gives 7 rounded, times 5, for a cost of 35. Results below
		// 5 are raised to 5.
		int cost = (int)(Mathf.Round(_casterWeapon.TUCost/5*_tuMod)*5 + _casterTuMod);
		if(cost < 5 ) cost = 5;
		return cost;
	}
	
	public override int GetTooltip (FloatingTooltipController tooltip) {
		if( BombletControl.GetInstance() ) BombletControl.GetInstance().CleanList();
		int tu = -1;
		tu = GetTuCost();
		CalculateDamageRange(_dmgMod);
		tooltip.text_TU.text		= tu+" Time Units";
		
		tooltip.text_title.text		= _name;
		
		if( charges <= 0) {
			tooltip.text_special.text	= "Inflict Burn on targets to gain charges for "+_name+".";
		}else{
			tooltip.text_special.text	= "Use all "+charges+" charges to shoot all the rockets!";
			// The minimum is one rocket's minimum; the maximum assumes every rocket hits for full
			// damage.
			tooltip.text_damage.text	= Mathf.Round(dmgMin)+" - "+Mathf.Round(dmgMax*charges);
			tooltip.text_damage_header.text= "DAMAGE ("+charges+" / "+rokkitz+" CHARGES)";
		}
		
		tooltip.text_hit.text		= "?!?!";
		tooltipCreated				= tooltip;
		ShowRandomTargeting();
		TargetAllMobs(true);
		
		//if no charges, we can't use this ability
		if( charges <= 0) {
			AbilityFail(_useReqMetText+" - Burn some fools!");
		}
		return tu;
	}

	public override IEnumerator Execute () {
		strike = 0;
		int launched = 0;
		_completeDelay = 0;
		var rokkitList = new System.Collections.Generic.List<GameObject>();
		var slots = CombatManagerScript.GetMobSlots();
		// One pick per charge, with replacement, so a slot can receive several rockets. The int
		// Range excludes slots.Count.
		for(var total = charges; total > 0; total--){
			rokkitList.Add(slots[UnityEngine.Random.Range(0,slots.Count)].gameObject);
		}
		// Swaps each position with a random index, which randomises the firing order.
		for(var ix = 0; ix < rokkitList.Count; ix++){
			var r = UnityEngine.Random.Range(0, rokkitList.Count);
			var temp = rokkitList[r];
			rokkitList[r] = rokkitList[ix];
			rokkitList[ix] = temp;
		}
		foreach( GameObject i in rokkitList ) {
			// Destroyed slot objects are skipped and add no delay.
			if( i ) {
				ShootRokkitAt(i.gameObject);
				launched++;
				yield return new WaitForSeconds(0.1f);
				// Each rocket adds 0.1 s, so five rockets complete after 0.6 s.
				_completeDelay += 0.1f;
			}
		}
		
		// Charges are cleared only after every rocket is launched.
		charges = 0;
		Complete(_completeDelay+0.1f);
	}
	
	private void ShootRokkitAt (GameObject tar) {
		DoChromaEffect(7);
		GameObject newObj	= GameObject.Instantiate(rocketParticle, new Vector3(-1, -0.1f, -0.1f), Quaternion.identity);
		SlerpControl sc		= newObj.GetComponent<SlerpControl>();
		sc.startLoc 		+= new Vector3(0.1f,0.1f,0);
		//launch from left or right
		int side 			= 0;
		// A 50/50 chance mirrors the start point; side tells the sound event which side fired.
		if( UnityEngine.Random.Range(0,100) < 50 ) {
			sc.startLoc.x		= -sc.startLoc.x;
			side				= 1;
		}else{
			side				= 0;
		}
		PlayPositionalFMODEvent("event:/abilities/soldier/hellfire_atk", null, "side",side);
		sc.targetLoc 		= tar.transform.position;
		// Jitter of up to ±0.3 on x and z equals hitRange, so a rocket can land far enough from
		// its slot to miss.
		sc.targetLoc.x 		+= UnityEngine.Random.Range(-impactRange,impactRange);
		sc.targetLoc.z 		+= UnityEngine.Random.Range(-impactRange,impactRange);
		sc.arc				= UnityEngine.Random.Range(0.4f,0.6f);
		// Routes the completion callback back here; tagPhrase lets the handler ignore other arcs.
		sc.Listener			= gameObject;
		sc.tagPhrase		= "HELLFIRE";
		sc.gameObject.transform.parent = CombatManagerScript.BattleBox.transform;
		sc.SetBounce();
	}
	
	public override void SM_SlerpControlComplete (SlerpControl s) {
		if(s.tagPhrase != "HELLFIRE") return;
		PlaySound("event:/abilities/soldier/hellfire_xpl",s.targetCharacter);
		DoScreenShake(0.03f, 1);
		DoChromaEffect();
		var hitTargets = new System.Collections.Generic.List<Character>();
		float dist = 0;
		// Collects targets within hitRange of the landing point before applying any damage.
		foreach(Character t in _targets){
			if(t && t.GetIsAlive() == true){
				dist = Vector3.Distance(s.gameObject.transform.position,t.transform.position);
				if(dist <= hitRange){
					hitTargets.Add(t);
				}
			}
		}
		float dmg = 0;
		foreach(Character h in hitTargets){
			if(h){
				// Counts every hit target, even one that died before its damage was applied.
				strike++;
				if(h.GetIsAlive() == true){
					CalculateDamageRange(_dmgMod);
					dmg = UnityEngine.Random.Range(dmgMin,dmgMax);
					InflictDamage(h,_caster,dmg,true,true,true);
				
					if(PointsInvested() >= 2){
						if(h.GetIsAlive()) {
							
							EFFECT_Burn[] trails = h.gameObject.GetComponents<EFFECT_Burn>();
							if( trails.Length > 0 ) {
								// When several Burns are stacked, only one random Burn is boosted.
								EFFECT_Burn randomBurn = trails[ UnityEngine.Random.Range(0,trails.Length) ];
								if( randomBurn ) {
									randomBurn.duration	= randomBurn.duration + burnBoostDuration;
									randomBurn.baseDuration = randomBurn.duration;
									// Amount 10 becomes 13 (ceil of 3); amount 7 becomes 10 (ceil
									// of 2.1).
									randomBurn.amount		= randomBurn.amount + Mathf.Ceil(randomBurn.amount*burnDmgBoost);
									randomBurn.Refresh();
								}
							}
						}
					}
				}
				
				if( PointsInvested() >= 3 ) {
					if( strike >= rokkitBomba ) {
						strike = 0;
						SoldierBomblets();
					}
				}
				
			}
		}
		// The rocket object is removed after its impact is resolved.
		if( s ) Destroy( s.gameObject );
	}
}
