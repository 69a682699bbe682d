/*
 * Holds the saved settings of a syndrome-curing item: its time-unit cost, which syndromes it cures
 * or whether it cures all, its status text, and where it may be used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
internal class SyndromeCureItemData
{
    public int TuCost;

    public bool CureAllSyndromes;

    public string MainStatusText;

    public bool CanBeUsedInCombat;


    public System.Collections.Generic.List<string> CureThese;

    public bool CanBeUsedOnProto;

    public SyndromeCureItemData()
    {
        TuCost = 100;
        MainStatusText = string.Empty;
        CanBeUsedInCombat = true;
        CureThese = new System.Collections.Generic.List<string>();
    }
}
