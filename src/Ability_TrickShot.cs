/*
 * Runs a pistol ability that fires one weapon attack at the target, then launches a bouncing
 * bullet that strikes random enemies one after another. Execute makes the main shot and spawns the
 * bullet prefab loaded in CombatInit. The BouncingBulletController on that prefab calls BBHit for
 * each bounce and BounceComplete once it stops, which ends the ability. Rank values come from
 * SetLeveledStats(PointsInvested()), which Init, GetTooltip and Execute each reapply.
 * _critChanceMod is shared state: Execute sets it to bbCrit before the bullet launches, and from
 * rank 2 each BBHit raises it further.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ability_TrickShot : Ability
{
	private float currentCritChance;
	private float critDelay;
	private bool bouncedTriggered;
	/// <summary>
	/// Keeps BounceComplete from running Complete more than once per Execute. Execute resets it.
	/// </summary>
	private bool isComplete;
	private float ricochetDelay;
	private PASSIVE_DualWield smuggler;
	private bool isDualWield;
	private PASSIVE_FanTheHammers fanTheHammers;
	private BouncingBulletController bouncingBullet;
	private float critDamage;
	/// <summary>
	/// Bounce count, bounce damage multiplier and bounce crit chance. Rank values from
	/// SetLeveledStats overwrite these constructor defaults.
	/// </summary>
	private int bounceMax;
	private float bbDmgMod;
	private float bbCrit;
	/// <summary>
	/// Crit chance added before each bounce, from 2 points invested.
	/// </summary>
	private float critBoost;
	/// <summary>
	/// Cap on extra bounces earned by crits, passed to the bullet only at 3 points.
	/// </summary>
	private int StackMax;
	public GameObject bb;

	public Ability_TrickShot()
	{
		critDelay = .2f;
		bounceMax = 6;
		bbDmgMod = .3f;
		bbCrit = 0.1f;
		critBoost = .02f;
		StackMax = 5;
	}

	public override void CombatInit ()
	{
		// Loads only when no prefab is assigned yet, so an assigned prefab is kept.
		if (!bb)
			bb = (GameObject)Resources.Load ("Prefabs/EFX/Effects/Abilities/Smuggler/TrickShot/TrickShot_BouncingBullet");
	}

	public override void Init ()
	{
		_name = "Trick Shot";
		_dmgMod = 1.0f;
		_cooldown = 4;
		_useReqMetText = "Requires Pistol";
		_useCasterWeapon = true;
		_isGunslingerAbility = true;
		_critChanceMod = 0;
		// Runs after the base values are set, so the rank's _dmgMod replaces the 1.0 above.
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats (int points)
	{
		// Ranks 0 and 1 share the same values. A point count outside 0–3 matches no case and
		// leaves the current values in place.
		switch (points) {
		case 0:
			_dmgMod = 1.0f;
			bbDmgMod = .4f;
			bbCrit = 0.05f;
			bounceMax = 3;
			break;
		case 1:
			_dmgMod = 1.0f;
			bbDmgMod = .4f;
			bbCrit = 0.05f;
			bounceMax = 3;
			break;
		case 2:
			_dmgMod = 1.25f;
			bbDmgMod = .45f;
			bbCrit = 0.07f;
			bounceMax = 4;
			break;
		case 3:
			_dmgMod = 1.5f;
			bbDmgMod = .5f;
			bbCrit = 0.1f;
			bounceMax = 5;
			break;
		}
	}

	public override string GetDescriptiveText ()
	{
		string txt = string.Empty;
		
		// Multipliers show as rounded percentages, so a _dmgMod of 1.25 reads as 125%.
		txt += "Shoot the target for " + lC + Mathf.Round (_dmgMod * 100) + "%" + lCe + " damage and bounce a bullet ";
		txt += "up to " + lC + bounceMax + lCe + " times to hit random targets." + "\n";
		txt += "\nThe bouncing bullet deals " + lC + Mathf.Round (bbDmgMod * 100) + "%" + lCe + " weapon damage and has a " + lC + Mathf.Round (bbCrit * 100) + "%" + lCe + " crit chance";
		
		if (PointsInvested () >= 2)
			txt += ", gaining " + lC + Mathf.Round (critBoost * 100) + "%" + lCe + " crit chance with each bounce.";
		else
			txt += ".";

		if (PointsInvested () >= 3)
			txt += "\n\nBullets bounce 1 extra time after dealing a crit. Bounces up to " + lC + StackMax + lCe + " extra times.";

		// These previews describe the next ranks' perks: under 1 point shows the rank-two perk and
		// under 2 points shows the rank-three perk.
		if (PointsInvested () < 1)
			txt += ("\n" + _rankTwoTextPreview + lG + "The bullet gains " + Mathf.Round (critBoost * 100) + "% crit chance with each bounce." + lCe);
		if (PointsInvested () < 2)
			txt += ("\n" + _rankThreeTextPreview + lG + "Bullets bounce 1 extra time after dealing a critical hit. Bounces up to " + StackMax + " extra times." + lCe);

		return txt;

	}

	public override string GetMenuText ()
	{
		return GetDescriptiveText ();
	}

	public override string GetMenuText_NextLevel ()
	{
		string txt = string.Empty;

		txt += ("Shoot for " + lC + Mathf.Round (_dmgMod * 100) + "%" + lCe + " damage and bounce a bullet ");
		txt += ("up to " + lC + bounceMax + lCe + " times. ");
		txt += ("The bouncing bullet deals " + lC + Mathf.Round (bbDmgMod * 100) + "%" + lCe + " weapon damage and ");
		txt += ("has a " + lC + Mathf.Round (bbCrit * 100) + "%" + lCe + " crit chance. ");

		// Only the perk of the exact next rank is appended, so at 0 or 3 points neither line is
		// added.
		if (PointsInvested () == 1)
			txt += ("\n" + _rankTwoText + lC + "The bullet gains " + Mathf.Round (critBoost * 100) + "% crit chance with each bounce." + lCe);
		if (PointsInvested () == 2)
			txt += ("\n" + _rankThreeText + lC + "Bullets bounce 1 extra time after dealing a critical hit. Bounces up to " + StackMax + " extra times." + lCe);

		return txt;
	}

	public override int GetTuCost ()
	{
		// Rounds the weapon cost to a multiple of 5 and then adds the caster's flat modifier. For
		// example, TUCost 20 with _tuMod 1.5 gives round(6) × 5 = 30, and the result never drops
		// below 5.
		int tu = (int)(Mathf.Round (_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if (tu < 5) {
			tu = 5;
		}
		return tu;
	}
	
	public override int GetTooltip (FloatingTooltipController tooltip)
	{
		// Reapplies rank stats so the tooltip matches the current points.
		SetLeveledStats (PointsInvested ());
		
		isDualWield = false;
		
		smuggler = (PASSIVE_DualWield)_caster.GetComponent (typeof(PASSIVE_DualWield));
		
		// The dual-wield bonus needs the passive at level above 0 and a pistol in hand.
		if (smuggler && smuggler.abilityLevel > 0 && _caster.Inventory.GetWeapon ().Category == Item_Weapon.WeaponCategory.Pistol)
			isDualWield = true;
		
		fanTheHammers = (PASSIVE_FanTheHammers)_caster.GetComponent (typeof(PASSIVE_FanTheHammers));
		
		int tu = -1;
		tu = GetTuCost ();
		
		// For example, a 10–20 weapon with _dmgMod 1.5 and _casterDmgMod 0.2 shows 18–36, or 27–54
		// with the dual-wield ×1.5.
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;
		dmgMin = dmgMin + (dmgMin * _casterDmgMod);
		dmgMax = dmgMax + (dmgMax * _casterDmgMod);
		
		if (isDualWield) {
			dmgMin *= 1.5f;
			dmgMax *= 1.5f;
		}
		hC = GetHitChance ();
		string hit = GetHitString (hC);

		tooltip.text_TU.text = tu.ToString () + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round (dmgMin).ToString () + " - " + Mathf.Round (dmgMax).ToString ();
		tooltip.text_hit.text = hit;

		tooltip.text_special.text = "Bounce a bullet to damage up to " + bounceMax + " random targets. ";
		if (PointsInvested () >= 3)
			tooltip.text_special.text += "Bounces up to " + StackMax + " extra times" + " on crit.";
		
		tooltipCreated = tooltip;
		
		// The tooltip is filled in before this check, so it still shows numbers when the weapon is
		// not a pistol.
		if (_casterWeapon.Category != Item_Weapon.WeaponCategory.Pistol)
			AbilityFail (_useReqMetText);
		
		CombatTargetingScript.CreateElipse (_target, true);
		
		return tu;
	}

	public override bool RequirementsAreMet (Character caster, Character target)
	{
		if (caster.Inventory.GetWeapon ().Category == Item_Weapon.WeaponCategory.Pistol) {
			return true;
		} else {
			return false;
		}
	}
	
	public override IEnumerator Execute ()
	{
		DoChromaEffect();
		// Clears any bounce crit bonus left from the previous use so the main shot rolls without
		// it.
		_critChanceMod = 0;
		isComplete = false;
		bouncedTriggered = false;
		SetLeveledStats (PointsInvested ());
		
		_completeDelay = 0;
		DoWeaponAttack (_dmgMod, true);

		// From here the bullet's crit chance starts at bbCrit. BBHit raises it on each bounce
		// until the next Execute resets it.
		_critChanceMod = bbCrit;
		bouncedTriggered = true;
		DoRicochet ();

		// Returns without yielding. The ability finishes later, when the bullet calls
		// BounceComplete.
		return new object[0].GetEnumerator ();
	}
	
	float DoRicochet ()
	{
		PlaySound ("event:/abilities/smuggler/trick_shot_bounce");
		
	
		// The bullet spawns at the main target's hit point, so its first leg starts from there.
		GameObject go = Instantiate (bb, _target.myHitFx.transform.position, Quaternion.identity);
		
		bouncingBullet = go.GetComponent<BouncingBulletController> ();
		bouncingBullet.Reference = this;
		bouncingBullet.Caster = _caster;
		bouncingBullet.Target = _target;
		bouncingBullet.HitMax = bounceMax;
		if (PointsInvested () >= 3)
			bouncingBullet.StackMax = StackMax;
		bouncingBullet.Init ();
		
		return 0;
	}
	
	/// <summary>
	/// Returns 1 only at 3 points when the hit lands and InflictDamage returns true. The bullet
	/// controller spends this result on one extra bounce.
	/// </summary>
	public virtual int BBHit (Character t)
	{
		// From 2 points every bounce adds critBoost before the hit check, so with bbCrit 0.1 the
		// fifth bounce rolls at 0.1 + 5 × 0.02 = 0.2.
		if (PointsInvested () >= 2)
			_critChanceMod += critBoost;

		SetCasterAndTarget (_caster, t);
		
		bool hit = CombatManagerScript.HitCheck (_caster, t, _hitMod);
		
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		// For example, a roll of 15 with bbDmgMod 0.5 and _casterDmgMod 0.2 gives 7.5 × 1.2 = 9. A
		// miss reports the same value truncated to an int.
		float damage = Random.Range (dmgMin, dmgMax);		
		damage *= bbDmgMod;
		damage = damage + (damage * _casterDmgMod);

		if (hit) {
			DoChromaEffect();
			if (InflictDamage (t, _caster, damage, true, true, true)) {
				if (PointsInvested () >= 3) {
					return 1;
				}
			}
		} else {
			DoAbility_Miss (t, (int)damage);
		}

		return 0;
	}

	public virtual void BounceComplete ()
	{
		// The bullet's own guard already limits this call, and this check ensures Complete runs
		// only once per use.
		if (isComplete)
			return;
		isComplete = true;

		Complete (.1f);
	}
}
