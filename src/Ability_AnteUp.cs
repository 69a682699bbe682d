/*
 * Runs a passive ability that rewards spending credits. CombatStart finds the first Smuggler in
 * the party and, if it is alive, attaches or reuses a PASSIVE_AnteUp component that links back to
 * this ability, then resets the credit tally. AnteUp takes credits spent and an ante count. It
 * replaces the caster's EFFECT_AnteUp, and at two or more points it also adds a stacking effect to
 * one random other party member. At three points, CombatOver pays back part of the tallied
 * credits. The remaining methods build the ability's display text from the current leveled fields.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Ability_AnteUp : Ability
{
	private PASSIVE_AnteUp _passiveEffect;
	
	private float recoup = 0.25f;
	/// <summary>
	/// Credits added by AnteUp since the last CombatStart. It is reset there and partly refunded by
	/// CombatOver.
	/// </summary>
	private int creds;
	private float allyDmg = 0.03f;
	private int allyDuration = 2;
	private float critMax = 0.25f;
	
	public override void Init()
	{
		_name = "Ante Up";
		IsPassive = true;
		
		SetLeveledStats(PointsInvested());
	}
	
	private EFFECT_ModCrit effect;
	private PlayerInventory inventory;
	
	/// <summary>
	/// Points 0 and 1 share the lowest tier. Any other value leaves every field as it was.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		switch(points)
		{
		case 0: case 1:
			_dmgMod = 0.01f;
			_duration = 3;
			recoup = 0.25f;
			allyDuration = 2;
			critMax = 0.1f;
			break;
	
		case 2:
			_dmgMod = 0.02f;
			_duration = 4;
			recoup = 0.4f;
			allyDuration = 2;
			critMax = 0.2f;
			break;
			
		case 3:
			_dmgMod = 0.03f;
			_duration = 5;
			recoup = 0.5f;
			allyDuration = 3;
			critMax = 0.3f;
			break;
		}
	}
	
	public override void CombatStart()
	{
		if(PointsInvested() <= 0)
			return;
		
		if(inventory == null)
			inventory = Game.GetPlayerInfo().Inventory;
			
		if(CombatManagerScript == null)
			CombatManagerScript = CombatManager.GetInstance();
			
		// Cleared each combat, so it stays null when no Smuggler is in the party. AnteUp then
		// returns early.
		_caster = null;
		
		if(CombatManagerScript)
		{
			var allies = CombatManagerScript.GetPlayerArray();
			
			foreach (var a in allies)
			{
				if (a && (a as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.Smuggler)
				{
					_caster = a;
					break;
				}
			}
			
		}
		
		
			
		if( _caster && _caster.GetIsAlive() == true)
		{
		
			//find the passive
			_passiveEffect = _caster.gameObject.GetComponent<PASSIVE_AnteUp>();
			
				//add it if this is the first time
			if(!_passiveEffect)
				_passiveEffect = _caster.gameObject.AddComponent<PASSIVE_AnteUp>();
			
			// Gives the component a link back to this ability and its current level.
			_passiveEffect.reference = this;
			_passiveEffect.level = PointsInvested();

		}
		
		creds = 0;
		

	}
	
	public override void CombatOver()
	{
		if((PointsInvested() >= 3) && creds > 0)
		{
			if(inventory == null)
				inventory = Game.GetPlayerInfo().Inventory;
				
			// The cast truncates the refund: 5 credits at recoup 0.5 gives 2.5, which becomes 2.
			inventory.AdjustCredits((int)(creds*recoup));
		}
	}
	

	public virtual void AnteUp(int c, int ante) {
		if (!_caster) 
			return;
			
		if(!_caster.GetIsAlive())
			return;
			
		creds += c;
		
		// find old effect, remove if exists
		EFFECT_AnteUp effect = _caster.gameObject.GetComponent<EFFECT_AnteUp>();
		
		// Scales the bonus by the ante. For example, at 3 points 0.03 × 4 gives 0.12, which is
		// then clamped to the range 0 to 1.
		float critMod = _dmgMod * ante;
			
		// The old effect is removed rather than added to, so the caster's bonus is replaced and
		// does not stack.
		if(effect)
			effect.RemoveEffect();
	
		effect = _caster.gameObject.AddComponent<EFFECT_AnteUp>();
		critMod = Mathf.Clamp(critMod, 0, 1.0f);
		effect._dmgMod = critMod;
		effect.duration = 2;
		effect.target = _caster;
		effect.caster = _caster;
		effect.Init();
		
		if(PointsInvested() >= 2)
		{
			
			// find random ally
			Character[] aoe;
			critMod = 0;
			
			if(CombatManagerScript == null)
				CombatManagerScript = CombatManager.GetInstance();
	
			aoe = CombatManagerScript.GetPlayerArray();
			List<Character> vicList = new List<Character>();
	
			// Only non-null party members other than the caster can be chosen.
			for (var k = 0; k < aoe.Length; k++)
			{
				if (aoe[k] && aoe[k] != _caster)
					vicList.Add(aoe[k]);
			}
	
			if(vicList.Count > 0)
			{	
				
				// Random.Range with int arguments excludes the upper bound, so any index in the
				// list can be picked.
				var vic = vicList[Random.Range(0, vicList.Count)];
				if (vic)
				{
					// find old effect, remove if exists
					effect = vic.gameObject.GetComponent<EFFECT_AnteUp>();
						
					critMod = allyDmg;
					
					if(effect)
					{
						// Unlike the caster's bonus, the ally bonus stacks: an existing 0.03 plus
						// allyDmg 0.03 gives 0.06, capped at 1.
						critMod += effect._dmgMod;
						effect.RemoveEffect();
					}
				
					effect = vic.gameObject.AddComponent<EFFECT_AnteUp>();
					critMod = Mathf.Clamp(critMod, 0, 1.0f);
					effect._dmgMod = critMod;
					effect.duration = allyDuration;
					effect.target = vic;
					effect.caster = _caster;
					effect.Init();
				}
			}
		}
			
		

	}
	
	public override string GetDescriptiveText()
	{
		string txt = string.Empty;
		
		// lC and lCe bracket each highlighted value. Multiplying by 100 and rounding turns
		// fractions into percents, so 0.03 shows as 3%.
		txt += "When you spend "+credsWord +" using an ability";
		
		if(PointsInvested() >= 2)
			txt += " you boost the damage of a random ally "+lC+Mathf.Round(allyDmg*100)+ "%"+lCe+" for "+lC+ allyDuration +lCe+ " turns and";
			
		txt += " your crit chance is boosted "+lC+Mathf.Round(_dmgMod*100)+ "%"+lCe+" for 1 turn, stacking up to " +lC+Mathf.Round(critMax*100)+ "%"+lCe+". ";
		
		if(PointsInvested() >= 3) //add credit recoup 
			txt += "When combat ends you recoup " +lC+ Mathf.Round(recoup*100) + "%"+lCe+" of credits spent.";	
		
		return txt;
	}
	
	public override string GetMenuText() // this is the text that is displayed in the skills menu
	{
		string txt = GetDescriptiveText();
			
		// Adds previews of higher-rank bonuses after the current description.
		if(PointsInvested() < 1)
			txt += "\n" + _rankTwoTextPreview + lG + "Boost damage of a random ally "+Mathf.Round(allyDmg*100)+ "% for "+ allyDuration + " turns on activation. This effect stacks." + lCe;
		if(PointsInvested() < 2)
			txt += "\n" + _rankThreeTextPreview + lG + "When combat ends you recoup " + Mathf.Round(recoup*100) + "% of credits spent." + lCe;
			
		return txt;
	}
	
	public override string GetMenuText_NextLevel() // this is the text that is displayed in the skills menu
	{
		string txt = string.Empty;

		txt += "Boost crit " +lC+ Mathf.Round(_dmgMod*100) + "%"+lCe+" up to " +lC+Mathf.Round(critMax*100) + "%"+lCe;
		
		if(PointsInvested() >= 2)
			txt += " and boost ally damage "+lC+Mathf.Round(allyDmg*100)+ "%"+lCe+" for "+lC+ allyDuration +lCe+ " turns";
			
		txt += ".";

		// Shows the bonus unlocked by the next point only at the rank just before it.
		if(PointsInvested() == 1)
			txt += "\n" + _rankTwoText + lC + "Boost damage of a random ally "+Mathf.Round(allyDmg*100)+ "% for "+ allyDuration + " turns on activation." + lCe;
		if(PointsInvested() == 2)
			txt += "\n" + _rankThreeText + lC + "When combat ends you recoup " + Mathf.Round(recoup*100) + "% of credits spent." + lCe;
		
		return txt;
	}
}
