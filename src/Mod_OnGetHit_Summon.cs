/*
 * Gives a chance, on each hit taken, to summon one NPC per combat. Event_OnCombatStart clears the
 * deployed flag and resets the chance, and each failed roll raises the chance by chanceIncrease
 * until a summon succeeds.
 */
using System;
using UnityEngine;

[Serializable]
public class Mod_OnGetHit_Summon : Mod
{
	public GameObject summon;

	public int chance = 100;
	public int chanceIncrease;
	int chanceCurrent = -999;

	bool deployed;

	Character summonedCharacter;
	public string summonMessage = string.Empty, summonFMODEvent = string.Empty;

	public override void Event_OnGetHit( InventoryItem ite, Character target, float damage, bool isCritical, ElementType type )
	{
		if ( !deployed )
		{
			// Random.Range(0, 100) gives 0 to 99, so a chance of 100 always passes, and the
			// starting value of -999 never passes before a combat start.
			if ( UnityEngine.Random.Range( 0, 100 ) <= chanceCurrent )
			{
				var cm = CombatManager.GetInstance();
				if ( cm )
				{
					if ( target ) {
						summonedCharacter = cm.AddNpc( summon, target.GetTu() + 5, true );
					} else {
						summonedCharacter = cm.AddNpc( summon, -1, true );
					}
					if ( summonedCharacter )
					{
						AI_Engineer_Construct summonAI = summonedCharacter.gameObject.GetComponent<AI_Engineer_Construct>();
						if ( summonAI )
							summonAI.master = target;

						if ( summonMessage != string.Empty )
							cm.CreateMessage( summonMessage, 2f );

						if ( summonFMODEvent != string.Empty && ite )
							ite.PlaySound( summonFMODEvent );

						deployed = true;
					}
				}
			}
			else
				chanceCurrent += chanceIncrease;
		}
	}

	public override void Event_OnCombatStart( InventoryItem ite, Character target )
	{
		deployed = false;
		chanceCurrent = chance;
	}
}
