/*
 * Retrieve objective driven by scene objects named in fields. SpawnQuestElements finds the target
 * item, its container and an optional bad item by name, adds the target item to the container and
 * reparents it under this objective. Its word and description overrides return fixed or field
 * text, and GetProgressText builds a one-line label that turns green once IsComplete holds.
 */
using UnityEngine;

[System.Serializable]
public class Objective_CustomRetrieve : Objective_Retrieve
{
	public InventoryItem BadTargetItem;

	public string TargetItemGOName;
	public string TargetContainerGOName;
	public string BadTargetItemGOName;

	public string TargetItemSubjectWord;
	public string CustomDescription;

	public override string Description (Faction assigningFaction, Faction targetFaction, Map map, Mission m)
	{
		return CustomDescription;
	}

	public override string ActionWord ()
	{
		return "Extraction";
	}

	public override string SubjectWord ()
	{
		return TargetItemSubjectWord;
	}

	public override string ArticleWord ()
	{
		return "the ";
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

		// The bad item is optional: if no object has that name, BadTargetItem keeps its inspector
		// value and nothing is logged.
		GameObject BadTargetItemGO = GameObject.Find(BadTargetItemGOName);
		if (BadTargetItemGO != null)
		{
			this.BadTargetItem = BadTargetItemGO.GetComponent<InventoryItem>();

			if (this.BadTargetItem == null)
				Debug.LogError("Custom objective BAD target object " + BadTargetItemGOName + " did not have an InventoryItem (or subclass) component!");
		}

		// Keeps the target item under this objective's transform; TargetItem must be set by the
		// lookup above or beforehand.
		this.TargetItem.transform.parent = this.transform;
	}

	public override void OnTrapAlert()
	{
		print("SPAWN SOME SECURITY BOTS HERE!");
	}

	public override string GetProgressText()
	{
		// Starts as null; C# concatenation treats null as empty, so += works. With subject word
		// "core", an incomplete objective gives "- Locate core" and a complete one gives
		// "[76EE38]- Located core[-]".
		string description = null;
		bool bIsCompleted = this.IsComplete();
		if (bIsCompleted) description += "[76EE38]"; // put label in green if complete
		description += "- ";
		if (!bIsCompleted) description += "Locate " + this.SubjectWord();
		if (bIsCompleted) description += "Located " + this.SubjectWord();
		if (bIsCompleted) description += "[-]";
		return description;
	}
}
