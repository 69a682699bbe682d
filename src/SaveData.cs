/*
 * A serializable save record. The constructor fills the version, the serialized player info,
 * location, name, local timestamp, display tag and completion flag. The mission fields and file
 * paths keep their defaults for the caller to set.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SaveData
{
	public string Version;
	public string Name;
	public string Location = "Space";
	public string Timestamp;
	public object PlayerInfoData;
	public string fileName;
	public string dataPath;

	public int saveNumber;
	public string saveTag;
	public string ironmodeKey;
	public int FLAG_Complete;
	public int isMissionSave = 0;
	public int isStaticMission = 1;
	public string onMissionText = string.Empty;

	public string MISSION_DisplayName;
	public string MISSION_InternalName;
	
	public float MISSION_Seed;
	public float MISSION_PlayPositionX;
	public float MISSION_PlayPositionY;
	public float MISSION_PlayPositionZ;
	
	public object MISSION_Data;
	public object MISSION_MapData;

    public SaveData(PlayerInfo playerInfo, string location, string name)
    {
		Name = "New Save";

        Version = Game.GetVersion();
        this.PlayerInfoData = playerInfo.Serialize();

		Location = location;
        Name = name;

        Timestamp = GenerateTimestamp();

        saveTag = GetSaveTagString();
		FLAG_Complete = playerInfo.FLAG_Complete;
    }
	
	/// <summary>
	/// Builds a rich-text label from the global difficulty, playthrough index and ironmode setting,
	/// read from Game rather than from the PlayerInfo passed to the constructor. For example,
	/// difficulty 1 on playthrough 2 without ironmode gives "&lt;color=#feaf35&gt;CHALLENGE •
	/// NG+&lt;/color&gt;". A difficulty outside -1..2 adds no word.
	/// </summary>
	string GetSaveTagString ()
	{
		bool isOn = true;
		string saveTag = string.Empty;

		PlayerInfo localPI = Game.GetPlayerInfo();
		
		//Setting flag if ironmode or +
		if (localPI.Settings.Ironmode == isOn || localPI.GetPlaythroughIndex() > 1)
		{
			// The colour tag opens and closes under the same condition, so the markup stays
			// balanced.
			saveTag += "<color=#feaf35>";
		}
		
		//save tags
		int difficulty = Game.GetDifficulty ();
		if (difficulty == -1)
		{
			saveTag += "STORY";
		}
		else
		{
			if (difficulty == 0)
			{
				saveTag += "STANDARD";
			}
			else
			{
				if (difficulty == 1)
				{
					saveTag += "CHALLENGE";
				}
				else
				{
					if (difficulty == 2)
					{
						saveTag += "HARDCORE";
					}
				}
			}
		}

		if (localPI.GetPlaythroughIndex () == 2)
		{
			saveTag += " • NG+";
		}
		else
		{
			if (localPI.GetPlaythroughIndex () == 3)
			{
				saveTag += " • NG++";
			}
		}

		if (localPI.Settings.Ironmode == isOn)
		{
			saveTag += " • IRONMODE";
		}
		
		//Setting flag if ironmode or +
		if (localPI.Settings.Ironmode == isOn || localPI.GetPlaythroughIndex() > 1)
		{
			saveTag += "</color>";
		}

        return saveTag;
	}

    string GenerateTimestamp()
    {
        string timestamp = string.Empty;
        // Local time, formatted with the current culture.
        timestamp = System.DateTime.Now.ToString();

        return timestamp;
	}
}
