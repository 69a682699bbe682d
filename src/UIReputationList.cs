using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[Serializable]
public class UIReputationList : MonoBehaviour
{
	public LayoutGroup RepGrid;
	public UIFactionReputation RepIconPrefab;
	public Scrollbar GridScrollbar;
	public UIFaction SelectedFaction;
	public UIFactionReputation SelectedReputation;
	private List<UIFactionReputation> _repIcons = new List<UIFactionReputation>();
	private List<FactionReputation> _reputations = new List<FactionReputation>();
	public Menu_InfoLog InfoLog;

	public virtual void SetRepList(List<FactionReputation> list)
	{
		_reputations = new List<FactionReputation>(list);
		Refresh();
	}

	public virtual void Refresh()
	{
		if (this._reputations != null)
		{
			if (this.RepGrid != null)
				this.RefreshGrid();
			if (this.GridScrollbar != null)
				this.GridScrollbar.value = 1f;
		}
		else
			this.Clear();
	}

	public virtual void Clear()
	{
		this._reputations = null;
		if (this.RepGrid != null)
			this.ClearGrid();
	}

	private void RefreshGrid()
	{
		this.ClearGrid();
		foreach (FactionReputation reputation in this._reputations)
		{
			if (reputation == null)
				continue;

			UIFactionReputation uiFactionReputation = Object.Instantiate<UIFactionReputation>(this.RepIconPrefab);
			uiFactionReputation.InfoLog = this.InfoLog;
			uiFactionReputation.SetReputation(reputation);
			uiFactionReputation.transform.SetParent(this.RepGrid.transform, false);
			this._repIcons.Add(uiFactionReputation);
			ReputationListIcon component = uiFactionReputation.GetComponent<ReputationListIcon>();
			if (component != null)
				component.SetList(this);
		}

		if (this._repIcons.Count > 0)
			this.Select(this._repIcons[0]);
		this.RepGrid.enabled = false;
		this.RepGrid.enabled = true;
	}

	private void ClearGrid()
	{
		foreach (UIFactionReputation uiFactionReputation in this._repIcons)
		{
			if (uiFactionReputation)
				Object.Destroy(uiFactionReputation.gameObject);
		}

		this._repIcons.Clear();
	}

	public virtual void Select(UIFactionReputation icon)
	{
		if (this.SelectedFaction != null && icon != null)
		{
			FactionReputation reputation = icon.GetReputation();
			this.SelectedFaction.SetFaction(reputation.faction);
			this.SelectedReputation.SetReputation(reputation);
		}
	}

	public virtual void Main()
	{
	}
}
