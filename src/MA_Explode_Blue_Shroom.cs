/*
 * An unselectable exploding mushroom. SM_ShroomExplode announces the blast, animates it, damages
 * every player and sums the shield gain that ApplyShieldDamage returns for each one. It then gives
 * that total as pips to the scientist linked through SM_SetScientist and kills itself. If the
 * scientist dies first, SM_ScientistDied kills the shroom without any blast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MA_Explode_Blue_Shroom : MobAbility_Combat {

	private Character shroom;

	private int _tuPenalty = 100;

	private Character scientist;

	public override void SetStats(){
		_abilityName = "Explode";
		_cooldown = 0;
		_animString = "isExploding";
		_tuCost = 0;

		_dmgMod = 1.0f;

		NotSelectable = true;
	}


	public override void SM_ScientistDied(){
		if (!shroom)
			shroom = gameObject.GetComponent<Character>();

		InflictDamage(shroom, shroom, shroom.hP_current, 0, false, false);
	}

	public virtual void SM_SetScientist(Character sci){
		scientist = sci;
	}

	public override IEnumerator SM_ShroomExplode(){

		shroom = gameObject.GetComponent<Character>();

		// Sets the shroom as mob before the damage calls that follow.
		mob = shroom;

		CreateMobAbilityMessage(shroom.GetName() + " explodes! ");

		yield return new WaitForSeconds(0.4f);

		DoAbilityAnimation();

		yield return new WaitForSeconds(1f);

		Character[] players = CombatManagerScript.GetPlayerArray ();

		int boost = 0;

		for (int i = 0; i < players.Length; i++) {

			// Each player gets a separate roll, with a crit chance of 0.
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);

			damage *= _dmgMod;

			InflictDamage(players[i], shroom, damage, 0, false, false);

			// Shield 
			int gain = ApplyShieldDamage(players[i]);

			boost += gain;
			
		}

		// Give Shield Pips to Sci
		if (scientist != null) {
			// Pips are given only if the scientist has a shield; otherwise the summed boost is
			// dropped.
			Item_Shield shield = scientist.Inventory.GetShield ();
			if (shield != null) {
				shield.AddPips (boost);
				scientist.UpdateTab ();
			}
		}

		// Damage equal to its own current HP ends the shroom once the blast is done.
		InflictDamage(shroom, shroom, shroom.hP_current, 0, false, false);
						 
		yield return new WaitForSeconds(0.5f);

		StartCoroutine(Complete(0.1f));

	}


	public virtual void DoMeleeSwipeEffect(){
		
		if (!IsActive){ return; };
		
		
	}

}
