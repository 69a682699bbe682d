/*
 * A force-energy attack for the ForcePsyker class. It spends energy from the caster's
 * PASSIVE_ForceEnergy component and hits for a scaled share of weapon damage. Each time a barrier
 * absorbs damage, a bonus stack grows up to a rank-based cap. Charges survive between combats in a
 * mission: MissionStart clears them, and CombatStart rebuilds the stack from them and registers
 * this object as a listener on the caster's energy component. Execute spends the energy and clears
 * both charges and stack, on a hit or a miss.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
 public class Ability_EmpathicStrike : Ability
{
	public PASSIVE_ForceEnergy forceEnergyEffect;
	public int forceEnergy;
	private int _forceCost;
	private float _barrierAmount;
	public float _barrierCharge;
	private int _barrierChargeMax;
	public GameObject p_bolt;
	private int forceBase;
	private int charges;
	private float maxDmg;
	private float dmgStack;

	/// <summary>
	/// Starting values only; Init calls SetLeveledStats, which overwrites cost, base and cap for
	/// the invested rank.
	/// </summary>
	public Ability_EmpathicStrike ()
	{
		_forceCost = 15;
		_barrierChargeMax = 1000;
		forceBase = 40;
		maxDmg = 1f;
	}

	public override void Init ()
	{
		_name = "Empathic Strike";
		_tuMod = 1.0f;
		_cooldown = 0;
		// Replaced at the end of SetLeveledStats, so the rank's cost is what gets shown.
		_useReqMetText = "Requires " + _forceCost +" Force Energy ";
		SetLeveledStats(PointsInvested());
	}
	
	public override void MissionStart ()
	{	
		_forceCost = forceBase;
		charges = 0;
		dmgStack = 0;
	}

	public override void CombatStart ()
	{
		bool yes = true;
		// Restores the rank cost, undoing any critical-hit reductions from the previous combat.
		_forceCost = forceBase;
		// Rebuilds the stack linearly from stored charges, e.g. rank 1 with 3 charges gives 0.3,
		// capped at maxDmg.
		dmgStack = charges * _barrierAmount;
		if (dmgStack > maxDmg){
			dmgStack = maxDmg;
		}
		if (PointsInvested() <= 0)
			return;
		if (!CombatManagerScript)
			CombatManagerScript = CombatManager.GetInstance();
		_caster = null;
		if (CombatManagerScript){
			Character[] check = CombatManagerScript.GetPlayerArray();
			for(int i =0; i< check.Length; i++) {
				// Picks the first living-or-dead ForcePsyker in the player array; the alive check
				// comes afterwards.
				if (check[i] && (check[i] as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.ForcePsyker){
					_caster = check[i];
					break;
				}	
			}
		}
		// Registers for energy events only when a living caster was found, so
		// SM_FP_BarrierAbsorbed is only reached through this listener.
		if (_caster && _caster.GetIsAlive() == yes){ //make sure that their is a _caster, else leave
			forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
			forceEnergyEffect.AddListener(this.gameObject);
		}
	}
	
	public override void SetLeveledStats (int points)
	{
		switch (points)
		{
		// Ranks 0 and 1 share stats; any value above 3 matches no case and leaves the fields
		// unchanged.
		case 0:
		case 1:			
			_dmgMod = 0.5f;
			_barrierAmount = 0.1f;
			_forceCost = 40;
			forceBase = 40;
			maxDmg = 1f;
			Crit_Pierce_Shields = false;
			Pierce_Shields = false;
			break;
		case 2:			
			_dmgMod = 0.8f;
			_barrierAmount = 0.15f;
			_forceCost = 35;
			forceBase = 35;
			maxDmg = 1.5f;
			Crit_Pierce_Shields = true;
			Pierce_Shields = true;
			break;
		case 3:			
			_dmgMod = 1.0f;
			_barrierAmount = 0.25f;
			_forceCost = 30;
			forceBase = 30;
			maxDmg = 2f;
			Crit_Pierce_Shields = true;
			Pierce_Shields = true;
			break;
		}
		_useReqMetText = "Requires " + _forceCost + " Force Energy";
	}
	
	public override string GetDescriptiveText ()
	{
		string descriptiveText = string.Empty;
		descriptiveText += "Expend " + oC + _forceCost + lCe + " "+ forceWord+ " to smite a foe for "+ lC + Mathf.Round(_dmgMod * 100) + "%"+ lCe + " weapon damage. ";
		descriptiveText += "When a " + barrierWord + " absorbs damage, the damage of your next " + _name + " is increased by " + lC + Mathf.Round(_barrierAmount * 100)+ "%"+ lCe + " weapon damage, up to ";
		descriptiveText += lC + Mathf.Round(maxDmg * 100) + "%"+ lCe + ".";
		if (PointsInvested() >= 2){
			descriptiveText += "\n\n" + _name + " pierces shields any shields on the target";
			if (PointsInvested() >= 3){
				descriptiveText += " and on a critical hit, the "+ forceWord + " cost is reduced by "+ oC + "5" + lCe + " for the rest of battle";
			}
			descriptiveText += ".";
		}
		descriptiveText += "\n\n" + _name + " stores damage between combats.";
		return descriptiveText;
	}
	
	public override string GetMenuText ()
	{
		string descriptiveText = GetDescriptiveText();
		if (PointsInvested() < 1)
			descriptiveText += "\n" + _rankTwoTextPreview + lG + _name + " pierces any shields on the target." + lCe;
		if (PointsInvested() < 2)
			descriptiveText += "\n" + _rankThreeTextPreview + lG + "If " + _name +" deals a critical hit, the Force Energy cost is reduced by 5 for the rest of battle." + lCe;
		return descriptiveText;
	}
	
	public override string GetMenuText_NextLevel ()
	{
		string descriptiveText = string.Empty;
		descriptiveText += "Expend " + oC + _forceCost + lCe + " "+ forceWord + " to deal "+ lC + Mathf.Round(_dmgMod * 100) + "%"+ lCe + " weapon damage. ";
		descriptiveText += "Barrier damage increases attack damage by " + lC + Mathf.Round(_barrierAmount * 100)+ "%"+ lCe + ", up to ";
		descriptiveText += lC + Mathf.Round(maxDmg * 100) + "%"+ lCe + ".";
		if (PointsInvested() == 1)
			descriptiveText += "\n" + _rankTwoText + lC + _name +" pierces any shields on the target." + lCe;
		if (PointsInvested() == 2)
			descriptiveText += "\n" + _rankThreeText + lC + "If " + _name +" deals a critical hit, the Force Energy cost is reduced by 5 for the rest of battle." + lCe;
		return descriptiveText;
	}
		

	public override int GetTuCost ()
	{
		// Scales the weapon's TU cost by _tuMod, rounds to a multiple of 5 and adds the caster
		// modifier, e.g. TUCost 20 and _tuMod 1 give 20, with a floor of 5.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if (tuCost < 5){
			tuCost =5;
		}
		return tuCost;
	}

	/// <summary>
	/// Each absorption adds charges times _barrierAmount, so gains grow per hit: at rank 1, three
	/// absorptions give 0.1+0.2+0.3 = 0.6, and a fourth reaches the 1.0 cap.
	/// </summary>
	public virtual void SM_FP_BarrierAbsorbed (int i)
	{
		charges ++;
		dmgStack += (charges * _barrierAmount);
		if (dmgStack > maxDmg){
			dmgStack = maxDmg;
		}
	}
	
	public override int GetTooltip (FloatingTooltipController tooltip)
	{
		forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		forceEnergy = forceEnergyEffect.forceEnergy;
		int tuCost = -1;
		tuCost = GetTuCost();

		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		
		// Damage is previewed only when the caster can pay. Example: weapon 10–20, rank 3 (1.0)
		// plus stack 0.5, caster mod 0.2 gives 18–36.
		if (forceEnergy >= _forceCost){
			dmgMin =_casterWeapon.DamageMin;
			dmgMax =_casterWeapon.DamageMax;
			dmgMin *= (_dmgMod + dmgStack);
			dmgMax *= (_dmgMod + dmgStack);
			dmgMin += dmgMin * _casterDmgMod;
			dmgMax += dmgMax * _casterDmgMod;
			hC = GetHitChance();
			string hitString = GetHitString(hC);

			tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
			tooltip.text_hit.text = hitString;
			tooltip.text_special.text = "Damage increases when Barriers absorb damage.";
		}
		
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.ShowForceCost(_forceCost);
		tooltipCreated = tooltip;
		forceEnergy = forceEnergyEffect.forceEnergy;
		// Marks the ability unusable with the requirement text when energy falls short of the
		// current cost.
		if (forceEnergy < _forceCost)
			AbilityFail(_useReqMetText);
		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;
	}
	
	public override bool RequirementsAreMet (Character caster, Character target)
	{
		// Fetches the energy component from the supplied caster lazily, in case CombatStart found
		// no caster.
		if (!forceEnergyEffect)
			forceEnergyEffect = caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		forceEnergy = forceEnergyEffect.forceEnergy;
		if (forceEnergy < _forceCost){
			return false;
		}
		return true;
	}

	public override IEnumerator Execute ()
	{
		float damage = 0;
		DoChromaEffect();
		forceEnergy = forceEnergyEffect.forceEnergy;
		// The hit roll happens before the delay so the sound and the later damage agree.
		bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		if (isHit){
			PlaySound("event:/abilities/force_psyker/empathic_strike", "hit", 1);
		}
		else{
			PlaySound("event:/abilities/force_psyker/empathic_strike", "hit", 0);
		}
		// The coroutine runs up to its first yield now, so it reads charges before they are
		// cleared below.
		StartCoroutine(DoAttackParticle(new Vector3(0.1f,0.1f,0.1f)));
		yield return new WaitForSeconds(0.25f);//controls when the animation plays relative to the fire start
		if (isHit){

			ParticleManagerScript.CreatePlayerWeaponParticle(_caster, _target);
			dmgMin =_casterWeapon.DamageMin;
			dmgMax =_casterWeapon.DamageMax;
			damage = Random.Range(dmgMin, dmgMax);
			damage *= (_dmgMod + dmgStack);
			if (_barrierCharge > 0){
				// Shake strength is inversely proportional to _barrierCharge, e.g. 0.5 charge
				// gives 1.0.
				DoScreenShake(0.5f/_barrierCharge, 1);
			}
			else{
				DoScreenShake(0.01f, 1);
			}
			damage += damage * _casterDmgMod;
			bool isCrit = InflictDamage(_target, _caster, damage, true, true, true);
			if (PointsInvested() >= 3){
				if (isCrit){
					// At rank 3 each critical lowers the cost by 5, floored at 0, until
					// CombatStart or MissionStart restores forceBase; this cast already pays the
					// reduced amount.
					_forceCost-= 5;
					if (_forceCost <= 0){
						_forceCost = 0;
					}
				}
			}
		}
		else{
			DoAbility_Miss(_target, (int)damage);
		}
		// Energy is spent on hits and misses alike, then the stored bonus is consumed.
		UseForceEnergy(_forceCost);
		charges = 0;
		dmgStack = 0;
		Complete(0.1f);
	}

	public override IEnumerator DoAttackParticle (Vector3 startPos)
	{
		GameObject particle = GameObject.Instantiate(p_bolt, new Vector3(0, 0, 0), Quaternion.identity);
		VPsyker_Bolt particleScript = particle.GetComponent<VPsyker_Bolt>();
		particleScript.startPos = startPos;
		particleScript.targetPos = _target.myHitFx.transform.position;
		// Trail width follows the energy read at the start of Execute, e.g. 200 energy gives 0.7.
		particleScript.myTrail.startWidth = forceEnergy / 200f * 0.7f;
		// One explosion plus one per stored charge.
		particleScript.explosionCount = (int)Mathf.Round(charges + 1);
		yield return null;
		// Released one frame after setup so the bolt has its positions before it moves.
		particleScript.go = true;
	}
	
	private void UseForceEnergy (int amount)
	{
		forceEnergyEffect.SM_LoseForceEnergy(amount);
	}
}
