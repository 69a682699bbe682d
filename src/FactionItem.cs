/*
 * Lists the minor factions that belong to bossFaction. ShowSubFactions copies the player's
 * reputations from FactionManager and destroys the icons made by the previous call. It then
 * instantiates a reputation icon from InfoLog's prefab for each matching faction and parents it
 * under the subFactions grid. _repIcons records these instances so the next call can remove them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FactionItem : UIFactionReputation
{
	public Faction bossFaction;
	public Text factionBrief;
	public GameObject subFactions;
	
	List<FactionReputation> _reputations;
	public List<UIFactionReputation> _repIcons;

	public FactionItem(){
		_reputations = new List<FactionReputation>();
		_repIcons = new List<UIFactionReputation>();
	}
	
	public virtual void ShowSubFactions()
	{
		bool doShow = true;
		FactionItem instance = this;

		// get all of the player's reputations
		_reputations = new List<FactionReputation>(FactionManager.GetInstance().GetReputations());
		instance.ClearGrid();

		foreach(FactionReputation rep in _reputations)
		{
			// doShow is always true, so only minor factions pass, and only those whose partOf is
			// bossFaction.
			if(rep!=null && rep.faction.isMinor == doShow && rep.faction.partOf == bossFaction)
			{
				UIFactionReputation item = GameObject.Instantiate(InfoLog.RepIconPrefab);
				item.InfoLog = InfoLog;
				item.SetReputation(rep);
				
				// Passing false keeps the prefab's local layout instead of its world position.
				item.transform.SetParent(subFactions.transform, false);
				_repIcons.Add(item);
				
				if(rep.faction.isLeader)
					item.transform.SetAsFirstSibling();
			}
		}
	}
	
	private void ClearGrid()
	{
		foreach(UIFactionReputation item in _repIcons)
		{
			if(item)
			{
				GameObject.Destroy(item.gameObject);
			}
		}
		
		_repIcons.Clear();
	}
}
