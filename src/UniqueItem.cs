/*
 * Holds an item GameObject reference with a numeric Id and a rarity.
 */
using UnityEngine;
using System;

[System.Serializable]
public class UniqueItem : MonoBehaviour
{
	public GameObject Item;

	public int Id;

	public InventoryItem.RarityCategory Rarity;
}
