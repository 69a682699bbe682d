/*
 * Added to each mission log entry so that a click asks the owning UIMissionLog to show that entry.
 * SetList must run before OnClick.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(UIMissionLogEntry))]
public class MissionLogIcon : MonoBehaviour
{
    private UIMissionLog _log;

    public MissionLogIcon()
    {
    }

    public virtual void SetList(UIMissionLog log)
    {
        _log = log;
    }

    public virtual void OnClick()
    {
        _log.Select(GetComponent<UIMissionLogEntry>());
    }

    public virtual void Main()
    {
    }
}
