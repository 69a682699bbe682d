/*
 * Button_ShowTab clears InfoLog's highlights, then shows this tab, its highlight and its faction
 * item. It opens details for a major boss faction and hides InfoLog's details otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FactionTab : MonoBehaviour
{
	public GameObject highlight;
	public FactionItem factionItem;
	public Text factionName;
	public Faction faction;
	public Menu_InfoLog InfoLog;

	public virtual void				Button_ShowTab()
	{
		InfoLog.HideHighlights();
		
		this.gameObject.SetActive(true);
		highlight.SetActive(true);
		factionItem.gameObject.SetActive(true);
		
		if(factionItem.bossFaction.isMajor)
			factionItem.Button_ShowDetails();
		else
			InfoLog.HideDetails();
	}
}
