/*
 * Displays one mission log entry in optional text and image fields, serving both as a grid icon
 * and as the detail panel. setLogEntry stores the entry, and Refresh copies its name, employer,
 * target, job type, description and milestones into whichever fields are assigned. A null entry
 * clears the fields instead. selectLogEntry pushes this entry into the panel referenced by
 * selectedLog.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIMissionLogEntry : MonoBehaviour
{
    public Text MissionName;

    public Image PreviewImage;

    public Text EmployerName;

    public Image EmployerIcon;

    public Text TargetName;

    public Image TargetIcon;

    public Text JobType;

    public Text Description;

    public UIMissionLogMilestoneGroup Milestones;

    public GameObject descGroup;

    /// <summary>
    /// The detail panel this icon feeds; UIMissionLog sets it on each icon it spawns.
    /// </summary>
    public UIMissionLogEntry selectedLog;

    public Sprite defaultPreview;

    private MissionLogEntry _logEntry;

    public UIMissionLogEntry()
    {
    }

    public virtual void setLogEntry(MissionLogEntry entry)
    {
        _logEntry = entry;
        Refresh();
    }

    public virtual MissionLogEntry GetLogEntry()
    {
        return _logEntry;
    }

    public virtual void selectLogEntry()
    {
        // Does nothing when no panel is assigned.
        if ((bool)selectedLog)
        {
            selectedLog.setLogEntry(_logEntry);
        }
    }

    public virtual void Refresh()
    {
        if (RuntimeServices.EqualityOperator(_logEntry, null))
        {
            Clear();
            return;
        }
        // descGroup is shown only while an entry is displayed, and Clear hides it again.
        if ((bool)descGroup)
        {
            descGroup.SetActive(true);
        }
        if ((bool)MissionName)
        {
            MissionName.text = _logEntry.MissionName;
        }
        if ((bool)EmployerName)
        {
            EmployerName.text = _logEntry.EmployerName;
        }
        if ((bool)EmployerIcon)
        {
            // The icons are re-enabled here because Clear disables them. GetEmployer and GetTarget
            // must return non-null whenever these icons are assigned.
            EmployerIcon.sprite = _logEntry.GetEmployer().Icon;
            EmployerIcon.enabled = true;
        }
        if ((bool)TargetName)
        {
            TargetName.text = _logEntry.TargetName;
        }
        if ((bool)TargetIcon)
        {
            TargetIcon.sprite = _logEntry.GetTarget().Icon;
            TargetIcon.enabled = true;
        }
        if ((bool)JobType)
        {
            JobType.text = _logEntry.JobType;
        }
        if ((bool)Description)
        {
            Description.text = _logEntry.Description;
        }
        if ((bool)Milestones)
        {
            // Milestones rebuilds its own grid from the entry's milestone list.
            Milestones.SetMilestones(_logEntry.Milestones);
        }
    }

    public virtual void Clear()
    {
        // Clearing drops the entry, so a later Refresh keeps the fields empty until setLogEntry is
        // called.
        _logEntry = null;
        if ((bool)descGroup)
        {
            descGroup.SetActive(false);
        }
        if ((bool)MissionName)
        {
            MissionName.text = string.Empty;
        }
        if ((bool)EmployerName)
        {
            EmployerName.text = string.Empty;
        }
        if ((bool)EmployerIcon)
        {
            EmployerIcon.enabled = false;
        }
        if ((bool)TargetName)
        {
            TargetName.text = string.Empty;
        }
        if ((bool)TargetIcon)
        {
            TargetIcon.enabled = false;
        }
        if ((bool)JobType)
        {
            JobType.text = string.Empty;
        }
        if ((bool)Description)
        {
            Description.text = string.Empty;
        }
        if ((bool)Milestones)
        {
            Milestones.Clear();
        }
    }

    public virtual void Main()
    {
    }
}
