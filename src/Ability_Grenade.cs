/// <summary>
/// Implements a frag grenade ability that hits one target with the primary multiplier and its
/// neighbouring slots with a smaller one. Crits add burn from rank two, and bomblets drop from rank
/// three. SetLeveledStats sets both multipliers, which the text builders, tooltip and attack all
/// read. GetTooltip must run before Execute, because its call to CalculateSecondaryTargets stores
/// the center, left and right targets that AoeAttack later damages. Execute plays the sound and
/// grenade visual, waits grenadeDelay seconds, then resolves each stored target and completes.
/// </summary>
[System.Serializable]
public class Ability_Grenade : Ability
{
	private Character target_center;
	private Character target_left;
	private Character target_right;
	/// <summary>
	/// Multiplier for neighbouring targets, set with _dmgMod by SetLeveledStats: 0.5 at ranks 0 and
	/// 1, rising to 1 at rank 3.
	/// </summary>
	private float _secondaryDmgMod;
	/// <summary>
	/// When true, AoeAttack skips every SoldierBomblets call, even at rank three.
	/// </summary>
	public bool isRiggo;
	/// <summary>
	/// Seconds Execute waits between spawning the grenade visual and applying damage; the
	/// constructor sets it to 2.
	/// </summary>
	public float grenadeDelay;
	public UnityEngine.GameObject nadePrefab;
	/// <summary>
	/// Fetched on the first tooltip request and cleaned each time a tooltip is built.
	/// </summary>
	private BombletControl bc;

	public Ability_Grenade()
	{
		grenadeDelay = 2f;
	}

