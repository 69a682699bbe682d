/*
 * Central controller that is found lazily through GetInstance and kept alive across scene loads.
 * It holds the current Mission and PlayerInfo and exposes most of its state through static fields
 * and accessors. LoadMission and LoadHub hand off to the required MissionLoader and HubLoader
 * components. The title and quit paths fail or destroy the current mission, may write an autosave
 * or ironmode save, and then load the title scene asynchronously or quit. During a mission it
 * passes explore-turn and move-end events to registered GameObject and Trap listeners, relays
 * combat outcomes to the mission, and controls Time.timeScale through a lock and an optional eased
 * release in Update. It also redeems passcode rewards, queues triggered events for later missions,
 * and applies the remote holiday setting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
[System.Serializable]
[RequireComponent(typeof(MissionLoader))]
[RequireComponent(typeof(HubLoader))]
public class Game
	: MonoBehaviour
{
	public bool IsWireLive;
	public static bool GetIsWireLive()
	{
		return true;
	}
	[NonSerialized]
	public static string Color_Energy = "#feaf35FF";
	[NonSerialized]
	public static string Color_Fire = "#FE3441FF";
	[NonSerialized]
	public static string Color_Chemical = "#34FE57FF";
	[NonSerialized]
	public static string Color_Nanite = "#72caeeFF";
	[NonSerialized]
	public static string Color_Cryo = "#72caeeFF";
	[NonSerialized]
	public static string Color_Void = "#9932CCFF";
	[NonSerialized]
	public static string Color_Security = "#008BFFFF";
	[NonSerialized]
	public static string Color_Corruption = "#D03535FF";
	[NonSerialized]
	public static string Color_Deception = "#35D05DFF";
	[NonSerialized]
	public static string Version = "Beta3";
	[NonSerialized]
	public static string ItemVersion = "07292016";
	[NonSerialized]
	public static List<string> SupportedVersions = new List<string>();
	[NonSerialized]
	public static List<GameObject> _turnOverListeners = new List<GameObject>();
	[NonSerialized]
	public static List<Trap> trap_turnOverListeners = new List<Trap>();
	[NonSerialized]
	public static bool TrapUpdating = true;
	[NonSerialized]
	private static float DefaultTimeSpeed = 1;
	/// <summary>
	/// This is evaluated once, when the class is initialised, from DefaultTimeSpeed: 1 * 1.5 = 1.5.
	/// Changing DefaultTimeSpeed later does not update it.
	/// </summary>
	[NonSerialized]
	private static float FastCombatSpeed = DefaultTimeSpeed * 1.5f;
	/// <summary>
	/// Initialize sets this from the PREF_fastCombat preference. ReleaseTimeScale and Update apply
	/// it whenever combat is active.
	/// </summary>
	[NonSerialized]
	private static float CombatTimeSpeed = DefaultTimeSpeed;
	[NonSerialized]
	public static bool IsTracking;
	[NonSerialized]
	public static SaveData AutoSave;
	[NonSerialized]
	public static SaveData IronmodeSave;
	[NonSerialized]
	public static bool DoCharacterBackstory = true;

	public PlayerInfo PlayerInfoPrefab;
	public MapList Maps;
	public MapList MapListPrefab;
	public int MobDropLootChance = 30;
	Mission _mission;
	PlayerInfo _playerInfo;
	CharacterLeveling _characterLeveling;
	MiniMap _miniMap;
	/// <summary>
	/// OnPlayerEnterCombat sets this. The combat result handlers, LoadHub, LoadTitleScreen and the
	/// mission-save exits clear it. Update reads it to choose the target of the eased time-scale
	/// release.
	/// </summary>
	[NonSerialized]
	private static bool InCombat;
	/// <summary>
	/// This is the lock taken by SetTimeScale. While it is set, further SetTimeScale calls are
	/// ignored until ReleaseTimeScale clears it.
	/// </summary>
	[NonSerialized]
	public static bool timeIsAltered;
	/// <summary>
	/// CachedTime, DoTimeLerp, TimeLerp and TimeLerpSpeed are the state of the eased release.
	/// ReleaseTimeScaleOverTime fills them in and Update advances them.
	/// </summary>
	[NonSerialized]
	private static float CachedTime;
	[NonSerialized]
	private static bool DoTimeLerp;
	[NonSerialized]
	private static float TimeLerp;
	[NonSerialized]
	private static float TimeLerpSpeed;
	[NonSerialized]
	public static bool UnityFuckedAmbientIntensity;
	[NonSerialized]
	public static float MultiplyFuckedAmbientIntensityByThis = 0.1f;

	public static float GetDefaultTimeSpeed()
	{
		return DefaultTimeSpeed;
	}

	public static float GetFastCombatSpeed()
	{
		return FastCombatSpeed;
	}

	public static bool GetDoCharacterBackstory()
	{
		return DoCharacterBackstory;
	}

	public static int GetMobDropLootChance()
	{
		// This needs a Game instance; it throws if none is found. It returns the inspector value,
		// which defaults to 30.
		return GetInstance().MobDropLootChance;
	}

	public List<Mission> specialMissions = new List<Mission>();

	/// <summary>
	/// Every special mission whose InternalName matches is taken off the completed list and made
	/// available again, so a finished mission can be offered once more. If nothing matches, the
	/// call does nothing.
	/// </summary>
	public virtual void AddSpecialMission(string i)
	{
		foreach (Mission m in specialMissions)
			if (m && m.InternalName == i)
			{
				GetPlayerInfo().Progression.RemoveFromCompletedMissions(i);
				GetPlayerInfo().Progression.MakeAvailable(m);
			}
	}

	[NonSerialized]
	public static string REMOTE_Holiday = "none";
	[NonSerialized]
	public static string REMOTE_MOTD_title = "none";
	[NonSerialized]
	public static string REMOTE_MOTD_message = "none";
	[NonSerialized]
	public static string REMOTE_MOTD_url = "none";

	public static string GetREMOTE_Holiday()
	{
		return REMOTE_Holiday;
	}

	public virtual void RemoteSettingsUpdated()
	{
		Debug.Log("Remote settings were updated");
		REMOTE_SetHoliday(REMOTE_Holiday);
	}

	public static void REMOTE_SetHoliday(string s)
	{
		REMOTE_Holiday = s;
	}

	public static void HolidayCheck(HubControl hc)
	{
		// Only the three recognised names map to holiday indices 0, 1 and 2. "none" returns
		// quietly, and any other value logs an error without activating anything.
		if (REMOTE_Holiday == "none")
			return;

		bool f = false;
		switch (REMOTE_Holiday)
		{
			case "halloween":
				f = true;
				ActivateHolidayEvent(0, hc);
			break;
			case "xmas":
				f = true;
				ActivateHolidayEvent(1, hc);
			break;
			case "lunar":
				f = true;
				ActivateHolidayEvent(2, hc);
			break;
			default:
			break;
		}
		if (f == true) return;
		Debug.LogError("HOLIDAY CHECK ERROR : no holiday was found that matches remote setting : '" + REMOTE_Holiday + "'");
	}

	public static void ActivateHolidayEvent(int i, HubControl hc)
	{
		// The index reads three parallel arrays on the HubControl, so each array must have an
		// entry at that index. Null entries are skipped. The seasonal item is written through
		// _instance directly, so the Game must already have been found by GetInstance.
		hc.HOLIDAY_isActive = true;
		if (hc.HOLIDAY_allEvents[i] != null)
			hc.HOLIDAY_event = hc.HOLIDAY_allEvents[i];
		if (hc.HOLIDAY_setDressings[i] != null)
			hc.HOLIDAY_setDressings[i].SetActive(true);
		if (hc.HOLIDAY_seasonalItems[i] != null)
			_instance.seasonalItem = hc.HOLIDAY_seasonalItems[i];
	}

	[NonSerialized]
	public static bool ExploreLockEscKey = false;

	public static bool GetExploreLockEscKey()
	{
		return ExploreLockEscKey;
	}

	public static void SetExploreLockEscKey(bool f)
	{
		ExploreLockEscKey = f;
	}

	[NonSerialized]
	private static UnityEngine.Animator battleCamAnim;
	[NonSerialized]
	private static UnityEngine.GameObject failScreen;

	public List<PlayerCharacter> MercPrefabs = new List<PlayerCharacter>();
	[NonSerialized]
	public static bool IsLoadingMission;

	public static bool GetIsLoadingMission()
	{
		return IsLoadingMission;
	}

	public static bool GetIsQuitting()
	{
		return IsQuitting;
	}

	public virtual PlayerCharacter GetMercPrefab(string n)
	{
		foreach (PlayerCharacter merc in MercPrefabs)
			if (merc && merc.InternalName == n)
				return merc;
		return null;
	}

	[NonSerialized]
	public static bool QuicksaveLock = false;
	[NonSerialized]
	public static bool QuicksaveEnabled = true;

	public static void SetQuicksaveLock(bool locked)
	{
		QuicksaveLock = locked;
	}

	public static bool GetQuicksaveLock()
	{
		return QuicksaveLock;
	}

	public UnityEngine.Material defaultSkyboxMaterial;

	public UnityEngine.GameObject MiniMapLootMarker;
	public UnityEngine.GameObject DebugMarker;
	public UnityEngine.GameObject ChromaObject;
	public UnityEngine.GameObject upsellPrefab;

	[NonSerialized]
	public static bool DEBUG_PassAllRolls;

	[NonSerialized]
	public static bool IsQuitting = false;
	[NonSerialized]
	public static bool IsLeavingMission = false;
	[NonSerialized]
	public static bool IsLoadingTitle = false;

	public virtual void OnApplicationQuit()
	{
		IsQuitting = true;
	}

	[NonSerialized]
	public static bool splashed;
	[NonSerialized]
	public static float timestamp = 0;

	public static float Timestamp()
	{
		// This returns the real seconds since the previous call and restarts the measurement.
		// Calls at 10.0 s and 12.5 s return 10.0 for the first call, because timestamp starts at
		// 0, and 2.5 for the second.
		float delta = UnityEngine.Time.realtimeSinceStartup - timestamp;
		timestamp = UnityEngine.Time.realtimeSinceStartup;
		return delta;
	}

	public virtual void RevealLootNode(NavNode n, InteractiveProp ip)
	{
		// The marker is placed at the nav node's position, not the prop's. When the prop is
		// present, the marker is linked to it and flagged to be destroyed once the prop is
		// emptied.
		GameObject Marker = Instantiate(MiniMapLootMarker);
		Marker.transform.position = n.transform.position;
		MiniMap.GetInstance().AddTile(Marker);
		Debug.Log("Revealed valuable item " + ip.gameObject + "!", ip.gameObject);
		if (ip)
		{
			ip.MapMarker = Marker;
			ip.DestroyMapMarkerOnEmpty = true;
		}
	}

	public virtual void RevealObject(Transform t, Color c)
	{
		GameObject Marker = Instantiate(DebugMarker);
		// The DebugMarker prefab needs a first child with a Renderer whose material has a
		// _TintColor property, or this line fails.
		Marker.transform.GetChild(0).gameObject.GetComponent<Renderer>().material.SetColor("_TintColor", c);
		Marker.transform.position = t.position;
		MiniMap.GetInstance().AddTile(Marker);
	}

	public Menu_SaveLoad endGame_menu_saveload;

	public virtual void WinGame(string faction)
	{
		// The coroutine runs on the singleton, so the win sequence belongs to the persistent Game
		// object.
		StartCoroutine(GetInstance().iWinGame(faction));
	}

	public virtual IEnumerator iWinGame(string faction)
	{
		// The time scale is released first so that the later WaitForSeconds delays run at normal
		// speed. The achievement calls are spread over separate frames with yield return null.
		ReleaseTimeScale();
		CameraFader.GetInstance().FadeOut(1);
		PlayerInfo PI = GetPlayerInfo();
		PI.Progression.SetMissionsComplete(PI.Progression.GetMissionsComplete() + 1);
		yield return null;

		AchievementControl.AddMissionWin();
		yield return null;

		StartCoroutine(AchievementControl.WinGame(PI.Settings.GetDifficulty(), PI.Settings.GetIsIronmode()));
		// This waits six frames after starting the AchievementControl.WinGame coroutine, which
		// gives it time to progress before further achievements are granted.
		for (int frame = 0; frame < 6; frame++)
			yield return null;

		// Playthrough index 2 grants the first new-game-plus achievement, and any index of 3 or
		// more grants the second. Both also require a difficulty of at least 0.
		if (PI.GetPlaythroughIndex() == 2 && PI.Settings.GetDifficulty() >= 0)
			AchievementControl.GetAchievement("ACH_WIN_NEWGAME_PLUS");
		yield return null;

		if (PI.GetPlaythroughIndex() >= 3 && PI.Settings.GetDifficulty() >= 0)
			AchievementControl.GetAchievement("ACH_WIN_NEWGAME_PLUSPLUS");
		yield return null;

		switch (faction)
		{
			case "UFP":
				AchievementControl.GetAchievement("ACH_WIN_UFP");
			break;
			case "ACCORD":
				AchievementControl.GetAchievement("ACH_WIN_ACCORD");
			break;
			case "RAGNAROK":
				AchievementControl.GetAchievement("ACH_WIN_RAGNAROK");
			break;
		}

		MusicPlayer.GetInstance().StopMapSong();
		yield return new WaitForSeconds(1);

		Storyteller.GetInstance().TriggerTheEnd();
		MusicPlayer.GetInstance().StopMapAmbient();
		yield return new WaitForSeconds(2);

		IsLeavingMission = true;
		GetPlayerInfo().MissionComplete();
		Mission m = GetMission();
		PI.MissionComplete();
		m.TurnIn();
		m.Status = Mission.MissionStatus.Passed;

		int bonus = 0;
		// Every non-null objective's CredReward is added into one bonus. For example, objectives
		// worth 100, 50 and 0 give 150 credits.
		foreach (MissionObjective objective in m.GetObjectives())
			if (objective)
				bonus += objective.CredReward;

		PI.Inventory.AdjustCredits(bonus, false);
		PI.Progression.Complete(m);
		// The win save is written after the credits and completion are recorded, so they are
		// included. The mission is then destroyed and cleared.
		endGame_menu_saveload.DoWinGameSave(PI);
		Destroy(m.gameObject);
		SetMission(null);
	}

	public virtual IEnumerator WinGameComplete()
	{
		// This method has no yield, so its body runs as soon as it is called, and the returned
		// empty enumerator finishes at once when used as a coroutine.
		LoadTitleScreen();
		CameraFader.GetInstance().FadeIn();
		return new object[0].GetEnumerator();
	}

	public virtual bool HasRewardKey(string s)
	{
		// An empty code never matches. Entries in playerInfoItems match on passcode alone, while
		// codeItems entries must also be marked isLive.
		if (s == string.Empty)
			return false;

		foreach (CodeItem item in playerInfoItems)
			if (item != null && item.passcode == s)
				return true;

		foreach (CodeItem a in codeItems)
			if (a != null && a.isLive && a.passcode == s)
				return true;

		return false;
	}

	public virtual void RewardItem(string s)
	{
		// Rewards are checked in this order: playerInfoItems first, which return on a match; then
		// codeItems, where only the first match is used; then the one-time backer code. An empty
		// code or a missing PlayerInfo grants nothing.
		if (s == string.Empty)
			return;

		PlayerInfo PI = GetPlayerInfo();

		if (!PI)
			return;

		PopupMessage MainPopup = PopupMessage.GetInstance();

		List<InventoryItem> a = null;
		InventoryItem b = null;
		InventoryItem c = null;

		// A matching entry grants its credits, when positive, and copies of its items. The source
		// item objects are destroyed afterwards, and the entry is removed so it cannot be redeemed
		// twice.
		foreach (CodeItem ci in playerInfoItems)
		if (ci != null && ci.passcode == s)
		{
			if (ci.credits > 0)
			{
				if (MainPopup)
				{
					MainPopup.ShowMessage("You received " + ci.credits + " credits");
				}
				PI.Inventory.AdjustCredits(ci.credits);
			}

			if (ci.items.Count > 0)
			{
				a = new List<InventoryItem>();
				foreach (InventoryItem i in ci.items)
				if (i)
				{
					b = Instantiate(i);
					b.name = i.name;
					b.transform.SetParent(transform);

					// Every granted item except junk is made unsellable and worth 0. All granted
					// items can be trashed.
					if (b.Type != InventoryItem.ItemType.Junk)
					{
						b.canBeSold = false;
						b.SellValue = 0;
					}
					else Debug.Log(b.GetDisplayName() + " is junk and can be sold");
					
					b.canBeTrashed = true;

					if (MainPopup)
						MainPopup.ShowMessage_Loot(b);

					// If the inventory refuses the item, for example when it is full, the item is
					// sent to the player as mail instead, so it is not lost.
					if (!PI.Inventory.AddItem(b))
						PI.CreateMail_SingleItem(b, 0, "Greetings,<BRK><BRK>You attempted to collect this package earlier, but could not.<BRK><BRK>", "Draal", "Special Delivery", true);

					Destroy(i.gameObject);
				}
			}

			// The method returns right after this removal, so the foreach never resumes over the
			// changed list.
			playerInfoItems.Remove(ci);
			return;
		}

		// Unlike the first loop, this one grants no credits and leaves the template items in
		// place, so the same codeItems entry can be redeemed again.
		foreach (CodeItem ci in codeItems)
		if (ci != null && ci.passcode == s)
		{
			if (ci.items.Count > 0)
			{
				a = new List<InventoryItem>();
				foreach (InventoryItem i in ci.items)
				if (i)
				{
					b = Instantiate(i);
					b.name = i.name;
					b.transform.SetParent(transform);

					// If the copy carries a RandomGearLoot component, b is replaced by the item
					// returned from DoMod, and every later step applies to that item.
					RandomGearLoot random = b.gameObject.GetComponent<RandomGearLoot>();
					if (random)
						b = random.DoMod();

					if (b.Type != InventoryItem.ItemType.Junk)
					{
						b.canBeSold = false;
						b.SellValue = 0;
					}
					else Debug.Log(b.GetDisplayName() + " is junk and can be sold");
					
					b.canBeTrashed = true;

					if (MainPopup)
						MainPopup.ShowMessage_Loot(b);

					if (!PI.Inventory.AddItem(b))
						PI.CreateMail_SingleItem(b, 0, "Greetings,<BRK><BRK>You attempted to collect this package earlier, but could not.<BRK><BRK>", "Draal", "Special Delivery", true);
				}
			}
			// This exits only the codeItems loop, so a code that matches here still goes on to the
			// backer check below.
			break;
		}

		// The backer reward needs an exact length of 17 characters, the code must appear somewhere
		// in the keys text asset, and the REDEEMED_BACKER progression key must not be set yet.
		// Setting that key at the end allows the reward once per player.
		if (!PI.Progression.HasKey("REDEEMED_BACKER") && s.Length == 17 && GetKeyString().Contains(s))
		{
			CharacterClass class_ = GetPlayerInfo().Party.GetHero().Class;
			ItemGenerator_Weapon.GetInstance().FavorCharacterClass = class_.InternalName;
			// The weapon is generated from the hero class's favoured weapon class and subclass at
			// Epic rarity. A few lines further down it is raised to Legendary and stripped of
			// upgrades.
			Item_Weapon w = (Item_Weapon)ItemGenerator_Weapon.GenerateWeapon(class_.FavoredWeaponClass, class_.FavoredWeaponSubClass, 1, InventoryItem.RarityCategory.Epic);
			Item_Weapon.WeaponCategory category = w.Category;
			// The display name is chosen from the weapon category, and for melee weapons from the
			// subtype. A melee subtype not listed here keeps its generated name.
			if (category == Item_Weapon.WeaponCategory.Heavy)
				w.DisplayName = "Bak-Ur's Bomber";
			else if (category == Item_Weapon.WeaponCategory.Pistol)
				w.DisplayName = "Bak-Ur's Blaster";
			else if (category == Item_Weapon.WeaponCategory.Rifle)
				w.DisplayName = "Bak-Ur's Ballista";
			else if (category == Item_Weapon.WeaponCategory.Shotgun)
				w.DisplayName = "Bak-Ur's Boomstick";
			else if (category == Item_Weapon.WeaponCategory.SMG)
				w.DisplayName = "Bak-Ur's Burp Gun";
			else if (category == Item_Weapon.WeaponCategory.Melee)
				if (w.SubType == Item_Weapon.SubTypeCategory.Heavy)
					w.DisplayName = "Bak-Ur's Basher";
				else if (w.SubType == Item_Weapon.SubTypeCategory.Basic)
					w.DisplayName = "Bak-Ur's Blade";
				else if (w.SubType == Item_Weapon.SubTypeCategory.Multishot)
					w.DisplayName = "Bak-Ur's Blades";
			w.Rarity = InventoryItem.RarityCategory.Legendary;
			w.Upgrades = new ItemUpgrade[0];
			w.canBeSold = false;
			w.SellValue = 0;
			w.AddTag("KICKSTARTER_GEAR");

			if (MainPopup)
				MainPopup.ShowMessage_Loot(w);

			if (!PI.Inventory.AddItem(w))
				PI.CreateMail_SingleItem(w, 0, "Greetings,<BRK><BRK>You attempted to collect this package earlier, but could not.<BRK><BRK>", "Draal", "Special Delivery", true);

			// Each bundle template is copied. Armor copies take the hero class's favoured armor
			// category, and every copy gets the same sell and trash rules and the same mail
			// fallback as the other rewards.
			foreach (InventoryItem i2 in backerBundleItems)
			if (i2)
			{
				b = Instantiate(i2);
				b.name = i2.name;
				b.transform.SetParent(transform);

				if (b as Item_Armor)
					(b as Item_Armor).Category = class_.FavoredArmorClass;

				if (b.Type != InventoryItem.ItemType.Junk)
				{
					b.canBeSold = false;
					b.SellValue = 0;
				}
				else Debug.Log(b.GetDisplayName() + " is junk and can be sold");
					
				b.canBeTrashed = true;

				if (MainPopup)
					MainPopup.ShowMessage_Loot(b);

				if (!PI.Inventory.AddItem(b))
					PI.CreateMail_SingleItem(b, 0, "Greetings,<BRK><BRK>You attempted to collect this package earlier, but could not.<BRK><BRK>", "Draal", "Special Delivery", true);
			}
			PI.Progression.SetKey("REDEEMED_BACKER", 1);
		}
	}

	[NonSerialized]
	List<InventoryItem> holdingCodeItems = new List<InventoryItem>();
	/// <summary>
	/// Pending rewards tied to PlayerInfo. They are checked before codeItems, and each entry is
	/// removed when it is redeemed.
	/// </summary>
	public List<CodeItem> playerInfoItems = new List<CodeItem>();
	public CodeItem[] codeItems;
	public InventoryItem[] backerBundleItems;
	public TextAsset keys;

	public virtual void ClearPlayerInfoCodeItems()
	{
		// The held item objects are destroyed before both lists are replaced, so no orphaned
		// copies remain under the Game object.
		foreach (InventoryItem j in holdingCodeItems) if (j)
		{
			Destroy(j.gameObject);
		}
		holdingCodeItems = new List<InventoryItem>();
		playerInfoItems = new List<CodeItem>();
	}

	public virtual List<CodeItem> GetPlayerInfoItems()
	{
		return playerInfoItems;
	}

	public virtual void AddPlayerInfoItem(string c, List<InventoryItem> items, int credits)
	{
		// The items are moved under the persistent Game object, so they survive scene loads, and
		// their scale and local position are reset. Null items are skipped. Each call adds a new
		// entry even when the passcode is already present.
		CodeItem ci = new CodeItem();
		ci.passcode = c;
		ci.items = new List<InventoryItem>();
		foreach (InventoryItem i in items)
		if (i)
		{
			ci.items.Add(i);
			i.transform.SetParent(transform);
			i.transform.localScale = Vector3.one;
			i.transform.localPosition = Vector3.zero;
			holdingCodeItems.Add(i);
		}
		ci.credits = credits;
		playerInfoItems.Add(ci);
	}

	public virtual string GetKeyString()
	{
		// The keys asset must be assigned, or this throws.
		return keys.text;
	}

	[NonSerialized]
	public static bool EventStatus = false;

	public static void SetEventStatus(bool f)
	{
		EventStatus = f;
		// The message goes only to components on the Game object itself. The flag is stored even
		// when no instance exists.
		if (GetInstance())
			GetInstance().gameObject.SendMessage("SM_PlayerEventStatus", f, SendMessageOptions.DontRequireReceiver);
	}

	public static bool GetEventStatus()
	{
		return EventStatus;
	}

	public static bool UsingTriggeredEvent(string e)
	{
		// Events match by name only. This throws if no Game instance can be found.
		foreach (TriggeredEvent te in GetInstance().TriggeredEvents)
			if (te != null && te.name == e)
				return true;
		return false;
	}

	public bool LogParseSpam = true;
	public GameObject TestEvent;
	private List<TriggeredEvent> TriggeredEvents = new List<TriggeredEvent>();
	/// <summary>
	/// This caps how many queued triggered events MissionStart attaches to any one mission.
	/// </summary>
	private int MaxTriggeredEvents = 4;

	public virtual void iClearTriggeredEvents()
	{
		TriggeredEvents = new List<TriggeredEvent>();
	}

	public static void ClearTriggeredEvents()
	{
		GetInstance().iClearTriggeredEvents();
	}

	public static TriggeredEvent AddTriggeredEvent(GameObject g, int t, List<Faction> REQ_MapOwner, List<MapTheme> REQ_MapTheme, string n, Faction faction, bool REQ_BlockIfOwnerEqualsTarget)
	{
		TriggeredEvent te = new TriggeredEvent();

		// The event is queued at once. Null entries in the requirement lists are dropped, and the
		// lists are copied, so later changes to the caller's lists do not affect it.
		GetInstance().TriggeredEvents.Add(te);
		te.name = n;
		te.@event = g;
		te.triggerTime = t;
		te.REQ_BlockIfOwnerEqualsTarget = REQ_BlockIfOwnerEqualsTarget;

		te.REQ_MapOwner = new List<Faction>();
		foreach (Faction REQ_Map_Owner in REQ_MapOwner)
			if (REQ_Map_Owner)
				te.REQ_MapOwner.Add(REQ_Map_Owner);

		te.REQ_MapTheme = new List<MapTheme>();
		foreach (MapTheme REQ_Map_Theme in REQ_MapTheme)
			if (REQ_Map_Theme)
				te.REQ_MapTheme.Add(REQ_Map_Theme);

		te.faction = faction;
		return te;
	}

	public static GameObject GetDebugEvent()
	{
		return GetInstance().TestEvent;
	}

	[NonSerialized]
	private static MobManager mobManager;

	[NonSerialized]
	public static bool ExecutingMissionSave;
	[NonSerialized]
	public static bool ExecutingMissionLoad;
	bool isLoadingScene;

	[NonSerialized]
	public static bool IsBuildingMap;

	public GameObject seasonalItem;
	public int seasonalItemMin = 2;
	public int seasonalItemMax = 4;

	public static void SeasonalItemCheck(Map m)
	{
		// Nothing happens without an instance, a seasonal item or a current mission, and nothing
		// happens when the mission's difficulty modifier is negative.
		if (_instance && _instance.seasonalItem && GetMission())
		{
			if (GetMission().GetDifficultyMod() < 0)
				return;
			
			// With the default min 2 and max 4: modifier 1 or 2 gives 3 and 6, because the cast
			// truncates 2 * 1.5 and 4 * 1.5; modifier 3 or more gives 4 and 8; modifier 0 keeps 2
			// and 4.
			if (GetMission().GetDifficultyMod() == 1 || GetMission().GetDifficultyMod() == 2)
			{
				m.BonusItem = _instance.seasonalItem;
				m.BonusItem_Min = (int)(_instance.seasonalItemMin * 1.5f);
				m.BonusItem_Max = (int)(_instance.seasonalItemMax * 1.5f);
			}
			else if (GetMission().GetDifficultyMod() >= 3)
			{
				m.BonusItem = _instance.seasonalItem;
				m.BonusItem_Min = (int)(_instance.seasonalItemMin * 2.0f);
				m.BonusItem_Max = (int)(_instance.seasonalItemMax * 2.0f);
			}
			else
			{
				m.BonusItem = _instance.seasonalItem;
				m.BonusItem_Min = _instance.seasonalItemMin;
				m.BonusItem_Max = _instance.seasonalItemMax;
			}
		}
	}

	public static bool GetLogParseSpam()
	{
		return GetInstance().LogParseSpam;
	}

	[NonSerialized]
	public static bool LoadingState = false;

	public static void SetLoadingState(bool s)
	{
		LoadingState = s;
	}

	[NonSerialized]
	public static int MaxAP = 63;

	public static int GetMaxAP()
	{
		return MaxAP;
	}

	public static string GetItemVersionFlag()
	{
		return ItemVersion;
	}

	public static bool GetLoadingState()
	{
		return LoadingState;
	}

	[NonSerialized]
	public static float CritAmount = 0.5f;

	public static float GetCritAmount()
	{
		return CritAmount;
	}

	public static bool VersionCheck(string v)
	{
		// Only "Beta2" and the current Version string are accepted, and the comparison is exact
		// and case-sensitive.
		SupportedVersions = new List<string>();
		SupportedVersions.Add("Beta2");
		SupportedVersions.Add(GetVersion());

		foreach (string s in SupportedVersions)
			if (v == s)
				return true;
		return false;
	}

	public static string GetVersion()
	{
		return Version;
	}

	public static void PlayBattleCamAnim(string s)
	{
		// This uses only the cached animator. Until GetBattleCamAnim has found it, this call does
		// nothing.
		if (battleCamAnim)
			battleCamAnim.Play(s);
	}

	public static UnityEngine.Animator GetBattleCamAnim()
	{
		// The animator is looked up by object name the first time, and again whenever the cached
		// one is missing.
		if (!battleCamAnim)
		{
			GameObject g = GameObject.Find("BattleBgCamera");
			if (g)
				battleCamAnim = g.GetComponent<Animator>();
		}
		return battleCamAnim;
	}

	public virtual void Update()
	{
		if (DoTimeLerp)
		{
			// TimeLerp grows by the frame's scaled delta time times the speed. For example, from
			// 0.2 toward 1 at speed 1, halfway through gives a time scale of 0.6.
			TimeLerp += Time.deltaTime * TimeLerpSpeed;
			if (InCombat)
				Time.timeScale = Mathf.Lerp(CachedTime, CombatTimeSpeed, TimeLerp);
			else
				Time.timeScale = Mathf.Lerp(CachedTime, DefaultTimeSpeed, TimeLerp);
			// On reaching 1 the scale is snapped to its target, and the release clears the
			// time-scale lock.
			if (TimeLerp >= 1.0f)
			{
				if (InCombat)
					Time.timeScale = CombatTimeSpeed;
				else
					Time.timeScale = DefaultTimeSpeed;
				DoTimeLerp = false;
				ReleaseTimeScale();
			}
		}
	}

	[NonSerialized]
	public static string PlayerLocation = string.Empty;

	public static void DoAutoSave()
	{
		bool ironmode = true;
		// Ironmode players get only the ironmode save. Everyone else overwrites the single
		// autosave file.
		if (GetPlayerInfo() && GetPlayerInfo().Settings.Ironmode == ironmode)
		{
			DoIronmodeSave();
			return;
		}
		string MissionName = "AUTOSAVE";
		string s = "<color=#feaf35>AUTOSAVE</color>";
		int j = 0;

		if (!PlayerPrefs.HasKey("PREF_SaveNumber"))
			PlayerPrefs.SetInt("PREF_SaveNumber", 0);

		j = PlayerPrefs.GetInt("PREF_SaveNumber");
		if (GetPlayerInfo())
		{
			PlayerCharacter c = GetPlayerInfo().Party.GetHero();
			string pcname = string.Empty;
			// The save label is the hero's name, level and class display name. It falls back to a
			// fixed name when there is no hero.
			if (c)
				pcname = c.GetName() + ", Level " + c.GetLevel() + " " + c.Class.DisplayName;
			else pcname = "Crawler";
			s = "<color=#72caee>" + pcname + "</color>";
		}
		AutoSave = new SaveData(GetPlayerInfo(), s, MissionName);
		// The lastSave preference is written before the file itself, so it names the autosave path
		// even if serialisation fails.
		PlayerPrefs.SetString("lastSave", "SaveGame/Autosave.sc");
		PlayerPrefs.Save();
		Serializer.Save(AutoSave, "SaveGame/Autosave.sc");
	}

	public static void DeleteIronmodeSave()
	{
		if (Serializer.FileExists("SaveGame/Ironmode.sc"))
		{
			Serializer.DeleteFileAt("SaveGame/Ironmode.sc");
			IronmodeSave = null;
		}
	}

	public static bool GetIsExecutingMissionLoad()
	{
		return ExecutingMissionLoad;
	}

	public static void DoMissionSave()
	{
		bool ironmode = true;
		// DoAutoSave runs first to build a fresh SaveData, and the mission fields are added to it
		// before the same file is written again. A current mission, its map and a PlayerControl
		// must all exist.
		ExecutingMissionSave = true;
		DoAutoSave();
		SaveData b = AutoSave;
		bool ironmodeFlag = false;
		// Ironmode players have the fields added to the ironmode save, which DoAutoSave created
		// through DoIronmodeSave.
		if (GetPlayerInfo() && GetPlayerInfo().Settings.Ironmode == ironmode)
		{
			b = IronmodeSave;
			ironmodeFlag = true;
		}
		PlayerControl PC = PlayerControl.GetInstance();
		b.isMissionSave = 1;
		if (GetMission().StaticMission)
			b.isStaticMission = 1;
		else b.isStaticMission = 0;
		b.onMissionText = "<color=#feaf35>ON MISSION : " + GetMission().Name + "</color>";
		b.MISSION_DisplayName = GetMission().Name;
		b.MISSION_InternalName = GetMission().InternalName;
		b.MISSION_Seed = GetMission().GetOriginalMissionSeed();
		b.MISSION_PlayPositionX = PC.transform.position.x;
		// The stored Y position is 45 lower than the player's current Y.
		b.MISSION_PlayPositionY = PC.transform.position.y - 45;
		b.MISSION_PlayPositionZ = PC.transform.position.z;
		b.MISSION_Data = GetMission().Serialize();
		b.MISSION_MapData = GetMap().Serialize();
		if (ironmodeFlag)
			Serializer.Save(IronmodeSave, "SaveGame/Ironmode.sc");
		else
			Serializer.Save(AutoSave, "SaveGame/Autosave.sc");
		ExecutingMissionSave = false;
	}

	public static void DoIronmodeSave()
	{
		// Any existing ironmode file is deleted before the new one is written, so there is only
		// ever one ironmode save.
		DeleteIronmodeSave();
		string MissionName = "IRONMODE";
		string s = "<color=#feaf35>IRONMODE</color>";
		int j = 0;

		if (!PlayerPrefs.HasKey("PREF_SaveNumber"))
			PlayerPrefs.SetInt("PREF_SaveNumber", 0);

		j = PlayerPrefs.GetInt("PREF_SaveNumber");

		if (GetPlayerInfo())
		{
			PlayerCharacter c = GetPlayerInfo().Party.GetHero();
			string pcname = string.Empty;
			if (c)
				pcname = c.GetName() + ", Level " + c.GetLevel() + " " + c.Class.DisplayName;
			else
			{
				Debug.Log("No hero character is set!");
				pcname = "Crawler";
			}
			s = "<color=#feaf35>" + pcname + "</color>";
		}

		IronmodeSave = new SaveData(GetPlayerInfo(), s, MissionName);
		IronmodeSave.ironmodeKey = "IRONMODE_KEY";
		PlayerPrefs.SetString("lastSave", "SaveGame/Ironmode.sc");
		PlayerPrefs.Save();
		Serializer.Save(IronmodeSave, "SaveGame/Ironmode.sc");
	}

	public static SaveData GetAutoSave()
	{
		// A cached save is returned first. A save read from disk is not cached, so each call
		// without a cache reads the file again. It returns null when neither exists.
		if (AutoSave != null)
			return AutoSave;
		else
		if (Serializer.FileExists("SaveGame/Autosave.sc"))
		{
			SaveData a = Serializer.Load("SaveGame/Autosave.sc") as SaveData;
			return a;
		}
		return null;
	}

	public static SaveData GetIronmodeSave()
	{
		if (IronmodeSave != null)
			return IronmodeSave;
		else
		if (Serializer.FileExists("SaveGame/Ironmode.sc"))
		{
			SaveData a = Serializer.Load("SaveGame/Ironmode.sc") as SaveData;
			return a;
		}
		return null;
	}

	public static void SetIronmodeSave(SaveData s)
	{
		IronmodeSave = s;
	}

	public static void DoAutoSaveAndQuit()
	{
		IsLeavingMission = true;
		GetPlayerInfo().DeleteMissionMail();
		// When a mission is current, this quits without writing an autosave. At the hub it
		// autosaves first. Both paths flush PlayerPrefs and set IsQuitting before quitting.
		if (GetMission())
		{
			PlayerPrefs.Save();
			IsQuitting = true;
			Application.Quit();
		}
		else
		{
			DoAutoSave();
			Debug.Log("AUTOSAVED: qutting game");
			PlayerPrefs.Save();
			IsQuitting = true;
			Application.Quit();
		}
	}

	public static void DoAutoSaveAndLoadTitle()
	{
		IsLeavingMission = true;
		GetPlayerInfo().DeleteMissionMail();
		// As with quitting, the autosave is written only when no mission is current.
		if (GetMission())
			LoadTitleScreen();
		else
		{
			DoAutoSave();
			print("AUTOSAVED: loading title screen");
			LoadTitleScreen();
		}
	}

	[System.NonSerialized]
	public static Game _instance;

	public static Mission GetMission()
	{
		// This returns null rather than throwing when no Game exists.
		if (!GetInstance())
		{
			return null;
		}

		return GetInstance()._mission;
	}

	public static float UseMissionSeed()
	{
		// Without a mission this logs an error and returns 0, so callers still get a usable seed.
		if (GetMission())
			return GetMission().GetOriginalMissionSeed();
		Debug.LogError("Mission seed requested but no mission is set");
		return 0;
	}

	public static void UpdateMission()
	{
		if (GetInstance()._mission != null)
		{
			GetInstance()._mission.UpdateStatus();
		}
	}

	public static int GetDifficulty()
	{
		return GetPlayerInfo().Settings.Difficulty;
	}

	[NonSerialized]
	public static Map MapFoo;

	public static Map GetMapFoo()
	{
		return MapFoo;
	}

	public static Map GetMap()
	{
		// The typeof check is never false. The result is null when there is no instance or no
		// mission.
		if (typeof(Game) != null && GetInstance())
		{
			if (GetInstance()._mission)
			{
					return GetInstance()._mission.GetMap();
			}
		}
		return null;
	}

	public static CharacterLeveling CharacterLeveling()
	{
		return GetInstance()._characterLeveling;
	}

	public static MapList GetMapList()
	{
		Game game = Game.GetInstance();

		// The map list is created from the prefab on first use, or after ClearMaps, and placed
		// under the Game object so it lasts across scenes.
		if (!game.Maps)
		{
			game.Maps = Instantiate(game.MapListPrefab);
			game.Maps.transform.SetParent(game.transform);
			game.Maps.name = "MapList";
		}

		return game.Maps;
	}

	public virtual void ClearMaps()
	{
		// Once destroyed, Maps tests as false, so the next GetMapList call creates a new list.
		if (Maps)
			Destroy(Maps.gameObject);
	}

	public static void OnExploreTurnOver()
	{
		Game game = Game.GetInstance();

		// The mission is notified first, then the player info, then the listeners. A current
		// mission and PlayerInfo are required.
		game._mission.OnExploreTurnOver();
		game._playerInfo.OnExploreTurnOver();
		Game.UpdateExploreTurnListeners();
	}

	public static void OnPlayerMovedEnd()
	{
		Game game = Game.GetInstance();
		Game.UpdatePlayerMovedEnd();
	}

	public static void OnPlayerEnterCombat(Enemy_AI_Explore mob)
	{
		Game game = Game.GetInstance();

		// Marking combat here makes Update ease toward CombatTimeSpeed instead of the default
		// speed.
		game._mission.OnPlayerEnterCombat(mob);
		Game.InCombat = true;
	}

	public static void OnPlayerWinCombat(Enemy_AI_Explore mob)
	{
		Game game = Game.GetInstance();

		// Winning and fleeing refresh the mission status. Losing, below, does not.
		game._mission.OnPlayerWinCombat(mob);
		game._mission.UpdateStatus();
		Game.InCombat = false;
		Game.ReleaseTimeScale();
	}

	public static void OnPlayerFleeCombat(Enemy_AI_Explore mob)
	{
		Game game = Game.GetInstance();

		game._mission.OnPlayerFleeCombat(mob);
		game._mission.UpdateStatus();
		Game.InCombat = false;
		Game.ReleaseTimeScale();
	}

	public static void OnPlayerLoseCombat(Enemy_AI_Explore mob)
	{
		Game game = Game.GetInstance();
		
		// Only the combat flag is cleared and the time scale released; mission status is left to
		// the mission's own loss handling.
		game._mission.OnPlayerLoseCombat(mob);
		Game.InCombat = false;
		Game.ReleaseTimeScale();
	}

	public static void UpdatePlayerMovedEnd()
	{
		// The MobManager is cached the first time it is found. The update order is map, then fast
		// mobs, then GameObject listeners, then traps.
		if (!Game.mobManager)
			Game.mobManager = MobManager.GetInstance();
		if (GetMap())
			GetMap().UpdatePlayerMovedEnd();
		if (Game.mobManager)
			Game.mobManager.UpdateFastMobs();
		// Destroyed listeners test false and are skipped, but they stay in the list until it is
		// replaced.
		foreach (GameObject _turnOverListener in Game._turnOverListeners)
		if (_turnOverListener)
		{
			_turnOverListener.SendMessage("SM_PlayerMovedEnd", SendMessageOptions.DontRequireReceiver);
		}
		foreach (Trap _trapTurnOverListener in Game.trap_turnOverListeners)
		if (_trapTurnOverListener)
		{
			_trapTurnOverListener.SM_PlayerMovedEnd();
		}
	}

	public static void UpdateExploreTurnListeners()
	{
		foreach (GameObject _turnOverListener in Game._turnOverListeners)
		if (_turnOverListener)
		{
			_turnOverListener.SendMessage("SM_ExploreTurnOver", SendMessageOptions.DontRequireReceiver);
		}
		foreach (Trap _trapTurnOverListener in Game.trap_turnOverListeners)
		if (_trapTurnOverListener)
		{
			_trapTurnOverListener.SM_ExploreTurnOver();
		}
	}

	public static void Add_ExploreTurnListener(GameObject addMe)
	{
		// No duplicate check is made, so a GameObject added twice gets every message twice.
		Game._turnOverListeners.Add(addMe);
	}

	public static void Add_ExploreTurnListener(Trap addMe)
	{
		Game.trap_turnOverListeners.Add(addMe);
	}

	public static void Remove_ExploreTurnListener(Trap removeMe)
	{
		// Remove drops only the first occurrence, so a trap added twice stays registered once.
		if (Game.trap_turnOverListeners.Contains(removeMe))
			Game.trap_turnOverListeners.Remove(removeMe);
	}

	public static void Remove_ExploreTurnListener(GameObject removeMe)
	{
	}

	[NonSerialized]
	public static bool MissionIsGo = false;

	public virtual void MissionStart()
	{
		// The hub hotkeys are re-enabled and the start is passed to the player info, the mission
		// and the map, in that order, before any triggered events are attached.
		MissionIsGo = true;
		Hub_Hotkeys hks = (Hub_Hotkeys)FindObjectOfType(typeof(Hub_Hotkeys));

		if (hks)
			hks.enabled = true;

		GetPlayerInfo().MissionStart();

		Mission m = GetMission();
		m.MissionStart();
		GetMap().MissionStart();

		// Add triggered events
		if (!m.StaticMission)
		{
			bool fg;
			List<TriggeredEvent> used = null;
			// Static missions get no triggered events. Otherwise queued events are checked in
			// insertion order.
			if (TriggeredEvents.Count > 0)
			{
				fg = false;
				used = new List<TriggeredEvent>();
				foreach (TriggeredEvent te in TriggeredEvents)
				{
					// Once 4 events (MaxTriggeredEvents) are attached, the remaining events stay
					// queued for later missions.
					if (used.Count >= MaxTriggeredEvents)
						break;

					if (te != null)
					{
						fg = false;

						// An owner list passes when it contains the target faction. When there is
						// no target faction, it passes through the assigner only if
						// FLAG_NullTargetBecomesAssigner is set, the assigner is listed, and
						// REQ_BlockIfOwnerEqualsTarget is off. An empty owner list always passes.
						if (te.REQ_MapOwner.Count > 0)
						{
							if (m.TargetFaction)
							{
								if (te.REQ_MapOwner.Contains(m.TargetFaction))
									fg = true;
							}
							else if (m.FLAG_NullTargetBecomesAssigner && te.REQ_MapOwner.Contains(m.AssigningFaction) && !te.REQ_BlockIfOwnerEqualsTarget)
								fg = true;
						}
						else
						{
							fg = true;
						}

						if (fg == true)
						{
							fg = false;

							// The second else pairs with the outer if. An empty theme list passes,
							// and a non-empty one needs the map's theme.
							if (te.REQ_MapTheme.Count > 0)
							if (te.REQ_MapTheme.Contains(m.GetMap().GetMapTheme()))
								fg = true;
							else
								fg = false;
							else fg = true;
						}

						if (fg == true)
						{
							m.AddTriggeredEvent(te.@event, te.triggerTime, te.name, te.faction);
							used.Add(te);
						}
					}
				}
			}

			// Attached events are removed only after the loop, because removing from the list
			// during foreach would throw. Unmatched events stay queued.
			if (used != null)
				foreach (TriggeredEvent a in used)
					if (a != null && TriggeredEvents.Contains(a))
						 TriggeredEvents.Remove(a);
		}
	}

	public static bool CanAbortMission()
	{
		Mission m = Game.GetMission();
		// This is true when there is no mission or the mission lacks FLAG_noAbort.
		return (!m || !m.FLAG_noAbort);
	}

	public static void AbortMission()
	{
		// The listener lists are reset before any mission teardown, so no turn events reach
		// objects of the mission being left.
		_turnOverListeners = new List<GameObject>();
		trap_turnOverListeners = new List<Trap>();

		GetPlayerInfo().DeleteMissionMail();
		Mission m = Game.GetMission();
		if (m)
		{
			if (CanAbortMission()) // Only Fail the mission when its actually live mission
			{
				m.Status = Mission.MissionStatus.Failed;
				m.PrimaryObjective.Fail();
			}
			// Quest progress is destroyed even for missions that cannot be aborted, which are not
			// marked failed.
			m.PrimaryObjective.DestroyQuestProgress();
		}
		LoadHub();
	}

	[System.NonSerialized]
	public static GameObject hotkeys;

	public static GameObject GetHotkeys()
	{
		if (!hotkeys)
			hotkeys = GameObject.Find("cObject");
		return hotkeys;
	}


	[NonSerialized]
	private static bool _partyHasWiped = false;

	public static System.Collections.IEnumerator OnPartyWipe()
	{
		bool ironmode = true;
		// The static flag makes a second wipe call end at once. Only the ReturnToTitle paths reset
		// it.
		if (_partyHasWiped)
			yield break;

		GetPlayerInfo().DeleteMissionMail();
		CursorManager.SetCursor(null);
		_turnOverListeners = new List<GameObject>();
		trap_turnOverListeners = new List<Trap>();
		_partyHasWiped = true;
		Mission mission = GetMission();
		if (mission != null)
			mission.OnPartyWipe();

		PlayBattleCamAnim("BattleCam_PartyWipe");
		if (!failScreen)
			failScreen = (GameObject)Resources.Load("Prefabs/UI/UI_FailCanvas");

		bool ironmodeReset = false;
		// An ironmode party with no hero left gets the ironmode fail screen, and its save is
		// deleted.
		if (GetPlayerInfo().Settings.Ironmode == ironmode)
		{
			if (!GetPlayerInfo().Party.GetHero())
			{
				failScreen = (GameObject)Resources.Load("Prefabs/UI/UI_FailCanvas_Ironmode");
				ironmodeReset = true;
			}
		}

		Instantiate(failScreen);
		// failScreen is cleared after the ironmode screen, so the next wipe loads the normal
		// screen again.
		if (ironmodeReset)
		{
			failScreen = null;
			DeleteIronmodeSave();
		}
		// The wipe camera animation plays for two seconds of scaled time before the default one is
		// restored.
		yield return new WaitForSeconds(2);
		PlayBattleCamAnim("BattleCam_Default");
	}

	public static void Traps_DoUpdate(Room room, bool shouldUpdate)
	{
		// The global flag is stored even when room is null. Only a given room is forwarded the
		// change.
		TrapUpdating = shouldUpdate;

		if (room)
			room.Traps_DoUpdate(shouldUpdate);
	}

	public static void SetTimeScale(float f)
	{
		// The first caller wins. Later calls are ignored until ReleaseTimeScale.
		if (timeIsAltered)
			return;
		timeIsAltered = true;
		Time.timeScale = f;
	}

	public static void ReleaseTimeScale()
	{
		timeIsAltered = false;
		// Releasing clears the lock and picks the speed from CombatManager's state, not from the
		// InCombat flag that Update uses.
		if (CombatManager.GetInstance() && CombatManager.GetInstance().GetInCombat())
			Time.timeScale = CombatTimeSpeed;
		else Time.timeScale = DefaultTimeSpeed;
	}

	public static void SetCombatTimeSpeed(float f)
	{
		CombatTimeSpeed = f;
		// The new speed takes effect at once only during combat. Otherwise it waits for the next
		// release.
		if (CombatManager.GetInstance() && CombatManager.GetInstance().GetInCombat())
			Time.timeScale = CombatTimeSpeed;
	}

	public static float GetCombatTimeSpeed()
	{
		return CombatTimeSpeed;
	}

	public static void ReleaseTimeScaleOverTime(float f)
	{
		// The lock stays set while easing, and Update releases it on completion. The ease takes
		// about 1/f seconds of scaled time; f = 2 finishes in roughly half a second.
		CachedTime = Time.timeScale;
		TimeLerp = 0;
		TimeLerpSpeed = f;
		DoTimeLerp = true;
	}

	public static void SetPlayerLocation(string l)
	{
		PlayerLocation = l;
	}

	public static string GetPlayerLocation()
	{
		return PlayerLocation;
	}

	public static void LoadMission()
	{
		// A mission must be set through SetMission first, or this only logs a warning.
		if (GetInstance()._mission != null)
		{
			IsLoadingMission = true;
			MissionIsGo = false;
			_turnOverListeners = new List<GameObject>();
			trap_turnOverListeners = new List<Trap>();
			// The quicksave lock is cleared and the location set after the loader is started.
			GetInstance().GetComponent<MissionLoader>().Load();

			Game.SetQuicksaveLock(false);
			Game.SetPlayerLocation("MISSION");
		}
		else
		{
			Debug.LogWarning("Attempted to load null mission!");
		}
	}

	public static void SetMission(Mission mission)
	{
		GetInstance()._mission = mission;
	}

	public static void LoadHub()
	{
		// Combat and the time scale are reset before leaving, so the hub never starts slowed or
		// sped up.
		InCombat = false;
		ReleaseTimeScale();
		Mission m = GetMission();
		if (m != null)
		{
			IsLeavingMission = true;
			m.OnLeaveMission();
		}

		// The player controller is locked while the hub loads.
		if (PlayerControl.GetInstance())
			PlayerControl.SetIsLocked(true);

		Game.SetPlayerLocation("HUB");
		GetInstance().GetComponent<HubLoader>().Load();
	}

	[NonSerialized]
	static int StartingPoints = 2;

	public static int GetStartingAp()
	{
		return StartingPoints;
	}

	public static PlayerInfo GetPlayerInfo()
	{
		// Returns null rather than throwing when no Game exists.
		return !GetInstance() ? null : GetInstance()._playerInfo;
	}

	public static void SetPlayerInfo(PlayerInfo playerInfo)
	{
		GetInstance()._playerInfo = playerInfo;
	}

	public static void ReturnToTitle_Wipe(GameObject s)
	{
		// The mission is failed and destroyed, and the wipe flag is cleared so that the next party
		// wipe is handled again.
		IsLeavingMission = true;
		GetPlayerInfo().DeleteMissionMail();
		if (GetMission() != null)
		{
			GetMission().FailMissionInstantly();
			Destroy(GetMission().gameObject);
		}
		_partyHasWiped = false;
		LoadTitleScreen();
		ReleaseTimeScale();
	}

	public static void LoadTitleScreen()
	{
		// PlayerInfo must exist. In DEBUG_PaxMode the title is skipped and the hub reloads
		// instead.
		if (GetPlayerInfo().DEBUG_PaxMode)
		{
			GetInstance().DelayPAXLoad();
		}
		else
		{
			IsLeavingMission = true;
			IsQuitting = true;
			InCombat = false;
			ReleaseTimeScale();
			GetPlayerInfo().DeleteMissionMail();
			GetInstance().iLoadTitleScreenSigh();
		}
	}
	
	public virtual void iLoadTitleScreenSigh()
	{
		Game self_ = this;
		// IsLoadingTitle is set before the coroutine starts and cleared at its end.
		IsLoadingTitle = true;
		StartCoroutine(self_.iLoadTitleScreen());
	}

	private IEnumerator iLoadTitleScreen()
	{
		// The isLoadingScene guard makes overlapping calls do nothing while a title load is
		// running.
		if (!isLoadingScene)
		{
			isLoadingScene = true;
			UnityEngine.SceneManagement.SceneManager.LoadScene("SC_Loading");

			// Waiting a frame lets the loading scene, and its UI_LoadingScreen, come into
			// existence before the async load is handed to it.
			yield return new WaitForEndOfFrame();

			UI_LoadingScreen loader = UI_LoadingScreen.GetInstance();

			UnityEngine.AsyncOperation async =
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SC_TitleScreen");

			if (loader)
				loader.SetAsync(async);

			yield return async;

			yield return new WaitForEndOfFrame();

			// The title scene is made active explicitly, then music and player info are told a
			// level loaded, with index 0.
			UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName("SC_TitleScreen"));
			MusicPlayer.GetInstance().OnLevelWasLoaded(0);

			if (GetPlayerInfo())
				GetPlayerInfo().OnLevelWasLoaded(0);

			if (MainScreen.GetInstance() != null)
				MainScreen.GetInstance().SetHolidayTitle(REMOTE_Holiday);

			UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();			
			yield return new WaitForEndOfFrame();

			// Unused assets are unloaded and a GC is forced after the switch. The Game object
			// survives this because of NoCleaning.
			yield return Resources.UnloadUnusedAssets();
			System.GC.Collect();

			isLoadingScene = false;
			IsLoadingTitle = false;
			IsLeavingMission = false;
		}
	}

	public virtual void DelayPAXLoad()
	{
		// The hub is reloaded and then told that the player entered.
		LoadHub();
		if (HubControl.GetInstance())
			HubControl.GetInstance().PlayerEnteredHub();
	}

	[NonSerialized]
	public static bool startNewGame = false;

	public static void ReturnToTitle(GameObject s)
	{
		bool k = true;
		IsLoadingTitle = true;
		// A wiped party takes the wipe path. Otherwise the mission is failed and destroyed, and
		// the autosave-and-title path runs.
		if (_partyHasWiped == k)
		{
			_partyHasWiped = false;
			ReturnToTitle_Wipe(s);
		}
		else
		{
			GetPlayerInfo().DeleteMissionMail();
			if (GetMission() != null)
			{
				GetMission().FailMissionInstantly();
				Destroy(GetMission().gameObject);
			}
			ReleaseTimeScale();
			DoAutoSaveAndLoadTitle();
		}
	}

	public static void ReturnToTitle()
	{
		bool ironmode = true;
		// The same flow as the overload above, without a sender.
		if (_partyHasWiped == ironmode)
		{
			_partyHasWiped = false;
			ReturnToTitle_Wipe(null);
			ReleaseTimeScale();
		}
		else
		{
			GetPlayerInfo().DeleteMissionMail();
			if (GetMission() != null)
			{
				GetMission().FailMissionInstantly();
				Destroy(GetMission().gameObject);
			}
			ReleaseTimeScale();
			DoAutoSaveAndLoadTitle();
		}
	}

	public static void ReturnToTitle_NewGame()
	{
		bool ironmode = true;
		// On a mission, the mission is failed and destroyed. At the hub, an ironmode player is
		// saved first. Then the title loads.
		GetPlayerInfo().DeleteMissionMail();
		if (GetMission() != null) // On mission
		{
			GetMission().FailMissionInstantly();
			Destroy(GetMission().gameObject);
			IsLeavingMission = true;
		}
		else if (GetPlayerInfo()) // At hub
		{
			if (GetPlayerInfo().Settings.Ironmode == ironmode)
				DoIronmodeSave();
		}
		ReleaseTimeScale();
		LoadTitleScreen();
	}

	public static void MissionSave_QuitGame()
	{
		// This resets combat and time before quitting and writes no save itself.
		InCombat = false;
		ReleaseTimeScale();
		IsLeavingMission = true;
		IsQuitting = true;
		Application.Quit();
	}

	public static void MissionSave_ReturnToTitle()
	{
		InCombat = false;
		ReleaseTimeScale();
		LoadTitleScreen();
		// The mission is destroyed after the title load starts.
		if (GetMission())
			Destroy(GetMission().gameObject);
	}

	public static void Quit_NewGame()
	{
		ReleaseTimeScale();
		IsLeavingMission = true;
		IsQuitting = true;
		Application.Quit();
	}

	public static void Quit()
	{
		ReleaseTimeScale();
		// Destroy is deferred to the end of the frame, so GetMission still returns the mission
		// inside DoAutoSaveAndQuit, which then takes its on-mission branch.
		GetPlayerInfo().DeleteMissionMail();
		if (GetMission() != null)
		{
			GetMission().FailMissionInstantly();
			Destroy(GetMission().gameObject);
		}
		DoAutoSaveAndQuit();
	}

	public virtual Material GetDefaultSkybox()
	{
		return defaultSkyboxMaterial;
	}

	public static MiniMap GetMiniMap()
	{
		// The minimap is cached on first use. A destroyed one tests null and is looked up again.
		if (GetInstance()._miniMap == null)
			GetInstance()._miniMap = MiniMap.GetInstance();
		return GetInstance()._miniMap;
	}

	void NoCleaning(GameObject Obj)
	{
		// DontDestroyOnLoad keeps the object across scene loads, and the hide flag keeps
		// UnloadUnusedAssets from unloading it.
		Obj.hideFlags = HideFlags.DontUnloadUnusedAsset;
		DontDestroyOnLoad(Obj);
	}



	public virtual void Awake()
	{
		MapFoo = null;

		// Only a reported 0x0 resolution triggers the fallback, which goes fullscreen at the first
		// entry of Screen.resolutions.
		if (UnityEngine.Screen.currentResolution.height == 0) if (UnityEngine.Screen.currentResolution.width == 0)
		{
			Debug.Log("Resolution fail! Setting to lowest supported");
			var resolutions = UnityEngine.Screen.resolutions;
			UnityEngine.Screen.SetResolution(resolutions[0].width, resolutions[0].height, true);
		}

		// High background priority speeds the async scene loads used for the title screen.
		Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.High;

		NoCleaning(this.gameObject);

		// Register _characterLeveling
		_characterLeveling = GetComponentInChildren<CharacterLeveling>();
		if (_characterLeveling == null)
			Debug.LogError("Character Leveling component not found!");
	}

	public virtual void Start()
	{
		Initialize();
	}

	public static void Initialize()
	{
		Game game = GetInstance();

		// The PlayerInfo is found or created once. The fast-combat preference defaults to 0, and a
		// value of 1 selects 1.5x combat speed, anything else 1x.
		if (game._playerInfo == null)
			game._playerInfo = game.FindPlayerInfo();

		if (!PlayerPrefs.HasKey("PREF_fastCombat")) PlayerPrefs.SetInt("PREF_fastCombat", 0);
		if (PlayerPrefs.GetInt("PREF_fastCombat") == 1) SetCombatTimeSpeed(FastCombatSpeed);
		else SetCombatTimeSpeed(DefaultTimeSpeed);

		if (!hotkeys)
			hotkeys = GameObject.Find("cObject");

		// The Chroma effect object is created only when Chroma is in use and the prefab is
		// assigned. ChromaControl is initialised either way.
		if (ChromaControl.Using())
		{
			if (game.ChromaObject)
			{
				GameObject chroma = Instantiate(game.ChromaObject);
				chroma.transform.SetParent(game.transform);
				chroma.GetComponent<ChromaEffectControl>().Initialize();
			}
			ChromaControl.Initialize();
		}
	}

	private PlayerInfo FindPlayerInfo()
	{
		// A PlayerInfo already in the scene is reused. Otherwise one is made from the prefab and
		// given a new party.
		PlayerInfo result = (PlayerInfo)FindObjectOfType(typeof(PlayerInfo));
		if (result == null)
		{
			result = Instantiate(PlayerInfoPrefab);
			result.Party.GenerateNewPlayerParty();
		}

		return result;
	}

	public static Game GetInstance()
	{
		// The instance is found the first time and renamed "Core". The result is null when no Game
		// exists.
		if (_instance == null)
		{
			_instance = (Game)FindObjectOfType(typeof(Game));
			if (_instance != null && _instance.gameObject != null)
				_instance.gameObject.name = "Core";
		}

		return _instance;
	}
	
	public virtual void Main() {}
}
