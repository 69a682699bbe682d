/*
 * Retrieve objective whose target item, container and optional bad item are located by scene
 * object name, with the subject word and description taken from fields. SpawnQuestElements adds
 * the target item to its container and reparents it under this objective. Unlike
 * Objective_CustomRetrieve, it keeps the base action word and progress text.
 */
using UnityEngine;

[System.Serializable]
public class Objective_CustomRetrieve_AlienArtifact : Objective_Retrieve
{
	public string customDescription;
	public InventoryItem BadTargetItem;

	public string TargetItemGOName;
	public string TargetContainerGOName;
	public string BadTargetItemGOName;

	public string TargetItemSubjectWord;

	public Objective_CustomRetrieve_AlienArtifact()
	{
		// Starting empty means Description returns an empty string rather than null when no text
		// is set.
		this.customDescription = string.Empty;
	}

	public override string SubjectWord ()
	{
		return this.TargetItemSubjectWord;
	}

	public override string ArticleWord()
	{
		return "the ";
	}

	public override string Description(Faction assigningFaction, Faction targetFaction, Map map, Mission m)
	{
		return this.customDescription;
	}

	public override void SpawnQuestElements(Map map)
	{
		GameObject TargetItemGO = GameObject.Find(TargetItemGOName);
		if (TargetItemGO != null)
		{
			this.TargetItem = TargetItemGO.GetComponent<InventoryItem>();

			if (this.TargetItem == null)
				Debug.LogError("Custom objective target object " + TargetItemGOName + " did not have an InventoryItem (or subclass) component!");
		}
		else
			Debug.LogError("Custom objective target object " + TargetItemGOName + " was not found on this map!");

		GameObject TargetContainerGO = GameObject.Find(TargetContainerGOName);
		if (TargetContainerGO != null)
		{
			this.TargetContainer = TargetContainerGO.GetComponent<LootContainer>();

			if (this.TargetContainer == null)
				Debug.LogError("Custom objective target container " + TargetContainerGOName + " did not have a LootContainer (or subclass) component!");

			this.TargetContainer.AddItem(this.TargetItem);
		}

		// A missing bad item is tolerated silently; only a found object lacking an InventoryItem
		// logs an error.
		GameObject BadTargetItemGO = GameObject.Find(BadTargetItemGOName);
		if (BadTargetItemGO != null)
		{
			this.BadTargetItem = BadTargetItemGO.GetComponent<InventoryItem>();

			if (this.BadTargetItem == null)
				Debug.LogError("Custom objective BAD target object " + BadTargetItemGOName + " did not have an InventoryItem (or subclass) component!");
		}

		// TargetItem must be set here; the item moves under this objective's transform.
		this.TargetItem.transform.parent = this.transform;
	}
}
