/*
 * Implements a two-use ranged attack: the first use charges and the second fires one hit roll for
 * weapon damage scaled by _dmgMod, with a hit bonus from rank two. The field phase carries the
 * state between uses and is read by the display, tooltip and Execute methods. IsArmEnhanced()
 * forces the firing phase on every check. Firing resets phase to 1, as do combat start or end,
 * berserk end and using another ability while charged. The isRiggo and isUnitNine flags skip the
 * malfunction roll, the meter preview and the malfunction text.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Ability_ArmCannon : Ability {
	/// <summary>
	/// Time-unit multipliers for the charge use and the fire use; both go through GetTuCost.
	/// </summary>
	private float _chargeTuMod = 0.5f;
	private float _shootTuMod = 0.5f;
	private int hitBoost = 30;
	public GameObject armCannonIcon;
	public bool isRiggo;
	public bool isUnitNine;
	private EFFECT_ArmCannonCharging charger;
	/// <summary>
	/// 1 means the next use charges; 2 means the next use fires.
	/// </summary>
	private int phase = 1;
	private PASSIVE_Prototype prototype;
	public GameObject attackParticle;
	public bool isChanneling;
	public Ability_Thunderclap unitNineThunderclap;

	public override void Init ()
	{
		_name = "Arm Cannon";
		_internalName = "PROTO_ARMCANNON";
		_cooldown = 2;
		Crit_Pierce_Shields = true;
		_tuMod = _chargeTuMod;
		_baseErrorChance = 3;
		TargetsSingleEnemy = true;
		SetLeveledStats(PointsInvested());
	}

	public override void RefreshDisplay ()
	{
		// An enhanced arm jumps straight to the firing phase, so name, icon, TU multiplier and
		// crit are set for firing.
		if ( IsArmEnhanced() ){
			phase = 2;
		}
		if ( phase == 1 ){
			_name = "Charge Arm Cannon";
			_iconSprite = _defaultSprite;
			_tuMod = _chargeTuMod;
			_abilityCanCrit = false;
		}

		if ( phase == 2 ){
			_name = "Fire Arm Cannon";
			_iconSprite = _iconSpriteAlt;
			_tuMod = _shootTuMod;
			_abilityCanCrit = true;
		}
	}

	public override void SetLeveledStats ( int points )
	{
		// Points 0 and 1 share stats. Any value outside 0 to 3 leaves the previous _dmgMod and
		// hitBoost in place. hitBoost only takes effect once two points are invested.
		switch(points)
		{
		case 0:
		case 1:
			_dmgMod = 1.5f;
			hitBoost = 30;
			break;
		case 2:
			_dmgMod = 1.75f;
			hitBoost = 30;
			break;
		case 3:
			_dmgMod = 2.0f;
			hitBoost = 30;
			break;
		}
	}

	public override void AbilityIcon_Exit ( AbilityIcon aI )
	{
		// Restores the meter when the pointer leaves the icon; AbilityIcon_Enter previews it with
		// the error chance.
		if (isRiggo || isUnitNine) { return; }
		if ( Proto() ){
			Proto().UpdateMeter();
		}
	}

	public override void AbilityIcon_Enter ( AbilityIcon aI )
	{
		if (isRiggo || isUnitNine) { return; }
		if ( Proto() ){
			Proto().UpdateMeter(_baseErrorChance);
		}
	}

	public override void AbilityIcon_Enable ( AbilityIcon aI )
	{
		if (IsArmEnhanced()) { phase = 2; }
		if ( phase == 2 && aI ){ aI.SpawnParticle(armCannonIcon); } 
	}

	public override string GetDescriptiveText ()
	{
		return GetMenuText ();
	}

	public override string GetMenuText ()
	{
		string newStr = string.Empty;
		newStr += "<color=#72caee>1st use:</color> Charge your Arm Cannon.\nIf Arm Cannon is not used next turn, it will reset. \n\n";
		// For example, a _dmgMod of 1.75 shows as 175%.
		newStr += "<color=#72caee>2nd use:</color> Deal " + lC + Mathf.Round((_dmgMod*100)) + "%" + lCe + " weapon damage";	

		// Rank two text mentions only the hit bonus; rank three and above also mentions shield
		// piercing.
		if (PointsInvested() >= 2 && PointsInvested() < 3) newStr += " with a bonus " + lC + "+" + hitBoost + "%" + lCe + " hit chance";
		if (PointsInvested() >= 3) newStr += " that pierces shields with a bonus " + lC + "+"+hitBoost+"%" + lCe + " hit chance";
		newStr += ".";

		if (!isRiggo && !isUnitNine){
			newStr += "\n";
			newStr += errorDisclaimer + _baseErrorChance + "%. ";
			newStr += errorLong;
		}

		// Both rank previews are shown only while fewer than two points are invested.
		if (PointsInvested() < 2)
			newStr += "\n" + _rankTwoTextPreview + lG + "Arm Cannon has a bonus +" + hitBoost + "% hit chance." + lCe + "";
		if (PointsInvested() < 2)
			newStr += "\n" + _rankThreeTextPreview + lG + "Arm Cannon damage pierces shields." + lCe + "";

		return newStr;
	}

	public override string GetMenuText_NextLevel()
	{
		string newStr = string.Empty;

		newStr += "Deal " + lC + Mathf.Round((_dmgMod*100)) + "%" + lCe + " weapon damage.";

		if (PointsInvested() == 1)
			newStr += "\n" + _rankTwoText + lC + "Arm Cannon has a bonus +" + hitBoost + "% hit chance." + lCe + "";
		if (PointsInvested() == 2)
			newStr += "\n" + _rankThreeText + lC + "Arm Cannon damage pierces shields." + lCe + "";

		return newStr;
	}

	public override string GetMenuTuText ()
	{
		return "Charge : " + GetTuCost(_chargeTuMod) + " Time Units ("+Mathf.Round(_chargeTuMod*100)+"% weapon speed)\nAttack : "+GetTuCost(_shootTuMod)+" Time Units ("+Mathf.Round(_shootTuMod*100)+"% weapon speed)";
	}

	public override int GetTuCost(float mod){
		// Example: a TUCost of 40 with mod 0.5 gives 40/5 = 8, times 0.5 is 4, rounded to 4, times
		// 5 is 20, plus _casterTuMod. Any result below 5 is raised to 5.
		int cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * mod)*5 + _casterTuMod);
		if (cost < 5) 
			cost = 5;
		
		return cost;
	}

	public override int GetTooltip ( FloatingTooltipController tooltip )
	{		
		int tuCost = -1;
		// Building the tooltip has side effects. It updates phase, _abilityCanCrit, _hitMod and
		// the damage range, caches the prototype component and stores the tooltip.
		if (IsArmEnhanced()) { phase = 2; }
		if ( phase == 1 ){
			tuCost = GetTuCost(_chargeTuMod);
			_abilityCanCrit = false;
		}
		if ( phase == 2 ){
			tuCost = GetTuCost(_shootTuMod);
			_abilityCanCrit = true;
		}
		// _hitMod is reset before the hit chance is read, so the preview uses the same rule as
		// Use_ArmCannon.
		_hitMod = 0;
		if (PointsInvested() >= 2){
			_hitMod = hitBoost;
		}
		CalculateDamageRange(_dmgMod);
		hC = GetHitChance();
		string hitPreText = GetHitString(hC);
		tooltip.text_TU.text = tuCost.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		if(!isRiggo || !isUnitNine){
			if (!prototype) { prototype = _caster.gameObject.GetComponent<PASSIVE_Prototype>(); }
		}
		tooltipCreated = tooltip;
		if ( phase == 1 ){
			tooltip.text_special.text = "Charge your Arm Cannon. Fire next turn for "+Mathf.Round((_dmgMod*100)) + "% weapon damage";
			if (PointsInvested() >= 3) tooltip.text_special.text += " that pierces shields.";
			else tooltip.text_special.text += ".";
		}
		if ( phase == 2 ){
			tooltip.text_special.text = "Blast the target";
			if (PointsInvested() >= 3) tooltip.text_special.text += " with a shield piercing attack.";
			else tooltip.text_special.text += ".";
			// An enhanced arm stays in phase 2 after firing, so the warning that the charge is
			// lost applies only without enhancement.
			if (!IsArmEnhanced()) tooltip.text_special.text += "\nThe charge is lost if not fired this turn. ";
			tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
			tooltip.text_hit.text = hitPreText;
			CombatTargetingScript.CreateElipse(_target, true);
		}

		return tuCost;
	}

	public override IEnumerator Execute ()
	{
		if (isUnitNine) 
			isChanneling = true;

		switch (phase){
		case 1: StartCoroutine( Charge_ArmCannon() );
			DoChromaEffect(0);
			break;
		case 2: StartCoroutine( Prep_ArmCannon() );
			DoChromaEffect(1);
			break;
		}
		// Returns an empty enumerator at once. The started coroutine does the work and ends the
		// turn through Complete.
		return new object[0].GetEnumerator();
	}

	private IEnumerator Prep_ArmCannon(){
		if(!isRiggo && !isUnitNine){
			// If MalfunctionResolution returns true, the shot is abandoned. Otherwise it waits out
			// the resolve time and still fires.
			if (MalfunctionCheck(_baseErrorChance)){
				if (MalfunctionResolution(this)) {
					yield return null;
					yield break;
				}
				yield return new WaitForSeconds (GetErrorResolveTime());
			}		
		}
		Use_ArmCannon();
	}

	public virtual IEnumerator Charge_ArmCannon (){
		// Phase moves to 2 before the delay, and Override_IgnoreCooldown lets the follow-up shot
		// be used despite the cooldown.
		phase = 2;
		CreateMessage(_caster.GetName() + " is charging Arm Cannon... ", 1);
		charger = _caster.gameObject.AddComponent<EFFECT_ArmCannonCharging>();
		charger.reference = this;
		PlaySound("event:/abilities/prototype/arm_cannon_charge");
		yield return new WaitForSeconds(0.8f);
		Override_IgnoreCooldown = true;
		Complete (0.1f);
	}

	public virtual void Use_ArmCannon (){
		PlaySound("event:/abilities/prototype/arm_cannon_atk");
		CalculateDamageRange(_dmgMod);
		// Damage is rolled before the hit check, so a miss can still report the rolled amount.
		float rand = Random.Range(dmgMin, dmgMax);
		_hitMod = 0;
		if (PointsInvested() >= 2){
			_hitMod = hitBoost;
		}
		bool cHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		DoAttackParticle (cHit);
		if (cHit){
			InflictDamage(_target, _caster, rand, false, false, true );
			DoScreenShake(0.02f, 1);
			ApplyShieldDamage(_target);
		}else{
			DoAbility_Miss(_target, (int)rand);
		}
		// After a shot the charge is cleared. An enhanced arm goes back to phase 2 with the
		// cooldown ignored, so it can fire again without charging.
		phase = 1;
		if (charger) charger.RemoveEffect();
		if (IsArmEnhanced() ){
			Override_IgnoreCooldown = true;
			phase = 2;
		}else{
			Override_IgnoreCooldown = false;
		}
		if (isUnitNine) 
			isChanneling = false;
		Complete (0.1f);
	}

	private void DoAttackParticle (bool isHit){
		// Spawned at the origin and moved by (0.1, 0.1). Half the time x is mirrored, so 0.1
		// becomes -0.1.
		GameObject particle = GameObject.Instantiate(attackParticle, new Vector3(0, 0, 0), Quaternion.identity);
		particle.gameObject.SendMessage("SM_SetTarget", _target.myHitFx, SendMessageOptions.DontRequireReceiver);
		particle.transform.position = particle.transform.position + new Vector3(0.1f, 0.1f, 0);
		if (Random.Range(0,100)<50){
			Vector3 pos; float newPosX = -particle.transform.position.x; pos = particle.transform.position; pos.x = newPosX; particle.transform.position = pos;
		}
		return;
	}

	public override void SM_AbilityUse (Ability ability){
		// Using any other ability while charged discards the charge, unless the arm is enhanced.
		if (!IsArmEnhanced() && ability != this && phase == 2){
			phase = 1;
			if (charger) charger.RemoveEffect();
		}
	}

	public override bool RequirementsAreMet ( Character caster, Character target )
	{
		// Blocked only while the linked Thunderclap is channeling; with no link set, the ability
		// is always allowed.
		return !unitNineThunderclap || !unitNineThunderclap.isChanneling;
	}

	public override void SM_CombatStart ()
	{
		phase = 1;
	}

	public override void SM_CombatOver (){
		base.SM_CombatOver();
		phase = 1;
	}

	public override void BerserkEnded ()
	{
		phase = 1;
	}
}
