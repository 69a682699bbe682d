/*
 * A plain serializable record of one mail's item data, credits, read flag and text, filled by
 * MailItem.Serialize.
 */
using System.Collections.Generic;

[System.Serializable]
public class MailData
{
    public List<object> ItemDatas = new List<object>();
    public int credits;
    public bool opened;
    public string message = "";
    public string senderName = "";
    public string subject = "";
}
