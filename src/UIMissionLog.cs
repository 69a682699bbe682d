/*
 * Builds a clickable grid of mission log entries and shows the selected one in a detail panel.
 * SetMissionLog copies the entries, and Refresh rebuilds the grid. The rebuild destroys the old
 * icons, spawns one UIMissionLogEntry per entry with a MissionLogIcon that routes clicks back to
 * Select, and selects the first entry. After Clear the entries are null, so Refresh only clears
 * again until SetMissionLog is called.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class UIMissionLog : MonoBehaviour
{
    public LayoutGroup LogEntryGrid;

    public UIMissionLogEntry LogEntryPrefab;

    public Scrollbar GridScrollbar;

    public UIMissionLogEntry SelectedMission;

    public GameObject logImage;

    private List<MissionLogEntry> _entries;

    private List<UIMissionLogEntry> _icons;

    public UIMissionLog()
    {
        _entries = new List<MissionLogEntry>();
        _icons = new List<UIMissionLogEntry>();
    }

    public virtual void SetMissionLog(MissionLog log)
    {
        // A copy, so later changes to the log's own list do not reach the grid until the next
        // SetMissionLog.
        _entries = new List<MissionLogEntry>(log.Entries);
        Refresh();
    }

    public virtual void Refresh()
    {
        if (!RuntimeServices.EqualityOperator(_entries, null))
        {
            if ((bool)LogEntryGrid)
            {
                this.RefreshGrid();
            }
            if ((bool)GridScrollbar)
            {
                // Moves the scrollbar to its maximum value after each rebuild.
                GridScrollbar.value = 1f;
            }
        }
        else
        {
            Clear();
        }
    }

    public virtual void Clear()
    {
        _entries = null;
        if ((bool)LogEntryGrid)
        {
            this.ClearGrid();
        }
        if ((bool)SelectedMission)
        {
            SelectedMission.Clear();
        }
    }

    private void RefreshGrid()
    {
        this.ClearGrid();
        if (logImage != null)
        {
            logImage.SetActive(false);
        }
        foreach (MissionLogEntry entry in _entries)
        {
            UIMissionLogEntry icon = Instantiate(LogEntryPrefab);
            icon.setLogEntry(entry);
            icon.selectedLog = SelectedMission;
            icon.transform.parent = LogEntryGrid.transform;
            _icons.Add(icon);
            MissionLogIcon missionLogIcon = icon.gameObject.AddComponent<MissionLogIcon>();
            if (missionLogIcon != null)
            {
                missionLogIcon.SetList(this);
            }
        }
        if (_icons.Count > 0)
        {
            Select(_icons[0]);
        }
        // logImage stays hidden while there are entries and is shown only for an empty log.
        if (_icons.Count == 0 && logImage != null)
        {
            logImage.SetActive(true);
        }
        // Switching the layout group off and on makes it arrange the newly parented icons.
        LogEntryGrid.enabled = false;
        LogEntryGrid.enabled = true;
    }

    private void ClearGrid()
    {
        foreach (UIMissionLogEntry icon in _icons)
        {
            Destroy(icon.gameObject);
        }
        if ((bool)SelectedMission)
        {
            SelectedMission.Clear();
        }
        _icons.Clear();
    }

    public virtual void Select(UIMissionLogEntry icon)
    {
        if ((bool)SelectedMission)
        {
            SelectedMission.gameObject.SetActive(true);
            if ((bool)icon)
            {
                MissionLogEntry entry = icon.GetLogEntry();
                SelectedMission.setLogEntry(entry);
            }
            else
            {
                // A null icon hides the detail panel instead of showing an empty entry.
                SelectedMission.gameObject.SetActive(false);
            }
        }
    }

    public virtual void Main()
    {
    }
}
