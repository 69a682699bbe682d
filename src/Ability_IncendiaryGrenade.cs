/*
 * Implements a grenade ability that strikes a chosen enemy plus up to two neighbours picked by
 * slot position, dealing weapon-scaled damage and setting each hit target burning. Init sets
 * defaults and then rescales them through SetLeveledStats from invested points. GetTooltip builds
 * the damage preview and calls CalculateSecondaryTargets, which fills the three target fields that
 * AoeAttack later reads, so a tooltip must be built before Execute resolves the attack. Execute
 * spawns the toss effect, plays the sound, waits 2.7 seconds and only then runs AoeAttack.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_IncendiaryGrenade : Ability {
	
	/// <summary>
	/// Written only by CalculateSecondaryTargets and read by AoeAttack; the left and right fields
	/// stay null where a slot has no neighbour on that side.
	/// </summary>
	private Character target_center;
	private Character target_left;
	private Character target_right;
	
	private float _dotDmgMod; 
	private float _dotDmgMod_base = 0.2f; 
	private float _dotDmgMod_perPoint = 0.2f;
	private float _secondaryDmgMod; 
	private float _secondaryDmgMod_base = 0.1f; 
	private float _secondaryDmgMod_perPoint = 0.1f;
	private float _dmgMod_base = 0.2f;
	private float _dmgMd_perPoint = 0.2f;
	
	private int _duration_base = 3;
	private int _duration_perPoint = 0;
	
	private GameObject trapParticle;
	
	public override void Init(){
		_name = "Incendiary Grenade";
		_icon = "Grenade_Fire";
		
		_tuMod = 1.0f;
		_cooldown = 3;
		
		_dmgMod = 0.35f;
		_duration = 3;
		
		SetLeveledStats(PointsInvested());
	}
	
	/// <summary>
	/// Zero points is treated like one point; e.g. 3 points give _dmgMod 0.8, _secondaryDmgMod 0.4,
	/// _dotDmgMod 0.8 and _duration 3. Any count outside 0–5 only logs and leaves the previous
	/// values, which after Init means _dmgMod 0.35 and _duration 3.
	/// </summary>
	public override void SetLeveledStats(int points){
		if (points == 0){

			_dmgMod = _dmgMod_base + _dmgMd_perPoint * 1;
			_secondaryDmgMod = _secondaryDmgMod_base + _secondaryDmgMod_perPoint * 1;
			_dotDmgMod = _dotDmgMod_base + _dotDmgMod_perPoint * 1;
			_duration = _duration_base + _duration_perPoint * 1;
		}
		else if (points == 1 || points == 2 || points == 3 || points == 4 || points == 5){
			
			_dmgMod = _dmgMod_base + _dmgMd_perPoint * points;
			_secondaryDmgMod = _secondaryDmgMod_base + _secondaryDmgMod_perPoint * points;
			_dotDmgMod = _dotDmgMod_base + _dotDmgMod_perPoint * points;
			_duration = _duration_base + _duration_perPoint * points;
		}
		else
			Debug.Log("ERROR: Could not find a case for PointsInvested() = "+points);
	}
	
	public override string GetDescriptiveText(){
		string dialog = string.Empty;
		dialog += "Toss an "+_name+", at up to 3 targets for "+ (_dmgMod * 100) +"% weapon damage and burning for "+ (_dotDmgMod * 100) +"% damage caused per turn for "+_duration+" turns. ";
		dialog += "Periodic damage caused by "+_name+" ignores any Shield on the target. ";
		_descriptionLineCount = 6; 
		return dialog;
	}
	
	public override string GetMenuText(){
		string dialog = string.Empty;
		dialog += "Toss an "+_name+", at up to 3 targets for "+ (_dmgMod * 100) +"% weapon damage and burning for "+ (_dotDmgMod * 100) +"% damage caused per turn for "+_duration+" turns. ";
		dialog += "Periodic damage caused by "+_name+" ignores any Shield on the target. ";
		return dialog;
	}
	
	public override string GetMenuText_NextLevel(){
		string dialog = string.Empty;
		dialog += "Toss an "+_name+", at up to 3 targets for "+ lC + (_dmgMod * 100) +"%"+ lCe +" weapon damage and burning for "+ lC + (_dotDmgMod * 100) +"%"+ lCe +" damage caused per turn for "+_duration+" turns. ";
		dialog += "Periodic damage caused by "+_name+" ignores any Shield on the target. ";
		return dialog;
	}
	
	public override int GetTuCost(){
		
		// Snaps the scaled weapon cost to a multiple of 5 before adding the caster modifier; e.g.
		// TUCost 40, _tuMod 1 and _casterTuMod 0 give 40/5 = 8, rounded 8, times 5 = 40.
		int tu = (int) (Mathf.Round(_casterWeapon.TUCost/5 * _tuMod) * 5 + _casterTuMod); //rounding to nearest multiple of 5
		if (tu < 5) tu = 5; // minimum tu of 5
		
		return tu;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip){
		int tu = -1;
		tu = GetTuCost();
		
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		// Preview uses the centre multiplier only; e.g. weapon 10–20 with _dmgMod 0.8 and
		// _casterDmgMod 0.25 shows 8–16, then 10–20.
		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;
		
		//bonus damage from caster's skills
		if (_casterDmgMod != 0){
			dmgMin += dmgMin * _casterDmgMod;
			dmgMax += dmgMax * _casterDmgMod;
		}
		
		hC = GetHitChance();
		string hitString = GetHitString(hC);
		
		tooltip.text_TU.text = tu.ToString() +" Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin)+" - "+Mathf.Round(dmgMax);
		tooltip.text_hit.text = hitString;
		tooltip.text_special.text = "Burn damaged targets for "+ (_dotDmgMod * 100) +"% damage caused for "+ _duration + " turns. Burn ignores Armor. ";
		
		tooltipCreated = tooltip;

		// Also refreshes target_center, target_left and target_right, which the attack depends on.
		CalculateSecondaryTargets();	
		return tu;
	}
		
	public override IEnumerator Execute(){
		DoAttackParticle();
		PlaySound("event:/abilities/soldier/incendiary");
		yield return new WaitForSeconds(2.7f);
		AoeAttack();
	}
	
	public override void DoAttackParticle(){
		GameObject g = (GameObject) Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Grenade/Soldier_GrenadeToss_Incendiary"),_target.transform.position,Quaternion.identity);
		
		// Mirrors the effect horizontally when the target's x scale is not zero or positive, so it
		// faces the same way as the target.
		if (!(_target.transform.localScale.x >= 0)){
			float n = -g.transform.localScale.x;
			Vector3 v = g.transform.localScale;
			v.x = n;
			g.transform.localScale = v;
		}
	}
	
	/// <summary>
	/// Slot mapping: 0 takes m1 right and m2 left, 1 takes m3 right and m0 left, 2 takes m0 right
	/// and m4 left, 3 only m1 left, 4 only m2 right; any other slot id gets no neighbours. The
	/// centre ellipse is drawn last, with true.
	/// </summary>
	private void CalculateSecondaryTargets(){
		CombatTargetingScript.ClearElipseArray();
		UpdateMobSlots();
		int id = _target.GetSlotId();
		target_center = _target;
		target_left = null;
		target_right = null;
		
		if (id == 0){
			CombatTargetingScript.CreateElipse(m1, false);
			target_right = m1;
			CombatTargetingScript.CreateElipse(m2, false);
			target_left = m2;
		}
		else if (id == 1){
			CombatTargetingScript.CreateElipse(m3, false);
			target_right = m3;
			CombatTargetingScript.CreateElipse(m0, false);
			target_left = m0;
		}
		else if (id == 2){
			CombatTargetingScript.CreateElipse(m0, false);
			target_right = m0;
			CombatTargetingScript.CreateElipse(m4, false);
			target_left = m4;
		}
		else if (id == 3){
			CombatTargetingScript.CreateElipse(m1, false);
			target_left = m1;
		}
		else if (id == 4){
			CombatTargetingScript.CreateElipse(m2, false);
			target_right = m2;
		}
		
		CombatTargetingScript.CreateElipse(_target, true);
	}
	
	private void AoeAttack(){
		bool hit = true;
		int id = _target.GetSlotId();
		
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		//clear targets if dead
		if (target_right != null && !target_right.GetIsAlive())
			target_right = null;
		
		if (target_left != null && !target_left.GetIsAlive())
			target_left = null;
		
		float damage;
		
		//center target	
		if (CombatManagerScript.HitCheck(_caster, target_center, _hitMod) == hit){
			damage = Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			
			//bonus damage from caster's skills
			damage += damage * _casterDmgMod;
			
			InflictDamage(target_center, _caster, damage, true, true, true);
			ApplyBurn(target_center, damage * _dotDmgMod);
			// Only the centre target receives shield damage.
			ApplyShieldDamage(target_center);
		}else
			CombatManagerScript.CreatePopUpMessageFloating(target_center, "MISS");
		
		//target left
		if (target_left != null)
		if (CombatManagerScript.HitCheck(_caster, target_left, _hitMod) == hit){
			damage = Random.Range(dmgMin, dmgMax);
			damage *= _secondaryDmgMod;
			
			//bonus damage from caster's skills
			damage += damage * _casterDmgMod;
			
			InflictDamage(target_left, _caster, damage, true, true, true);
			ApplyBurn(target_left, damage * _dotDmgMod);
		}else
			CombatManagerScript.CreatePopUpMessageFloating(target_left, "MISS");

		//target right
		if (target_right != null)
		if (CombatManagerScript.HitCheck(_caster, target_right, _hitMod) == hit){
			damage = Random.Range(dmgMin, dmgMax);
			damage *= _secondaryDmgMod;
			
			//bonus damage from caster's skills
			damage += damage * _casterDmgMod;
			
			InflictDamage(target_right, _caster, damage, true, true, true);

			ApplyBurn(target_right, damage * _dotDmgMod);
		}else
			CombatManagerScript.CreatePopUpMessageFloating(target_right, "MISS");
		
		// Runs whether or not any target was hit.
		Complete(0.1f);
	}
	
	public virtual void ApplyBurn(Character target, float amount){
		// Any EFFECT_Burn already on the target has RemoveEffect called on it before a new
		// component is added and initialised with this amount and _duration.
		if(target.GetComponent<EFFECT_Burn>() != null)
			target.GetComponent<EFFECT_Burn>().RemoveEffect();
		
		
		EFFECT_Burn e = target.gameObject.AddComponent<EFFECT_Burn>();
		e.reference = this;
		e.Init(target, _caster, amount, _duration);
	}
}
