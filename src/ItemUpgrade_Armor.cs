/*
 * Declares a serializable ItemUpgrade subclass that adds no members of its own.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ItemUpgrade_Armor : ItemUpgrade
{
}
