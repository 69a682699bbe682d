using System;
using System.Collections.Generic;

/// <summary>
/// Saved form of PlayerInfo, written by PlayerInfo.Serialize and read back by Deserialize. The
/// parts that save themselves (party, inventory, stash, factions, progression, hacking) are held
/// as the untyped objects their own Serialize returns. Vendor stock lists stay null unless that
/// stock was saved, and the cue-change lists are filled only in a mission save.
/// </summary>
[Serializable]
public class PlayerInfoData
{
	public object Party;
	public object Inventory;
	public object Stash;
	public object Factions;
	public object Progression;
	public object Hacking;
	public GameplaySettings Settings;

	public List<string> PermadeathClasses;
	public int ProgressionIndex;
	public int PlaythroughIndex;
	public int FLAG_Complete;
	public float missionGenSeed;
	public bool ProtoUnlocked;

	public List<object> CodeItemDatas;
	public List<object> MailDatas;

	public List<object> ShopData;
	public bool ShopSavedEmpty;
	public List<object> MedbayData;
	public bool MedbaySavedEmpty;
	public List<object> BlackmarketData;
	public bool BlackmarketSavedEmpty;
	public List<object> HackshopData;
	public bool HackshopSavedEmpty;
	public List<object> EonTraderData;
	public bool EonTraderSavedEmpty;

	public bool IsMissionSave;
	public List<object> CueChanges;
	public List<object> CueChange_Keys;
	public List<object> CueChange_Progs;

	/// <summary>
	/// Code items and mail start empty rather than null, because Serialize adds to them without
	/// checking.
	/// </summary>
	public PlayerInfoData()
	{
		PermadeathClasses = new List<string>();
		CodeItemDatas = new List<object>();
		MailDatas = new List<object>();
	}
}
