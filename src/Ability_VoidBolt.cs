/*
 * Fires a single-target bolt whose strength follows the caster's void energy. SetLeveledStats
 * fills base and alt damage and energy values by rank, and RefreshDisplay picks one set by
 * comparing current void energy with tip. Execute rolls the hit and plays the bolt and shake
 * scaled by ve. After a short wait it deals damage; at rank 3 it also adds a temporary
 * void-resistance-cancelling effect, removed after a second wait. It then gains void energy and
 * completes. With isRiggo set, the energy check is skipped: ve is fixed at 100, _dmgMod comes
 * straight from SetLeveledStats and no energy is gained.
 */
using System;
using Boo.Lang;
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;

[Serializable]
public class Ability_VoidBolt : Ability {

	private int		tip;			// Void Tip threshold that buffs this ability
	private int		voidGain;			// void energy bonus
	private int		voidGainBase;
	private int		voidGainAlt;
	private float	dmgModBase;		// Getting to update these per ability level depending on stats
	private float	dmgModAlt;
	private string	nameBase;
	private string	nameAlt;
	private int		hitBoost;
	private float	voidBonus;
	private float	_critMod;		// Override crit bonus
	
	public GameObject	p_bolt;
	public GameObject	p_impact;
	/// <summary>
	/// Last void energy read by RefreshDisplay or Execute; the bolt trail, explosion count and
	/// screen shakes scale from it.
	/// </summary>
	private int			ve;
	public bool			isRiggo;
	public string		riggoName;

	/// <summary>
	/// These defaults are overwritten by SetLeveledStats for points 0 to 3; the switch has no
	/// default, so higher points keep whatever values were set last.
	/// </summary>
	public Ability_VoidBolt() {
		tip			= 30;
		voidGain	= 5;
		voidGainBase= 5;
		voidGainAlt	= 10;
		
		dmgModBase	= 1.0f;
		dmgModAlt	= 1.5f;
		nameBase	= "Shadowbolt";
		nameAlt		= "Voidbolt";
		
		hitBoost		= 30;
		voidBonus		= 0.5f;
		_critMod		= 0.10f;

		riggoName		= "";
	}
	
	public override void Init() {
		
		_name			= "Shadowbolt";
		_tuMod			= 1.0f;
		_dmgMod			= 0;
		_cooldown		= 0;
		if (isRiggo) {
			_name			= riggoName;
			_cooldown		= 1;
		}
		
		_hitMod			= 0;

		// For the non-Riggo case _dmgMod stays 0 here until RefreshDisplay copies the base or alt
		// value in; only the Riggo branches of SetLeveledStats set it directly.
		SetLeveledStats(PointsInvested());
	}

	public override void RefreshDisplay() {
		if (isRiggo) return;
		ve	= GetVoidEnergy(_caster).GetVoidEnergy();

		// With tip 30 at rank 3, 30 energy gives Voidbolt at 1.25 damage and 30 gain, while 29
		// gives Shadowbolt at 1.0 and 20.
		if (ve >= tip) {
			_name	    = nameAlt; 
			_dmgMod	    = dmgModAlt;
			voidGain	= voidGainAlt;
		} else {
			_name	    = nameBase; 
			_dmgMod	    = dmgModBase;
			voidGain	= voidGainBase;
		}		
	}
	
	public override void SetLeveledStats(int points) {

		switch (points) {
			case 0:
			case 1:
				dmgModBase		= 0.5f;
				dmgModAlt		= 1.0f;
				voidGainBase	= 10;
				voidGainAlt		= 10;
				if (isRiggo) _dmgMod = 1f;
				break;
			case 2:
				dmgModBase		= 0.75f;
				dmgModAlt		= 1.1f;
				voidGainBase	= 15;
				voidGainAlt		= 20;
				if (isRiggo) _dmgMod = 1.1f;
				break;
			case 3:
				dmgModBase		= 1.0f;
				dmgModAlt		= 1.25f;
				voidGainBase	= 20;
				voidGainAlt		= 30;
				if (isRiggo) _dmgMod = 1.25f;
				break;
		}
	}
	
