/*
 * Two-phase combat ability that first spends junk from the caster's PASSIVE_EngineerJunk to spawn
 * a Junker NPC, then on its next use runs the Junker's taunt component to explode and starts a
 * cooldown. The phase field drives the name, icon, tooltip, requirement check and Execute branch;
 * Execute moves it from 1 to 2 after deploying, and SM_CombatStart, CombatOver and ConstructEnded
 * set it back to 1. Leveled values from SetLeveledStats are copied onto the spawned Junker's
 * NPCA_JunkerFart, NPCA_JunkerTaunt and AI_Engineer_Construct components at deploy time, so rank
 * changes only reach Junkers deployed afterwards. BoomOn deals explosion damage to one character.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Summon_Junker : Ability
{
	public NPCA_JunkerFart junkerAbility;
	public NPCA_JunkerTaunt junkerTaunt;
	/// <summary>
	/// Becomes _cooldown in phase 2, so only the explode use has a cooldown.
	/// </summary>
	private int _tauntCooldown = 3;

	public AI_Engineer_Construct junkerAi;

	/// <summary>
	/// Holds -1 until GetTooltip stores the value computed by GetTuCost.
	/// </summary>
	public int tuCost = -1;

	public bool junkerDeployed = false;
	
	private Character junker;
	/// <summary>
	/// Fractions of the caster's max health and of weapon damage; SetLeveledStats overwrites them,
	/// and the text methods show them as percentages, e.g. 0.25 becomes "25%".
	/// </summary>
	private float hpMax = 0.3f;
	private float corrosion = 0.3f;
	private float corrosionBoost = 0.03f;
	private int dmgDuration = 1;

	private float summonAtkSpeed = 1.0f;
	
	
	public PASSIVE_EngineerJunk junkScript;
	
	/// <summary>
	/// 1 means the next use deploys a Junker, 2 means it orders the deployed Junker to explode.
	/// </summary>
	public int phase = 1;

	private int junkCount;
	private int _junkCost;

	/// <summary>
	/// Passed unchanged to the Junker's taunt component on deploy.
	/// </summary>
	private float resistMod = 0.1f;
	private int resistDuration = 3;

	/// <summary>
	/// Explosion damage multiplier, not changed by rank.
	/// </summary>
	private float boomDmg = 0.5f;

	public override void Init()
	{
		_name = "Deploy Junker";
		_icon = "Engineer_A1";
		_cooldown = 0;
		_tuMod = 1.0f;
		_duration = 4;
		_dmgMod = 0.3f;

		// Overwrites the _dmgMod set just above with the value for the current rank.
		SetLeveledStats(PointsInvested());

		_junkCost = 1;
		
		_useReqMetText = "Costs " + _junkCost + " " + jigaWord + " to deploy ";


	}

	public override void RefreshDisplay()
	{
		if (phase == 1) {
			_name = "Deploy Junker";
			_icon = "Engineer_A1";
			_iconSprite = _defaultSprite;
			_cooldown = 0;
		}

		if (phase == 2) {
			_name = "Boom!";
			_icon = "Engineer_A1_alt";
			_iconSprite = _iconSpriteAlt;
			_cooldown = _tauntCooldown;
		}
	}

	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share values; any other count leaves every field at its previous value.
		switch (points) {
		case 0:
		case 1:
			_dmgMod = 0.1f;
			corrosion = 0.3f;
			hpMax = 0.2f;
			dmgDuration = 1;
			corrosionBoost = 0.03f;
			break;

		case 2:			 
			_dmgMod = 0.15f;
			corrosion = 0.3f;
			hpMax = 0.25f;
			dmgDuration = 2;
			corrosionBoost = 0.03f;
			break;

		case 3:
			_dmgMod = 0.2f;
			corrosion = 0.3f;
			hpMax = 0.3f;
			dmgDuration = 3;
			corrosionBoost = 0.05f;
			break;
		}
	}

	public override string GetDescriptiveText() {

		string s = string.Empty;

		s += oC + "1st use : " + lCe + "Deploy Junker with " + lC + Mathf.Round(hpMax*100) + "%" + lCe +
			" of your max health.\n";

		s += "Each turn, Junker deals " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage to all enemies and inflicts Corrosion, ";
		s += "dealing " + lC + Mathf.Round(corrosion*100) + "%" + lCe + " weapon damage each turn for " + lC + dmgDuration;

		if (dmgDuration > 1)
			s += lCe + " turns.";
		else
			s += lCe + " turn.";
		
		// The corrosion line appears from rank 2 and the Blind clause from rank 3, matching the
		// rank checks in GetTooltip and BoomOn.
		if (PointsInvested() >= 2)
			s += "\n\nCorrosion reduces Chemical resistance " + lC + Mathf.Round(corrosionBoost*100) + "%" + lCe + ". ";

		s += "\n\n";
		s += oC + "2nd use : " + lCe;
		s += "Order Junker to explode, dealing " + lC + Mathf.Round(boomDmg*100) + "%" + lCe + " weapon damage to all enemies";
		
		if (PointsInvested() >= 3) {
			s += " and inflicting " + blindWord + ", reducing hit chance " + lC + blindAmount + "%" + lCe + " for " +
				blindDuration + " turns";
		}

		s += ".\n\n";

		s += "Junker lasts " + lC + _duration + lCe + " turns before deconstructing.";


		return s;
	}

	public override string GetMenuText() {

		string s = GetDescriptiveText();

		// Appends greyed previews of the rank 2 and rank 3 bonuses while they are not yet reached.
		if (PointsInvested() < 1) {
			s += "\n" + _rankTwoTextPreview + lG + "Corrosion reduces Chemical resistance " + Mathf.Round(corrosionBoost*100) + "%." + lCe;
		}

		if (PointsInvested() < 2) {
			s += "\n" + _rankThreeTextPreview + lG + "Explosion Blinds enemies, reducing hit chance " + blindAmount + "% for " + blindDuration + " turns." + lCe;
		}

		return s;
	}

	public override string GetMenuText_NextLevel() {

		string s = string.Empty;
		s += "Junker has " + lC + Mathf.Round(hpMax*100) + "%" + lCe + " of your health, ";
		s += "deals " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage, and ";
		s += "Corrosion lasts " + lC + dmgDuration + lCe + " turns";
		
		if (PointsInvested() >= 2) {
			s += " and reduces Chemical resistance " + lC + Mathf.Round(corrosionBoost*100) + "%" + lCe;
		}
		
		s += ".";

		// Shows only the bonus unlocked by the next rank: rank 1 previews the rank 2 text, rank 2
		// the rank 3 text.
		if (PointsInvested() == 1) {
			s += "\n" + _rankTwoText + lC + "Corrosion reduces Chemical resistance " + Mathf.Round(corrosionBoost*100) + "%." + lCe;
		}

		if (PointsInvested() == 2) {
			s += "\n" + _rankThreeText + lC + "Explosion Blinds enemies, reducing hit chance " + blindAmount + "% for " + blindDuration + " turns." + lCe;
		}

		return s ;
	}

	public override int GetTuCost() {
		// Scales the weapon's cost by _tuMod, rounds to a multiple of 5, adds _casterTuMod, and
		// floors at 5; a weapon cost of 40 with mods 1.0 and 0 gives 40.
		int time = (int)((Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod)*5)+_casterTuMod);
		if ( time < 5)
			time = 5;
		return time;
	}

	public override int GetSummonTuCost() {
		// Junker attack cost uses summonAtkSpeed and ignores _casterTuMod, with the same rounding
		// and minimum of 5.
		int time = (int)((Mathf.Round(_casterWeapon.TUCost / 5 * summonAtkSpeed)*5));
		if ( time < 5)
			time = 5;
		return time;
	}

	public override int GetTooltip(FloatingTooltipController tooltip) {

		tuCost = GetTuCost();

		// Looks up the junk component lazily because the tooltip may be built before any use.
		if (!junkScript) junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
		junkCount = junkScript.GetJunk();

		// Damage range is computed from the multiplier of the use the tooltip describes.
		if (phase == 1)
			CalculateDamageRange(_dmgMod);

		if (phase == 2)
			CalculateDamageRange(boomDmg);

		tooltip.text_title.text = this._name;
		tooltip.text_TU.text = tuCost.ToString() + " Time Units";
		hC = GetHitChance();
		string hitText = GetHitString(hC);

		//defaults to Deploy mode
		if (phase == 1) {
			tooltip.text_special.text = "Deploy Junker to damage all targets each turn.\n";
				tooltip.text_special.text += "Junker lasts " + _duration + " turns";
			tooltip.text_special.text += ".";
			tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
			tooltip.SetDamageHeader("DAMAGE PER TARGET");
			tooltip.ShowJunkCost(_junkCost);
		}

		//only if already deployed
		if (phase == 2) {
			tooltip.text_special.text = "Command Junker to explode";
			
			if (PointsInvested() >= 3) {
				tooltip.text_special.text += " and Blind all enemies, reducing hit chance.";
			}
			else
				tooltip.text_special.text += ".";

			tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
			tooltip.SetDamageHeader("DAMAGE PER TARGET");
		}

		tooltip.text_hit.text = hitText;
		tooltipCreated = tooltip;

		// Only deploying costs junk, so the failure text is shown only in phase 1.
		if (phase == 1 && junkCount < _junkCost)
			AbilityFail(_useReqMetText);

		TargetAllMobs();
		
		return tuCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target) {

		// Syncs name, icon and cooldown with the current phase before checking.
		RefreshDisplay();

		if (phase == 1) {
			if (!junkScript) junkScript = caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			junkCount = junkScript.GetJunk();

			if ( junkCount < _junkCost)
				return false;
			else
				return true;
		} else {
			return true;
		}
	}

	public override IEnumerator Execute() {

		// Deploy does not wait for DeployJunker to finish; phase becomes 2 right after the
		// coroutine starts.
		switch(phase) {

			//summon Junker
			case 1:

				StartCoroutine(DeployJunker());

				DoChromaEffect();

				EFFECT_Twofer twofer = _caster.gameObject.GetComponent<EFFECT_Twofer>();

			// With a Twofer effect on the caster, a second Junker is spawned half a second later
			// and the effect is removed so it applies once.
			if (twofer) {
				yield return new WaitForSeconds(0.5f);
				twofer.ConstructCloned();
				StartCoroutine(DeployJunker_Clone(twofer));
				twofer.RemoveEffect();
			}

				phase = 2;

				Complete(0.4f);
			break;

			//boom
			case 2:
				// ExplodeMode calls Complete itself.
				StartCoroutine(ExplodeMode());
				break;
		}
	}


	
	public virtual IEnumerator DeployJunker() {

		PlaySound("event:/abilities/engineer/junker_deploy");

		// Junk is spent here, not in Execute; ConstructEnded refunds the same amount.
		junkScript.SM_LoseJunk(_junkCost);

		junkerDeployed = true;

		int summonTu = 5;
		if (summonTu < 5)
			summonTu = 5;

		// The spawned Junker is kept in junker so the explode phase and the clone's damage boost
		// can reach it.
		junker = CombatManagerScript.AddNpc((GameObject) Resources.Load("Prefabs/Npcs/Combat/Engineer_Junker"), summonTu, true);
		
		junkerAbility = junker.gameObject.GetComponent<NPCA_JunkerFart>();
		junkerAbility._dmgMod = _dmgMod;
		junkerAbility._duration = dmgDuration;
		junkerAbility.corrosion = corrosion;
		junkerAbility.reference = this;
		junkerAbility.corrosionBoost = corrosionBoost;
		junkerAbility.enabled = true;
		
		junkerAbility._tuCost = GetSummonTuCost();
		junkerAbility._master = _caster  ;
		junkerAbility.level = PointsInvested();
		junkerAbility._masterWeapon = _casterWeapon;
		
		junkerTaunt = junker.gameObject.GetComponent<NPCA_JunkerTaunt>();
		// The taunt stays disabled and is triggered only through ExplodeMode.
		junkerTaunt.enabled = false;
		junkerTaunt._tuCost = GetSummonTuCost();
		junkerTaunt.level = PointsInvested();
		junkerTaunt.resistDuration = resistDuration;
		junkerTaunt.resistMod = resistMod;
		junkerTaunt.reference = this;

		junkerAi = junker.gameObject.GetComponent<AI_Engineer_Construct>();
		junkerAi.Duration = _duration;
		junkerAi.junkerAbility_reference = this;
		junkerAi.master = _caster;
		
		yield return null;
		
		// Health is set after a one-frame yield: with 200 caster max HP and hpMax 0.3, the Junker
		// gets 60.
		junker.hP_max = (int)Mathf.Round(_caster.hP_max * hpMax);
		junker.hP_current = junker.hP_max;

		junker.UpdateTab();

		
	}

	/// <summary>
	/// Spawns an extra Junker for a Twofer effect without spending junk and without storing it in
	/// junker, so ExplodeMode does not trigger its taunt.
	/// </summary>
	public virtual IEnumerator DeployJunker_Clone(EFFECT_Twofer x) {
		
		PlaySound("event:/abilities/engineer/junker_deploy");

		int summonTu = 5;
		if (summonTu < 5)
			summonTu = 5;

		Character cloneJunker = CombatManagerScript.AddNpc((GameObject) Resources.Load("Prefabs/Npcs/Combat/Engineer_Junker"), summonTu, true);
		yield return null;

		cloneJunker.DisplayName += " Clone";
		cloneJunker.GetBattleIcon().SetName(cloneJunker.DisplayName, cloneJunker);

		if (x.speedBoost > 0) {
			EFFECT_ModTuCosts mod = cloneJunker.gameObject.AddComponent<EFFECT_ModTuCosts>();
			mod.display_name = "Overdrive";
			mod.isBuff = true;
			mod.isPersistent = true;
			// Speed boost becomes a negative TU modifier.
			mod.Init(cloneJunker, _caster, -GetTuModAmount(x.speedBoost), 5);
		}

		// Needs the first Junker alive, since the boost names and targets it.
		if (x.booster > 0 && junker) {
			EFFECT_ModDamageCaused dmgBoost = cloneJunker.gameObject.AddComponent<EFFECT_ModDamageCaused>();
			dmgBoost.display_name = "Power Up!";
			dmgBoost.display_description = "Boosting damage of " + junker.GetName() + "!";
			dmgBoost.isPersistent = true;
			dmgBoost.Init(junker,cloneJunker, x.booster, 2);
		}

		NPCA_JunkerFart junkerAbil = cloneJunker.gameObject.GetComponent<NPCA_JunkerFart>();
		junkerAbil._dmgMod = _dmgMod;
		junkerAbil._duration = dmgDuration;
		junkerAbil.corrosion = corrosion;
		junkerAbil.corrosionBoost = corrosionBoost;
		junkerAbil.enabled = true;
		junkerAbil._tuCost = GetSummonTuCost();
		junkerAbil._master = _caster  ;
		junkerAbil.level = PointsInvested();
		junkerAbil._masterWeapon = _casterWeapon;
		cloneJunker.gameObject.GetComponent<NPCA_JunkerTaunt>().enabled = false;

		AI_Engineer_Construct cloneAi = cloneJunker.gameObject.GetComponent<AI_Engineer_Construct>();
		// The clone's lifetime comes from the Twofer effect, not from _duration.
		cloneAi.Duration = x.duration;
		cloneAi.master = _caster;

		EFFECT_ModDamageCaused dmg = cloneJunker.gameObject.AddComponent<EFFECT_ModDamageCaused>();
		dmg.isPersistent = true;
		dmg.display_name = "Twofer";
		dmg.Init(cloneJunker,cloneJunker, x.dmgMod, 10);

		//remove modifier from twofer
		EFFECT_Twofer twofer2 = cloneJunker.gameObject.GetComponent<EFFECT_Twofer>();
		// Clears any Twofer already on the clone before adding a fresh one in summon mode.
		if (twofer2) {
			twofer2.RemoveEffect();
			Debug.Log("You should never see this");
		}

		//then add twofer
		twofer2 = cloneJunker.gameObject.AddComponent<EFFECT_Twofer>();
		twofer2.reference = x.reference;
		twofer2.summonMode = true;

		yield return null;
		
		cloneJunker.hP_max = (int)Mathf.Round(_caster.hP_max * hpMax);
		cloneJunker.hP_current = cloneJunker.hP_max;
		
		cloneJunker.UpdateTab();


		
	}



	public override void SM_CombatStart() {

		// Each combat starts ready to deploy with no cooldown.
		SetCooldownRemaining(0);
		phase = 1;
	}
	public override void CombatOver() {

		base.CombatOver();
		phase = 1;
		SetCooldownRemaining(0);

		// Re-running Init restores the phase 1 name, leveled stats and cost text.
		Init();
		RefreshDisplay();
	}

	public virtual void BoomOn(Character c) {

		if (!c) return;
		SetCasterAndTarget(_caster,c);

		float dmgVal = 0;
		// On a hit, damage is a random value in the range derived from boomDmg, and rank 3 adds
		// Blind; on a miss, 0 is reported.
		if (CombatManagerScript.HitCheck(_caster,_target,0)) {


			CalculateDamageRange(boomDmg);
			dmgVal = UnityEngine.Random.Range(dmgMin,dmgMax);
			InflictDamage(_target,_caster,dmgVal, true, true, true);

			if (PointsInvested() >= 3) {
				ApplyBlind(_target,_caster);
			}

		} else {			
			DoAbility_Miss(_target,(int)dmgVal);
		}

	}

	public virtual IEnumerator ExplodeMode() {

		// Sets the cooldown before StartCooldown so the explode use gets the 3-turn value.
		_cooldown = _tauntCooldown;
		StartCooldown();

		// Skipped when no Junker was deployed from this ability.
		if (junkerTaunt)
			StartCoroutine(junkerTaunt.Execute());

		yield return new WaitForSeconds(1);
		Complete(0.5f);
	}

	public override void ConstructEnded() {

		// Ending the construct returns to deploy mode with no cooldown and refunds the junk spent
		// on deploy.
		SetCooldownRemaining(0);
		phase = 1;

		junkerDeployed = false;
		junkScript.RegenJunk(_junkCost);
	}

	/// <summary>
	/// Death follows the same reset and refund as the construct ending.
	/// </summary>
	public virtual void JunkerDied() {
		ConstructEnded();
	}
	
}
