/*
 * Components for quest elements: an encounter with a display name and reward multiplier, an NPC
 * that supplies battle-skill lines and reports its death to an escort objective, and a prop that
 * labels the contextual cursor and decides which random props it may replace.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class QuestEncounter : QuestElement
{
		public string DisplayName;
		public int rewardMultiplier;

		public EncounterGroup encounter;

		public QuestEncounter()
		{
				DisplayName = string.Empty;
				rewardMultiplier = 1;
		}
}

[System.Serializable]
public class QuestNpc : QuestElement {
	public string Name;
	public string NameLong;
	public Sprite EventImage;
	public Sprite EventSprite;
	public Sprite BattleSprite;
	public string[] Statement_BattleSkill;

	public Objective_Escort objective;

	public virtual string Get_Statement_BattleSkill ()
	{
		// An empty array falls back to a fixed line; otherwise one entry is picked at random, each
		// with equal chance.
		if(Statement_BattleSkill.Length == 0)
		{
			Debug.Log("No battleskill statements defined");
			return "If any shooting starts, you can hide behind me. I'm basically a pro.";
		}

		return Statement_BattleSkill[Random.Range(0, Statement_BattleSkill.Length)];
	}

	public virtual void SM_Died ()
	{
		if(objective)
			objective.EscortNPCDied();
	}
}

//A prop, that can be interacted with. Also it should be overrideable with a RandomProp
[System.Serializable]
public class QuestProp : QuestElement
{
		public string InteractionWord;
		public string ObjectName;

		public string InteractOverride;

		public List<RandomProp.PropCategory> PropCategories;

		public QuestProp()
		{
				InteractionWord = string.Empty;
				ObjectName = "Terminal";

				InteractOverride = string.Empty;

				PropCategories = new List<RandomProp.PropCategory>();
		}

		public virtual void Start ()
		{
				ContextualCursor ctxCursor = gameObject.GetComponent<ContextualCursor>();
				if(ctxCursor)
				{
						// A non-empty InteractOverride replaces the text built from
						// InteractionWord and ObjectName.
						if (InteractOverride != string.Empty)
								ctxCursor.ContextText = InteractOverride;
						else
								ctxCursor.ContextText = TextFormatter.CapitalizeFirst(InteractionWord) + " " + ObjectName;
				}

		}

		public virtual bool CanBePlacedOn(RandomProp prop)
		{
				if (!prop.CanBeReplaced)
						return false;

				if (!prop.canBeObjective)
						return false;

				// Both flags must be set and the prop's category must be listed; with an empty
				// PropCategories list no prop qualifies.
				if (PropCategories.Contains(prop.Category))
						return true;

				return false;
		}
}
