/*
 * Serializable record pairing an objective item object with its identifying string tag.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class MissionObjectiveItemData
{
    public System.Object item;
    public string itemTag;
    public MissionObjectiveItemData()
    {
    }
}