	public override void Init()
	{
		_name = "Frag Grenade";
		_tuMod = 1f;
		_cooldown = 2;
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share values, and any count above 3 leaves the multipliers unchanged.
		if (points == 0 || points == 1)
		{
			_dmgMod = 1f;
			_secondaryDmgMod = 0.5f;
		}
		else if (points == 2)
		{
			_dmgMod = 1.25f;
			_secondaryDmgMod = 0.75f;
		}
		else if (points == 3)
		{
			_dmgMod = 1.5f;
			_secondaryDmgMod = 1f;
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text += ("Toss a grenade to deal " + lC + global::UnityEngine.Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage to the primary target and " + lC + global::UnityEngine.Mathf.Round(_secondaryDmgMod * 100) + "%" + lCe + " to adjacent targets.");
		if (PointsInvested() >= 2)
		{
			text += ("\n\nCritical hits " + burnWord + " all targets for " + lC + global::UnityEngine.Mathf.Round(burnDmg * 100) + "%" + lCe + " of damage over " + burnDmgDuration + " turns.");
		}
		if (PointsInvested() >= 3)
		{
			text += ("\n\n" + GetBombletsText(false));
			text += (" " + _name + " drops a bomb for each target.");
		}
		return text;
	}

	public override string GetMenuText()
	{
		string text = this.GetDescriptiveText();
		if (PointsInvested() < 1)
		{
			text += ("\n" + _rankTwoTextPreview + lG + "Critical hits Burn all targets for " + global::UnityEngine.Mathf.Round(burnDmg * 100) + "% of damage over " + burnDmgDuration + " turns." + lCe);
		}
		if (PointsInvested() < 2)
		{
			text += ("\n" + _rankThreeTextPreview + lG + GetBombletsText(true));
			text += (" " + _name + " drops a bomb for each target." + lCe);
		}
		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text += ("Deal " + lC + global::UnityEngine.Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage to the primary target and " + lC + global::UnityEngine.Mathf.Round(_secondaryDmgMod * 100) + "%" + lCe + " to adjacent targets.");
		if (PointsInvested() == 1)
		{
			text += ("\n" + _rankTwoText + lC + "Critical hits Burn all targets for " + global::UnityEngine.Mathf.Round(burnDmg * 100) + "% of damage over " + burnDmgDuration + " turns." + lCe);
		}
		if (PointsInvested() == 2)
		{
			text += ("\n" + _rankThreeText + lC + GetBombletsText(true));
			text += (" " + _name + " drops a bomb for each target." + lCe);
		}
		return text;
	}

	public override int GetTuCost()
	{
		// Rounds the weapon cost to a multiple of 5 before adding the caster's flat modifier; a
		// weapon cost of 40 with _tuMod 1 gives 8 * 5 = 40, plus _casterTuMod.
		int tuCost = (int)(global::UnityEngine.Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		// The cost never drops below 5, even with a negative caster modifier.
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		if (!this.bc)
		{
			this.bc = global::BombletControl.GetInstance();
		}
		if (this.bc)
		{
			this.bc.CleanList();
		}
		int tuCost = -1;
		tuCost = this.GetTuCost();
		// Fills dmgMin and dmgMax with the primary multiplier, so the shown range applies to the
		// center target only.
		CalculateDamageRange(_dmgMod);
		hC = GetHitChance();
		string hitString = GetHitString(hC);
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = global::UnityEngine.Mathf.Round(dmgMin) + " - " + global::UnityEngine.Mathf.Round(dmgMax);
		tooltip.SetDamageHeader("DAMAGE TO PRIMARY TARGET");
		if (PointsInvested() >= 2)
		{
			tooltip.text_special.text = "Critical damage Burns.";
		}
		tooltip.text_hit.text = hitString;
		tooltipCreated = tooltip;
		// Runs last and stores the targets Execute will use, so the attack hits whatever target
		// was set when the tooltip was last built.
		this.CalculateSecondaryTargets();
		return tuCost;
	}

	public override global::System.Collections.IEnumerator Execute()
	{
		PlayPositionalFMODEvent("event:/abilities/soldier/frag", _target);
		DoAttackParticle();
		yield return new global::UnityEngine.WaitForSeconds(grenadeDelay);
		AoeAttack();
		Complete(0.1f);
	}

	public override void DoAttackParticle()
	{
		global::UnityEngine.GameObject gameObject = global::UnityEngine.Object.Instantiate(nadePrefab, _target.transform.position, global::UnityEngine.Quaternion.identity);
		// Mirrors the grenade on x when the target is flipped, so the visual faces the same way.
		if (!(_target.transform.localScale.x >= 0))
		{
			float x = -gameObject.transform.localScale.x;
			global::UnityEngine.Vector3 localScale = gameObject.transform.localScale;
			localScale.x = x;
			gameObject.transform.localScale = localScale;
		}
	}

	private void CalculateSecondaryTargets()
	{
		// Clears earlier markers and resets both side targets, so a slot with fewer neighbours
		// keeps none from a previous call.
		CombatTargetingScript.ClearElipseArray();
		UpdateMobSlots();
		int slotId = _target.GetSlotId();
		target_center = _target;
		target_left = null;
		target_right = null;
		// Each slot maps to fixed neighbours; slots 3 and 4 get one, and any other slot id gets
		// none, leaving only the primary marked.
		switch (slotId)
		{
		case 0:
		{
			CombatTargetingScript.CreateElipse(m1, false);
			target_right = m1;
			CombatTargetingScript.CreateElipse(m2, false);
			target_left = m2;
			break;
		}
		case 1:
		{
			CombatTargetingScript.CreateElipse(m3, false);
			target_right = m3;
			CombatTargetingScript.CreateElipse(m0, false);
			target_left = m0;
			break;
		}
		case 2:
		{
			CombatTargetingScript.CreateElipse(m0, false);
			target_right = m0;
			CombatTargetingScript.CreateElipse(m4, false);
			target_left = m4;
			break;
		}
		case 3:
		{
			CombatTargetingScript.CreateElipse(m1, false);
			target_left = m1;
			break;
		}
		case 4:
		{
			CombatTargetingScript.CreateElipse(m2, false);
			target_right = m2;
			break;
		}
		}
		// The primary is marked with the true flag, neighbours with false.
		CombatTargetingScript.CreateElipse(_target, true);
	}

	private void AoeAttack()
	{
		DoScreenShake(0.01f, 1f);
		DoChromaEffect();
		int slotId = _target.GetSlotId();
		// Resets the range to the raw weapon values, replacing the tooltip's scaled range, because
		// each hit applies its own multiplier below.
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		// Neighbours that died since targeting are dropped, so they take no damage and drop no
		// bomblets.
		if (target_right != null && !target_right.GetIsAlive())
		{
			target_right = null;
		}
		if (target_left != null && !target_left.GetIsAlive())
		{
			target_left = null;
		}
		float damage = 0f;
		if (CombatManagerScript.HitCheck(_caster, target_center, 0f) == true)
		{
			// A roll of 10 with _dmgMod 1.5 gives 15, and a _casterDmgMod of 0.2 adds 3 for 18.
			damage = global::UnityEngine.Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			damage += damage * _casterDmgMod;
			bool isCrit = false;
			isCrit = InflictDamage(target_center, _caster, damage, true, true, true);
			if (isCrit && PointsInvested() >= 2)
			{
				// Burn per turn is the rounded total burn split over the duration; damage 18,
				// burnDmg 0.5 and duration 3 give 9 / 3 = 3 per turn.
				ApplyBurn(target_center, _caster, global::UnityEngine.Mathf.Round(damage * burnDmg) / burnDmgDuration, burnDmgDuration);
			}
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(target_center, "MISS");
		}
		// The primary's bomblet drops whether or not the hit landed; each living neighbour below
		// adds one more.
		if (PointsInvested() >= 3 && !isRiggo)
		{
			SoldierBomblets();
		}
		if (target_left != null)
		{
			if (CombatManagerScript.HitCheck(_caster, target_left, 0f) == true)
			{
				damage = global::UnityEngine.Random.Range(dmgMin, dmgMax);
				// Neighbours use the secondary multiplier but the same caster bonus and crit burn
				// rules as the primary.
				damage *= _secondaryDmgMod;
				damage += damage * _casterDmgMod;
				bool isCrit = false;
				isCrit = InflictDamage(target_left, _caster, damage, true, true, true);
				if (isCrit && PointsInvested() >= 2)
				{
					ApplyBurn(target_left, _caster, global::UnityEngine.Mathf.Round(damage * burnDmg) / burnDmgDuration, burnDmgDuration);
				}
			}
			else
			{
				CombatManagerScript.CreatePopUpMessageFloating(target_left, "MISS");
			}
			if (PointsInvested() >= 3 && !isRiggo)
			{
				SoldierBomblets();
			}
		}
		if (target_right != null)
		{
			if (CombatManagerScript.HitCheck(_caster, target_right, 0f) == true)
			{
				damage = global::UnityEngine.Random.Range(dmgMin, dmgMax);
				damage *= _secondaryDmgMod;
				damage += damage * _casterDmgMod;
				bool isCrit = false;
				isCrit = InflictDamage(target_right, _caster, damage, true, true, true);
				if (isCrit && PointsInvested() >= 2)
				{
					ApplyBurn(target_right, _caster, global::UnityEngine.Mathf.Round(damage * burnDmg) / burnDmgDuration, burnDmgDuration);
				}
			}
			else
			{
				CombatManagerScript.CreatePopUpMessageFloating(target_right, "MISS");
			}
			if (PointsInvested() >= 3 && !isRiggo)
			{
				SoldierBomblets();
			}
		}
	}
}
