/*
 * Implements an active ability that throws a random number of extra Bomblets and then advances
 * every Bomblet's timer at once. Invested points choose the damage modifier, the timer reduction
 * and the throw range. Execute is a coroutine that throws, reads the bomb list from the
 * BombletControl singleton, and gives bombs about to detonate the damage and this ability as a
 * back reference. It waives the cooldown when none went off. BombletExplodedOn applies burn to hit
 * characters at rank two.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_UXO : Ability
{
	int time;
	int stun;
	int bombMinXtra;
	int bombMaxXtra;
	BombletControl bc;
	
	/// <summary>
	/// SetLeveledStats overwrites time and the throw range for points 0 to 3; no level changes
	/// stun.
	/// </summary>
	public Ability_UXO ()
	{
		time = 1;
		stun = 50;
		bombMinXtra = 2;
		bombMaxXtra = 3;
	}
	
	public override void Init ()
	{
		_name = "UXO";
		// SetLeveledStats replaces this _dmgMod right away, for example with 0.25 at zero or one
		// point.
		_cooldown = 5;
		_dmgMod = 0.5f;
		_tuMod = 1f;
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
		case 1:
		case 0:
			_dmgMod = 0.25f;
			time = 3;
			bombMinXtra = 1;
			bombMaxXtra = 2;
			break;
		case 2:
			_dmgMod = 0.4f;
			time = 4;
			bombMinXtra = 2;
			bombMaxXtra = 3;
			break;
		case 3:
			_dmgMod = 0.5f;
			time = 5;
			bombMinXtra = 3;
			bombMaxXtra = 5;
			break;
		}
	}
	
	public override string GetDescriptiveText ()
	{
		string s = string.Empty;
		
		s += "You’ve got a lot of bombs laying around...\n";
		s += "Activate to toss " + lC + bombMinXtra + lCe + " to " + lC + bombMaxXtra + lCe + " Bomblets and ";
		s += "reduce all Bomblet timers by " + lC + time + lCe;
		if (time == 1)
			s += " turn immediately.\n\n";
		else
			s += " turns immediately.\n\n";
		s += "If any detonate, they deal " + lC + Mathf.Round((_dmgMod + GetBombletDamage()) * 100) + "%" + lCe + " weapon damage.\n";
		s += "If none detonate, " + _name + " has no cooldown.";
		
		if (PointsInvested() >= 2)
		{
			s += "\n\nBomblets detonated by UXO " + burnWord + " damaged targets for "  + lC + Mathf.Round(burnDmg * 100) + "%" + lCe;
			s += " of damage over " + burnDmgDuration + " turns";
			if (PointsInvested() >= 3)
				s += " and " + stunWord + " for " + lC + stun + lCe + " Time Units.";
			else s += ".";
		}
		
		return s;
	}
	
	public override string GetMenuText ()
	{
		string s = GetDescriptiveText();
		
		if (PointsInvested() < 1)
			s += "\n" + _rankTwoTextPreview + lG + "Bomblets detonated by UXO Burn damaged targets for " + Mathf.Round(burnDmg * 100) + "% of damage over " + burnDmgDuration + " turns." + lCe;
		if (PointsInvested() < 2)
			s += "\n" + _rankThreeTextPreview + lG + "Bomblets detonated by UXO Stun damaged targets for " + stun + " Time Units each. " + lCe;
		
		return s;
	}
	
	public override string GetMenuText_NextLevel ()
	{
		string s = string.Empty;
		
		s += "Toss " + lC + bombMinXtra + lCe + " to " + lC + bombMaxXtra + lCe + " Bomblets, ";
		s += "reduce timers by " + lC + time + lCe + " turns, and explosions deal ";
		s += lC + Mathf.Round((_dmgMod + GetBombletDamage()) * 100) + "%" + lCe + " weapon damage. ";
		if (PointsInvested() == 1)
			s += "\n" + _rankTwoText + lC + "Bomblets detonated by UXO Burn damaged targets for " + Mathf.Round(burnDmg * 100) + "% of damage over " + burnDmgDuration + " turns." + lCe;
		if (PointsInvested() == 2)
			s += "\n" + _rankThreeText + lC + "Bomblets detonated by UXO Stun damaged targets for " + stun + " Time Units each. " + lCe;
		
		return s;	
	}
	
	public override int GetTuCost ()
	{
		// The cost is rounded to a multiple of five before the caster modifier is added, then
		// floored at five; TUCost 40, _tuMod 1 and _casterTuMod 0 give 8 times 5, which is 40.
		int tu = (int)((Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod)) * 5 + _casterTuMod);
		if (tu < 5) tu = 5;
		return tu;
	}
	
	public override int GetTooltip (FloatingTooltipController tooltip)
	{
		if (BombletControl.GetInstance())
			BombletControl.GetInstance().CleanList();
		
		int tu = -1;
		
		tu = GetTuCost();

		
		tooltip.text_TU.text = tu + " Time Units";
		tooltip.text_title.text = _name;
		
		int bombCount = 0;
		if (!bc) bc = Bomba();
		if (bc)
		{
			// Adds the bombs already out to the largest possible throw, which gives the upper
			// bound used for the maximum damage shown.
			bombCount = bc.GetBombCount() + bombMaxXtra;
			if (bombCount > 0)
			{
				hC = GetHitChance();
				string hS = GetHitString(hC);
				dmgMin = _casterWeapon.DamageMin;
				dmgMax = _casterWeapon.DamageMax;
				// With DamageMin 10, _dmgMod 0.5 and a Bomblet bonus of 0.25, the minimum becomes
				// 7.5; a caster modifier of 0.2 then adds 1.5, for 9.
				dmgMin *= _dmgMod + GetBombletDamage();
				dmgMax *= _dmgMod + GetBombletDamage();
				dmgMin += dmgMin * _casterDmgMod;
				dmgMax += dmgMax * _casterDmgMod;
				
				tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax * bombCount);
				tooltip.text_hit.text = hS;
				tooltip.text_special.text = "Toss " + bombMinXtra + " to " + bombMaxXtra + " Bomblets and reduce trigger time on all Bomblets by ";
				if (time == 1)
					tooltip.text_special.text += "1 turn immediately. ";
				else tooltip.text_special.text += time + " turns immediately. ";
				tooltip.text_special.text += "Bomblets that detonate deal increased damage. ";
				if (PointsInvested() >= 3)
					tooltip.text_special.text += "Stun damaged targets for " + stun + " Time Units for each bomb.";
			}
		}
		
		
		tooltipCreated = tooltip;
		TargetAllMobs();
		return tu;
	}
	
	public override bool RequirementsAreMet (Character caster, Character target)
	{
		return true;
	}
	
	public virtual void BombletExplodedOn (Character c, float damage)
	{
		if (!c) return;
		if (!c.GetIsAlive()) return;		
		if (PointsInvested() >= 2)
			ApplyBurn(c, _caster, Mathf.Round(damage * burnDmg) / burnDmgDuration, burnDmgDuration);
	}
	
	public override IEnumerator Execute ()
	{
		PlaySound("event:/abilities/soldier/uxo_atk");
		// The integer overload of Random.Range excludes its maximum, so adding one lets
		// bombMaxXtra be thrown.
		int xtra = Random.Range(bombMinXtra, bombMaxXtra + 1);
		
		while (xtra > 0)
		{
			xtra--;
			SoldierBomblets();
			yield return new WaitForSeconds(0.1f);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		// The controller checks for new bombs before GetBombs is called, so the list is read after
		// all the throws.
		if (BombletControl.GetInstance()) BombletControl.GetInstance().CheckForNewBombs();
		
		List<Bomblet> bombas = null;
		
		if (BombletControl.GetInstance()) bombas = BombletControl.GetInstance().GetBombs();
		
		int popped = 0;
		
		bool popSound = false;
		
		if (bombas != null)
		{
			// This first pass only picks the sound: the attack sound plays once if any bomb passes
			// BombPreCheck for this timer reduction, and otherwise the fizzle plays.
			foreach (Bomblet bx in bombas)
			{
			if (bx)
			if (bx.BombPreCheck(time))
			if (!popSound)
			{
				popSound = true;
				PlaySound("event:/abilities/soldier/uxo_atk");
			}
			}
		}
		
		if (!popSound)
			PlaySound("event:/abilities/soldier/uxo_fizzle");
		
		if (bombas != null)
		{
			foreach (Bomblet b in bombas)
			{
				if (b)
				if (b.BombPreCheck(time))
				{
					popped++;
					// Only bombs that pass the pre-check get the damage value and this ability as
					// UXO, and each one adds a 0.1 second pause; the else belongs to the inner if,
					// so null entries are skipped.
					b.bombDmg = _dmgMod + GetBombletDamage();
					b.UXO = this;
					b.BombaUpdate(time);
					yield return new WaitForSeconds(0.1f);
				} else b.BombaUpdate(time);
			}
		}
		
		yield return new WaitForSeconds(0.5f);

		if (popped == 0)
		{
			CreateMessage("... nothing happened! ", 3);
			yield return new WaitForSeconds(0.5f);
			// This flag is set only when no bomb popped, which matches the description's promise
			// of no cooldown in that case.
			Override_IgnoreCooldown = true;
		}
		
		Complete(0.1f);
	}
}
