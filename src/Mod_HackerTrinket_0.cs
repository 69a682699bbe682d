using UnityEngine;

/// <summary>
/// Once per combat, at the first turn start, a Hacker wearer rolls for each enemy: first charm,
/// then confuse if charm fails.
/// </summary>
[System.Serializable]
public class Mod_HackerTrinket_0 : Mod
{
	private bool trig;
	private Random rando;
	public Mod_HackerTrinket_0()
	{
		this.rando = new Random();
	}

	public override void Event_OnCombatStart(InventoryItem ite, Character target)
	{
		// Re-arms the single trigger for the new combat.
		this.trig = false;
	}

	public override void Event_StartTurn(InventoryItem ite, Character target)
	{
		if (this.trig)
		{
			return;
		}
		// Set before the checks below, so a turn with no valid wearer still uses up the trigger.
		this.trig = true;
		if (ite)
		{
			if (target)
			{
				PlayerCharacter playerCharacter = target as PlayerCharacter;
				if (playerCharacter && playerCharacter.Class.InternalName == CharacterClass.ClassName.Hacker)
				{
					// GenericString_A is the confuse chance and GenericString_B the charm chance,
					// both in percent; int.Parse throws on non-numeric text.
					int num = int.Parse(ite.GenericString_A);
					int num2 = int.Parse(ite.GenericString_B);
					Character[] mobArray = CombatManager.GetInstance().GetMobArray();
					int num3 = 0;
					Character[] array = mobArray;
					int num4 = array.Length;
					while (num3 < num4)
					{
						if (array[num3])
						{
							// The global Unity seed is advanced around each roll, which also
							// changes random results elsewhere.
							Random.seed++;
							// Range(1, 101) yields 1 to 100, so a value of N means an N percent
							// chance.
							if (Random.Range(1, 101) <= num2)
							{
								this.CharmTarget(array[num3], target);
								Random.seed++;
							}
							else if (Random.Range(1, 101) <= num)
							{
								this.ConfuseTarget(array[num3], target);
								Random.seed++;
							}
						}
						num3++;
					}
				}
			}
		}
	}

	private void ConfuseTarget(Character target, Character caster)
	{
		if (target)
		{
			GameObject gameObject = ParticleManager.GetInstance().CreateParticleByPath("Prefabs/EFX/Effects/Abilities/Hacker/Scramble/Hacker_Scramble", target, false);
			Component[] array = null;
			array = target.gameObject.GetComponentsInChildren(typeof(Transform));
			Component[] array2 = array;
			int num = array2.Length;
			for (int i = 0; i < num; i++)
			{
				// The effect is placed just in front of the first "Head" transform; without one it
				// stays where it was spawned.
				if ((array2[i] as Transform).name == "Head")
				{
					GameObject gameObject2 = (array2[i] as Transform).gameObject;
					gameObject.transform.position = gameObject2.transform.position + new Vector3(0f, 0f, -0.1f);
					break;
				}
			}
			gameObject.GetComponent<HackerSpell>().isHit = true;
			EFFECT_Confusion eFFECT_Confusion = target.gameObject.AddComponent<EFFECT_Confusion>();
			eFFECT_Confusion.Init(target, caster, 1, false);
		}
	}

	private void CharmTarget(Character target, Character caster)
	{
		if (target)
		{
			target.ModCharmCount(1);
			// Charm uses the confusion effect with its last flag set to true; the particle is
			// stored on it.
			EFFECT_Confusion eFFECT_Confusion = target.gameObject.AddComponent<EFFECT_Confusion>();
			eFFECT_Confusion._break = 0;
			eFFECT_Confusion.Init(target, caster, 1, true);
			base.PlaySound("event:/abilities/hacker/root_hack", target);
			GameObject gameObject = ParticleManager.GetInstance().CreateParticleByPath("Prefabs/EFX/Effects/Abilities/Hacker/RootHack/Hacker_charmedEffect", target, false);
			Component[] array = null;
			array = target.gameObject.GetComponentsInChildren(typeof(Transform));
			Component[] array2 = array;
			int num = array2.Length;
			GameObject gameObject2 = null;
			for (int i = 0; i < num; i++)
			{
				if ((array2[i] as Transform).name == "Head")
				{
					gameObject2 = (array2[i] as Transform).gameObject;
					gameObject.transform.parent = gameObject2.transform;
					gameObject.transform.localPosition = Vector3.zero;
					gameObject.transform.localScale = Vector3.one;
					break;
				}
			}
			// If no "Head" bone exists, the follow bone is null and the particle is not parented.
			gameObject.GetComponent<RootHackEffectController>().myFollowBone = gameObject2;
			if (target.SpeechBubble)
			{
				target.SpeechBubble.ShowIcon("Heart", 1f);
			}
			eFFECT_Confusion.spawnedParticle = gameObject;
		}
	}
}
