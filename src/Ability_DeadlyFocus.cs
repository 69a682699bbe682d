/*
 * A passive ability whose rank, read from PointsInvested, chooses modifier values and copies them
 * onto a PASSIVE_DeadlyStrikes component on the owner's GameObject. It also builds the tooltip and
 * menu text that describe those values. Init sets the name and passive flag, then calls
 * SetLeveledStats, which fills the rank fields and ends in UpdatePassive. UpdatePassive finds or
 * adds the component and writes the fields onto it. The text methods only read the fields, so they
 * show whatever SetLeveledStats last set.
 */
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class Ability_DeadlyFocus : Ability
{
	/// <summary>
	/// Resolved lazily by UpdatePassive and cached afterwards; it stays null until the owner is
	/// known.
	/// </summary>
	private PASSIVE_DeadlyStrikes _passiveEffect;

	private int lightMod;

	private int pairedMod;

	private float heavyMod;

	private float _critDmg;

	private float dmgBoost;

	private int chance;

	/// <summary>
	/// _critDmg and dmgBoost keep these values at every rank. SetLeveledStats overwrites chance for
	/// points 0 to 3.
	/// </summary>
	public Ability_DeadlyFocus()
	{
		_critDmg = 0.3f;
		dmgBoost = 0.1f;
		chance = 30;
	}

	public override void Init()
	{
		_name = "Deadly Focus";
		IsPassive = true;
		SetLeveledStats(PointsInvested());
	}

	/// <summary>
	/// Points outside 0 to 3, such as 4 or -1, match no branch and keep the previous values, but
	/// UpdatePassive still runs. For example, points 2 gives lightMod 10, pairedMod 7, heavyMod
	/// 0.07 and chance 60.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		if (points == 0 || points == 1)
		{
			lightMod = 5;
			pairedMod = 5;
			heavyMod = 0.05f;
			chance = 30;
		}
		else if (points == 2)
		{
			lightMod = 10;
			pairedMod = 7;
			heavyMod = 0.07f;
			chance = 60;
		}
		else if (points == 3)
		{
			lightMod = 15;
			pairedMod = 10;
			heavyMod = 0.1f;
			chance = 100;
		}
		UpdatePassive();
	}

	/// <summary>
	/// If the owner is null, the error is logged and a component cached earlier still receives the
	/// values. Otherwise the method returns at the next check. GetComponent runs before
	/// AddComponent so repeated calls reuse one component instead of stacking copies.
	/// </summary>
	public override void UpdatePassive()
	{
		if (_owner == null)
		{
			Debug.LogError("Owner is null!");
		}
		else if (_passiveEffect == null)
		{
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_DeadlyStrikes>();
			if (_passiveEffect == null)
			{
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_DeadlyStrikes>();
			}
		}
		if (_passiveEffect == null)
		{
			return;
		}
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect.lightMod = lightMod;
		_passiveEffect.pairedMod = pairedMod;
		_passiveEffect.heavyMod = heavyMod;
		_passiveEffect._critDmg = _critDmg;
		// dmgBoost is written only at rank 3 or above; at lower ranks the component's field is not
		// touched.
		if (PointsInvested() >= 3)
		{
			_passiveEffect.dmgBoost = dmgBoost;
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		// RuntimeServices.op_Addition concatenates mixed strings and numbers. This base sentence
		// is replaced, not appended to, when rank is 3 or above.
		text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("On crit, ", lC), chance), "%"), lCe), " chance to add 1 "), CP), ".");
		if (PointsInvested() >= 3)
		{
			// At rank 3 this shows 10% (0.1 × 100) and, on the next line, 30% (0.3 × 100).
			text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Critical hits add 1 ", CP), ", boost damage "), lC), Mathf.Round(dmgBoost * 100f)), "%"), lCe), " for 1 turn, ");
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("and critical hit damage is boosted ", lC), Mathf.Round(_critDmg * 100f)), "%"), lCe), ".\n"));
		}
		// Only rank exactly 2 reaches this branch, because rank 3 is excluded by the second test.
		if (PointsInvested() >= 2 && PointsInvested() < 3)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\nCritical hit damage is boosted ", lC), Mathf.Round(_critDmg * 100f)), "%"), lCe), ".\n"));
		}
		// These three weapon-style lines are added at every rank. heavyMod is scaled to a percent,
		// so 0.05 becomes 5.
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(lightMeleeText, "On crit, boost dodge "), lC), lightMod), "%"), lCe), " for 1 turn."));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(pairedMeleeText, "On miss, boost hit "), lC), Mathf.Round(pairedMod)), "%"), lCe), " for 1 turn."));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(heavyMeleeText, "In combat, boost crit chance "), lC), Mathf.Round(heavyMod * 100f)), "%"), lCe), ". "));
		return text;
	}

	/// <summary>
	/// Adds previews of ranks not yet reached. At 0 points both previews appear, at 1 point only
	/// the rank-three preview appears, and at 2 or more neither appears.
	/// </summary>
	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		if (PointsInvested() < 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoTextPreview), lG), "Critical damage you deal is boosted "), Mathf.Round(_critDmg * 100f)), "%."), lCe));
		}
		if (PointsInvested() < 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeTextPreview), lG), "Critical hits boost all damage dealt "), Mathf.Round(dmgBoost * 100f)), "% for 1 turn."), lCe));
		}
		return text;
	}

	/// <summary>
	/// Repeats the three weapon-style lines with the current values. It then adds the rank-two text
	/// at exactly 1 point or the rank-three text at exactly 2 points. At 0 or 3 points nothing more
	/// is added.
	/// </summary>
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(lightMeleeText, "On crit, boost dodge "), lC), lightMod), "%"), lCe), " for 1 turn."));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(pairedMeleeText, "On miss, boost hit "), lC), Mathf.Round(pairedMod)), "%"), lCe), " for 1 turn."));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(heavyMeleeText, "In combat, boost crit chance "), lC), Mathf.Round(heavyMod * 100f)), "%"), lCe), ". "));
		if (PointsInvested() == 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoText), lC), "Critical damage you deal is boosted "), Mathf.Round(_critDmg * 100f)), "%."), lCe));
		}
		if (PointsInvested() == 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeText), lC), "Critical hits boost all damage dealt "), Mathf.Round(dmgBoost * 100f)), "% for 1 turn."), lCe));
		}
		return text;
	}
}
