/*
 * Implements a two-stage shield-draining ability that the summoned Bolty performs for its owner.
 * In phase 1 an execution spends junk, switches to phase 2 and drains at once. Later executions in
 * phase 2 drain at no cost until a malfunction or Bolty's death returns the ability to phase 1 and
 * refunds the junk. Every drain goes through MalfunctionCheck, which may swap the target for a
 * random character, and then through DoPowerDrain. DoPowerDrain takes shields and grants stacking
 * resistance, plus Time Unit reduction and healing at higher ranks. With Autoroboto set, the junk
 * and Bolty checks are skipped and each execution goes straight to the malfunction roll.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_PowerDrain_Bolty : Ability {
	
	/// <summary>
	/// Looked up on the caster on first use in GetTooltip or RequirementsAreMet, which also
	/// register this ability as its PD; BoltyCheck depends on it.
	/// </summary>
	private PASSIVE_SummonBolty boltyEffect;	

	/// <summary>
	/// Spent when unlocking from phase 1, and refunded on a malfunction or when Bolty dies in phase
	/// 2.
	/// </summary>
	private int _junkCost = 2;
	public int junkCount;
	public PASSIVE_EngineerJunk junkScript;
	
	int drainMin = 3;
	int drainMax = 4;
	/// <summary>
	/// Resistance fraction granted per drained shield; ApplyEffect multiplies it by the drained
	/// count.
	/// </summary>
	float dmgShield = 0.05f;
	
	float fade = 0.1f;
	
	/// <summary>
	/// Time Units taken off Bolty's next action per shield at rank 2 and above, so 4 shields give a
	/// reduction of 80.
	/// </summary>
	int speed = 20;
	float heal = 0.05f;
	
	/// <summary>
	/// Percent chance that MalfunctionCheck compares against its roll.
	/// </summary>
	int malfunction;
	private string _useReqMetText_a = "Requires Bolty active";
	private string _useReqMetText_b = "Target has no shield";
	
	public GameObject particleImpact;
	public GameObject particleAttack;

	public bool Autoroboto;
	public Character _master;

	public override void SetAutoroboto (bool on)
	{
		Autoroboto = on;
	}

	/// <summary>
	/// 1 means the ability is locked and costs junk; 2 means it is unlocked and drains at no junk
	/// cost.
	/// </summary>
	int phase = 1;
	
	public override void Init () {
		_name = "Power Drain";
		_cooldown = 0;
		_dmgMod = 0;
		_duration = 3;
		_abilityCanCrit = false;
		
		_tuMod = 1.0f;
		
		SetLeveledStats (PointsInvested ());
		_useReqMetText = "Costs "+_junkCost+" "+jigaWord+" to activate";
	}
	
	public override void CombatOver () {
		base.CombatOver ();
		// Re-running Init restores the name, duration and leveled stats for the next combat;
		// RefreshDisplay then picks the name and icon for the current phase.
		Init ();
		RefreshDisplay ();
	}
	
	public override void RefreshDisplay () {
		if (phase == 1) {
			_name = "Activate: Power Drain";
			_iconSprite = _defaultSprite;
		}
		
		if (phase == 2) {
			_name = "Power Drain";
			_iconSprite = _iconSpriteAlt;
		}
	}
	
	public override void SetLeveledStats (int points)
	{
		// Points 0 and 1 share the base values, and any other count leaves the current values
		// unchanged; drainMin stays 3 at every rank.
		switch (points) {
		case 0:
		case 1:
			drainMax = 4;
			dmgShield = 0.05f;
			malfunction = 20;
			break;
		case 2:
			drainMax = 5;
			dmgShield = 0.08f;
			malfunction = 15;
			break;
		case 3:
			drainMax = 6;
			dmgShield = 0.10f;
			malfunction = 10;
			break;
		}
	}
	
	public override string GetDescriptiveText ()
	{
		return GetMenuText ();
	}
	
	public override string GetMenuText ()
	{
		string s = string.Empty;
		
		s += "Use "+_junkCost+" "+jigaWord+" to activate Bolty's Power Drain ";
		s += "and sap "+lC+drainMin+lCe+" to "+lC+drainMax+lCe+" shields from the target, ";
		s += "gaining "+lC+Mathf.Round (dmgShield*100)+"%"+lCe;
		s += " elemental resistance for each shield.";
		
		s += "\n\nElemental resistance lasts for "+_duration + " turns. ";
		
		if (PointsInvested ()>=2) {
			s += "\n\nEach drained shield also reduces the cost of Bolty's next action by "+lC+speed+lCe+" Time Units";
			if (PointsInvested ()>=3)s += " and heals "+lC+Mathf.Round (heal*100)+"%"+lCe+" of health.";
			else s += ".";
		}
		s += "\n\n";
		s += oC+"Malfunction chance : "+malfunction+"%"+lCe+".\n";
		s += "On malfunction, Bolty attempts to drain shields from a random target and Power Drain resets.";
		
		// These preview lines appear only for ranks not yet reached.
		if (PointsInvested ()<1)
			s += "\n"+_rankTwoTextPreview+lG+"The Time Unit cost of Bolty's next action is reduced by "+speed+" for each shield drained."+lCe;
		if (PointsInvested ()<2)
			s += "\n"+_rankThreeTextPreview+lG+"Each drained shield heals for "+Mathf.Round(heal*100)+"% of max health."+lCe;
		return s;
	}
	public override string GetMenuText_NextLevel ()
	{
		string s = string.Empty;
		s += "Drain "+lC+drainMin+lCe+" to "+lC+drainMax+lCe+" shields ";
		s += "and gain "+lC+Mathf.Round (dmgShield*100)+"%"+lCe;
		s += " elemental resistance for each drained shield.";
		if (PointsInvested () == 1)
			s += "\n"+_rankTwoText+lC+"The Time Unit cost of Bolty's next action is reduced by "+speed+" for each shield drained."+lCe;
		if (PointsInvested () == 2)
			s += "\n"+_rankThreeText+lC+"Each drained shield heals for "+Mathf.Round (heal*100)+"% of max health."+lCe;
		return s;
	}
	
	public override int GetTuCost (float mod)
	{
		// Scales the weapon cost in steps of five and adds the caster modifier; a TUCost of 40
		// with mod 1 gives 40 plus the modifier, and any result under 5 is raised to 5.
		int cost = (int)((Mathf.Round (_casterWeapon.TUCost / 5 * mod) * 5) + _casterTuMod);
		
		if (cost < 5)
			cost = 5;
		
		return cost;
	}

	public override void CombatStart () {
		phase = 1;
	}

	public override void BoltyDied () {
		// If Bolty dies while unlocked, the junk paid for the unlock is returned, and the ability
		// relocks either way.
		if (phase == 2) {
			if (!Autoroboto) {
				junkScript.RegenJunk (_junkCost);
			}
		}
		phase = 1;
	}
	
	public override bool BoltyCheck ()
	{
		return boltyEffect.BoltyCheck();
	}
	
	public override int GetTooltip (FloatingTooltipController tooltip)
	{
		int tuCost = GetTuCost (_tuMod);

		// Outside Autoroboto mode, the junk and Bolty components are fetched on first use and
		// cached.
		if (!Autoroboto) {
			if (!junkScript)
				junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk> ();
			
			junkCount = junkScript.GetJunk ();
		
			if (!boltyEffect) {
				boltyEffect = _caster.gameObject.GetComponent<PASSIVE_SummonBolty> ();
				boltyEffect.PD = this;
			}
		}

		hC = GetHitChance ();
		string hitString = GetHitString (hC);
		
		tooltip.text_TU.text = tuCost.ToString () + " Time Units";
		tooltip.text_title.text = _name;
		
		tooltipCreated = tooltip;
		
		
		tooltip.text_special.text = "Drain shields to gain elemental resistance.\n";
		
		if (PointsInvested () >=3)
			tooltip.text_special.text = "Drain shields to gain elemental resistance, speed, and healing.\n";
		else if (PointsInvested () >= 2)
			tooltip.text_special.text = "Drain shields to gain elemental resistance and speed.\n";
		
		if (phase == 1)
			tooltip.ShowJunkCost (_junkCost);
		
		tooltip.text_special.text += "Power Drain malfunction chance : "+oC+malfunction+"%"+lCe+".\n";
		tooltip.text_special.text += "Malfunction : Use on a random target and reset.";
		
		tooltip.text_damage.text = Mathf.Round (drainMin) + " - " + Mathf.Round (drainMax);
		tooltip.SetDamageHeader ("SHIELDS DRAINED");
		
		tooltip.text_hit.text = hitString;
		
		if (!Autoroboto) {
			// Junk is only required while locked, so uses in phase 2 cost none.
			if (phase == 1 && junkCount < _junkCost)
				AbilityFail (_useReqMetText);

			if (!BoltyCheck ())
				AbilityFail (_useReqMetText_a);
		}

		// This applies in every mode: a target with no shield capacity left cannot be drained.
		if (_target.Inventory.GetShield ().GetCurrentCapacity () <= 0)
				AbilityFail (_useReqMetText_b);
		
		CombatTargetingScript.CreateElipse(_target, true);
		
		return tuCost;
	}
	
	public override bool RequirementsAreMet (Character caster, Character target)
	{
		// Updates the name and icon so that the menu shows the current phase.
		RefreshDisplay ();

		if (target.Inventory.GetShield ().GetCurrentCapacity () <= 0)
			return false;

		if (!Autoroboto) {	
			if (!boltyEffect) {
				boltyEffect = caster.gameObject.GetComponent<PASSIVE_SummonBolty> ();
				boltyEffect.PD = this;
			}

			if (!junkScript)
				junkScript = caster.gameObject.GetComponent<PASSIVE_EngineerJunk> ();

			junkCount = junkScript.GetJunk ();

			if (!Autoroboto) { 
				if (phase == 1)
					if (junkCount < _junkCost)
						return false;

				if (!BoltyCheck ())
					return false;

			}

		}

		if (Autoroboto) {
			if (target.Inventory.GetShield ().GetCurrentCapacity () <= 0)
				return false;
		}

		return true;
	}
	
	public override IEnumerator Execute ()
	{
        // Bolty performs the drain, so resistance, Time Unit reduction and healing all land on
        // Bolty.
        _caster = EFFECT_Bolty.GetInstance().GetBolty();
        if (Autoroboto) {
			StartCoroutine(MalfunctionCheck ());
			// The real work runs in the started coroutines, which end the action by calling
			// Complete; the returned enumerator is empty.
			return new object[0].GetEnumerator ();
		}

		switch (phase) {
		case 1:
			StartCoroutine(Unlock_PowerDrain ());
			break;
		case 2:
			StartCoroutine(MalfunctionCheck ());
			break;
		}
		
		return new object[0].GetEnumerator ();
	}

	IEnumerator MalfunctionCheck () {
		// Integer Random.Range excludes its upper bound, so the roll is 1 to 99; with malfunction
		// 20, rolls of 1 to 20 malfunction.
		int roll = Random.Range (1,100);

		if (roll <= malfunction) {
			CreateMessage ("Power Drain has malfunctioned! ", 1);
            PlaySound("event:/abilities/engineer/bolty_malfunction");
			// The random pick may be any character, including an ally or Bolty, and may be null.
			// The drain still runs on it unless it is null.
			_target = CombatManagerScript.GetRandomCharacter(_caster);
			// A malfunction relocks the ability and, outside Autoroboto mode, refunds the junk, so
			// the next use must pay again.
			phase = 1;
			
			yield return new WaitForSeconds (1);
			if (_target)
				CreateMessage (_name + " targets " + _target.GetName () + "!", 2);
			
			yield return new WaitForSeconds (0.5f);
			
			if (!Autoroboto) { 
				junkScript.RegenJunk (_junkCost);
			}
			
			// With no target, the action ends without a drain.
			if (!_target) {
				Complete (0.1f);
				yield break;
			}
			
			Use_PowerDrain ();
			yield break;
		}

		Use_PowerDrain ();
		yield break;
	}
	
	public virtual IEnumerator Unlock_PowerDrain ()
	{
		// Phase is set first so that a malfunction during this same use can put it back to 1.
		phase = 2;
		
		if (!Autoroboto) { 
			junkScript.SM_LoseJunk (_junkCost);
		}
		
		yield return new WaitForSeconds (0.5f);
		// Unlocking also performs a drain within the same action.
		StartCoroutine(MalfunctionCheck());

		yield break;
	}
	
	public virtual void Use_PowerDrain () {
		StartCoroutine(DoPowerDrain (_target));
	}

	
	public virtual IEnumerator DoPowerDrain (Character tar)
	{
        _target = tar;

        bool hit = true;
		
		DoAttackParticle ();
		yield return new WaitForSeconds (0.6f);
		
		if (CombatManagerScript.HitCheck (_caster, _target, _hitMod) == hit) {
			// Picks a value in drainMin to drainMax inclusive, capped by the target's remaining
			// shield; a roll of 5 against 2 shields drains 2.
			int drain = Random.Range (drainMin, (drainMax + 1));
			
			if (drain > _target.GetShieldCapacity ())
				drain = (int)_target.GetShieldCapacity ();
			
			int drained = drain;
			
			if (_target.GetIsMob () == true) {
				if (drain > 0) {
					GameObject impact = GameObject.Instantiate(particleImpact, new Vector3(0, 0, 0), Quaternion.identity);
					impact.transform.parent = _target.transform;
					impact.transform.position = _target.myHitFx.transform.position;
				}
			}
			
			if (drain > 0) {
				DoChromaEffect ();
				
				if (PointsInvested ()>=2) {
					EFFECT_ModTuCosts s = _caster.gameObject.AddComponent<EFFECT_ModTuCosts> ();
					s.display_name = "Extra Juice";
					// The reduction is passed as a negative amount, with 2 as the last Init
					// argument.
					int juiceBoost = (speed * drain);
					s.Init (_caster, _caster, 0-juiceBoost, 2);
				}
			
				if (PointsInvested () >= 3) {
					// Rounded up; at 0.05 per shield, a Bolty with 200 max health draining 3
					// shields heals ceil(200 * 0.15) = 30.
					int healCalc = (int)Mathf.Ceil(_caster.GetMaxHealth()* (heal*drain));
					_caster.RestoreHealth (healCalc, _name);
				}
				
				ApplyShieldDamage (_target, drain);
			
			}
			
			DoScreenShake (0.02f, 0.3f);
			yield return new WaitForSeconds (0.2f);
            // This runs on every hit, and ApplyEffect ignores a drain of zero.
            ApplyEffect(drained); }
		else
			CombatManagerScript.CreatePopUpMessageFloating (_target, "MISS");
		
		Complete (0.1f);
		yield break;
	}
	
	private void DoAttackParticle () {
		
		GameObject attackParticle = null;
		
		// Only mobs get the attack particle; for other targets attackParticle stays null and only
		// the sound plays.
		if (_target.GetIsMob () == true) {
			attackParticle = GameObject.Instantiate(particleAttack, _target.myHitFx.transform.position, Quaternion.identity);
			attackParticle.GetComponent<FollowTransform> ().targetTransform = _target.myHitFx.transform;
		}
		
		// Rolls of 1 to 49 mirror the particle and play the sound with side 0, and the rest use
		// side 1.
		if (Random.Range (1,101) < 50) {
			if (attackParticle) {
                Vector3 Temp = attackParticle.transform.localScale;
                Temp.x = -1;
                attackParticle.transform.localScale = Temp;
            }
			PlaySound ("event:/abilities/engineer/bolty_power_drain", "side", 0);
		} else {
			PlaySound ("event:/abilities/engineer/bolty_power_drain", "side", 1);
		}
	}
	
	private void ApplyEffect (int amount)
	{
		if (amount <= 0)
			return;
		
		EFFECT_ModResistance[] mods = _caster.gameObject.GetComponents<EFFECT_ModResistance> ();
		// Existing Power Drain buffs are merged into one: their amounts are added and they are
		// removed, so 4 shields at 0.05 on top of 0.15 gives 0.35, with the duration restarted.
		float resist = amount * dmgShield;
		
		foreach (EFFECT_ModResistance er in mods) {
			if (er) {
				if (er.internal_name == "BOLTY_POWERDRAIN") {
					resist += er.amount;
					er.RemoveEffect();
				}
			}
		}
		
		
		// All five elemental resistances receive the same combined value.
		EFFECT_ModResistance s = _caster.gameObject.AddComponent<EFFECT_ModResistance> ();
		
		
		s.isBuff = true;
		s.Resist_Energy = resist;
		s.Resist_Fire = resist;
		s.Resist_Chemical = resist;
		s.Resist_Nanite = resist;
		s.Resist_Void = resist;
		s.display_name = "Juiced Up";
		s.internal_name = "BOLTY_POWERDRAIN";
		s.Init (_caster, _caster, resist, _duration);
	}
}