	public override string GetDescriptiveText() {					
		string details = "";

		if (isRiggo) {
			details+= "Blast the target with Void Energy to deal "+lC+Mathf.Round(_dmgMod*100)+"%"+lCe+" weapon damage.";
			if (PointsInvested() >= 3)
				details+= "\n\n" + _name + " pierces shields and Void resistance.";
		} else {
			details+= vC+"0 - "+tip+" "+lCe+voidWord+" : Blast the target with shadow to deal "+lC+Mathf.Round(dmgModBase*100)+"%"+lCe+" weapon damage and gain "+lC+voidGainBase+lCe+" energy.\n";
			details+= vC+tip+"+ "+lCe+voidWord+" : "+nameBase+" becomes "+nameAlt+".\nDeal "+lC+Mathf.Round(dmgModAlt*100)+"%"+lCe+" weapon damage and gain "+lC+voidGainAlt+lCe+" energy.";

			if (PointsInvested() >= 2) {
				details+= "\n\n" + nameBase+" and "+nameAlt+" have a bonus "+lC+"+"+hitBoost+"%"+lCe+" hit chance";
				if (PointsInvested() >= 3) details+= " and pierce shields and Void resistance";
				details+= ".";
			}
		}
		
		return(details);
	}

	public override string GetMenuText() {
		string details = GetDescriptiveText();
		if (isRiggo) {
			if (PointsInvested() < 2) details+= "\n"+_rankThreeTextPreview+lG+_name+" pierce shields and Void resistance."+lCe;
		} else {
			details+= "\n";
			details+=voidEnergyDisclaimer;
			if (PointsInvested() < 1) details+="\n"+_rankTwoTextPreview+lG+nameBase+" gains a bonus +"+hitBoost+"% hit chance."+lCe;
			if (PointsInvested() < 2) details+="\n"+_rankThreeTextPreview+lG+"Pierce shields and Void resistance."+lCe;
		}

		return(details);
	}

	public override string GetMenuText_NextLevel() {
		string details = "";

		if (isRiggo) {
			details+= _name+" deals "+lC+(int)Mathf.Round(_dmgMod*100)+"%"+lCe+" weapon damage.";
			if (PointsInvested() == 2) details+="\n"+_rankThreeText+lC+_name+" pierces shields and Void resistance."+lCe;
		} else {
			details+= ""+nameBase+" / "+nameAlt+" deals "+lC+(int)Mathf.Round(dmgModBase*100)+"%"+lCe+" / "+lC+(int)Mathf.Round(dmgModAlt*100)+"%"+lCe+" weapon damage ";
			details+= "and gain "+lC+voidGainBase+lCe+" / "+lC+voidGainAlt+lCe+" "+voidWord+".";
			if (PointsInvested() == 1) details+="\n"+_rankTwoText+lC+nameBase+" gains a bonus +"+hitBoost+"% hit chance."+lCe;
			if (PointsInvested() == 2) details+="\n"+_rankThreeText+lC+"Pierce shields and Void resistance."+lCe;
		}

		return(details);
	}
	
	public override int GetTuCost() {
		// Weapon cost is scaled by _tuMod and rounded to a multiple of 5 before the caster
		// modifier is added, e.g. TUCost 20, _tuMod 1, modifier 0 gives 20; the result never drops
		// below 5.
		int tuCost = (int) (Mathf.Round(_casterWeapon.TUCost/5*_tuMod)*5 + _casterTuMod);
		if (tuCost < 5) tuCost = 5;
		return (tuCost);
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip) {

		PASSIVE_VoidEnergy voidEnergyEffect = null;
		if (!isRiggo) voidEnergyEffect = GetVoidEnergy(_caster);
		
		int tuCost = -1;
		tuCost = this.GetTuCost();
		
		// Execute's HitCheck reads _hitMod before Execute resets it, so the rank 2 hit bonus set
		// here is the one used for the roll.
		_hitMod = 0;
		if (PointsInvested() >= 2) _hitMod = hitBoost;
		
		CalculateDamageRange(_dmgMod);
		hC = GetHitChance();
		string hitString = GetHitString(hC);
		
		tooltip.text_TU.text		= tuCost+" Time Units";
		tooltip.text_title.text		= _name;
		tooltip.text_damage.text	= Mathf.Round(dmgMin)+" - "+Mathf.Round(dmgMax);
		tooltip.text_hit.text		= hitString;
		
		if (!isRiggo) {
			tooltip.text_special.text	= "Gain Void Energy on impact.";
			if (PointsInvested() >= 3) tooltip.text_special.text += " Pierces shields and Void resistance.";
		} else {
			tooltip.text_special.text	= "Deal Void damage";
			if (PointsInvested() >= 3) tooltip.text_special.text += " that pierces shields and Void resistance.";
			else tooltip.text_special.text += ".";
		}
		

		tooltipCreated = tooltip;

		CombatTargetingScript.CreateElipse(_target, true);	// Show a target Elipse overlay over the human who will be targeted
		return(tuCost);
	}

