/*
 * Runs a dash attack that strikes several random enemies with one weapon-damage roll split between
 * them. GetTooltip sets leveled stats, picks the cooldown from the caster's vanish state and marks
 * every mob as a possible target. Execute starts AoeAttack_Add, which draws up to hitMax random
 * mobs, attacks each in turn and counts successful hits in the shared hits field. Unity runs a
 * started coroutine up to its first yield, so AoeAttack_Add lengthens _completeDelay before
 * Execute begins its wait. After that wait, Execute applies the stealth dodge bonus and, at rank
 * three, haste scaled by hits.
 */
using UnityEngine;
using System.Collections;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Keyboard.Effects;

[System.Serializable]
public class Ability_Dash : Ability
{
	/// <summary>
	/// CalculateTargets fills this with every mob and GetDashTargets with a random subset; the
	/// attack loop walks whichever list was built last.
	/// </summary>
	private System.Collections.Generic.List<Character> validTargets = new System.Collections.Generic.List<Character>();

	private float _dmgMod_base = default(float);

	private float _dmgMod_perPoint = 0.33f;

	private int comboAdd = 1;

	private int comboMax = 2;

	private int hitCount = default(int);

	private int hitMax = 3;

	private int _hitNerf = 10;
	
	private float attackParticleDelay = 0.2f;

	private bool stealthed = default(bool);

	/// <summary>
	/// Cooldown used when the tooltip is built while the caster is not vanished.
	/// </summary>
	private int noStealth_cooldown = 3;

	private int stealthDodge = 10;

	private int dodgeDuration = 3;

	public UnityEngine.GameObject particleMale = default(UnityEngine.GameObject);

	public UnityEngine.GameObject particleFemale = default(UnityEngine.GameObject);

	private int shockChance = 10;

	private int hasteAmount = 25;

	/// <summary>
	/// Number of targets actually hit during the current Execute; it is reset at the start and
	/// drives the haste amount.
	/// </summary>
	private int hits = default(int);

	public override void  Init()
	{
		_name = "Dash";
		_tuMod = 1f;
		_dmgMod = 0;
		_cooldown = 2;
		_useReqMetText = "Requires Non-Heavy Weapon";
		_useCasterWeapon = true;
		SetLeveledStats(PointsInvested());
	}
	
	/// <summary>
	/// Points 0 and 1 share the rank-one values; any other count leaves the fields as they were.
	/// </summary>
	public override void  SetLeveledStats(int points)
	{
		if (points == 0 || points == 1)
		{
			_dmgMod = 1.5f;
			hitMax = 3;
			stealthDodge = 15;
			shockChance = 10;
		}
		else if (points == 2)
		{
			_dmgMod = 1.75f;
			hitMax = 4;
			stealthDodge = 20;
			shockChance = 10;
		}
		else if (points == 3)
		{
			_dmgMod = 2.0f;
			hitMax = 5;
			stealthDodge = 30;
			shockChance = 20;
		}
	}
	
