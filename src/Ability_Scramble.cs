/*
 * Scramble is an active attack ability that deals scaled weapon damage, interrupts the target's
 * channeled ability and pushes back its Time Units, with rank-gated extras when the target is
 * already stunned. Init sets the base values and then calls SetLeveledStats, which overwrites the
 * damage modifier, daze and duration for the invested rank. The text and tooltip methods only read
 * those fields. Execute runs as a coroutine: it rolls the hit, waits for the particle, then deals
 * damage and calls ApplyEffect before Complete.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Scramble : Ability
{
	public GameObject	myParticle;
	/// <summary>
	/// Time Units pushed back on hit. The constructor's 10 is replaced by SetLeveledStats during
	/// Init.
	/// </summary>
	private int			_dazeAmount;
	
	public Ability_Scramble()
	{
		_dazeAmount = 10;
	}
	
	public override void Init()
	{
		_name = "Scramble";
		_cooldown = 5;
		_dmgMod = 0.2f;
		_tuMod = 0.5f;
		
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share one tier. Any value outside 0 to 3 matches no case and leaves the
		// previous values in place.
		switch(points)
		{
			case 0:
			case 1:
				_dazeAmount = 30;
				_duration = 1;
				_dmgMod = 0.5f;
				break;
			case 2:
				_dazeAmount = 40;
				_duration = 1;
				_dmgMod = 0.75f;
				break;
			case 3:
				_dazeAmount = 50;
				_duration = 2;
				_dmgMod = 1.0f;
				break;
		}
	}
	
	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = "Deal "+lC+Mathf.Round(_dmgMod*100)+"%"+lCe+" weapon damage to "+interruptWord+" and "+dazeWord+" the target for "+lC+_dazeAmount+lCe+" Time Units. ";
		// The Confusion clause runs on to either the rank-3 stun clause or a plain full stop, so
		// the sentence is finished inside this branch.
		if(PointsInvested() >= 2)
		{
			text += "If Stunned, the target is also "+confuseWord+" for "+lC+_duration+lCe+Turns(_duration);
			if(PointsInvested() >= 3)
				text+= " and the strength of the "+stunWord+" is doubled.";
			else
				text += ". ";
		}
		return text;
	}
	
	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		if(PointsInvested() < 1)
			text += "\n"+_rankTwoTextPreview+lG+"If Stunned, the target is Confused for 1 turn."+lCe;
		
		if(PointsInvested() < 2)
			text += "\n"+_rankThreeTextPreview+lG+"The strength of any Stun on the target is doubled. "+lCe;

		return text;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = "Deal "+lC+Mathf.Round(_dmgMod*100)+"%"+lCe+" weapon damage and Interrupt and Daze for "+_dazeAmount+" Time Units.";
		if(PointsInvested() == 1)
			text += "\n"+_rankTwoText+lC+"If Stunned, the target is Confused for 1 turn."+lCe;
		
		if(PointsInvested() == 2)
			text += "\n"+_rankThreeText+lC+"The strength of any Stun on the target is doubled."+lCe;

		return text;
	}
	
	public override int GetTuCost()
	{
		int cost;
		// The weapon cost is scaled and rounded to a multiple of 5 before the caster modifier is
		// added. For example, TUCost 25 with _tuMod 0.5 gives 5 * 0.5 = 2.5, which Mathf.Round
		// takes to 2 (it rounds halves to even), then 2 * 5 = 10 plus _casterTuMod.
		cost = (int)((Mathf.Round((_casterWeapon.TUCost / 5) * _tuMod)) * 5 + _casterTuMod);
		// The result never drops below 5, even with a negative caster modifier.
		if(cost < 5) cost = 5;
		return cost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int cost = -1;
		cost = GetTuCost();
		CalculateDamageRange(_dmgMod);
		hC = GetHitChance();
		string hitText = GetHitString(hC);
		
		tooltip.text_damage.text = Mathf.Round(dmgMin)+" - "+Mathf.Round(dmgMax);
		tooltip.text_TU.text = cost+" Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_hit.text = hitText;
		tooltip.text_special.text = "Interrupt any channeled ability and Daze ";
		// At rank 2 or higher, "the target." is not appended, and "and Confuse" is added only when
		// the target is currently stunned.
		if(PointsInvested() >= 2)
		{
			if(_target.GetIsStunned())
				tooltip.text_special.text += "and Confuse ";
		}
		else
		{
			tooltip.text_special.text += "the target. ";
		}
		
		if(PointsInvested() >= 3 && _target.GetIsStunned())
		{
			// Previews the rank-3 doubling by showing twice the target's current stun penalty.
			tooltip.text_special.text += "Stun effect increases to "+(_target.GetStunPenalty()*2)+" Time Units. ";
		}
		tooltipCreated = tooltip;
		CombatTargetingScript.CreateElipse(_target, true);       
       
		return cost;
	}
	
	public override IEnumerator Execute()
	{
		bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		CreateParticle(isHit);
		float delay = 0;
		if(isHit)
			PlaySound("event:/abilities/hacker/scramble", "hit", 1, _target);
		else
			PlaySound("event:/abilities/hacker/scramble", "hit", 0, _target);
		// The pause lets the particle play before any damage or effect is applied.
		yield return new WaitForSeconds(0.9f);
		if(isHit == true)
		{
			DoChromaEffect();
			CalculateDamageRange(_dmgMod);
			DoScreenShake(0.02f, 1.0f);
			float damage = Random.Range(dmgMin, dmgMax);
			InflictDamage(_target, _caster, damage, false, false, true);
			// A hit extends the Complete delay from 0.1 to 1.1 seconds.
			delay = 1;
			ApplyEffect(_target);
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
		}
		Complete(0.1f+delay);
	}
	
	public override void CreateParticle(bool isHit)
	{
		GameObject ep = ParticleManagerScript.CreateParticleByPath("Prefabs/EFX/Effects/Abilities/Hacker/Scramble/Hacker_Scramble", _target, false);
		Component[] cmps = null;
		cmps = _target.gameObject.GetComponentsInChildren(typeof(Transform));
		// The effect moves to the first child transform named "Head", nudged 0.1 toward negative
		// z. If no such child exists, it stays where CreateParticleByPath placed it.
		foreach(Transform t in cmps)
		{
			if(t.name == "Head")
			{
				GameObject head = t.gameObject;
				ep.transform.position = head.transform.position + new Vector3(0,0,-0.1f);
				break;
			}
		}
		ep.GetComponent<HackerSpell>().isHit = isHit;
	}
	
	public override void ApplyEffect(Character target)
	{
		// The daze and the interrupt apply on every hit. Everything below needs rank 2 and an
		// existing EFFECT_Stun on the target.
		TuPush(target, _dazeAmount);
		
		target.InterruptChanneledAbility();
		if(PointsInvested() >= 2)
		{
			EFFECT_Stun stun = target.gameObject.GetComponent<EFFECT_Stun>();
			if(stun)
			{
				MonoBehaviour.print ("Target is already Stunned! Confusing also...");
				// Despite its name, this value is the percent chance that Confusion lands. Elite
				// and Rare _charmMod values subtract from it. For example, an elite with _charmMod
				// 30 leaves 70, so a roll from 1 to 70 confuses.
				int resistChance = 100;
				
				EFFECT_Elite elite = target.gameObject.GetComponent<EFFECT_Elite>();
				if(elite) resistChance -= elite._charmMod;
				
				EFFECT_Rare rare = target.gameObject.GetComponent<EFFECT_Rare>();
				if(rare) resistChance -= rare._charmMod;
				
				if(resistChance > 0)
				{
					// The integer Random.Range excludes its upper bound, so the roll is 1 to 100
					// inclusive.
					if(Random.Range(1,101) <= resistChance)
					{
						EFFECT_Confusion conf = target.gameObject.AddComponent<EFFECT_Confusion>();
						conf.Init( target, _caster, _duration, false);
					}
					else
					{
						CombatManagerScript.CreatePopUpMessageFloating(target, "RESIST");
						ShowCombatLog(target, "resisted Confusion!");
					}
				}
				else
				{
					CombatManagerScript.CreatePopUpMessageFloating(target, "IMMUNE");
					ShowCombatLog(target, "is immune to Confusion!");
				}
				// The stun is boosted whether or not the Confusion landed or was resisted.
				if(PointsInvested() >= 3)
				{
					MonoBehaviour.print ("Boosting stun!");
					stun.IncreaseStun((int)stun.amount);
				}
			}
		}
	}
}