	public override IEnumerator Execute() {
		float damage = 0;
		float delay = 0;
		
		// See if this ability will hit
		bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		// Play a sound
		int setting = 0;
		// The sound event's "hit" parameter gets 1 on a hit and 0 on a miss.
		if (isHit) setting	= 1;
		else setting		= 0;
		PlayPositionalFMODEvent("event:/abilities/void_psyker/void_bolt", _target, "hit", setting);

		
		// Energy is read before the particle and travel shake because both scale from ve.
		if (!isRiggo) ve	= GetVoidEnergy(_caster).GetVoidEnergy();
		else ve = 100;
		DoAttackParticle(isHit);
		
		DoTravelShake();
		
		// Waits for the bolt to travel before resolving impact and damage.
		yield return new WaitForSeconds(0.5f);

		dmgMin			= _casterWeapon.DamageMin;
		dmgMax			= _casterWeapon.DamageMax;
		
		
		EFFECT_ModResistance voidBypass = null;
		
		_hitMod = 0;
		if (PointsInvested() >= 2) _hitMod = hitBoost;
		
		if (isHit) {
			
			DoChromaEffect();

			GameObject impact = Instantiate(p_impact, new Vector3(0,0,0), Quaternion.identity);
			impact.transform.position = _target.myHitFx.transform.position;
			
			DoImpactShake();
			
			// With a 10 to 20 roll of 15, _dmgMod 1.25 and caster modifier 0.2: 15 × 1.25 = 18.75,
			// plus 18.75 × 0.2 gives 22.5.
			damage	= Random.Range(dmgMin, dmgMax);
			damage*= _dmgMod;	// Apply ability bonus
			damage += damage * _casterDmgMod; // apply weapon mods

			// Rank 3 inflicts damage with different flags, then cancels positive void resistance:
			// resist 0.3 gives Resist_Void -0.3 until RemoveEffect runs after the 0.2 second wait.
			if (PointsInvested() >= 3) {
				InflictDamage(_target, _caster, damage, false, false, true);

				// Temp pierce void resistance
				float resist = _target.GetResistance(ElementType.Void);
				if (resist > 0) {
					// Add and Init temporary effect
					voidBypass						= _target.gameObject.AddComponent<EFFECT_ModResistance>();
					voidBypass.Resist_Void			= -resist;
					voidBypass.display_name			= "Void Piercing";
					voidBypass.isDebuff				= true;

					voidBypass.Init(_target, _caster, 0, 1);
					yield return null;
				}
			} else
				InflictDamage(_target, _caster, damage, true, true, true);

			// The returned delay is passed to Complete, so the ability finishes only after the
			// energy gain plays.
			if (!isRiggo) delay	= AddVoidEnergy(voidGain, _target, false);
			
			ApplyShieldDamage(_target);
		}
		else {
			// Damage is still 0 on a miss.
			DoAbility_Miss(_target, (int)damage);
		}
		
		yield return new WaitForSeconds(0.2f);
		
		// Kill our temp stat mod
		if (voidBypass) voidBypass.RemoveEffect();
		
		// When HeadExplodeCheck returns true, Complete is not called here.
		if (isRiggo) Complete(0.1f);
		else if (!HeadExplodeCheck(_caster)) Complete(delay);
	}
	
	public override void DoAttackParticle(bool isHit) {
		GameObject bolt	= Instantiate(p_bolt, new Vector3(0,0,0), Quaternion.identity);
		
		VPsyker_Bolt scriptHolder	= bolt.GetComponent<VPsyker_Bolt>();
		
		scriptHolder.startPos	= scriptHolder.startPos + new Vector3(0.1f,0.1f,0);
		// Half the time the start offset is mirrored on x so bolts come from either side.
		if (Random.Range(0,100) < 50) scriptHolder.startPos.x	= -scriptHolder.startPos.x;
		
		if (isHit)
			scriptHolder.targetPos	= _target.myHitFx.transform.position + new Vector3(0,0,0f);
		else
			scriptHolder.targetPos	= _target.myHitFx.transform.position + new Vector3(Random.Range(-0.2f,0.2f),0,1f);
		
		
		// Width grows linearly with energy: ve 100 gives 100/200 × 0.7 = 0.35.
		scriptHolder.myTrail.startWidth	= ((float)ve/200)*0.7f;
		
		// ve/50 is integer division, so 49 gives 0 explosions, 50 gives 1 and 100 gives 2.
		scriptHolder.explosionCount	= (int)Mathf.Round(0+(ve/50));
		
		scriptHolder.go		= true;
	}
	
	public virtual void DoTravelShake() {
		// ve 30 gives a shake strength of 0.01; the impact shake doubles this to 0.02.
		if (ve >= 1)	DoScreenShake(((float)ve/3000), 2);
		else			DoScreenShake(0, 2);
	}
	
	public virtual void DoImpactShake() {
		if (ve >= 1)	DoScreenShake(((float)ve/3000)*2, 2);
		else			DoScreenShake(0, 2);
	}
}
