/*
 * Serializable record holding a passcode with its inventory items and credits, starting live with
 * an empty passcode and item list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CodeItem
{
    public string passcode;
    public List<InventoryItem> items;
    public int credits;
    public bool isLive;

    public CodeItem()
    {
        passcode = string.Empty;
        items = new List<InventoryItem>();
        isLive = true;
    }
}
