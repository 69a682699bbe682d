/*
 * Defines a combat ability that can be used when any mob carries a virus effect. It plays a
 * three-second charge-up with a repeating chroma flicker and a screen-overlay particle. It then
 * walks every mob's virus effects in turn: each effect gets an extra update, the mob takes a
 * random hit from the range set by _dmgMod, and the effect is then removed or, from rank 2,
 * reinfected. Init sets base values and then lets SetLeveledStats apply the rank. The tooltip and
 * requirement checks share the virus counters. isRootHacking is the flag Execute sets and clears
 * to start and stop RootHackLoop.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class Ability_KillSwitch : Ability 
{
	/// <summary>
	/// Spell particle made by CreateParticle, kept so Execute can destroy it when the sequence
	/// ends.
	/// </summary>
	GameObject myParticle;
	/// <summary>
	/// Fraction of extra damage taken granted by the rank 3 EFFECT_ModDamageTaken; 0.5 is shown as
	/// 50% in the texts.
	/// </summary>
	float boomDmg;
	/// <summary>
	/// Keeps RootHackLoop running; Execute sets it before starting the loop and clears it after the
	/// three-second wait.
	/// </summary>
	bool isRootHacking = false;

	public Ability_KillSwitch ()
	{
		boomDmg = 0.50F;
	}

	public override void Init()
	{
		_name = "Kill Switch";
		
		_tuMod = 0.50F;
		_dmgMod = 0; // % of weapon damage
		_cooldown = 10; // number of turns before it can be used again
		
		// Must run after the base values above, since it overwrites _dmgMod for the current rank.
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share 0.3. Any other points value matches no case and leaves _dmgMod as it
		// was, which is 0 after Init.
		switch (points)
		{
		case 0:
		case 1:
			_dmgMod = 0.3F;
			break;
		case 2:
			_dmgMod = 0.4F;
			break;
		case 3:
			_dmgMod = 0.5F;
			break;
		}
	}

	public override string GetDescriptiveText()
	{
		String temp = string.Empty;
		
		temp += "All virus effects on enemies immediately update and then terminate, dealing " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage";
		
		if (PointsInvested() >= 2)
			temp += " and reinfecting their target. ";
		else
			temp += ". ";
		
		if (PointsInvested() >= 3)
			temp += "\n\nViruses deal " + lC + Mathf.Round(boomDmg * 100) + "%" + lCe + " bonus damage when " + _name + " is triggered.";
		
		return temp;
	}
		
	public override string GetMenuText()
	{
		String temp = GetDescriptiveText(); 
		
		if (PointsInvested() < 1)
			temp += "\n" + _rankTwoTextPreview + lG + "Viruses reinfect the target after terminating. " + lCe;
		
		if (PointsInvested() < 2)
			temp += "\n" + _rankThreeTextPreview + lG + "Viruses deal " + Mathf.Round(boomDmg * 100) + "% bonus damage when " + _name + " is triggered." + lCe;
		
		return temp;
	}
	
	public override string GetMenuText_NextLevel()
	{
		String temp = String.Empty;
		temp += "Viruses deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage on termination.";
		
		if (PointsInvested() == 1)
			temp += "\n" + _rankTwoText + lC + "Viruses reinfect the target after terminating. " + lCe;
		
		if (PointsInvested() == 2)
			temp += "\n" + _rankThreeText + lC + "Viruses deal " + Mathf.Round(boomDmg * 100) + "% bonus damage when " + _name + " is triggered." + lCe;
		
		return temp;
	}
	
	public override int GetTuCost()
	{
		// Scales the weapon's TU cost in steps of five. For TUCost 40: 40 / 5 = 8, times 0.5 is 4,
		// times 5 is 20, plus the caster's TU modifier.
		int returnVar = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);		
		// Floor of five TU, whatever the weapon and modifier give.
		if (returnVar < 5) returnVar = 5;
		
		return returnVar;
	}
	
	/// <summary>
	/// Counts virus effects across every mob, skipping destroyed characters and effects; a mob with
	/// two viruses adds two.
	/// </summary>
	int VirusCountAll()
	{
		bool isVirus = true;
		
		// Fetches the combat manager lazily if it has not been set yet.
		if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
		Character[] mobArray = CombatManagerScript.GetMobArray();
		
		int activeVirusCount = 0;
		
		foreach (Character c in mobArray)
		{
			if (c)
			{
				Effect[] unitEffectComps = c.gameObject.GetComponents<Effect>();
				foreach (Effect e in unitEffectComps)
				{
					if (e && e.isVirus == isVirus)
					{
						activeVirusCount++;
					}
				}
			}
		}
		return activeVirusCount;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		Ability_KillSwitch script = this;
		int tuCost = -1;	

		tuCost = GetTuCost();		
		CalculateDamageRange(_dmgMod);

		// The shown damage is the per-virus range times the number of viruses on the hovered
		// target, because Execute hits once per virus. For example, a range of 6–10 with three
		// viruses shows 18 - 30.
		if(script.GetVirusesOn(_target) > 0)
		{
			tooltip.text_damage.text = Mathf.Round(dmgMin * script.GetVirusesOn(_target)) + " - " + Mathf.Round(dmgMax * script.GetVirusesOn(_target));
			tooltip.SetDamageHeader("DAMAGE TO THIS TARGET");
		}
		
		tooltip.text_TU.text = tuCost.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_special.text = "Update and then terminate all viruses on all targets. ";
		if (PointsInvested() >= 3) tooltip.text_special.text += "Terminated viruses reinfect their targets. ";
		tooltipCreated = tooltip;

		// The tooltip is still filled in and the TU cost returned when nothing is infected; the
		// failure is only reported through AbilityFail.
		if(script.VirusCountAll() <= 0) AbilityFail("No targets are infected with viruses");
				
		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;

	}
	
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		Ability_KillSwitch script = this;
		// Ignores caster and target: the ability is usable whenever any mob carries a virus.
		return script.VirusCountAll() > 0;
	}

	/// <summary>
	/// Re-applies chroma effect 0 about every 0.03 seconds until isRootHacking turns false.
	/// </summary>
	IEnumerator RootHackLoop() 
	{
		while(isRootHacking)
		{
			DoChromaEffect(0);
			yield return new WaitForSeconds(0.03f);
		}
	}

	public override IEnumerator Execute ()
	{

		bool isVirus = true;

		isRootHacking = true;
		StartCoroutine(RootHackLoop());

		PlaySound("event:/abilities/hacker/kill_switch");
		DoChromaEffect(0);
		EFFECT_ModDamageTaken boost = null;

		// Rank 3 adds the damage-taken boost only to the selected target, and Execute removes it
		// again at the end.
		if (PointsInvested() >= 3) 
		{ 
			boost = _target.gameObject.AddComponent<EFFECT_ModDamageTaken>();
			boost.display_name = "Kill Switch";
			boost.Init(_target, _caster, boomDmg, 1);	
		}
	
		CalculateDamageRange(_dmgMod);

		//INSTANTIATE A PARTICLE EFFECT HERE
		CreateParticle();

		// Charge-up while the particle and RootHackLoop play; clearing the flag next ends the
		// loop.
		yield return new WaitForSeconds (3);

		isRootHacking = false;
		DoScreenShake(0.05f, 2);
		DoChromaEffect(1);

		Character[] mobs = CombatManagerScript.GetMobArray();
		float delay = 0;
		
		//VFX
		foreach (Character character in mobs)
		{
			if (character)
			{
				delay = 0;

				Effect[] virii = character.gameObject.GetComponents<Effect>();
				foreach (Effect e in virii)
				{
					if (e && e.isVirus == isVirus)
					{
						// EffectUpdate returns a delay, and the damage below waits that long
						// before landing.
						float tmpDelay = e.EffectUpdate();		// CALLS EFFECT UPDATE
						if (tmpDelay != 0) delay += tmpDelay;

						// Stops processing this mob's remaining viruses once the update has
						// destroyed or killed it.
						if (!character) break;
						if (!character.GetIsAlive()) break;

						yield return new WaitForSeconds(delay);

						// Rechecked because the character may have died during the wait.
						if (character && character.GetIsAlive())
						{
							float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
							InflictDamage(character, _caster, damage, false, false, true);
							ExplodeParticleOn(character);
							// isVirus is always true here, so this only asks whether the mob
							// survived the hit; the effect is only removed or reinfected on a
							// surviving mob.
							if (character.GetIsAlive() == isVirus)
							{
								if (e)
								{
									if (e as EFFECT_Overheat) (e as EFFECT_Overheat).Termination();
									// From rank 2 the virus restarts on the same mob instead of
									// being removed.
									if (PointsInvested() >= 2) e.Reinfect();
									else e.RemoveEffect();
								}
							}
						}
						delay = 0;
					}
				}
			}
		}


		if(myParticle) Destroy(myParticle);

		if(PointsInvested() >= 3 && boost) boost.RemoveEffect();

		Complete(0.10F);
	}

	void ExplodeParticleOn(Character t)
	{
		// Explosion prefab placed at the mob's hit-effect point; the instance is not kept, so this
		// code never destroys it.
		GameObject tempParticle = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Hacker/KillSwitch/Hacker_KillSwitch_Explode"), t.myHitFx.transform.position, Quaternion.identity);
	}

	public virtual void CreateParticle()
	{
		Game.PlayBattleCamAnim("BattleCam_Hacker_KillSwitch");
		myParticle = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Hacker/KillSwitch/Hacker_KillSwitch_Spell"));
		// Parented to the battle canvas and reset to its local origin and unit scale so it
		// overlays the battle view.
		myParticle.transform.parent = CombatManagerScript.battleCanvas.transform;
		myParticle.transform.localPosition = Vector3.zero;
		myParticle.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Counts virus effects on one character; GetTooltip multiplies the damage range by this count.
	/// </summary>
	int GetVirusesOn(Character target)
	{
		int activeVirusCount = 0;
		
		Effect[] unitEffectComps = target.gameObject.GetComponents<Effect>();
		foreach (Effect e in unitEffectComps)
		{
			if (e.isVirus) activeVirusCount++;
		}
		return activeVirusCount;
	}
}