	public override string  GetDescriptiveText()
	{
		System.String text = string.Empty;
		// Rounds the multiplier to a percentage, e.g. 1.75 is shown as 175%.
		text = text + ("Attack up to " + lC + hitMax + lCe + " random targets, dividing " + lC + UnityEngine.Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ");
		text = text + ("between them and adding " + comboAdd + " to " + comboMax + " Combo Points to each damaged target.");
		if (PointsInvested() >= 2)
		{
			text = text + ("\n\nDamaged targets have a " + lC + shockChance + "%" + lCe + " chance per Combo Point to be " + shockWordAlt + ", reducing Energy ");
			text = text + ("resistance " + UnityEngine.Mathf.Round(shockAmount * 100) + "% for " + shockDuration + " turns.");
		}
		if (PointsInvested() >= 3)
			text = text + ("\n\nWhen " + _name + " ends, gain " + hasteWord + ", reducing the cost of your next action by " + lC + hasteAmount + lCe + " Time Units for each damaged enemy.");
		text = text + ("\n" + inStealthText + "Boost dodge by " + lC + stealthDodge + "%" + lCe + " for 1 turn.");
		return text;
	}

	public override string  GetMenuText()
	{
		System.String text = GetDescriptiveText();
		// Appends greyed previews of the rank-two and rank-three bonuses before they are unlocked.
		if (PointsInvested() < 1)
		{
			text = text + ("\n" + _rankTwoTextPreview + lG + "Damaged targets have a " + shockChance + "% chance per Combo Point to be Shocked, reducing Energy ");
			text = text + ("resistance " + UnityEngine.Mathf.Round(shockAmount * 100) + "% for " + shockDuration + " turns." + lCe);
		}
		if (PointsInvested() < 2)
			text = text + ("\n" + _rankThreeTextPreview + lG + "When " + _name + " ends, gain Haste, reducing the cost of your next action by " + hasteAmount + " Time Units for each damaged enemy." + lCe);
		return text;
	}

	public override string  GetMenuText_NextLevel()
	{
		System.String text = string.Empty;
		text = text + ("Attack up to " + lC + hitMax + lCe + " targets dividing " + lC + UnityEngine.Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage between them. ");
		if (PointsInvested() >= 2)
			text = text + (lC + shockChance + "%" + lCe + " chance per Combo Point to Shock.");
		text = text + ("\n" + inStealthText + "Boost dodge " + lC + stealthDodge + "%" + lCe + ".");
		if (PointsInvested() == 1)
		{
			text = text + ("\n" + _rankTwoText + lC + "Damaged targets have a " + shockChance + "% chance per Combo Point to be Shocked, reducing Energy ");
			text = text + ("resistance " + UnityEngine.Mathf.Round(shockAmount * 100) + "% for " + shockDuration + " turns." + lCe);
		}
		if (PointsInvested() == 2)
			text = text + ("\n" + _rankThreeText + lC + "When " + _name + " ends, gain Haste, reducing the cost of your next action by " + hasteAmount + " Time Units for each damaged enemy." + lCe);
		return text;
	}

	public override int GetTuCost()
	{
		int cost = default(int);
		// Divides the weapon cost by 5 and multiplies by 5 again around the rounding before adding
		// the caster modifier, e.g. TUCost 40 with _tuMod 1 gives 40 plus _casterTuMod. The result
		// is then floored at 5.
		cost = (int)(UnityEngine.Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if (cost < 5)
			cost = 5;
		return cost;
	}

	public override void DoAttackParticle(bool direc)
	{
		UnityEngine.GameObject sObj = null;
		// The particle is chosen by caster gender and spawned slightly in front of the target on
		// the z axis.
		if (casterGender == "Male")
			sObj = UnityEngine.Object.Instantiate(this.particleMale, _target.transform.position + new UnityEngine.Vector3(0, 0, -0.1f), UnityEngine.Quaternion.identity);
		else
			sObj = UnityEngine.Object.Instantiate(this.particleFemale, _target.transform.position + new UnityEngine.Vector3(0, 0, -0.1f), UnityEngine.Quaternion.identity);
		Ninja_QuickStrikeScript sScript = sObj.GetComponent<Ninja_QuickStrikeScript>();
		// direc flips on each melee hit, so consecutive slashes alternate direction.
		sScript.direc = direc;
		sScript.go = true;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int cost_TU = -1;
		cost_TU = GetTuCost();
		SetLeveledStats(PointsInvested());
		CalculateDamageRange(_dmgMod);
		// Shows damage per target as the full range divided by hitMax, e.g. 30–45 with hitMax 3
		// becomes 10–15, never below 1.
		dmgMin = dmgMin / hitMax;
		dmgMax = dmgMax / hitMax;
		if (dmgMin < 1) dmgMin = 1;
		if (dmgMax < 1) dmgMax = 1;
		tooltip.text_TU.text = cost_TU + " Time Units";
		tooltip.text_title.text = this._name;
		tooltip.text_damage.text = UnityEngine.Mathf.Round(dmgMin) + " - " + UnityEngine.Mathf.Round(dmgMax);
		tooltip.SetDamageHeader("DMG PER ATTACK");
		// Cooldown is set here, so the vanish state at tooltip time decides whether the shorter
		// cooldown applies.
		if (_caster.GetIsVanish())
		{
			tooltip.text_title.text = "Shadow Dash";
			_cooldown = 2;
		}
		else
			_cooldown = noStealth_cooldown;
		hC = GetHitChance();
		System.String hitString = GetHitString(hC);
		tooltip.text_hit.text = hitString;
		tooltip.text_special.text = "Attack up to " + hitMax + " random targets to add Combo Points to each";
		if (PointsInvested() >= 3)
			tooltip.text_special.text = tooltip.text_special.text + " and gain Haste. ";
		else
			tooltip.text_special.text = tooltip.text_special.text + ". ";
		if (_caster.GetIsVanish())
			tooltip.text_special.text = tooltip.text_special.text + "Boosts Dodge chance for 1 turn.";
		tooltipCreated = tooltip;
		// Heavy weapons make the ability fail, showing the requirement text.
		if (HeavyWeaponCheck(_casterWeapon))
			AbilityFail(_useReqMetText);
		CalculateTargets();
		return cost_TU;
	}

	public override System.Collections.IEnumerator Execute()
	{
		// Per-use counters are reset. stealthed is read once, so the auto-hit and dodge bonus
		// follow the vanish state at the start of the ability.
		hits = 0;
		stealthed = _caster.GetIsVanish();
		hitCount = 0;
		_completeDelay = 0.1f;
		StartCoroutine(AoeAttack_Add());
		yield return new UnityEngine.WaitForSeconds(_completeDelay);
		if (stealthed)
		{
			// Grants stealthDodge percent dodge for one turn, e.g. 30 at rank three.
			EFFECT_ModDodge dodgeEffect = _caster.gameObject.AddComponent<EFFECT_ModDodge>();
			dodgeEffect.display_name = "Evasion";
			dodgeEffect.Init(_caster, _caster, stealthDodge, 1);
		}
		if (PointsInvested() >= 3)
		{
			if (hits > 0)
			{
				// Haste lowers the next action's cost by hits times hasteAmount, e.g. 3 hits give
				// -75 Time Units.
				EFFECT_ModTuCosts hasteEffect = ApplyHaste(_caster, _caster, -(hits * hasteAmount), 1);
				if (hasteEffect != null)
					hasteEffect.ignoreFirst = true;
			}
		}
		Complete(0.1f);
	}
	
	private void CalculateTargets()
	{
		// Marks every mob rather than a subset, because the real targets are only drawn at random
		// during execution.
		CombatTargetingScript.ClearElipseArray();
		UpdateMobSlots();
		validTargets = new System.Collections.Generic.List<Character>();
		Character[] mobs = null;
		mobs = CombatManagerScript.GetMobArray();
		for (int i = 0; i < mobs.Length; ++i)
		{
			Character mob = mobs[i];
			CombatTargetingScript.CreateElipse(mob, false);
			validTargets.Add(mob);
		}
	}

	private void GetDashTargets(int count)
	{
		Character[] mobs = CombatManagerScript.GetMobArray();
		validTargets = new System.Collections.Generic.List<Character>();
		// Fewer mobs than requested means every mob is attacked.
		if (mobs.Length < count)
			count = mobs.Length;
		// Swaps each position with a random one, then keeps the first count entries as targets.
		for (int i = 0; i < mobs.Length; ++i)
		{
			int randIndex = UnityEngine.Random.Range(0, mobs.Length);
			Character rTarg = mobs[randIndex];
			mobs[randIndex] = mobs[i];
			mobs[i] = rTarg;
		}
		for (int i = 0; i < count; ++i)
		{
			validTargets.Add(mobs[i]);
		}
	}

	private System.Collections.IEnumerator AoeAttack_Add()
	{
		int _hitMax = hitMax;
		CalculateDamageRange(_dmgMod);
		// One damage roll covers the whole ability and is split by hitMax even when fewer targets
		// exist, e.g. a roll of 30 with hitMax 3 gives 10 per target.
		System.Single dmgRandomized = UnityEngine.Random.Range(dmgMin, dmgMax);
		dmgRandomized /= _hitMax;
		bool direc = true;
		GetDashTargets(hitMax);
		int counter = _caster.Inventory.GetWeapon().ShotCount;
		System.Single shotTotal = counter;
		System.Single shotTimer = _caster.Inventory.GetWeapon().ShotDelay;
		// Adds the time the attacks take to the completion wait, e.g. hitMax 3, ShotCount 2,
		// ShotDelay 0.1 gives 3 × (0.2 + 0.2) = 1.2 seconds.
		_completeDelay += _hitMax * (shotTimer * shotTotal + attackParticleDelay);
		_damageCaused = 0;
		_hitTarget = false;
		var enumerator = validTargets.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Character comVal = enumerator.Current;
			if (comVal != null)
			{
				DoChromaEffect(UnityEngine.Random.Range(0, 7));
				bool playSingleAttackSound = false;
				_target = comVal;
				counter = _caster.Inventory.GetWeapon().ShotCount;
				bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
				// A stealthed caster always hits, whatever HitCheck returned.
				if (stealthed)
				{
					isHit = true;
				}
				if (_casterWeapon.isMelee)
				{
					PlaySound("event:/abilities/cyber_ninja/dash");
					DoAttackParticle(direc);
					direc = !direc;
				}
				else if (shotTimer == 0)
					playSingleAttackSound = true;
				yield return new UnityEngine.WaitForSeconds(attackParticleDelay);
				// The target can be destroyed during the particle wait, so it is checked again
				// before dealing damage.
				if (comVal == null)
					continue;
				if (_target.GetIsAlive())
				{
					if (!_casterWeapon.isMelee)
						if (playSingleAttackSound)
							PlayWeaponSoundEvent(0);
						else
							PlayWeaponSoundEvent(1);
					if (PointsInvested() >= 2)
					{
						int cp = GetComboPointsOnTarget(_target, _caster);
						if (cp > 0)
						{
							// Chance grows with combo points, e.g. 2 points at 10% gives 20. The
							// roll is 1–100 and must be strictly below it, so 19 of 100 rolls
							// shock.
							int chance = cp * shockChance;
							int roll = UnityEngine.Random.Range(1, 101);
							if (roll < chance)
								ApplyShock(_target, _caster);
						}
					}
					// Each shot deals the target's share divided by the shot count and rounded,
					// e.g. 10 over 2 shots is 5. _damageCaused records the rounded value before
					// the minimum of 1 is applied.
					while (counter > 0)
					{
						// On the last shot of a ranged multi-shot attack, SetWeaponRapidfire(0) is
						// called.
						if (!_casterWeapon.isMelee && counter == 1 && playSingleAttackSound == false)
							SetWeaponRapidfire(0);
						ParticleManagerScript.CreatePlayerWeaponParticle(_caster, _target);
						if (isHit)
						{
							float localDamage = dmgRandomized;
							localDamage = UnityEngine.Mathf.Round(localDamage / shotTotal);
							_damageCaused += localDamage;
							if (localDamage < 1) localDamage = 1;
							InflictDamage(_target, _caster, localDamage, true, true, true);
							DoScreenShake(0.01f, 0.2f);
							_hitTarget = true;
						}
						else
						{
							CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
						}
						counter--;
					}
					if (isHit)
					{
						hits++;
						// The integer Random.Range excludes its upper bound, so adding 1 yields 1
						// or 2 combo points.
						int comboPoints = UnityEngine.Random.Range(comboAdd, comboMax + 1);
						AddComboPoint(_target, _caster, comboPoints);
					}
					// Counts every live target attacked, whether it was hit or missed.
					hitCount++;
				}
			}
		}
	}
}
