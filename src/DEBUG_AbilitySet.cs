/*
 * When Activate is run as a coroutine, it waits one frame and then sets up every PlayerCharacter
 * under this object. For each one it clears the unspent points in the character's AbilitySet. It
 * then fills the equipped-ability slots with abilities picked by class and found among the
 * character's children. Finally it sets every equipped ability to five points invested. Some
 * classes also get a passive raised to five points, and the Engineer's junk count is set to five.
 * Start is empty, so Activate must be started from elsewhere.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DEBUG_AbilitySet : MonoBehaviour {
	
	public bool UseAbilityPresets = false;

	public PlayerCharacter[] characters;
	
	public AbilitySet abilitySet;

	/// <summary>
	/// Holds the junk component of the most recent Engineer processed. Each Engineer overwrites it.
	/// </summary>
	private PASSIVE_EngineerJunk engineerJunk;

	// START
	public virtual void Start () {
	}

	// ACTIVATE
	public virtual IEnumerator Activate()
	{
		// Setup is deferred by one frame before any child component is looked up or changed.
		yield return null;
	
		// The array is rebuilt on every activation from the current children, so it replaces
		// anything assigned in the Inspector.
		characters = this.gameObject.GetComponentsInChildren<PlayerCharacter>();

		for(int i=0; i<characters.Length; i++) {
			PlayerCharacter character = characters[i];
			
			// Add each ability
			abilitySet = character.gameObject.GetComponentInChildren<AbilitySet>();
			// Zeroing unspent points means each character carries only the preset investments made
			// below.
			abilitySet._unspentPoints = 0;

			Ability passive = null;

			// The case is chosen by comparing the class's internal name as a string. A class that
			// matches no case keeps its existing slots, and the loop below still sets each of them
			// to five points.
			switch (character.Class.InternalName.ToString())
			{
				case "Soldier":
					abilitySet.EquippedAbilities[0] = character.gameObject.GetComponentInChildren<Ability_IncendiaryGrenade>();
					abilitySet.EquippedAbilities[1] = character.gameObject.GetComponentInChildren<Ability_BestDefense>();
					abilitySet.EquippedAbilities[2] = character.gameObject.GetComponentInChildren<Ability_HellfireSalvo>();
				break;

				case "Cyberninja":
					passive = character.gameObject.GetComponentInChildren<Ability_TwinStrikes>();
					// The passive is not placed in a slot, so it gets its five points here rather
					// than in the loop below.
					passive.SetPointsInvested(5);

					abilitySet.EquippedAbilities[0] = character.gameObject.GetComponentInChildren<Ability_Flurry>();
					abilitySet.EquippedAbilities[1] = character.gameObject.GetComponentInChildren<Ability_Flipkick>();
					abilitySet.EquippedAbilities[2] = character.gameObject.GetComponentInChildren<Ability_Dash>();
				break;

				case "Engineer":
					engineerJunk = character.gameObject.GetComponentInChildren<PASSIVE_EngineerJunk>();
					// A fixed junk count of five is set for the Engineer before its abilities are
					// assigned.
					engineerJunk.junk = 5;

					passive = character.gameObject.GetComponentInChildren<Ability_Summon_Bolty>();
					passive.SetPointsInvested(5);

					abilitySet.EquippedAbilities[0] = character.gameObject.GetComponentInChildren<Ability_Summon_Junker>();
					abilitySet.EquippedAbilities[1] = character.gameObject.GetComponentInChildren<Ability_Summon_Launcher>();
					abilitySet.EquippedAbilities[2] = character.gameObject.GetComponentInChildren<Ability_RocketElbow_Bolty>();
				break;

				case "ForcePsyker":
					abilitySet.EquippedAbilities[0] = character.gameObject.GetComponentInChildren<Ability_Prism_Mirror>();
					abilitySet.EquippedAbilities[1] = character.gameObject.GetComponentInChildren<Ability_ForceHammer>();
					abilitySet.EquippedAbilities[2] = character.gameObject.GetComponentInChildren<Ability_WardingBlow>();
				break;

				case "Hacker":
					abilitySet.EquippedAbilities[0] = character.gameObject.GetComponentInChildren<Ability_RootHack>();
					abilitySet.EquippedAbilities[1] = character.gameObject.GetComponentInChildren<Ability_Scramble>();
					abilitySet.EquippedAbilities[2] = character.gameObject.GetComponentInChildren<Ability_Mindmelt>();
				break;

				case "Prototype":
					abilitySet.EquippedAbilities[0] = character.gameObject.GetComponentInChildren<Ability_ArmCannon>();
					abilitySet.EquippedAbilities[1] = character.gameObject.GetComponentInChildren<Ability_Reason>();
					abilitySet.EquippedAbilities[2] = character.gameObject.GetComponentInChildren<Ability_Thunderclap>();
				break;

				case "Smuggler":
					passive = character.gameObject.GetComponentInChildren<Ability_DualWield>();
					passive.SetPointsInvested(5);

					abilitySet.EquippedAbilities[0] = character.gameObject.GetComponentInChildren<Ability_PushYerLuck>();
					abilitySet.EquippedAbilities[1] = character.gameObject.GetComponentInChildren<Ability_CheapShot>();
					abilitySet.EquippedAbilities[2] = character.gameObject.GetComponentInChildren<Ability_TrickShot>();
				break;

				// Only slots 0 and 1 are assigned for this class, so slot 2 keeps whatever it held
				// before.
				case "VoidPsyker":
					passive = character.gameObject.GetComponentInChildren<Ability_PsiWeapons>();
					passive.SetPointsInvested(5);

					abilitySet.EquippedAbilities[0] = character.gameObject.GetComponentInChildren<Ability_VoidBolt>();
					abilitySet.EquippedAbilities[1] = character.gameObject.GetComponentInChildren<Ability_Drain>();
				break;

			}
			// The loop covers the whole EquippedAbilities array rather than a fixed three entries.
			// Each slot's ability gets five points.
			Ability[] equippedAbilities = abilitySet.EquippedAbilities;
			for(int j=0; j<equippedAbilities.Length; j++) {
				Ability a = equippedAbilities[j];
				
				a.SetPointsInvested(5);
			}

		}
		
	}//End Activate
}
