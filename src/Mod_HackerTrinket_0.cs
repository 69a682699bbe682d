/*
 * An item mod that, once per combat, tries to charm or confuse every mob on the first turn start
 * when the turn belongs to a Hacker-class player character. Event_OnCombatStart clears trig and
 * the first Event_StartTurn sets it, so later turns do nothing until the next combat starts. The
 * chances come from the item's GenericString_A and GenericString_B, read as whole percentages.
 */
using UnityEngine;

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
		this.trig = false;
	}

	public override void Event_StartTurn(InventoryItem ite, Character target)
	{
		if (this.trig)
		{
			return;
		}
		// trig is set before any check, so the first turn start of a combat uses up the trigger
		// even when the target is not a Hacker.
		this.trig = true;
		if (ite)
		{
			if (target)
			{
				PlayerCharacter playerCharacter = target as PlayerCharacter;
				if (playerCharacter && playerCharacter.Class.InternalName == CharacterClass.ClassName.Hacker)
				{
					// int.Parse throws on text that is not a whole number; A holds the confuse
					// percentage and B the charm percentage.
					int confuseChance = int.Parse(ite.GenericString_A);
					int charmChance = int.Parse(ite.GenericString_B);
					Character[] mobArray = CombatManager.GetInstance().GetMobArray();
					int i = 0;
					int length = mobArray.Length;
					while (i < length)
					{
						if (mobArray[i])
						{
							// Changes Unity's global random seed before each mob's rolls, which
							// also shifts later random results elsewhere.
							Random.seed++;
							// Range with int arguments excludes 101, so rolls run from 1 to 100
							// and a chance of 30 succeeds on 30 of them. Confusion gets its own
							// roll only when charm fails, so each mob receives at most one effect.
							if (Random.Range(1, 101) <= charmChance)
							{
								this.CharmTarget(mobArray[i], target);
								Random.seed++;
							}
							else if (Random.Range(1, 101) <= confuseChance)
							{
								this.ConfuseTarget(mobArray[i], target);
								Random.seed++;
							}
						}
						i++;
					}
				}
			}
		}
	}

	private void ConfuseTarget(Character target, Character caster)
	{
		if (target)
		{
			// The scramble effect is moved to the first child named Head, offset slightly along z,
			// if such a child exists. Otherwise it stays where CreateParticleByPath placed it.
			GameObject gameObject = ParticleManager.GetInstance().CreateParticleByPath("Prefabs/EFX/Effects/Abilities/Hacker/Scramble/Hacker_Scramble", target, false);
			Component[] transforms = null;
			transforms = target.gameObject.GetComponentsInChildren(typeof(Transform));
			int length = transforms.Length;
			for (int i = 0; i < length; i++)
			{
				if ((transforms[i] as Transform).name == "Head")
				{
					GameObject headBone = (transforms[i] as Transform).gameObject;
					gameObject.transform.position = headBone.transform.position + new Vector3(0f, 0f, -0.1f);
					break;
				}
			}
			gameObject.GetComponent<HackerSpell>().isHit = true;
			EFFECT_Confusion eFFECT_Confusion = target.gameObject.AddComponent<EFFECT_Confusion>();
			// Passes false as the last Init argument, where the charm path passes true.
			eFFECT_Confusion.Init(target, caster, 1, false);
		}
	}

	/// <summary>
	/// Raises the target's charm count and adds a charm-flagged confusion effect with sound and a
	/// head-attached particle. If no Head child is found, the particle stays unparented and
	/// myFollowBone is set to null.
	/// </summary>
	private void CharmTarget(Character target, Character caster)
	{
		if (target)
		{
			target.ModCharmCount(1);
			EFFECT_Confusion eFFECT_Confusion = target.gameObject.AddComponent<EFFECT_Confusion>();
			eFFECT_Confusion._break = 0;
			eFFECT_Confusion.Init(target, caster, 1, true);
			base.PlaySound("event:/abilities/hacker/root_hack", target);
			GameObject gameObject = ParticleManager.GetInstance().CreateParticleByPath("Prefabs/EFX/Effects/Abilities/Hacker/RootHack/Hacker_charmedEffect", target, false);
			Component[] transforms = null;
			transforms = target.gameObject.GetComponentsInChildren(typeof(Transform));
			int length = transforms.Length;
			GameObject headBone = null;
			for (int i = 0; i < length; i++)
			{
				if ((transforms[i] as Transform).name == "Head")
				{
					headBone = (transforms[i] as Transform).gameObject;
					gameObject.transform.parent = headBone.transform;
					gameObject.transform.localPosition = Vector3.zero;
					gameObject.transform.localScale = Vector3.one;
					break;
				}
			}
			gameObject.GetComponent<RootHackEffectController>().myFollowBone = headBone;
			if (target.SpeechBubble)
			{
				target.SpeechBubble.ShowIcon("Heart", 1f);
			}
			eFFECT_Confusion.spawnedParticle = gameObject;
		}
	}
}
