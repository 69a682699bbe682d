/*
 * Triggering attaches a stun explore-mode effect to the caller's encounter AI, aimed at a
 * character fetched from the caller's cache by slot number. Nothing happens unless cacheSlot is
 * zero or more, an encounter AI exists and the cached character is found; a null caller is only
 * logged.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EventEffect_EE_StunPlayer : EventEffect
{
	public int stunAmount;

	public int cacheSlot;

	private Character tar;

	public EventEffect_EE_StunPlayer()
    {
		stunAmount = 50;
		cacheSlot = -1;
	}

	public override void TriggerEffect(EventClass caller)
    {
		ExploreEffect_StunPlayer exploreEffect_StunPlayer = null;
		Enemy_AI_Explore encounterAI = (bool)caller ? caller.GetEncounterAI() : null;
		if ((bool)caller)
        {
			if (cacheSlot > -1 && (bool)encounterAI)
            {
				// The cache key is the slot wrapped in angle brackets, so slot 2 looks up "<2>".
				tar = caller.Get_CacheCharacter(RuntimeServices.op_Addition(RuntimeServices.op_Addition("<", cacheSlot), ">"));
				if ((bool)tar)
                {
					exploreEffect_StunPlayer = encounterAI.gameObject.AddComponent<ExploreEffect_StunPlayer>();
					exploreEffect_StunPlayer.target = tar.DisplayName;
					exploreEffect_StunPlayer.stunAmount = stunAmount;
					encounterAI.GetCharacter().AddExploreModeEffect(exploreEffect_StunPlayer);
				}
			}
		}
        else
			Debug.Log(RuntimeServices.op_Addition("Event Effect triggered but caller was null: ", this));
	}
}
