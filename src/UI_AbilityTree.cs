/*
 * Shows an ability tree as a row of UI tiers, loading each from the matching tier of the data tree
 * and hiding the spare ones.
 */
using System;
using UnityEngine;

[Serializable]
public class UI_AbilityTree : MonoBehaviour
{
    public UI_AbilityTree()
    {
        // Five empty slots by default; each must hold a tier before the loops below run.
        Tiers = new UI_AbilityTreeTier[5];
    }

    public UI_AbilityTreeTier[] Tiers;

    /// <summary>
    /// Passes the listener on to every icon in every tier.
    /// </summary>
    public virtual void AddAbilityIconListener(GameObject listener)
    {
        for (int i = 0; i < Tiers.Length; i++)
        {
            Tiers[i].AddListener(listener);
        }
    }

    public virtual void Refresh(AbilityTree tree)
    {
        if (tree == null)
        {
            Clear();
            return;
        }
        for (int i = 0; i < Tiers.Length; i++)
        {
            // Example: 5 UI tiers and a tree with 3 tiers means UI tiers 3 and 4 are hidden. Data
            // tiers beyond the UI count are not shown.
            if (i < tree.Tiers.Length)
            {
                Tiers[i].LoadTier(tree.Tiers[i]);
            }
            else
            {
                Tiers[i].Hide();
            }
        }
    }

    public virtual void Clear()
    {
        for (int i = 0; i < Tiers.Length; i++)
        {
            Tiers[i].Hide();
        }
    }
}
