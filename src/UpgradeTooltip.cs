/*
 * Holds the title and description text of an upgrade tooltip.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UpgradeTooltip : MonoBehaviour
{
    public Text title;
    public Text description;
}
