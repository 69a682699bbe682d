/*
 * Spawns one UIMissionLogMilestone per milestone under a layout group and destroys the previous
 * ones on every refresh. SetMilestones keeps the given list by reference and rebuilds at once. A
 * null list clears the grid.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class UIMissionLogMilestoneGroup : MonoBehaviour
{
    public LayoutGroup MilestoneGrid;

    public UIMissionLogMilestone MilestonePrefab;

    private List<MissionLogMilestone> _milestones;

    private List<UIMissionLogMilestone> _icons;

    public UIMissionLogMilestoneGroup()
    {
        _milestones = new List<MissionLogMilestone>();
        _icons = new List<UIMissionLogMilestone>();
    }

    public virtual void SetMilestones(List<MissionLogMilestone> milestones)
    {
        // Stored by reference, so changes to the caller's list show up on the next Refresh.
        _milestones = milestones;
        Refresh();
    }

    public virtual void Refresh()
    {
        if (!RuntimeServices.EqualityOperator(_milestones, null))
        {
            // Without an assigned grid nothing is built, and the list is kept.
            if ((bool)MilestoneGrid)
            {
                this.RefreshGrid();
            }
        }
        else
        {
            Clear();
        }
    }

    public virtual void Clear()
    {
        _milestones = null;
        if ((bool)MilestoneGrid)
        {
            this.ClearGrid();
        }
    }

    private void RefreshGrid()
    {
        this.ClearGrid();
        foreach (MissionLogMilestone entry in _milestones)
        {
            UIMissionLogMilestone icon = Instantiate(MilestonePrefab);
            icon.SetMilestone(entry);
            icon.transform.parent = MilestoneGrid.transform;
            _icons.Add(icon);
        }
        // Toggling the layout group off and on makes it arrange the new icons.
        MilestoneGrid.enabled = false;
        MilestoneGrid.enabled = true;
    }

    private void ClearGrid()
    {
        foreach (UIMissionLogMilestone icon in _icons)
        {
            Destroy(icon.gameObject);
        }
        // Destroy takes effect at the end of the frame, but the list is emptied now.
        _icons.Clear();
    }

    public virtual void Main()
    {
    }
}
