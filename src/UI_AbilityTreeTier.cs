/*
 * A serializable group of tree icons. It loads one data tier into a fixed set of icons, filling
 * the slots in order and clearing the rest.
 */
using System;
using UnityEngine;

[Serializable]
public class UI_AbilityTreeTier
{
    public UI_AbilityTreeTier()
    {
        // One empty icon slot by default; serialized data sets the real icons.
        AbilityIcons = new UI_TreeAbilityIcon[1];
    }

    public UI_TreeAbilityIcon[] AbilityIcons;

    public virtual void AddListener(GameObject listener)
    {
        for (int i = 0; i < AbilityIcons.Length; i++)
        {
            AbilityIcons[i].AddListener(listener);
        }
    }

    public virtual void LoadTier(AbilityTreeTier tier)
    {
        // Example: 3 icons and 2 abilities fill icons 0 and 1 and clear icon 2. Abilities beyond
        // the number of icons are not shown.
        for (int i = 0; i < AbilityIcons.Length; i++)
        {
            if (i < tier.Abilities.Count)
            {
                // A null entry in the tier is treated like a slot past the end of the list.
                if (tier.Abilities[i] == null)
                {
                    AbilityIcons[i].Clear();
                    // Refresh(null) also sets InUse to false and calls Clear again through the
                    // base icon.
                    AbilityIcons[i].Refresh(null);
                }
                else
                {
                    AbilityIcons[i].Refresh(tier.Abilities[i]);
                    AbilityIcons[i].Show();
                }
            }
            else
            {
                AbilityIcons[i].Clear();
                AbilityIcons[i].Refresh(null);
            }
        }
    }

    public virtual void Hide()
    {
        for (int i = 0; i < AbilityIcons.Length; i++)
        {
            AbilityIcons[i].Hide();
        }
    }
}
