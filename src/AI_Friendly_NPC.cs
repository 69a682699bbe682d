/*
 * Drives a computer-controlled ally in turn-based combat. When the combat manager asks for a turn,
 * SM_TakeTurn refreshes the mob list and ability cooldowns and then starts TakeAction_Routine.
 * That routine picks an ability by weight, picks a random target from the mob array and hands both
 * to the combat manager to carry out. Each early exit reports back through AbilityComplete so the
 * manager can move on. Combat clones destroy their own GameObject once combat is over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class AI_Friendly_NPC : AI_Battle {
	public override void SM_Init_AI() {
		myCharacter = this.gameObject.GetComponent<Character>();
		myCharacter.isNpc = true;
		combatManagerScript = CombatManager.GetInstance();
		myCharacter.SetBattleAi(this);
		GatherEquippedAbilities();
	}
	public override void SM_CombatOver() {
		if(myCharacter && myCharacter.isCombatClone) {
			combatOver = true;
			GameObject.Destroy(this.gameObject);
		}
	}
	public override void Update() {
		var isOver = true;
		// This repeats the destroy every frame while combatOver is true, so a clone is removed
		// whenever the flag is set, not only from SM_CombatOver.
		if(combatOver == isOver && myCharacter && myCharacter.isCombatClone)
			GameObject.Destroy(this.gameObject);
	}
	
	public override void UpdateArrays() {
		mobs = combatManagerScript.GetMobArray();
	}

	public override void Die() {
		if(isDead == true)
			return;
		
		isDead = true;
	}

	/// <summary>
	/// A dead NPC ends its turn at once and returns null. A living one returns an empty enumerator
	/// immediately and lets the started coroutine finish the turn later.
	/// </summary>
	public override IEnumerator SM_TakeTurn() {
		if(isDead == true) {
			combatManagerScript.ResetTuArrow();
			combatManagerScript.AbilityComplete(0);
		}
		else {
			UpdateArrays();
			isActive = true;
			GatherEquippedAbilities();
			
			// Cooldowns are updated before PickRandomAbility runs, and that method only accepts
			// abilities whose cooldown_current is at or below zero.
			foreach(MobAbility_Combat i in myCombatAbilities) {
				i.UpdateCooldown();
			}
			
			StartCoroutine(TakeAction_Routine());
			
			return new object[0].GetEnumerator();
		}
		return null;
	}
	public override IEnumerator TakeAction_Routine() {
		isActive = true;
		yield return new WaitForSeconds(0.1f);
		
		// Do nothing if we have no attached mobAbility components
		if(myCombatAbilities.Length <= 0) {
			Debug.Log("UH OH! " + this + " has 0 attached mobAbility components and cannot act - skipping turn ");
			combatManagerScript.AbilityComplete(0);
		}
		else {
			// Randomly choose ability
			chosenAbility = PickRandomAbility();
			if(chosenAbility == null) {
				combatManagerScript.AbilityComplete(0);
				yield break;
			}
			
			// Update array
			mobs = combatManagerScript.GetMobArray();
		
			// Randomly choose target
			SelectTarget();
			// When the array is empty, SelectTarget has already reset the arrow and called
			// AbilityComplete(2), so the routine only has to stop here.
			if(mobs.Length <= 0)
				yield break;
			
			// The tooltip is built once and used both to place the TU arrow and to carry out the
			// ability.
			var generatedTooltip = chosenAbility.GenerateAbilityTooltip(myCharacter, myTarget, null);
			
			combatManagerScript.CalculateTuPosition(generatedTooltip);
			combatManagerScript.ResetTuArrow();
			
			StartCoroutine(combatManagerScript.DoMobAbilityUse(chosenAbility, myCharacter, myTarget, generatedTooltip));
			// EndTurn only clears isActive; the ability itself plays out in the combat manager's
			// coroutine.
			EndTurn();
			
			yield return null;
		}
	}
	// Choose randomly
	public override MobAbility_Combat PickRandomAbility() {
		// Grab and store only selectable abilities
		var selectableAb = new List<MobAbility_Combat>();
		// Only non-null abilities that are off cooldown, not flagged NotSelectable and pass
		// CheckAvailability enter the draw. If none qualify, or all weights are zero, no range can
		// match the roll and the method logs an error and returns null.
		foreach(MobAbility_Combat i in myCombatAbilities) {
			if(i != null && i.cooldown_current <= 0 && i.NotSelectable == false && i.CheckAvailability() == true)
				selectableAb.Add(i);
		}
		MobAbility_Combat[] allSelectableAbilities = selectableAb.ToArray();
				
		int maxAbilityRange = 0;
		foreach(MobAbility_Combat ab in allSelectableAbilities) {
			maxAbilityRange += ab._weight;
		}
		
		// Unity's int Random.Range excludes the maximum, so with weights 3 and 2 the roll is 1 to
		// 5.
		int theRand = Random.Range(1, maxAbilityRange + 1);
		int ceiling = 0;
		chosenAbility = null;
		foreach(MobAbility_Combat i in allSelectableAbilities) {
			// Each ability covers ceiling + 1 to ceiling + weight, so for weights 3 and 2 a roll of 3
			// picks the first and 4 picks the second.
			if(theRand > ceiling && theRand <= ceiling + i._weight) {
				chosenAbility = i;
				break;
			}
			ceiling += i._weight;
		}
		
		if(chosenAbility == null) {
			Debug.Log(this.gameObject);
			Debug.Log("ERROR! Went to select random ability (" + theRand + ") but found null!");
		}
		return chosenAbility;
	}

	public override void EndTurn() {
		isActive = false;
	}


	// Select a random target
	public override void SelectTarget() {
		if(mobs.Length > 0) {
			myTarget = null;
			var randPlayer = 0;
			// Integer Random.Range excludes the maximum, so with three mobs the index is 0, 1 or
			// 2, each equally likely.
			randPlayer = Random.Range(0, mobs.Length);
			myTarget = mobs[randPlayer];
		}
		else {
			combatManagerScript.ResetTuArrow();
			combatManagerScript.AbilityComplete(2);
		}
	}
	
}
