/*
 * Defines a self-targeted ability that heals the caster in proportion to its malfunction count and
 * attaches an EFFECT_Termination carrying the shutdown heal, damage shield and duration. Init sets
 * the base stats, and SetLeveledStats picks the heal per malfunction from the points invested. The
 * text and tooltip builders read those same fields for their previews, and both GetTooltip and
 * RequirementsAreMet refuse use when there are no malfunctions. Execute runs as a coroutine: it
 * starts a colour-flash loop, plays a sound and a message, waits, optionally strips debuffs,
 * heals, then replaces any existing termination effect and stops the flash loop.
 */
using UnityEngine;
using System.Collections;

public class Ability_Termination : Ability
{
	/// <summary>
	/// Fraction of max health healed per malfunction; SetLeveledStats overwrites the 0.06 start
	/// value for 0 to 3 points, and it is kept only when that switch falls to its default case.
	/// </summary>
	float healMalfunction = 0.06f;
	/// <summary>
	/// Fraction of max health handed to the effect as its shutdown heal, shown as 50% in the texts.
	/// </summary>
	float shutdownHeal = 0.5f;
	EFFECT_Termination termination;

	/// <summary>
	/// Damage reduction per malfunction passed to EFFECT_Termination; the tooltip multiplies it by
	/// the malfunction count, so 3 malfunctions give 30%.
	/// </summary>
	float dmgShield = 0.1f;
	/// <summary>
	/// Keeps ChromaLoop running; Execute sets it before starting the loop and clears it at the end.
	/// </summary>
	bool	isChromaing		=	false;

	public override void Init()
	{
		_name = "Termination Mode";
        _cooldown = 6;
		_tuMod = 0.25f;
		_duration = 3;
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		// Points 0 and 1 share the lowest heal; any count other than 0 to 3 only logs and leaves
		// healMalfunction unchanged.
		switch (points)
		{
		case 0:
		case 1:
			healMalfunction = 0.01f;
			break;
		case 2:
			healMalfunction = 0.02f;
			break;
		case 3:
			healMalfunction = 0.03f;
			break;
		default:
			Debug.Log ("ERROR: Could not find a case for PointsInvested() = " + points);
			break;
		}
	}

	public override string GetDescriptiveText()
	{
		string combo = string.Empty;
		combo = combo + "Activate " + _name + ".\n";
		combo = combo + "Heal for " + lC + Mathf.Round(healMalfunction * 100) + "%" + lCe + " for each malfunction and clear all malfunctions";

		if (PointsInvested() >=2)
		combo = combo + " and debuffs.";
		else
		combo = combo + ".";

		combo = combo + "\n\nIf you are killed while " + _name + " is active, you instead shutdown and heal for " + lC + Mathf.Round(shutdownHeal * 100) + "%" + lCe + " of your maximum health. ";
		combo = combo + "Lasts " + lC + _duration + lCe + " turns. ";

		if (PointsInvested() >= 3)
		combo = combo + "\n\nGain " + lC + Mathf.Round (dmgShield * 100) + "%"+ lCe +" damage reduction for each malfunction and immunity to " + stunWord + " while in "+ _name +".";

		// With 0 points both rank previews appear, with 1 point only the rank-three one, and from
		// 2 points up neither.
		if (PointsInvested() < 1)
		combo = combo + "\n"+ _rankTwoTextPreview + lG + "On use, cleanse all debuffs." + lCe;

		if (PointsInvested() < 2)
		combo = combo + "\n"+ _rankThreeTextPreview + lG + "Gain "+ Mathf.Round (dmgShield * 100) + "% damage reduction for each malfunction and immunity to Stun while in "+_name + lCe;

		return combo;
	}

	public override string GetMenuText()
	{
		return GetDescriptiveText();
	}

	public override string GetMenuText_NextLevel()
	{
		string combo = string.Empty;
		combo = combo + "Heal for " + lC + Mathf.Round(healMalfunction * 100) + "%" + lCe + " for each malfunction. ";
		combo = combo + "If killed, heal for " + lC + Mathf.Round(shutdownHeal * 100) + "%" + lCe + " of max health.";

		// The next-level text adds only the upcoming rank: rank two text at 1 point, rank three
		// text at 2.
		if (PointsInvested() == 1)
		combo = combo + "\n"+ _rankTwoText + lC + "On use, cleanse all debuffs." + lCe;

		if (PointsInvested() == 2)
		combo = combo + "\n"+ _rankThreeText + lC + "Gain "+ Mathf.Round (dmgShield * 100) + "% damage reduction for each malfunction and immunity to Stun while in "+ _name +"." + lCe;

		return combo;
	}

