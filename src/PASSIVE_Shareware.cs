/*
 * Spreads hacker viruses between enemies. Each SM_Hacker handler is given a virus effect that has
 * just landed. It rolls ShareCheck and, on success, copies that virus onto a random mob from the
 * combat manager. Where the source has a spawned particle and the new host a hit effect, it then
 * plays a travel particle between them. SM_Init must run first, because the handlers read the
 * cached CombatManager. The Infect overloads forward to the handlers only from ability level 3,
 * while the handlers themselves act from level 1.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Keyboard.Effects;
using Corale.Colore.Razer.Mouse;
using Corale.Colore.Razer.Mouse.Effects;
using Corale.Colore.Core;
using Corale.Colore.Razer;

[System.Serializable]
public class PASSIVE_Shareware : MonoBehaviour
{
	private CombatManager CombatManagerScript;
	/// <summary>
	/// Scratch array refilled from the combat manager at the start of each share.
	/// </summary>
	private Character[] mobs;
	private Character _caster;
	/// <summary>
	/// Base share chance in percent, compared against a 1 to 100 roll.
	/// </summary>
	public float chance;
	public int abilityLevel;
	public Ability_Shareware shareware;
	/// <summary>
	/// Turns on the debug log lines in the Logic Bomb and Tar Pit handlers.
	/// </summary>
	bool logShareware = false;

	// Use this for initialization
	public virtual void SM_Init()
	{
		CombatManagerScript = CombatManager.GetInstance();
		_caster = gameObject.GetComponent<Character>();
	}

	public virtual void Infect(EFFECT_Hotlink virus)
	{
		// Levels 2 and below return here, so Infect spreads only from level 3.
		if (abilityLevel <= 2)
			return;
		
		SM_HackerHotlink (virus);
	}

	public virtual void Infect(EFFECT_Overheat virus)
	{
		if (abilityLevel <= 2)
			return;
		
		SM_HackerOverheat (virus);
	}

	public virtual void Infect(EFFECT_Mindmelt virus)
	{
		if (abilityLevel <= 2)
			return;
		
		SM_HackerMindmelt (virus);
	}

	public virtual void Infect(EFFECT_HackerLogicBomb virus)
	{
		if (abilityLevel <= 2)
			return;
		
		SM_HackerLogicBomb (virus);
	}

	public virtual void Infect(EFFECT_MemoryLeak virus)
	{
		if (abilityLevel <= 2)
			return;

		SM_HackerMemoryLeak (virus);
	}

	void MemoryLeak(Character t)
	{
		// From level 2, the Shareware ability applies its Memory Leak to each new host, with the
		// caster and level passed along; without the ability reference nothing happens.
		if (abilityLevel >= 2)
		{
			if(shareware)
				shareware.MemoryLeak (t, _caster, abilityLevel);
		}
	}

	void DoSharewareParticle(Vector3 start, Vector3 end, string virus)
	{
		// The prefab is loaded by path on each call and placed at start; its SlerpControl carries
		// it to end, and the ability is then told that a spread happened.
		GameObject effect = Instantiate (Resources.Load(virus), start, Quaternion.identity) as GameObject;
		SlerpControl virusPoint = effect.GetComponent<SlerpControl>();
		virusPoint.startLoc = start;
		virusPoint.targetLoc = end;
		virusPoint.SetBounce ();
		if(shareware)
			shareware.VirusSpread ();
	}

	public virtual void SM_HackerHotlink (EFFECT_Hotlink virus)
	{
		if (abilityLevel <= 0)
			return;
		
		if (!virus)
			return;
		
		if (ShareCheck()) 
		{
			List<Character> targets = new List<Character>();
			mobs = CombatManagerScript.GetMobArray();
			
			// Mobs already carrying a Hotlink are skipped, so a share never adds a second one; an
			// empty list ends the share with no effect.
			foreach(Character target in mobs)
			{
				if(target.gameObject.GetComponent<EFFECT_Hotlink>())
				{
					continue;
				}
				targets.Add(target);
			}
			
			if(targets.Count > 0)
			{
				// Random.Range with ints excludes its max, so every index in targets can be
				// picked.
				Character random = targets[UnityEngine.Random.Range(0,targets.Count)];
				
				MemoryLeak(random);
				
				EFFECT_Hotlink virusScript = random.gameObject.AddComponent<EFFECT_Hotlink>();
				
				virusScript.caster = virus.caster;
				virusScript.target = random;
				virusScript._speedMod = virus._speedMod;
				virusScript.reference = virus.reference;
				virusScript.dmg = virus.dmg;
				virusScript.duration = virus.oDuration;
				virusScript.isShareware = true;
				
				if (virus && random && virus.spawnedParticle && random.myHitFx) 
					DoSharewareParticle (virus.target.myHitFx.transform.position, random.myHitFx.transform.position, "Prefabs/EFX/Effects/Abilities/Hacker/Hotlink/Hotlink_Shareware_Particle");
			}
		}

	}

	public virtual void SM_HackerOverheat (EFFECT_Overheat virus)
	{
		if (abilityLevel <= 0)
			return;
		
		if (!virus)
			return;
		
		if (ShareCheck()) 
		{
			List<Character> targets = new List<Character>();
			mobs = CombatManagerScript.GetMobArray();
			
			foreach(Character target in mobs)
			{
				if(target.gameObject.GetComponent<EFFECT_Overheat>())
				{
					continue;
				}
				targets.Add(target);
			}
			
			if(targets.Count > 0)
			{
				Character random = targets[UnityEngine.Random.Range(0,targets.Count)];
				
				MemoryLeak(random);
				
				EFFECT_Overheat virusScript = random.gameObject.AddComponent<EFFECT_Overheat>();
				virusScript.caster = virus.caster;
				virusScript.target = random;
				virusScript.reference = virus.reference;
				// The copy is built from the source's base_ fields rather than its current
				// stunAmount, amount and duration.
				virusScript.stunAmount = virus.base_stunAmount;
				virusScript.amount = virus.base_dmg;
				virusScript.duration = virus.base_duration;
				virusScript.isShareware = true;
				
				if (virus && random && virus.spawnedParticle && random.myHitFx) 
					DoSharewareParticle (virus.target.myHitFx.transform.position, random.myHitFx.transform.position, "Prefabs/EFX/Effects/Abilities/Hacker/Overheat/Overheat_Shareware_Particle");
			}
		}
	}
	
	public virtual void SM_HackerMindmelt (EFFECT_Mindmelt virus)
	{
		if (abilityLevel <= 0)
			return;
		
		if (!virus)
			return;
		
		if (ShareCheck()) 
		{
			List<Character> targets = new List<Character>();
			mobs = CombatManagerScript.GetMobArray();
			
			foreach(Character target in mobs)
			{
				// Mindmelt excludes only the source's own target; a mob that already has Mindmelt
				// can be picked and is stacked with resistMod instead of getting a second
				// component.
				if(target != virus.target)
					targets.Add(target);
			}
			
			if(targets.Count > 0)
			{
				Character random = targets[UnityEngine.Random.Range(0,targets.Count)];
				
				MemoryLeak(random);
				
				EFFECT_Mindmelt prevVirusScript = random.gameObject.GetComponent<EFFECT_Mindmelt>();
				if(prevVirusScript)
				{
					prevVirusScript.Stack(virus.resistMod);
				}
				else
				{
					EFFECT_Mindmelt virusScript = random.gameObject.AddComponent<EFFECT_Mindmelt>();
					virusScript.boosted = virus.boosted;
					virusScript.resistMod = virus.resistMod;
					virusScript.isShareware = true;
					// Init here receives this passive's owner as caster, not virus.caster as in
					// the Hotlink and Overheat copies.
					virusScript.Init(random, _caster, virus.base_dMin, virus.base_dMax, virus.base_duration);
					virusScript.reference = virus.reference;
				}
				
				// This particle starts at the source's myParticle rather than at a hit effect.
				if (virus && random && virus.spawnedParticle && random.myHitFx) 
					DoSharewareParticle (virus.myParticle.transform.position, random.myHitFx.transform.position, "Prefabs/EFX/Effects/Abilities/Hacker/Mindmelt/Mindmelt_Shareware_Particle");
			}
		}
	}
	
	public virtual void SM_HackerLogicBomb (EFFECT_HackerLogicBomb virus)
	{
		if (abilityLevel <= 0)
			return;
		
		if (!virus)
			return;
		
		if (logShareware)
			Debug.Log ("SHAREWARE: SM_HackerLogicBomb");
		
		if (ShareCheck()) 
		{
			List<Character> targets = new List<Character>();
			mobs = CombatManagerScript.GetMobArray();
			
			foreach(Character target in mobs)
			{
				if(target.gameObject.GetComponent<EFFECT_HackerLogicBomb>())
				{
					continue;
				}
				targets.Add(target);
			}
			
			if(targets.Count > 0)
			{
				Character random = targets[UnityEngine.Random.Range(0,targets.Count)];
				
				MemoryLeak(random);
				
				EFFECT_HackerLogicBomb virusScript = random.gameObject.AddComponent<EFFECT_HackerLogicBomb>();
				virusScript.abilityLevel = virus.abilityLevel;
				virusScript.reference = virus.reference;
				virusScript.divideChance = virus.divideChance;
				virusScript.isShareware = true;
				virusScript.Init(random, _caster, virus.base_damage, virus.base_bombDamage, virus.base_duration);
				
				if (virus && random && virus.spawnedParticle && random.myHitFx) 
					DoSharewareParticle (virus.spawnedParticle.transform.position, random.myHitFx.transform.position, "Prefabs/EFX/Effects/Abilities/Hacker/LogicBomb/LogicBomb_Shareware_Particle");
			}
		}
	}

	public virtual void SM_HackerMemoryLeak(EFFECT_MemoryLeak virus)
	{
	}

	public virtual void SM_HackerTarPit (EFFECT_HackerTarPit virus)
	{
		if (abilityLevel <= 0)
			return;
		
		if (!virus)
			return;
		
		if (logShareware)
			Debug.Log ("SHAREWARE: SM_HackerTarPit");
		
		if (ShareCheck()) 
		{
			List<Character> targets = new List<Character>();
			mobs = CombatManagerScript.GetMobArray();
			
			foreach(Character target in mobs)
			{
				if(target.gameObject.GetComponent<EFFECT_HackerTarPit>())
				{
					continue;
				}
				targets.Add(target);
			}
			
			if(targets.Count > 0)
			{
				Character random = targets[UnityEngine.Random.Range(0,targets.Count)];
				
				MemoryLeak(random);
				
				// Tar Pit passes only base_amount and base_duration to Init.
				EFFECT_HackerTarPit virusScript = random.gameObject.AddComponent<EFFECT_HackerTarPit>();
				virusScript.Init(random, _caster, virus.base_amount, virus.base_duration);
			}
		}
	}

	bool ShareCheck()
	{
		int RNG = UnityEngine.Random.Range (1, 101);
		
		if (abilityLevel >= 3) {
			// _caster is looked up again if unset, so the crit bonus below has a Character to
			// read.
			if(!_caster)
				_caster = gameObject.GetComponent<Character>();
			
			// From level 3, the caster's crit chance is added as percent points: chance 20 with
			// crit 0.15 gives 35, so rolls 1 to 35 share. A negative crit chance adds nothing.
			int critBonus = (int)Mathf.Round (_caster.GetCritChance () * 100);
			if (critBonus < 0)
				critBonus = 0;
			
			if (RNG <= chance + critBonus)
				return true;
		} else if (RNG <= chance) {
			return true;
		}
		
		return false;
	}

	public virtual void NegateEffect()
	{

	}

	/// <summary>
	/// Death runs NegateEffect, a virtual method that is empty here.
	/// </summary>
	public virtual void SM_Died()
	{
		NegateEffect();
	}

	public virtual void Main()
	{

	}
}
