/*
 * Summons a single Black Ice construct that attacks with Mindmelt, and builds the ability's
 * descriptive, menu and tooltip text. Execute spawns the construct and waits one frame. It then
 * sizes the construct's health from the caster and hands rank-dependent damage, duration and
 * references to this ability to the Ability_Mindmelt_BlackIce and AI_Engineer_Construct components
 * on it. The constructDeployed flag is set in Execute and cleared by CombatStart or
 * ConstructEnded; while it is set, RequirementsAreMet and the tooltip block a second summon.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Summon_BlackIce : Ability
{
	private Ability_Mindmelt mm;
	private Ability_Mindmelt_BlackIce mm_bi;
	private int mm_rank = 1;
	private float _constructHp = 0.3f;
	private AI_Engineer_Construct constructAi;
	private int tuCost = -1;
	private bool constructDeployed;
	private GameObject iceParticle;
	private Animator iceAnim;
	public GameObject icePrefab;
	private int deathBlow = 5;
	
	public override void Init()
	{
		_name = "Black Ice";
		 
	    _cooldown = 8;
		_tuMod = 0.25f;
		 
	    _duration = 5;
		_dmgMod = 0;
		 
		_useReqMetText = "Maximum 1 Black Ice";
		
		SetLeveledStats(PointsInvested());
	}

	/// <summary>
	/// Maps invested points to a damage multiplier and a Mindmelt rank. Points 0 and 1 share the
	/// lowest tier, and any other value matches no case and keeps the previous values.
	/// </summary>
	public override void SetLeveledStats (int points)
	{
		switch (points)
		{
			case 0:
			case 1:
				_dmgMod = 0.5f;
				mm_rank = 1;
				break;
			
			case 2:
				_dmgMod = 1f;
				mm_rank = 2;
				break;
			
			case 3:
				_dmgMod = 1.5f;
				mm_rank = 3;
				break;
		}
	}
	
	public override string GetDescriptiveText()
	{
		string newDescriptiveText = string.Empty;
		
		newDescriptiveText += "Compile a Black Ice from stray nanites to deal " + lC + Mathf.Round( _dmgMod * 100) + "%" + lCe + " weapon damage ";
		newDescriptiveText += "and infect enemies with " + lC + "Rank " + mm_rank + lCe + " Mindmelt. " + _duration + " turn duration. ";
		
		// The extra sentences grow with rank: two points add the death explosion, and three points
		// also put the instant-kill chance in front of it.
		if (PointsInvested() >= 2)
		{
			newDescriptiveText += "\n\nBlack Ice ";
			if (PointsInvested() >= 3) newDescriptiveText += "has a chance to instantly kill common enemies and ";
			newDescriptiveText += "explodes on death, infecting all enemies with " + lC + "Rank 3" + lCe + " Mindmelt. ";
		}
		
		return newDescriptiveText;
	}
	
	public override string GetMenuText()
	{
		string info = GetDescriptiveText();

		if( PointsInvested() < 1 ) info += "\n" + _rankTwoTextPreview + lG + "When Black Ice is killed or expires it infects all enemies with Rank 3 Mindmelt." + lCe;
		if( PointsInvested() < 2 ) info += "\n" + _rankThreeTextPreview + lG + "Black Ice has a chance to instantly kill common enemies." + lCe;
		
		return info;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string info = string.Empty;
		
		info += "Black Ice deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ";
		info += "and infects targets with " + lC + "Rank " + mm_rank + lCe + " Mindmelt.";
		
		if( PointsInvested() == 1 ) info += "\n" + _rankTwoText + lC + "When Black Ice is killed or expires it infects all enemies with Rank 3 Mindmelt." + lCe;
		if( PointsInvested() == 2 ) info += "\n" + _rankThreeText + lC + "Black Ice has a chance to instantly kill common enemies." + lCe;
		
		return info;
	}

	public override int GetTuCost()
	{
		int newTuCost = 0;
		 
		// Worked example: a weapon TUCost of 40 gives 40 / 5 = 8, times 0.25 = 2, rounded and
		// times 5 = 10, plus the caster modifier; the result is then raised to at least 5.
		newTuCost = (int) (Mathf.Round( _casterWeapon.TUCost / 5 * _tuMod)* 5  + _casterTuMod );
		 
		if (newTuCost < 5) newTuCost = 5;

		return newTuCost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		tuCost = GetTuCost();
		
		CalculateDamageRange(_dmgMod); 
		hC = GetHitChance();
		
		string hitString = GetHitString(hC); 

		tooltip.text_hit.text = hitString;

		tooltip.text_title.text = _name;
		
		tooltip.text_special.text = "Compile Black Ice to attack with Mindmelt. ";
		
		tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
		
		tooltip.text_TU.text = tuCost.ToString() + " Time Units";
		
		tooltipCreated = tooltip;
		
		// While a construct is out, the tooltip is still filled in, but the ability is marked as
		// failing with the maximum-one text.
		if( constructDeployed ) AbilityFail(_useReqMetText);
		
		return tuCost;
	}
	
	public override bool RequirementsAreMet(Character caster,Character target)
	{
		if( constructDeployed )
		{
			return false;
		}
		
		return true;
	}

	public override IEnumerator Execute()
	{
		DoChromaEffect();
		DoScreenShake(0.01f, 1);
		
		PlaySound("event:/abilities/hacker/black_ice");
		
		mm = _owner.gameObject.GetComponentInChildren<Ability_Mindmelt>();
		
		// The flag is set before spawning, so the ability is blocked as soon as Execute starts.
		constructDeployed = true;
		int summonTu = 5;
		
		if (summonTu < 5 ) summonTu = 5;
			
		Character construct = CombatManagerScript.AddNpc(icePrefab, summonTu, true );
		
		// Everything after this pause runs one frame after AddNpc returns.
		yield return null;
		
		// Health is a fraction of the caster's maximum, truncated by the int cast: a caster with
		// 100 max HP gives a 30 HP construct, which starts at full health.
		construct.hP_max = (int)(_caster.hP_max * _constructHp);
		construct.hP_current = construct.hP_max;
		construct.UpdateTab();
		
		mm_bi = construct.gameObject.GetComponent<Ability_Mindmelt_BlackIce>();
		
		mm_bi.dmgMod = _dmgMod;
		mm_bi.duration = _duration;
		mm_bi.master = _caster;
		
		// Only three invested points pass on the instant-kill value; below that, the component
		// keeps whatever deathBlow it already has.
		if( PointsInvested() >= 3 ) mm_bi.deathBlow = deathBlow; 
		
		
		mm_bi.reference = this;
		// The component receives mm_rank as its pointsInvested, not the raw points.
		mm_bi.pointsInvested = mm_rank;
		mm_bi.mm = mm;
		mm_bi.resistMod = mm.resistMod;
		mm_bi.ice = construct;
		
		mm_bi.Init();
		
		constructAi = construct.gameObject.GetComponent<AI_Engineer_Construct>();
		// Reuses the AI component if the prefab already has one, and adds it otherwise.
		if(!constructAi) constructAi = construct.gameObject.AddComponent<AI_Engineer_Construct>();
		constructAi.Duration = _duration;
		constructAi.blackIce_reference = this;
		constructAi.master = _caster;
		
		mm_bi.iceParticle = constructAi.SpawnParticle();

		Complete(0.5f);
	}
	
	public override void CombatStart()
	{
		constructDeployed = false;
	}
	
	/// <summary>
	/// Clearing the flag here, as in CombatStart, lets Black Ice be summoned again.
	/// </summary>
	public override void ConstructEnded()
	{
		DoScreenShake(0.01f, 1);
		constructDeployed = false;
	}
}
