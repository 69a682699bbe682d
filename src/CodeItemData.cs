/*
 * Serializable record of credits, a passcode and untyped item data entries, with an empty list and
 * passcode by default.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CodeItemData
{
    public int credits;
    public List<object> ItemDatas;
    public string passcode;

    public CodeItemData()
    {
        ItemDatas = new List<object>();
        passcode = string.Empty;
    }
}