	public override int GetTuCost()
	{
		// Scales the weapon's TU cost by _tuMod in steps of 5; for a weapon cost of 40: 40 / 5 =
		// 8, times 0.25 = 2, rounded and times 5 gives 10, plus _casterTuMod, and anything under 5
		// becomes 5.
		int realCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if (realCost < 5) realCost = 5;
		return realCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		//Called first when checking range

		//Create the initial TU Cost
		int TUCost = 5;
		TUCost = GetTuCost();

		//Create local variables
		int casterMaxHealth = (int)_caster.GetMaxHealth();

		int dmgStored = 0;
		int mals = MalfunctionCount();
		// Same heal formula as Execute; 3 malfunctions at 200 max health with 0.02 per malfunction
		// round to 12.
		int malHeals = (int)Mathf.Round(mals*(casterMaxHealth*healMalfunction));
		dmgStored += malHeals;

		tooltip.text_TU.text = TUCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = "<color=#feaf35>HEAL " + dmgStored + " DAMAGE</color>";

		if (mals == 1)
			tooltip.SetDamageHeader("( 1 MALFUNCTION )");
		else
			tooltip.SetDamageHeader("( " + mals + " MALFUNCTIONS )");

		tooltip.text_special.text = "Heal " + Mathf.Round(healMalfunction * 100) + "% for each malfunction and clear all malfunctions";
		if (PointsInvested() >= 2)
			tooltip.text_special.text +=  " and debuffs.";
		else
			tooltip.text_special.text += ".";
		tooltip.text_special.text += " Prevent death by shutting down";

		// Rank three adds shield text scaled by the current malfunctions, or only Stun immunity
		// when there are none.
		if (PointsInvested() >= 3){
			tooltip.text_special.text += " and gain ";
			if (mals > 0)
				tooltip.text_special.text += Mathf.Round(mals * dmgShield * 100) + "% damage reduction for " + _duration + " turns and Stun immunity. ";
			else
				tooltip.text_special.text += "Stun immunity for " + _duration + " turns. ";
		}else{
			tooltip.text_special.text += ". ";
		}

		tooltipCreated = tooltip;
		// Marks the ability as failed in the tooltip when there is nothing to clear, matching
		// RequirementsAreMet.
		if (mals < 1)
			AbilityFail("Requires 1+ Malfunctions");

		return TUCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		// Fills _caster from the argument when it is unset, before MalfunctionCount is consulted.
		if (!_caster)
			_caster = caster;

		if (MalfunctionCount() < 1)
			return false;
		return true;
	}

	IEnumerator ChromaLoop(){
		// Calls DoChromaEffect about every 0.03 seconds until Execute clears isChromaing.
		while (isChromaing) {
			DoChromaEffect ();
			yield return new WaitForSeconds (.03f);
		}
	}

	void TerminationHaiku(){
		// The int overload of Random.Range excludes its upper bound, so pick is 1, 2 or 3.
		int pick		=	Random.Range (1, 4);

		if (pick == 1) {
			// PROTOTYPE CHARACTER
			CreateProtoErrorEvent ("Termination Mode.\nYou have really pissed me off...\nI pity the fool!", false, true);

		} else if (pick == 2) {
			// PROTOTYPE CHARACTER
			CreateProtoErrorEvent ("Termination Mode.\nCome with me if you would live...\nor not. I survive!", false, true);
		} else if (pick == 3){
			// PROTOTYPE CHARACTER
			CreateProtoErrorEvent ("Termination Mode.\nYou are driving me crazy...\nNot a toomah. No!", false, true);
		} else {
			// PROTOTYPE CHARACTER
			CreateProtoErrorEvent ("Termination Mode.\nYou have really pissed me off...\nI pity the fool!", false, true);
		}
	}

	public override IEnumerator Execute()
	{
		isChromaing = true;
		StartCoroutine (ChromaLoop ());	
		PlaySound ("event:/abilities/prototype/termination_mode_on");
		TerminationHaiku ();

		// Waits _errorResolveTime so the message and flash play before any debuff removal or
		// healing.
		yield return new WaitForSeconds (_errorResolveTime);
		//If point spent in clear debuff remove debuffs currently on the caster
		if (PointsInvested() >= 2) {
			foreach (Effect effect in _caster.GetDebuffs()) {
				if (effect) {
					effect.RemoveEffect ();
				}
			}
		}

		int casterMaxHealth = (int)_caster.GetMaxHealth();

		int healAmount = 0;
		// The count is read once and used for both the heal and the effect's shield count.
		int mals = MalfunctionCount();
		int malHeals = (int)Mathf.Round(mals*(casterMaxHealth*healMalfunction));
		healAmount += malHeals;

		_caster.RestoreHealth(healAmount, _name);
		// Threat added equals the health restored.
		AddGenericThreat (_caster, healAmount);

		// A termination effect already on the caster gets RemoveEffect before a new component is
		// added, so the new one carries this cast's values.
		EFFECT_Termination tm = _caster.gameObject.GetComponent<EFFECT_Termination>();
		if (tm)
		tm.RemoveEffect();
			
		tm = _caster.gameObject.AddComponent<EFFECT_Termination>();
		// The caster is both caster and target of its own effect.
		tm.caster = _caster;
		tm.target = _caster;
		tm.shutdownHeal = shutdownHeal;
		tm.mals = mals;
		tm.dmgShield = dmgShield;
		tm.duration = _duration;
		// Only rank three flags the effect as improved.
		if (PointsInvested () >= 3)
			tm.isImproved = true;

		/* # PROTOTYPE # */
		tm.proto	=	Proto ();
		// Init runs after every field, proto included, has been assigned.
		tm.Init ();
		/* # # # # # # */

		Complete (.1f);
		// Clearing the flag ends ChromaLoop on its next pass.
		isChromaing = false;
	}
}
