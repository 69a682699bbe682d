/*
 * Grants experience to living party members when triggered, chosen by class, at random, or all
 * selected ones. Nothing is granted unless flatAmount is above zero, even when percentOfLevel sets
 * the amount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EventEffect_GiveExperience : EventEffect
{
	public bool randomTarget;

	public bool allTargets;

	public CharacterClass.ClassName tar;

	public int flatAmount;

	public float percentOfLevel;

	public override void TriggerEffect(EventClass caller)
    {
		if (flatAmount > 0)
        {
			List<PlayerCharacter> list = new List<PlayerCharacter>();
			// A set class takes priority; otherwise randomTarget beats allTargets, and with
			// neither the list stays empty.
			if (tar == CharacterClass.ClassName.Null)
            {
				if (randomTarget)
					list.Add(Game.GetPlayerInfo().Party.GetRandomPartyMember());
                else if (allTargets)
					list.AddRange(Game.GetPlayerInfo().Party.GetSelectedCharacters_Living());
			}
            else
				list.Add(Game.GetPlayerInfo().Party.GetPartyMember_ByClass_Living(tar));
			PlayerCharacter playerCharacter;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(list);
			while (enumerator.MoveNext())
            {
				object current = enumerator.Current;
				if (!(current is PlayerCharacter))
					current = RuntimeServices.Coerce(current, typeof(PlayerCharacter));
				playerCharacter = (PlayerCharacter)current;
				if ((bool)playerCharacter)
                {
					if (percentOfLevel != 0f)
                    {
						// Overwrites the flatAmount field with a share of the member's next-level
						// XP: 1000 XP at 0.25 gives 250, while a tiny share truncates to 0 and is
						// raised to 1.
						flatAmount = (int)(CharacterLeveling.GetInstance().GetNextLevelXP(playerCharacter.GetLevel()) * percentOfLevel);
						UnityRuntimeServices.Update(enumerator, playerCharacter);
					}
					if (flatAmount < 1)
						flatAmount = 1;
					playerCharacter.GiveGenericXp(flatAmount);
					UnityRuntimeServices.Update(enumerator, playerCharacter);
				}
			}
		}
	}
}
