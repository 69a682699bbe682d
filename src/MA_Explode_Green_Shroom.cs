/*
 * An unselectable exploding mushroom. SM_ShroomExplode hits every player for half of a rolled
 * damage, gives each one a Poison Vapors damage-over-time effect, and then kills itself.
 * ApplyEffect replaces an existing Poison Vapors instead of stacking another. The new
 * MA_EFFECT_DoT deals a tenth of that player's hit each turn. SM_ScientistDied kills the shroom
 * without a blast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MA_Explode_Green_Shroom : MobAbility_Combat {
	
	private Character shroom;

	private int _tuPenalty = 100;
	/// <summary>
	/// Stored in a field so ApplyEffect can reuse the hit just rolled for each hero as the base of
	/// that hero's poison tick.
	/// </summary>
	private float damage;

	// DoT
	private string DoT_myParticlePath = "Prefabs/EFX/Effects/Enemies/Docbot/FX_Docbot_Poison_Bubbles";
	/// <summary>
	/// These settings are copied into each new DoT in ApplyEffect.
	/// </summary>
	private int DoT_duration = 5;
	private float DoT_damageMod = 0.1f;
	private bool DoT_hitsShields = false;
	private bool DoT_hitsArmor = true;
	private bool DoT_hitsHealth = true;
	private bool DoT_canCrit = false;
	private int DoT_critChance = 0;
	

	public override void SetStats(){
		_abilityName = "Explode";
		_cooldown = 0;
		_animString = "isExploding";
		_tuCost = 0;
		
		_dmgMod = 0.5f;
		
		NotSelectable = true;
	}

	
	public override void SM_ScientistDied(){
		if (!shroom)
			shroom = gameObject.GetComponent<Character>();
		
		InflictDamage(shroom, shroom, shroom.hP_current, 0, false, false);
	}
	
	public override IEnumerator SM_ShroomExplode(){
		
		shroom = gameObject.GetComponent<Character>();
		
		mob = shroom;
		
		CreateMobAbilityMessage(shroom.GetName() + " explodes! ");
		
		yield return new WaitForSeconds(0.4f);
		
		DoAbilityAnimation();
		
		yield return new WaitForSeconds(1f);
		
		Character[] players = CombatManagerScript.GetPlayerArray ();
		
	
		for (int i = 0; i < players.Length; i++) {

			// The roll is stored before ApplyEffect so the DoT is based on this player's hit. For
			// example, a roll of 40 deals 20, and the tick is 2.
			damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			
			damage *= _dmgMod;
			
			InflictDamage(players[i], shroom, damage, 0, false, false);

			ApplyEffect(players[i]);
				
		}
		
		
		InflictDamage(shroom, shroom, shroom.hP_current, 0, false, false);
		
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(Complete(0.1f));
		
	}

	private void ApplyEffect(Character target){

		// remove effect if it's already there
		MA_EFFECT_DoT[] dotsArray = target.gameObject.GetComponentsInChildren<MA_EFFECT_DoT>(true);
		MA_EFFECT_DoT dot = null;
		foreach(MA_EFFECT_DoT d in dotsArray){
			if(d.display_name == "Poison Vapors"){
				dot = d;
				break;
			}
		}

		if (dot) {
			// Removes the old effect and adds a fresh one, so a second blast restarts the duration
			// instead of stacking.
			dot.RemoveEffect();
			dot = target.gameObject.AddComponent<MA_EFFECT_DoT>();
						
		} else {
			dot = target.gameObject.AddComponent<MA_EFFECT_DoT>();
		}


		dot.display_name = "Poison Vapors";
		dot.display_description = "Poison Vapors damage your health every turn";
		dot.isDebuff = true;

		dot.SpawnParticle((GameObject) (Resources.Load(DoT_myParticlePath)));
		// Five turns of the scaled blast damage, hitting armour and health but skipping shields, with no
		// crits.
		dot.duration = DoT_duration;
		dot.damage = damage * DoT_damageMod;
		dot.hitsShields = DoT_hitsShields;
		dot.hitsArmor = DoT_hitsArmor;
		dot.hitsHealth = DoT_hitsHealth;
		dot.canCrit = DoT_canCrit;
		dot.critChance = DoT_critChance;
		// Init is called after all the fields are set, with the shroom as caster through mob.
		dot.Init(target, mob);
	}
	
	
	public virtual void DoMeleeSwipeEffect(){
		
		if (!IsActive){ return; };
		
		
	}
	
}
