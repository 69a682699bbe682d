/*
 * A melee ability that spends every combo point on the target, making one strike per point, with
 * each strike firing the weapon's ShotCount hits. Init sets the base stats, then SetLeveledStats
 * picks the hidden per-point damage for the invested rank. GetTooltip previews the TU cost and
 * damage with the same formula that Attack uses, and flags failure when requirements are unmet.
 * Execute spawns a particle, stores the starting combo points in the shared field cp, and then
 * runs Attack. Attack spends the points one at a time, ramps crit chance, and may apply a Death
 * Note.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Flurry : Ability
{
	float dmgModHidden = 0.5f;
	float critBoost = 0.05f;
	float hitBoost = 0.03f;
	
	public override void Init() {
		_name = "Flurry";
		_cooldown = 3;
		_dmgMod = 0.5f;
		_tuMod = 0.3f;
		_useReqMetText = "Requires Melee Weapon";
		_useCasterWeapon = true;
		
		SetLeveledStats(PointsInvested());
	}
	
	/// <summary>
	/// Ranks 0 and 1 share values, and any count outside 0–3 leaves the fields as they are.
	/// </summary>
	public override void SetLeveledStats(int points) {
		switch(points) {
			case 0:
			case 1:
				dmgModHidden = 0.3f;
				hitBoost = 0.03f;
				break;
			case 2:
				dmgModHidden = 0.4f;
				hitBoost = 0.03f;
				break;
			case 3:
				dmgModHidden = 0.5f;
				hitBoost = 0.05f;
				break;
		}
	}
	
	public override string GetMenuTuText()
	{
		return GetTuCost() + " Time Units per attack (" + Mathf.Round(_tuMod * 100) + "% weapon speed)";
	}
	
	public virtual int GetFlurryTuCost(int cp) {
		// The weapon TU cost is scaled by _tuMod, snapped to a multiple of 5, and then multiplied
		// by cp. For example, weapon cost 20 with _tuMod 0.3 gives 20/5=4, 4*0.3=1.2, which rounds
		// to 1, times 5 = 5 per point, so 3 points cost 15 before _casterTuMod is added.
		int TUCost = (int)(Mathf.Round( (_casterWeapon.TUCost / 5) * _tuMod ) * 5);
		TUCost *= cp;
		
		TUCost += _casterTuMod;
		
		// With cp 0 the cost is only _casterTuMod, so this floor keeps it at 5 or more.
		if (TUCost < 5) TUCost = 5;			// MINIMUM (usually because of bonus affects)
		
		
		return TUCost;
	}
	
	public override string GetDescriptiveText()
	{
		string txt = string.Empty;
		txt += "Consume all " + CPS + " to attack the target once per point. Each attack deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ";
		txt += "plus " + lC + this.ComboPointDamageDisplay(_dmgMod, dmgModHidden) + lCe + " per point.";
		
		// The extra lines appear only at the rank that unlocks them: the crit ramp from 2, the
		// Death Note from 3.
		if(PointsInvested() >= 2) {
			txt += "\n\nEach attack boosts crit chance of the next " + lC + Mathf.Round(critBoost * 100) + "%" + lCe;
			if(PointsInvested() >= 3)
				txt += " and if used with " + lC + "5" + lCe + " Combo Points, the final attack adds a " + deathNoteWord + ", granting a chance for your crits to instantly kill enemies";
			else
				txt += ".";
		}
		
		txt += "\n\nTime Unit cost increases " + lC + Mathf.Round(_tuMod * 100) + "%" + lCe + " per Combo Point.";
		
		return txt;
	}
	
	public override string GetMenuText() {		
		string txt = GetDescriptiveText();
		
		// Each preview shows only while its rank is still locked.
		if (PointsInvested() < 1) { txt += "\n" + _rankTwoTextPreview + lG + "Each attack boosts crit chance of the next " + Mathf.Round(critBoost * 100) + "%." + lCe; }
		if (PointsInvested() < 2) { txt += "\n" + _rankThreeTextPreview + lG + "If used with 5 Combo Points, the final attack applies a Death Note, granting a chance for your crits to instantly kill enemies." + lCe; }
		
		return txt;
	}
	
	public override string GetMenuText_NextLevel() {		
		string txt = string.Empty;
		
		txt += "Deals " + lC + this.ComboPointDamageDisplay(_dmgMod, dmgModHidden) + lCe + " per Combo Point.";
		
		// Only the line for the next rank to unlock is shown.
		if (PointsInvested() == 1) { txt += "\n" + _rankTwoText + lC + "Each attack boosts crit chance of the next " + Mathf.Round(critBoost * 100) + "%." + lCe; }
		if (PointsInvested() == 2) { txt += "\n" + _rankThreeText + lC + "If used with 5 Combo Points, the final attack applies a Death Note, granting a chance for your crits to instantly kill enemies." + lCe; }

		return txt;
	}
	
#region tooltip
	public override int GetTooltip(FloatingTooltipController tooltip) {
		int TUCost = -1;
		// Clears any crit bonus built up by an earlier Attack so the preview starts from zero.
		_critChanceMod = 0;
		cp = GetComboPointsOnTarget(_target, _caster);
		TUCost = GetFlurryTuCost(cp);
		
		// DAMAGE PART ->
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		// These give the range for a single strike. The shown total at 140 multiplies this range
		// by cp.
		if (cp > 0) {
			dmgMin *= _dmgMod + ComboPointDamageFor(_dmgMod, dmgModHidden, cp);
			dmgMax *= _dmgMod + ComboPointDamageFor(_dmgMod, dmgModHidden, cp);
		}
		else {		// No combo points on target
			dmgMin *= _dmgMod;
			dmgMax *= _dmgMod;
		}
		
		
		dmgMin += dmgMin * _casterDmgMod;
		dmgMax += dmgMax * _casterDmgMod;

		//CHANCE ABILITY WILL CONNECT
		hC = GetHitChance();
		string hT = GetHitString(hC);
		
		//ABILITY TEXT ->
		tooltip.text_TU.text = TUCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_hit.text = hT;
		
		if (cp > 0) {
			tooltip.text_special.text = "Consumes all Combo Points to attack " + cp + " times. ";
			
			if (PointsInvested() >= 2) {
				tooltip.text_special.text += "Each attack boosts crit chance";
				if (PointsInvested() >= 3 && cp >= 5)
					tooltip.text_special.text += " and final attack adds Death Note";
				tooltip.text_special.text += ".";
			}
		
			tooltip.text_damage.text = Mathf.Round(dmgMin * cp) + " - " + Mathf.Round(dmgMax * cp);
			tooltip.SetDamageHeader("TOTAL DAMAGE " + ComboPointDamageText(cp));
		}
		else {
			tooltip.text_special.text = "Requires Combo Points on target.";
		}

		
		tooltipCreated = tooltip;
		
		// The failure checks run after the text is filled, so the tooltip still shows numbers
		// while marking the ability as failed.
		if (_casterWeapon.isMelee == false)
			AbilityFail(_useReqMetText);
		
		if (GetComboPointsOnTarget(_target, _caster) == 0)
			AbilityFail("Requires Combo Points on target.");

		
		CombatTargetingScript.CreateElipse(_target, true);
		
		return TUCost;
	}
	
	public override bool RequirementsAreMet(Character caster, Character target) {
		// Reads the caster's current weapon rather than the cached _casterWeapon.
		if (caster.Inventory.GetWeapon().isMelee == false) return false;
		if (GetComboPointsOnTarget(target, caster) == 0) return false;
		
		return true;
	}
#endregion
	


	
	public override IEnumerator Execute() {
		DoAttackParticle();

		// cp is captured before any point is spent, so the damage formula and the Death Note check
		// in Attack keep the starting count while ConsumeComboPoint lowers the live one.
		cp = GetComboPointsOnTarget(_target, _caster);
		_completeDelay = 0.2f;
		
		yield return StartCoroutine( Attack(GetComboPointsOnTarget(_target, _caster)) );

		yield return new WaitForSeconds(0.2f);
		Complete(0.1f);
	}
	
	NinjaFlurryController poseControl;
	public GameObject particleMale;
	public GameObject particleFemale;
	
	private void DoAttackParticle() {
		GameObject NewItemGO = null;
		// Chooses the prefab by caster gender. Attack also calls this method for every shot, so
		// each hit spawns a new randomly posed particle.
		if (casterGender == "Male")
			NewItemGO = MonoBehaviour.Instantiate(particleMale, _target.myHitFx.transform.position + new Vector3(0, 0, -0.10f), Quaternion.identity);
		else
			NewItemGO = MonoBehaviour.Instantiate(particleFemale, _target.myHitFx.transform.position + new Vector3(0, 0, -0.10f), Quaternion.identity);
		
		poseControl = NewItemGO.GetComponent<NinjaFlurryController>();
		poseControl.DoRandomPose();
		
		PlaySound("event:/abilities/cyber_ninja/flurry");
	}
	
	
	
	int cp;
	
	private IEnumerator Attack(int strikeCounter) {   
		float damage = 0;
		bool hitOrMiss = true;
		int dmgTotal = 0;
		int counter = _caster.Inventory.GetWeapon().ShotCount;
		float shotTotal = counter;
		
		float shotTimer = _caster.Inventory.GetWeapon().ShotDelay;
		
		
		// For example, 3 strikes, ShotDelay 0.2 and ShotCount 2 give 3*(0.2*2+0.2)=1.8 seconds,
		// which matches the per-shot waits plus the wait after each strike.
		_completeDelay = strikeCounter * ((shotTimer * shotTotal) + shotTimer);
		
		
		_damageCaused = 0;
		_hitTarget = false;
		
		int temp = 0;
		int strikeTotal = strikeCounter;
		int tempb = 1;
		_critChanceMod = 0;
		
		// The loop stops early if the target is destroyed or dead, and the remaining points are
		// then left unspent.
		while(strikeCounter > 0) {
			if (!_target) {	// Sometimes target deletes on death
				break;
			}
			if (_target.GetIsAlive() == false) { 	// (enemies) Target Killed
				break;
			}
			temp++;
			tempb = 1;
			
			counter = _caster.Inventory.GetWeapon().ShotCount;
			
			while(counter > 0) {
				tempb++;
				DoAttackParticle();
				PlayWeaponSoundEvent(0);
				
				if(CombatManagerScript.HitCheck(_caster, _target) == hitOrMiss) {
					ParticleManagerScript.CreatePlayerWeaponParticle(_caster, _target);
					dmgMin = _casterWeapon.DamageMin;
					dmgMax = _casterWeapon.DamageMax;
					
					damage = Random.Range(dmgMin, dmgMax);
					
					// COMBO POINT DETERMINATION
					damage *= _dmgMod + ComboPointDamageFor(_dmgMod, dmgModHidden, cp);
					
					damage += damage * _casterDmgMod;
					
					// Strike damage is split across the weapon's shots, so the whole strike adds
					// up to about one full scaled hit.
					damage = Mathf.Round(damage / shotTotal);
					
					_damageCaused += damage;
										
					if (damage < 1) damage = 1;
					
					// dmgTotal counts only the hits that InflictDamage reports as landed.
					if (InflictDamage(_target, _caster, damage) == true) 
						dmgTotal += (int)damage;
					
					_hitTarget = true;
					
					
				}
				else {
					DoAbility_Miss(_target, (int)damage);
				}
				counter--;
				
				DoChromaEffect(Random.Range(0, 12));
				
				if (shotTimer > 0)
					yield return new WaitForSeconds(shotTimer);
				
				
			}
			
			strikeCounter--;
			
			// One point is spent per strike, not per shot.
			ConsumeComboPoint(_target, _caster, 1);

			// The bonus builds up: after three strikes at rank 2 it is 0.15.
			if (PointsInvested() >= 2)
				_critChanceMod += critBoost;
			
			// temp counts strikes, so the Death Note lands only after the fifth strike of a Flurry
			// that began with exactly 5 points.
			if (PointsInvested() >= 3 && cp == 5 && temp == 5) {	// START with FULL combo Points (otherwise shenanigans)
				ApplyDeathNote(_target, _caster, this);
			}
			
			yield return new WaitForSeconds(shotTimer);
		}
		// Shield damage is applied once, if any shot hit.
		if (_hitTarget == hitOrMiss) ApplyShieldDamage(_target);	
	}
	
	
	

}
