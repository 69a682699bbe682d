/*
 * Runs a two-phase engineer ability. The first use spends junk to spawn a turret construct locked
 * onto the chosen target, and later uses order that turret to barrage a target. Init and
 * RefreshDisplay pick the name, icon and cooldown from the shared phase field. SetLeveledStats
 * fills construct health, damage, duration and hit growth from the invested rank. Execute switches
 * on phase: phase 1 deploys the turret (plus a clone when a Twofer effect is present) and moves to
 * phase 2, while phase 2 barrages through the stored turretShoot. ConstructEnded and CombatOver
 * both return phase to 1 and clear the cooldown.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Summon_Turret : Ability {
	// Component references
	public NPCA_Shoot_Turret turretShoot;

	// Variables
	private int _barrageCooldown = 3;
	private int _shotMin = 2;
	private int _shotMax = 8;
	private float _constructHp;
	private int _junkCost_construct;
	
	/// <summary>
	/// Working cost that RequirementsAreMet checks and DeployTurret spends; GetTooltip rebuilds it
	/// from _junkCost_Turret minus any master builder discount.
	/// </summary>
	private int _junkCost = 2;
	private int _junkCost_Turret = 2;

	public AI_Engineer_Construct constructAi;
	public int tuCost = -1;
	public bool constructDeployed;
	/// <summary>
	/// 1 means deploy, 2 means barrage with the deployed turret; only Execute sets it to 2.
	/// </summary>
	public int phase = 1;
	
	public int junkCount;
	public PASSIVE_EngineerJunk junkScript;
	
	private float summonAtkSpeed = 1.0f;
	/// <summary>
	/// Primary turret, kept so a Twofer clone can attach a damage boost that names it.
	/// </summary>
	private Character myTurret;

	private float armorDestroy = 0.05f;
	private int dblDmg = 10;
	private int hitGrowth = 5;

	private Character lastTarget;

	public override void Init()
	{
		if (phase == 1)
		{
			_name = "Deploy Blasto";
			_icon = "Engineer_A2";
			_cooldown = 0;
		}
		if (phase == 2)
		{
			_name = "Blasto Barrage";
			_icon = "Engineer_A2_alt";
			_cooldown = _barrageCooldown;
		}
		_tuMod = 1.0f;
		_duration = 5;
		_dmgMod = 0;
		
		SetLeveledStats(PointsInvested());
	}

	public override void RefreshDisplay()
	{
		if (phase == 1)
		{
			_name = "Deploy Blasto";
			_icon = "Engineer_A2";
			_iconSprite = _defaultSprite;
			_cooldown = 0;
		}
		if (phase == 2)
		{
			_name = "Blasto Barrage";
			_icon = "Engineer_A2_alt";
			_iconSprite = _iconSpriteAlt;
			_cooldown = _barrageCooldown;
		}
	}
	
	public override void SetLeveledStats(int points)
	{
		int rank = points;
		
		// Shown through AbilityFail when junk is short; with a master builder the figure drops by
		// Check_Turret, e.g. 2 - 1 shows "Costs 1".
		_useReqMetText = "Costs " + _junkCost + " " + jigaWord + " to deploy ";
		// Check if master is a builder to modify requirements
		PASSIVE_MasterBuilder masterBuilder = _owner.gameObject.GetComponent<PASSIVE_MasterBuilder>();
		if (masterBuilder)
		{
		if (masterBuilder.Check_Turret() != 0)
		{
			_useReqMetText = "Costs " + (_junkCost - masterBuilder.Check_Turret()) + " " + jigaWord + " to deploy ";
		}
		}
		
		// Ranks 0 and 1 share base values, and any other rank keeps the previous values. For
		// example, rank 3 gives 30% health, 50% weapon damage, 5 turns and hit growth of 10.
		switch (rank)
		{
			case 0:
			case 1:
				_constructHp = 0.20f;
				_dmgMod = 0.40f;
				_duration = 3;
				hitGrowth = 5;
				break;
			case 2:
				_constructHp = 0.25f;
				_dmgMod = 0.45f;
				_duration = 4;
				hitGrowth = 5;
				break;
			case 3:
				_constructHp = 0.30f;
				_dmgMod = 0.50f;
				_duration = 5;
				hitGrowth = 10;
				break;
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		// Fractions are shown as rounded percentages, so a _constructHp of 0.25 reads as 25%.
		text += oC + "1st use : " + lCe + "Deploy Blasto with " + lC + Mathf.Round(_constructHp * 100) + "%" + lCe + " of your max health ";
		text += "and deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage each turn";
		if (PointsInvested() >= 3)
			text += " and destroys " + lC + Mathf.Round(armorDestroy * 100) + "%" + lCe + " armor.";
		else
			text += ".";
		text += "\n\nEach turn Blasto maintains the same target, it attacks 1 extra time";
		if (PointsInvested() >= 2)
			text += " and hit chance increases " + lC + hitGrowth + "%" + lCe + ".\n";
		else
			text += ". ";
		text += "If its target is killed, Blasto selects a new target, resetting its attack. \n\n";
		text += oC + "2nd use : " + lCe + "Order Blasto to Barrage a target, temporarily switching to the target and boosting attack count by 1. Does not reset regular attack.";
		text += "\n\n";
		text += "Blasto lasts " + lC + _duration + lCe + " turns before deconstructing.";
		return text;
	}
	
	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		// The hit-growth preview appears below 1 invested point and the armor preview below 2.
		if (PointsInvested() < 1)
			 text += "\n" + _rankTwoTextPreview + lG + "Each turn Blasto maintains the same target, its hit chance increases " + hitGrowth + "%." + lCe;
		 	if (PointsInvested() < 2)
			 text += "\n" + _rankThreeTextPreview + lG + "Blasto destroys " + Mathf.Round(armorDestroy * 100) + "% armor when it deals damage." + lCe;
		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string blurb = string.Empty;
		blurb += "Blasto deploys with " + lC + Mathf.Round(_constructHp * 100) + "%" + lCe + " of your max health, ";
		blurb += "deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage, ";
		blurb += "and lasts " + lC + _duration + lCe + " turns. ";
		if (PointsInvested() >= 2)
			 blurb += "Hit chance increases " + lC + hitGrowth + "%" + lCe + " each turn.";
		// Adds the next rank's perk text only when exactly one or two points are invested.
		if (PointsInvested() == 1)
			 blurb += "\n" + _rankTwoText + lC + "Each turn Blasto maintains the same target, its hit chance increases " + hitGrowth + "%." + lCe;
		 if (PointsInvested() == 2)
			 blurb += "\n" + _rankThreeText + lC + "Blasto destroys " + Mathf.Round(armorDestroy * 100) + "% armor when it deals damage." + lCe;
		return blurb;
	}

	public override int GetTuCost()
	{
		// Weapon TU is scaled by _tuMod and snapped to a multiple of 5, then the caster modifier
		// is added and the result is floored at 5. For example, 40 TU at 1.0 gives 8*5 = 40; with
		// a -40 caster modifier, 0 becomes 5.
		int cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if (cost < 5)
			cost = 5;
		return cost;
	}
	
	public override int GetSummonTuCost()
	{
		// Same snapping with summonAtkSpeed and no caster modifier; DeployTurret hands this to the
		// turret as its per-attack TU cost.
		int cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * summonAtkSpeed) * 5);
		if (cost < 5)
			cost = 5;
		return cost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		// Check junk count
		if (!junkScript)
			junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
		// junkScript is looked up lazily here and in RequirementsAreMet; DeployTurret and
		// ConstructEnded use it without a lookup.
		junkCount = junkScript.GetJunk();
		
		_junkCost = _junkCost_Turret;
		
		// Check if master_builder and modify requirements
		PASSIVE_MasterBuilder masterBuilder = _caster.gameObject.GetComponent<PASSIVE_MasterBuilder>();
		if (masterBuilder)
		{
			_junkCost -= masterBuilder.Check_Turret();
		}
		
		tuCost = GetTuCost();
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		// The weapon range is scaled by _dmgMod, so 10–20 at 0.40 shows 4 - 8.
		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;
		hC = GetHitChance();
		string hitString = GetHitString(hC);

		tooltip.text_hit.text = hitString;
		tooltip.text_title.text = _name;
		if (phase == 1)
		{
			if(PointsInvested() < 3)
				tooltip.text_special.text = "Deploy Blasto to attack this target every turn.\n";
			else
				tooltip.text_special.text = "Deploy Blasto to attack this target every turn and destroy " + Mathf.Round(armorDestroy * 100) + "% armor each time it deals damage.\n";
			tooltip.text_special.text += "Every turn Blasto maintains on the same target, it attacks 1 extra time";
			if(PointsInvested() >= 2)
				tooltip.text_special.text += " and hit chance increases.\n";
			else
				tooltip.text_special.text += ".\n";
			tooltip.text_special.text += "Blasto lasts " + _duration + " turns.";
			tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
			tooltip.ShowJunkCost(_junkCost);
		}
		if (phase == 2)
		{
			tooltip.text_special.text = "Order Blasto to Barrage this target, increasing attack count by 1 and attacking immediately. ";
			// The barrage total multiplies by the turret's current atkCount, which needs
			// turretShoot from DeployTurret.
			tooltip.text_damage.text = Mathf.Round(dmgMin * turretShoot.atkCount).ToString() + " - " + Mathf.Round(dmgMax * turretShoot.atkCount).ToString();
			tooltip.SetDamageHeader("TOTAL DAMAGE");
			// A barrage shows, and returns, twice the normal TU cost.
			tuCost *= 2;
		}
		tooltip.text_TU.text = tuCost.ToString() + " Time Units";

		tooltipCreated = tooltip;
		
		// Only deployment needs junk; a short count marks the ability failed with the cost text.
		if (phase == 1 && junkCount < _junkCost)
			AbilityFail(_useReqMetText);
		
		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		// Refresh display if phase recently changed
		RefreshDisplay();

		// Phase 2 has no junk requirement, so a barrage is always allowed here.
		if(phase == 1)
		{
			// Check junk count
			if (!junkScript)
				junkScript = caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			junkCount = junkScript.GetJunk();

			if (junkCount < _junkCost)
			{
				return false;
			}
			else
				return true;
		}
		else
			return true;
	}

	public override IEnumerator Execute()
	{
		// In phase 1 the deploy coroutine is started, not awaited, so phase becomes 2 and Complete
		// runs while deployment is still finishing its frame.
		switch (phase)
		{
			case 1:
				// Create a turret in battle
				StartCoroutine(DeployTurret());
				 
				// Play chroma effect
				DoChromaEffect();
				
			    // Twofer temporary ability support
				EFFECT_Twofer twoferEffect = _caster.gameObject.GetComponent<EFFECT_Twofer>();
				if (twoferEffect)
				{
					// The clone waits half a second after the main turret. The Twofer effect is
					// removed right after, so it serves one cast.
					yield return new WaitForSeconds(0.5f);
					twoferEffect.ConstructCloned();
					StartCoroutine(DeployTurret_Clone(twoferEffect));
					twoferEffect.RemoveEffect();
				}
					
				// Finish the ability with additional delay for construct deploy time
				phase = 2;
				Complete(0.4f);

				break;
			case 2:
				BarrageMode();
				
				break;
			default:;
				break;
		} // End switch
	} // End execute

	public virtual IEnumerator DeployTurret()
	{
		PlaySound("event:/abilities/engineer/blasto_deploy");

		// Lose junk through junk script
		junkScript.SM_LoseJunk(_junkCost);
		// The junk is spent before the construct exists.
		constructDeployed = true;
		
		// Create temp summon for battlefield construct
		int summonTu = 5;
		if (summonTu < 5) summonTu = 5;
		// The turret prefab is loaded from Resources and added as an NPC with 5 TU.
		Character construct = CombatManagerScript.AddNpc((GameObject)Resources.Load("Prefabs/Npcs/Combat/Engineer_Turret"), summonTu, true);
		
		myTurret = construct;
		
		// The shooting component is reused from the prefab, or added when absent.
		turretShoot = construct.gameObject.GetComponent<NPCA_Shoot_Turret>();
		if (!turretShoot)
			turretShoot = construct.gameObject.AddComponent<NPCA_Shoot_Turret>();
		
		turretShoot._master = _caster;
		turretShoot._masterWeapon = _caster.Inventory.GetWeapon();
		turretShoot.enabled = true;
		
		turretShoot._tuCost = GetSummonTuCost();
		
		// The turret stays on this ability's current target; a barrage can switch it temporarily.
		turretShoot.targetLock = _target;

		turretShoot._casterWeapon = _casterWeapon;
		turretShoot.level = PointsInvested(); 
		turretShoot.reference = this;
		
		// Hit growth is passed only from rank 2 and armor destruction only from rank 3.
		if (PointsInvested() >= 2)
			turretShoot.hitGrowth = hitGrowth;
		if (PointsInvested() >= 3)
			turretShoot.armorDestroy = armorDestroy;
		
		// Change construct ai
		constructAi = construct.gameObject.GetComponent<AI_Engineer_Construct>();
		if (!constructAi)
			constructAi = construct.gameObject.AddComponent<AI_Engineer_Construct>();
		
		// Ai values
		constructAi.Duration = _duration;
		constructAi.turretAbility_reference = this;
		constructAi.master = _caster;
        yield return null;
		// Health is set a frame after spawning, as a share of the caster's max: 200 at 0.25 gives
		// 50, truncated by the int cast.
		construct.hP_max = (int)(_caster.hP_max * _constructHp);
		construct.hP_current = construct.hP_max;
		construct.UpdateTab();
		
	}// End Deploy Turret

	public virtual IEnumerator DeployTurret_Clone(EFFECT_Twofer x)
	{
		PlaySound("event:/abilities/engineer/blasto_deploy");

		// Create temp summon for battlefield construct
		int summonTu = 5;
		if (summonTu < 5) summonTu = 5;
		Character construct = CombatManagerScript.AddNpc((GameObject)Resources.Load("Prefabs/Npcs/Combat/Engineer_Turret"), summonTu, true);
		// The name suffix also goes to the battle icon so the two turrets can be told apart.
		construct.DisplayName += " Clone";
		construct.GetBattleIcon().SetName(construct.DisplayName, construct);

		// Add speed boost
		if (x.speedBoost > 0)
		{
			// The Twofer speed boost is applied as a negated TU modifier labelled Overdrive.
			EFFECT_ModTuCosts speedBoost = construct.gameObject.AddComponent<EFFECT_ModTuCosts>();
			speedBoost.display_name = "Overdrive";
			speedBoost.isBuff = true;
			speedBoost.isPersistent = true;
			speedBoost.Init(construct, _caster, -GetTuModAmount(x.speedBoost), 5);
		}
		
		// Add damage boost
		if (x.booster > 0 && myTurret)
		{
			// The effect sits on the clone but is initialised with the primary turret, so it needs
			// myTurret from an earlier deploy.
			EFFECT_ModDamageCaused dmgBoost = construct.gameObject.AddComponent<EFFECT_ModDamageCaused>();
			dmgBoost.display_name = "Power Up!";
			dmgBoost.display_description = "Boosting damage of " + myTurret.GetName() + "!";
			dmgBoost.isPersistent = true;
			dmgBoost.Init(myTurret, construct, x.booster, 2);
		}

		// Add turret Ai
		NPCA_Shoot_Turret t = construct.gameObject.GetComponent<NPCA_Shoot_Turret>();
		if (!t)
		t = construct.gameObject.AddComponent<NPCA_Shoot_Turret>();
		
		t._master = _caster;
		t._masterWeapon = _caster.Inventory.GetWeapon();
		t.enabled = true;

		// The clone's shooter is never stored in turretShoot, so barrage orders reach only the
		// primary turret.
		t.reference = this;
		t._tuCost = GetSummonTuCost();
		
		t.targetLock = _target;

		t._casterWeapon = _casterWeapon;
		t.level = PointsInvested();

		if (PointsInvested() >= 2)
			t.hitGrowth = hitGrowth;
		if (PointsInvested() >= 3)
			t.armorDestroy = armorDestroy;
		
		// Change construct Ai
		AI_Engineer_Construct c = construct.gameObject.GetComponent<AI_Engineer_Construct>();
		if (!c)
			c = construct.gameObject.AddComponent<AI_Engineer_Construct>();
			
		// Ai values
		c.Duration = x.duration;
		c.master = _caster;
		EFFECT_ModDamageCaused dmg = c.gameObject.AddComponent<EFFECT_ModDamageCaused>();
		dmg.isPersistent = true;
		dmg.display_name = "Twofer";
		dmg.Init(construct, construct, x.dmgMod, 10);

		// Remove inherited effect, add summon mode effect
		EFFECT_Twofer e = construct.gameObject.GetComponent<EFFECT_Twofer>();
		if (e)
		{
			e.RemoveEffect();
			Debug.Log("You should never see this");
		}
		// Any copied Twofer is removed, and a fresh one in summon mode carries the original's
		// reference.
		e = construct.gameObject.AddComponent<EFFECT_Twofer>();
		e.reference = x.reference;
		e.summonMode = true;

		// Take construct health from owner
        yield return null;
		// The clone takes the same health share as the primary turret.
		construct.hP_max = (int)(_caster.hP_max * _constructHp);
		construct.hP_current = construct.hP_max;
		construct.UpdateTab();
	}

	public virtual void BarrageMode()
	{
		// The cooldown starts even when no turret is present to fire.
		StartCooldown();

		// Ai Targets and shoots
		if (turretShoot)
		{
		turretShoot.Execute_Barrage(_target);
		}
	}

	public override void SM_CombatStart()
	{
		// Every combat opens in deploy mode with no cooldown.
		phase = 1;
		SetCooldownRemaining(0);
	}

	public override void CombatOver()
	{
		base.CombatOver();
		phase = 1;
		SetCooldownRemaining(0);
		// Init then RefreshDisplay restore the phase-1 name, icon, cooldown and leveled stats.
		Init();
		RefreshDisplay();
	}
	
	public override void ConstructEnded()
	{
		SetCooldownRemaining(0);
		phase = 1;
		constructDeployed = false;
		// When the construct ends, the ability returns to deploy mode and refunds the current
		// _junkCost to the junk pool.
		junkScript.RegenJunk(_junkCost);
	}
	
}
