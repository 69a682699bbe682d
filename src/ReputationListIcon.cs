/*
 * Sits beside a UIFactionReputation so that a click asks the assigned UIReputationList to select
 * it. SetList must run before OnClick.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(UIFactionReputation))]
public class ReputationListIcon : MonoBehaviour
{
    private UIReputationList _list;

    public ReputationListIcon()
    {
    }

    public virtual void SetList(UIReputationList list)
    {
        _list = list;
    }

    public virtual void OnClick()
    {
        _list.Select(GetComponent<UIFactionReputation>());
    }

    public virtual void Main()
    {
    }
}
