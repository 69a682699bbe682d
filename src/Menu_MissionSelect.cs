/*
 * Builds and runs the mission board. Init clones static missions from the player's progression and
 * generates a seeded set of random missions. It hands both lists to the job board and refreshes
 * the details panel. WipeBoard destroys every mission object, clears the list and seed fields, and
 * calls Init again. In hackshop mode static missions are skipped and only hack missions are
 * generated. Accepting a mission checks for a required item tag, then swaps the panels and passes
 * the selected mission to Game.SetMission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Menu_MissionSelect : SCMenu
{
	public UIJobBoard JobBoard;
	public UI_MissionDesc MissionDetails;
	public int Norm_Min;
	public int Norm_Max;
	public int Supa_Chance;
	public int Insane_Chance;
	public int easy;
	public int norm;
	public int hard;
	public int NumMissionsToGenerate;
	public MissionGenerator Generator;
	public List<Mission> GeneratedMissions;
	public List<Mission> StaticMissions;
	public float TransitionDuration;
	public bool DEBUG_AlwaysCreateRandomMissions;
	public bool DEBUG_RefreshRandomMissions;
	public bool DEBUG_AUTO_RunMissionTest;
	public float DEBUG_AUTO_RefreshTime;

	[NonSerialized]
	private static Menu_MissionSelect _instance;

	private int APL;

	public bool isDemo;

	public bool isHackshop;

	private PlayerInfo p;

	public Mission demo_mission;

	/// <summary>
	/// -1 means no seed is held yet. GenerateMissions then reads the seed from player info, or
	/// creates and stores one.
	/// </summary>
	private float missionGenSeed;

	public ActivatableButtonControl abc;

	public GameObject missionListPanel;

	public GameObject backbutton;

	public GameObject launchButton;

	public UI_PartySelect uiParty;

	public Menu_MissionSelect()
	{
		Norm_Min = 2;
		Norm_Max = 4;
		Supa_Chance = 50;
		Insane_Chance = 25;
		NumMissionsToGenerate = 5;
		GeneratedMissions = new List<Mission>();
		StaticMissions = new List<Mission>();
		DEBUG_AUTO_RefreshTime = 1f;
		APL = 1;
		missionGenSeed = -1f;
	}

	/// <summary>
	/// Runs only after AcceptSelectedMission's item check passes. It hides the mission list and
	/// back button, shows the launch button and initialises party selection.
	/// </summary>
	private void AcceptButtonSuccess()
	{
		missionListPanel.SetActive(false);
		backbutton.SetActive(false);
		launchButton.SetActive(true);
		uiParty.Init();
	}

	public override void Awake()
	{
		GetInstance();
	}

	public virtual void DEMO_LaunchDemo()
	{
		if (isDemo && demo_mission != null)
		{
			Mission original = Instantiate(demo_mission);
			Game.SetMission(original);
		}
	}

	public virtual void BTN_ClearMission()
	{
		Game.SetMission(null);
	}

	public override void Update()
	{
		if (!isDemo)
		{
			if (DEBUG_RefreshRandomMissions)
			{
				// The flag is cleared first so each request refreshes once. With the auto test on,
				// the coroutine sets it again after DEBUG_AUTO_RefreshTime, which repeats the
				// refresh.
				DEBUG_RefreshRandomMissions = false;
				WipeBoard();
				Init();
				if (DEBUG_AUTO_RunMissionTest)
				{
					StartCoroutine(DEBUG_StartAutoTest());
				}
			}
		}
	}

	public virtual void WipeBoard()
	{
		JobBoard.ClearListings();
		foreach (Mission item in StaticMissions)
		{
			if (item != null)
			{
				Destroy(item.gameObject);
			}
		}
		foreach (Mission generatedMission in GeneratedMissions)
		{
			if (generatedMission != null)
			{
				Destroy(generatedMission.gameObject);
			}
		}
		StaticMissions = new List<Mission>();
		GeneratedMissions = new List<Mission>();
		missionGenSeed = -1f;
		Init();
	}

	public override void Init()
	{
		if (isHackshop)
		{
			// Generated missions persist across Init calls and are only rebuilt when the list is
			// empty. Static missions are rebuilt on every non-hackshop Init.
			if (GeneratedMissions.Count <= 0)
			{
				GenerateMissions();
			}
			JobBoard.SetListings(null, GeneratedMissions);
			Refresh();
			if (abc != null)
			{
				abc.OnEnable();
			}
		}
		else
		{
			GenerateStaticMissions();
			if (GeneratedMissions.Count <= 0)
			{
				GenerateMissions();
			}
			JobBoard.SetListings(StaticMissions, GeneratedMissions);
			Refresh();
			if (abc != null)
			{
				abc.OnEnable();
			}
		}
	}

	private IEnumerator DEBUG_StartAutoTest()
	{
		yield return new WaitForSeconds(DEBUG_AUTO_RefreshTime);
		DEBUG_RefreshRandomMissions = true;
	}

	private void GenerateStaticMissions()
	{
		if (p == null)
		{
			p = Game.GetPlayerInfo();
		}
		List<Mission> staticMissions = p.Progression.GetStaticMissions();
		Mission mission = null;
		foreach (Mission item in StaticMissions)
		{
			if (item != null)
			{
				Destroy(item.gameObject);
			}
		}
		StaticMissions = new List<Mission>();
		APL = p.Party.HighestLevel();
		foreach (Mission staticMission in staticMissions)
		{
			if (staticMission == null)
			{
				continue;
			}
			mission = Instantiate(staticMission, Vector3.zero, Quaternion.identity);
			mission.GenMissionSeed();
			mission.gameObject.transform.parent = transform;
			// Shifts difficulty by playthrough index × 30 − 30. Index 1 adds 0, index 2 adds 30,
			// index 3 adds 60.
			mission.SetDifficulty(mission.GetDifficulty() + Game.GetPlayerInfo().GetPlaythroughIndex() * 30 - 30);
			// On game difficulty 2 or higher, missions below APL are raised to it.
			// ScaleToPlayerLevel forces APL regardless. Calculate_MissionDifficulty runs after
			// these adjustments.
			if (Game.GetDifficulty() >= 2 && mission.GetDifficulty() < APL)
			{
				mission.SetDifficulty(APL);
			}
			if (mission.ScaleToPlayerLevel)
			{
				mission.SetDifficulty(APL);
			}
			mission.Calculate_MissionDifficulty();
			StaticMissions.Add(mission);
		}
	}

	private void GenerateMissions()
	{
		if (Game.GetPlayerInfo() != null && Game.GetPlayerInfo().DEBUG_PaxMode)
		{
			// Setting isDemo here also stops Update's debug refresh.
			isDemo = true;
		}
		// The seed is resolved in order: the field, then the player's stored seed, then the
		// current millisecond (0–999), which is saved back to the player.
		if (missionGenSeed == -1f)
		{
			missionGenSeed = Game.GetPlayerInfo().GetMissionGenSeed();
		}
		if (missionGenSeed == -1f)
		{
			missionGenSeed = DateTime.Now.Millisecond;
			Game.GetPlayerInfo().SetMissionGenSeed(missionGenSeed);
		}
		// Seeding Unity's global generator makes the norm count and both chance rolls below repeat
		// for the same seed.
		UnityEngine.Random.seed = (int)missionGenSeed;
		GeneratedMissions = new List<Mission>();
		// The integer Range excludes its maximum, hence the +1. The defaults 2 and 4 give 2 to 4
		// normal missions.
		norm = UnityEngine.Random.Range(Norm_Min, Norm_Max + 1);
		if (p == null)
		{
			p = Game.GetPlayerInfo();
		}
		APL = p.Party.HighestLevel();
		// Playthrough 2 sets a floor of 30 on APL. Playthrough 3 and later set a floor of 60.
		if (Game.GetPlayerInfo().GetPlaythroughIndex() >= 2 && APL < 30)
		{
			APL = 30;
		}
		if (Game.GetPlayerInfo().GetPlaythroughIndex() >= 3 && APL < 60)
		{
			APL = 60;
		}
		if (!DEBUG_AlwaysCreateRandomMissions && GeneratedMissions.Count >= 1)
		{
			return;
		}
		if (!isHackshop)
		{
			// The regular board holds one cakewalk, one easy, norm normal, one challenging and one
			// hard mission, plus up to two optional ones. With defaults that is 6 to 8 missions
			// before the optional rolls.
			GeneratedMissions.Add(Generator.GenerateMission(APL, -2, "CAKEWALK"));
			GeneratedMissions.Add(Generator.GenerateMission(APL, -1, "EASY"));
			for (; norm > 0; norm--)
			{
				GeneratedMissions.Add(Generator.GenerateMission(APL, 0, "NORMAL"));
			}
			GeneratedMissions.Add(Generator.GenerateMission(APL, 1, "CHALLENGING"));
			GeneratedMissions.Add(Generator.GenerateMission(APL, 2, "HARD"));
			// Range(0, 101) yields 0 to 100. With Supa_Chance 50, 51 of the 101 values pass.
			if (UnityEngine.Random.Range(0, 101) <= Supa_Chance)
			{
				GeneratedMissions.Add(Generator.GenerateMission(APL, 3, "VERY HARD"));
			}
			if (UnityEngine.Random.Range(0, 101) <= Insane_Chance)
			{
				GeneratedMissions.Add(Generator.GenerateMission(APL, 4, "EXTREME"));
			}
		}
		if (!isHackshop)
		{
			return;
		}
		// The hackshop board gets exactly five hack missions, at offsets 0 to 4.
		GeneratedMissions.Add(Generator.GenerateHackMission(APL, 0, "NORMAL"));
		GeneratedMissions.Add(Generator.GenerateHackMission(APL, 1, "CHALLENGING"));
		GeneratedMissions.Add(Generator.GenerateHackMission(APL, 2, "HARD"));
		GeneratedMissions.Add(Generator.GenerateHackMission(APL, 3, "VERY HARD"));
		GeneratedMissions.Add(Generator.GenerateHackMission(APL, 4, "EXTREME"));
	}

	public override void Refresh()
	{
		MissionDetails.Refresh();
	}

	public virtual void AcceptSelectedMission()
	{
		if (JobBoard.SelectedMission() == null)
		{
			return;
		}
		// If the inventory lacks the tag, an error shows the display name when set, or a generic
		// message otherwise. The method then returns without changing the panels or the mission.
		if (JobBoard.SelectedMission().RequireItemTag != string.Empty)
		{
			Debug.Log("Selected missions requires tag : " + JobBoard.SelectedMission().RequireItemTag);
			if (!Game.GetPlayerInfo().Inventory.HasTag(JobBoard.SelectedMission().RequireItemTag))
			{
				if (JobBoard.SelectedMission().RequireItemDisplayName != string.Empty)
				{
					ErrorPanel.ShowError("Requires : " + JobBoard.SelectedMission().RequireItemDisplayName);
				}
				else
				{
					ErrorPanel.ShowError("Required item not found!");
				}
				return;
			}
		}
		// The panels swap before the selected mission is handed to Game.
		AcceptButtonSuccess();
		Game.SetMission(JobBoard.SelectedMission());
	}

	public static Menu_MissionSelect GetInstance()
	{
		if (_instance == null)
		{
			_instance = (Menu_MissionSelect)UnityEngine.Object.FindObjectOfType(typeof(Menu_MissionSelect));
		}
		return _instance;
	}
}
