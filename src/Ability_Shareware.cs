/*
 * Shareware is a passive ability that configures a PASSIVE_Shareware component on its owner and
 * applies a Memory Leak damage-over-time effect to spread targets. SetLeveledStats sets the spread
 * chance and Memory Leak strength for a rank, then calls UpdatePassive so the component picks up
 * the new chance and level. MemoryLeak re-applies stats for a given rank, replaces any existing
 * Memory Leak on the target and links the new effect back to this ability. The text methods report
 * the spread chance plus the owner's crit chance.
 */
using UnityEngine;

[System.Serializable]
public class Ability_Shareware : Ability
{
	private PASSIVE_Shareware _passiveEffect;
	/// <summary>
	/// Base spread chance in percent, copied into the passive component by UpdatePassive.
	/// </summary>
	private int chance;
	private float ml_dmgMod;
	private int ml_duration;
	
	public Ability_Shareware()
	{
		ml_dmgMod = 0.1f;
		ml_duration = 10;
	}
	
	public override void Init()
	{
		_name = "Shareware";
		IsPassive = true;
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		switch(points)
		{
			case 0:
			case 1:
				chance = 20;
				ml_dmgMod = 0.1f;
				ml_duration = 5;
				break;
			case 2:
				chance = 25;
				ml_dmgMod = 0.1f;
				ml_duration = 5;
				break;
			case 3:
				chance = 30;
				ml_dmgMod = 0.2f;
				ml_duration = 10;
				break;
		}
		UpdatePassive();
	}
	
	public virtual void MemoryLeak(Character t, Character c, int p)
	{
		if(!t || !c)
			return;
		
		if(!t.GetIsAlive() || !c.GetIsAlive())
			return;
		
		// This also runs UpdatePassive, so the passive component is refreshed with rank p on every
		// application.
		SetLeveledStats(p);
		
		EFFECT_MemoryLeak[] effs = t.gameObject.GetComponents<EFFECT_MemoryLeak>();
		// Every existing Memory Leak on the target is removed first, so the target carries only
		// the new one.
		foreach(EFFECT_MemoryLeak e in effs)
		{
			if(e)
			{
				e.RemoveEffect();
			}
		}
		
		SetCasterAndTarget(c, t);
		CalculateDamageRange(ml_dmgMod);
		// The damage is truncated toward zero and clamped to at least 1, so a very low roll still
		// deals damage.
		int dam = (int)(Random.Range(dmgMin, dmgMax));
		if(dam < 1) dam = 1;
		EFFECT_MemoryLeak newMemoryLeak = t.gameObject.AddComponent<EFFECT_MemoryLeak>();
		// The effect keeps a reference to this ability, which lets it use DoMemoryLeakOn and
		// VirusSpread.
		newMemoryLeak.reference = this;
		newMemoryLeak.isShareware = true;
		newMemoryLeak.Init(t, _caster, dam, ml_duration);
		t.DoFlinch();
	}
	
	public virtual void DoMemoryLeakOn(Character t, int d)
	{
		PlaySound("event:/abilities/hacker/shareware");
		// Deals d as damage over time, attributed to _caster as set by the last
		// SetCasterAndTarget.
		InflictDamageOverTime(t, _caster, d, false, false, true);
	}
	
	public virtual void VirusSpread()
	{
		PlaySound("event:/abilities/hacker/shareware");
	}
	
	public override void UpdatePassive()
	{
		// If no owner is set, only an error is logged. The assignments below then run only against
		// a _passiveEffect found on an earlier call.
		if(_owner == null)
			Debug.LogError("Owner is null!");
		else if(_passiveEffect == null)
		{
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_Shareware>();
			if(_passiveEffect == null)
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_Shareware>();
		}
		if(_passiveEffect == null)
			return;
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect.chance = chance;
		_passiveEffect.shareware = this;
	}
	
	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		// Falls back to the caster so the crit lookups below have a character when no owner has
		// been set.
		if(!_owner) _owner = _caster;
		
		text += "When a virus ";
		if(PointsInvested() >= 3)
			text += "infects or ";
		text += "updates, there is a base "+lC+Mathf.Round(chance)+"%"+lCe+" chance it spreads to a random foe. ";
		text += "Your "+lC+Mathf.Round((_owner.GetCritChance() * 100))+"%"+lCe+" crit chance is ";
		// The shown total is the base chance plus the owner's crit chance as a rounded percent.
		// For example, chance 25 and crit 0.12 give 25 + 12 = 37%.
		text += "boosting the spread chance to "+lC+Mathf.Round(chance+(Mathf.Round(_owner.GetCritChance() * 100)))+"%"+lCe+".";
		
		if(PointsInvested() >= 2)
		{
			text += "\n\nIf a virus spreads, the target is infected by Virus : Memory Leak, suffering "+lC+Mathf.Round((ml_dmgMod*100))+"%"+lCe;
			text += " weapon damage every turn for "+lC+ml_duration+lCe+" turns.";
		}
		return text;
	}
	
	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		if(PointsInvested() < 1)
			text += "\n"+_rankTwoTextPreview+lG+"If a virus spreads, the target is infected by Virus : Memory Leak, suffering "+Mathf.Round((ml_dmgMod*100))+"% weapon damage every turn for "+ml_duration+" turns."+lCe;
		
		if(PointsInvested() < 2)
			text += "\n"+_rankThreeTextPreview+lG+"When a virus first infects a target it has a chance to immediately spread."+lCe;

		return text;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		if(!_owner) _owner = _caster;
		
		// From rank 2 on, the Memory Leak damage and duration are added to the base spread line.
		if(PointsInvested() < 2)
			text += lC+Mathf.Round(chance)+"%"+lCe+" base chance to spread.";
		else
			text += lC+Mathf.Round(chance)+"%"+lCe+" base chance to spread. Memory Leak deals "+lC+Mathf.Round((ml_dmgMod*100))+"%"+lCe+" weapon damage each turn for "+lC+ml_duration+lCe+" turns.";
		
		if(PointsInvested() == 1)
			text += "\n"+_rankTwoText+lC+"If a virus spreads, the target is infected by Virus : Memory Leak, suffering "+Mathf.Round((ml_dmgMod*100))+"% weapon damage every turn for "+ml_duration+" turns."+lCe;
		
		if(PointsInvested() == 2)
			text += "\n"+_rankThreeText+lC+"When a virus first infects a target it has a chance to immediately spread."+lCe;

		return text;
	}
}
