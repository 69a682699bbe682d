/*
 * Holds one run's player state on a GameObject that survives scene loads: party, inventory, stash,
 * story progression, settings, mail, vendor stock and queued story changes. It also converts that
 * state to and from a PlayerInfoData save record. Serialize gathers data from the party,
 * inventory, stash, FactionManager, StoryProgression and HackingControl. LoadFrom instantiates a
 * prefab and Deserialize rebuilds those children under it. Each of five vendors, chosen by a shop
 * string, has a saved item list plus a flag marking a deliberately empty stock, and NewGenSeed
 * clears all five at once. Reputation, progression and key changes wait in queues until
 * CueChange_Commit applies them, and a mission save carries the queues along.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

[System.Serializable]
public class PlayerInfo : MonoBehaviour
{
	public GameplaySettings Settings = new GameplaySettings();
	public PlayerParty Party;
	public PlayerInventory Inventory;
	public PlayerStash Stash;
	/// <summary>
	/// Looked up by SetPlayerSprites, which matches an entry's tag against a character's
	/// SpriteSetTag; null entries are skipped.
	/// </summary>
	[SerializeField] private List<PlayerSpriteSet> playerSprites = new List<PlayerSpriteSet>();
	public StoryProgression Progression;

	public Sprite shootSprite, meleeSprite;

	public Mission tutorialMission;

	public int ProgressionIndex = 0;
	/// <summary>
	/// -1 means no seed has been drawn yet. GetMissionGenSeed treats both -1 and 0 as unset and
	/// draws a new one on demand.
	/// </summary>
	private float missionGenSeed = -1;
	public int PlaythroughIndex = 1;
	public int FLAG_Complete = 0;
	/// <summary>
	/// Kept here and also mirrored into the progression key "ProtoUnlocked" by UnlockTheProto.
	/// Deserialize only ever raises it from save data and never lowers it.
	/// </summary>
	private bool ProtoUnlocked = false;

	public bool DEBUG_PaxMode = false;
	public int DEBUG_ProgressionIndex = 100;
	public List<string> PermadeathClasses = new List<string>();

	/// <summary>
	/// Queued reputation changes. They take effect only in CueChange_Commit, and a mission save
	/// stores them by faction name.
	/// </summary>
	private List<CueChange_Rep> CueChange_Reps = new List<CueChange_Rep>();
	private List<CueChange_Prog> CueChange_Progs = new List<CueChange_Prog>();
	private List<CueChange_Key> CueChange_Keys = new List<CueChange_Key>();

	/// <summary>
	/// Cached lazily by the notification methods, so a missing notifier is looked up again on every
	/// later call.
	/// </summary>
	private TpNotifier tpNotifier;

	private AsyncOperation asyncDelay;

	/// <summary>
	/// Live vendor for the "talrie" shop. At save time it is used only when no saved list for that
	/// shop exists and it reports modified stock.
	/// </summary>
	private UIVendor ref_shop;
	private List<InventoryItem> saved_shopItems = new List<InventoryItem>();
	/// <summary>
	/// Separates "stock was sold out" from "never stocked". When this is true, HasSavedInventoryFor
	/// reports saved stock even if the list is empty.
	/// </summary>
	private bool shopSavedEmpty = false;

	private UIVendor ref_medbay;
	private List<InventoryItem> saved_medbayItems = new List<InventoryItem>();
	private bool medbaySavedEmpty = false;

	private UIVendor ref_blackmarket;
	private List<InventoryItem> saved_blackmarketItems = new List<InventoryItem>();
	private bool blackmarketSavedEmpty = false;

	private UIVendor ref_hackshop;
	private List<InventoryItem> saved_hackshopItems = new List<InventoryItem>();
	private bool hackshopSavedEmpty = false;

	private UIVendor ref_eontrader;
	private List<InventoryItem> saved_eontraderItems = new List<InventoryItem>();
	private bool eontraderSavedEmpty = false;

	public bool isLoadingSave = false;

	public MailItem MailItemPrefab;
	/// <summary>
	/// Mail held here while no MailSystem is present, such as during a mission or before the hub
	/// loads. Entries are GameObjects parented under this object.
	/// </summary>
	public List<MailItem> mailItems = new List<MailItem>();

	/// <summary>
	/// Set by LoadFrom when a save is loaded straight into the hub. While it is true,
	/// CopyMailToMailSystem does nothing, so the hub load performs the copy instead.
	/// </summary>
	public bool loadingInHub = false;

	private int boozeCharacters = 0;
	/// <summary>
	/// True only while at least four living selected characters have the BOOZE syndrome.
	/// MissionStart sets it, PubCrawlCheck re-checks it, and MissionComplete reads it and then
	/// resets it.
	/// </summary>
	private bool pubCrawl = false;

	public PlayerCharacter HACK_prefab;
	/// <summary>
	/// Single lazily built hack character shared by every entry that GetHackPrograms returns.
	/// </summary>
	private PlayerCharacter HACK_instance;

	public List<InventoryItem> DEBUG_giveItems = new List<InventoryItem>();
	public InventoryItem DEBUG_giveItem;
	public int DEBUG_giveItemCount = 1;

	// Use this for initialization
	public void Start()
	{
		// Clears any inspector-assigned value so no debug item is given when play starts.
		DEBUG_giveItem = null;
		// Marks this object to survive scene loads. Everything later parented under it persists
		// too, including loaded party, inventory, mail and saved shop items.
		NoCleaning(gameObject);
		// This runs on the object's first frame, so it also replaces the "PlayerInfo" name that
		// LoadFrom assigns.
		gameObject.name = "PlayerInfo_Instance";
	}

	private void NoCleaning(GameObject Obj)
	{
		Obj.hideFlags = HideFlags.DontUnloadUnusedAsset;
		DontDestroyOnLoad(Obj);
	}

	/// <summary>
	/// Gives the character the battle and figure sprites of the first set whose tag matches. A
	/// Gender of exactly "Male" picks the male pair, and any other value picks the female pair.
	/// With no match the character's sprites are left unchanged.
	/// </summary>
	public void SetPlayerSprites(PlayerCharacter pc)
	{
		foreach (PlayerSpriteSet ps in playerSprites)
		{
			if (ps != null)
			{
				if (ps.tag == pc.SpriteSetTag)
				{
					if (pc.Gender == "Male")
					{
						pc.BattleSprite = ps.BattleSprite_Male;
						pc.FigureSprite = ps.FigureSprite_Male;
					}
					else
					{
						pc.BattleSprite = ps.BattleSprite_Female;
						pc.FigureSprite = ps.FigureSprite_Female;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Forwards the end of an exploration turn to each non-null selected party member.
	/// </summary>
	public void OnExploreTurnOver()
	{
		foreach (PlayerCharacter pc in Party.SelectedCharacters)
		{
			if (pc != null)
			{
				pc.ExploreTurnOver();
			}
		}
	}

	public void UnlockTheProto()
	{
		ProtoUnlocked = true;
		SetKey("ProtoUnlocked", 1);
	}

	public int GetPlaythroughIndex() { return PlaythroughIndex; }

	/// <summary>
	/// Replaces the saved list for a shop with a new empty one. It does not destroy the old items
	/// or reset the shop's empty flag, which is what sets it apart from ClearShopItems. An unknown
	/// shop name does nothing.
	/// </summary>
	public void EmptyShopList(string shop)
	{
		switch (shop)
		{
			case "talrie": saved_shopItems = new List<InventoryItem>(); break;
			case "medbay": saved_medbayItems = new List<InventoryItem>(); break;
			case "blackmarket": saved_blackmarketItems = new List<InventoryItem>(); break;
			case "hackshop": saved_hackshopItems = new List<InventoryItem>(); break;
			case "eontrader": saved_eontraderItems = new List<InventoryItem>(); break;
		}
	}

	/// <summary>
	/// Destroys the GameObjects of every saved item for the named shop, then resets the list and
	/// the saved-empty flag. After this, HasSavedInventoryFor returns false for that shop until
	/// stock is saved or marked empty again.
	/// </summary>
	public void ClearShopItems(string shop)
	{
		switch (shop)
		{
			case "talrie":
				shopSavedEmpty = false;
				foreach (InventoryItem ii in saved_shopItems)
				{
					if (ii)
					{
						Destroy(ii.gameObject);
					}
				}
				saved_shopItems = new List<InventoryItem>();
				break;

			case "medbay":
				medbaySavedEmpty = false;
				foreach (InventoryItem ii in saved_medbayItems)
				{
					if (ii)
					{
						Destroy(ii.gameObject);
					}
				}
				saved_medbayItems = new List<InventoryItem>();
				break;

			case "blackmarket":
				blackmarketSavedEmpty = false;

				if (saved_blackmarketItems.Count > 0) Debug.Log("Clearing saved_blackmarketItems");

				foreach (InventoryItem ii in saved_blackmarketItems)
				{
					if (ii)
					{
						Destroy(ii.gameObject);
					}
				}
				saved_blackmarketItems = new List<InventoryItem>();
				break;

			case "hackshop":
				hackshopSavedEmpty = false;
				if (saved_hackshopItems.Count > 0) Debug.Log("Clearing saved_hackshopItems");

				foreach (InventoryItem ii in saved_hackshopItems)
				{
					if (ii)
					{
						Destroy(ii.gameObject);
					}
				}
				saved_hackshopItems = new List<InventoryItem>();
				break;

			case "eontrader":
				eontraderSavedEmpty = false;
				if (saved_eontraderItems.Count > 0) Debug.Log("Clearing saved_eontraderItems");

				foreach (InventoryItem ii in saved_eontraderItems)
				{
					if (ii)
					{
						Destroy(ii.gameObject);
					}
				}
				saved_eontraderItems = new List<InventoryItem>();
				break;
		}
	}

	/// <summary>
	/// Reports whether a shop has remembered stock: true if its list has any entries or it was
	/// marked empty through EmptyStock. For example, a sold-out medbay has 0 items but
	/// medbaySavedEmpty set, so the result is true. Unknown or empty shop names return false.
	/// </summary>
	public bool HasSavedInventoryFor(string shop)
	{
		if (shop == string.Empty)
			return false;

		bool ret = false;
		switch (shop)
		{
			case "talrie": if (saved_shopItems != null) if (saved_shopItems.Count > 0 || shopSavedEmpty) ret = true; break;
			case "medbay": if (saved_medbayItems != null) if (saved_medbayItems.Count > 0 || medbaySavedEmpty) ret = true; break;

			case "blackmarket":
				if (saved_blackmarketItems != null)
					if (saved_blackmarketItems.Count > 0 || blackmarketSavedEmpty)
					{
						Debug.Log("TRUE Found " + saved_blackmarketItems.Count + " items for " + shop);
						ret = true;
					}
				break;

			case "hackshop":
				if (saved_hackshopItems != null)
					if (saved_hackshopItems.Count > 0 || hackshopSavedEmpty)
					{
						Debug.Log("TRUE Found " + saved_hackshopItems.Count + " items for " + shop + " - item count: " + saved_hackshopItems.Count);
						Debug.Log("Hackshop saved empty: " + hackshopSavedEmpty);
						ret = true;
					}
				break;

			case "eontrader":
				if (saved_eontraderItems != null)
					if (saved_eontraderItems.Count > 0 || eontraderSavedEmpty)
					{
						Debug.Log("TRUE Found " + saved_eontraderItems.Count + " items for " + shop);
						ret = true;
					}
				break;
		}
		return ret;
	}

	/// <summary>
	/// Returns the live list itself, so changes made by the caller affect the remembered stock.
	/// Unknown shop names return null.
	/// </summary>
	public List<InventoryItem> GetSavedInventoryFor(string shop)
	{
		switch (shop)
		{
			case "talrie": return saved_shopItems;
			case "medbay": return saved_medbayItems;
			case "blackmarket": Debug.Log("Returning " + saved_blackmarketItems.Count + " items for " + shop); return saved_blackmarketItems;
			case "hackshop": Debug.Log("Returning " + saved_hackshopItems.Count + " items for " + shop); return saved_hackshopItems;
			case "eontrader": Debug.Log("Returning " + saved_eontraderItems.Count + " items for " + shop); return saved_eontraderItems;
		}
		return null;
	}

	/// <summary>
	/// Records the vendor UI currently showing a shop. Serialize uses it when that shop has no
	/// saved list.
	/// </summary>
	public void SetShopRef(string shop, UIVendor vendor)
	{
		switch (shop)
		{
			case "talrie": ref_shop = vendor; break;
			case "medbay": ref_medbay = vendor; break;
			case "blackmarket": ref_blackmarket = vendor; break;
			case "hackshop": ref_hackshop = vendor; break;
			case "eontrader": ref_eontrader = vendor; break;
		}
	}

	/// <summary>
	/// Only sets the flag; the item list is left as it is.
	/// </summary>
	public void EmptyStock(string shop)
	{
		switch (shop)
		{
			case "talrie": shopSavedEmpty = true; break;
			case "medbay": medbaySavedEmpty = true; break;
			case "blackmarket": blackmarketSavedEmpty = true; break;
			case "hackshop": hackshopSavedEmpty = true; break;
			case "eontrader": eontraderSavedEmpty = true; break;
		}
	}

	/// <summary>
	/// Collects every item the player holds: inventory, stash, each party member's equipped gear
	/// and the items attached to mail. Missing inventory, stash or party are skipped. Mail comes
	/// from GetMailItems, so its source depends on whether a mission is running.
	/// </summary>
	public List<InventoryItem> GetAllPlayerItems()
	{
		List<InventoryItem> all = new List<InventoryItem>();

		if (Inventory)
		{
			all.AddRange(Inventory.GetItems());
			Debug.Log("Added " + Inventory.GetItems().Count + " items from player inventory");
		}
		if (Stash)
		{
			all.AddRange(Stash.GetItems());
			Debug.Log("Added " + Stash.GetItems().Count + " items from player stash");
		}
		if (Party)
		{
			foreach (PlayerCharacter pc in Party.AllCharacters)
			{
				if (pc)
				{
					all.AddRange(pc.Inventory.GetEquippedGear());
					Debug.Log("Added " + pc.Inventory.GetEquippedGear().Count + " items equipped on " + pc.GetName());
				}
			}
		}


		all.AddRange(GetMailItems());
		Debug.Log("Added " + GetMailItems().Count + " items in mail");
		return all;
	}

	public void SetKey(string s, int to)
	{
		if (Progression) Progression.SetKey(s, to);
	}

	/// <summary>
	/// Unlike SetKey and HasKey, this reads Progression without checking that it exists.
	/// </summary>
	public int GetKey(string s)
	{
		return Progression.GetKey(s);
	}

	public bool HasKey(string s)
	{
		if (Progression) return Progression.HasKey(s);
		return false;
	}

	/// <summary>
	/// Resolves an entered passcode and records the outcome on the vendor menu. A code stored in
	/// this run's progression keys counts as used once its value is 1 or more, and otherwise pays
	/// out. Codes that are not local are then checked against the game's reward keys, and finally
	/// against the game's key string, where a match also marks the code as a backer code. Anything
	/// else leaves codeFound false.
	/// </summary>
	public void ParsePasscode(string s, Menu_Vendor m)
	{
		Game game = Game.GetInstance();

		// The substitution is applied before every lookup, so the local, reward-key and key-string
		// checks all see the replaced text.
		s = s.Replace("TORRID", "LURID");

		// local
		if (Progression.HasKey(s))
		{
			m.codeFound = true;
			if (Progression.GetKey(s) >= 1)
			{
				m.codeUsed = true;

			}
			else
			{
				RewardItem(s);
			}

			// global
		}
		else if (game.HasRewardKey(s))
		{
			m.codeFound = true;
			RewardItem(s);

		}
		else if (game.GetKeyString().Contains(s))
		{
			m.codeFound = true;
			m.isBackerCode = true;
			RewardItem(s);


		}
		else
		{
			m.codeFound = false;
		}

	}

	/// <summary>
	/// Pays out the reward through Game, then sets the progression key to 1 so the same code
	/// reports codeUsed next time. Any inventory item tagged with the code is destroyed.
	/// </summary>
	private void RewardItem(string s)
	{
		Game.GetInstance().RewardItem(s);
		Progression.SetKey(s, 1);
		Inventory.DestroyItem(Inventory.GetItemWithTag(s));
	}

	public void AddNewPasscode(string code, List<InventoryItem> items, int credits)
	{
		Game.GetInstance().AddPlayerInfoItem(code, items, credits);
	}

	public void IsLoadingSave()
	{
		isLoadingSave = true;
	}

	public void SetMissionGenSeed(float s)
	{
		missionGenSeed = s;
	}

	/// <summary>
	/// Lazily draws a seed when none is set. Drawing a seed also clears every saved shop's stock,
	/// so vendors restock for the new seed.
	/// </summary>
	public float GetMissionGenSeed()
	{
		if (missionGenSeed == 0)
		{
			NewGenSeed();
		}
		if (missionGenSeed == -1)
		{
			NewGenSeed();
		}
		return missionGenSeed;
	}


	/// <summary>
	/// Entries stay unique, so a class is recorded at most once.
	/// </summary>
	public void AddPermadeathClass(string s)
	{
		if (!PermadeathClasses.Contains(s))
		{
			PermadeathClasses.Add(s);
		}
	}

	public bool PermadeathCheck(string s)
	{
		return PermadeathClasses.Contains(s);
	}

	/// <summary>
	/// Drops all five vendors' remembered stock, then takes the current wall-clock millisecond as
	/// the seed, a value from 0 to 999. At 12:00:00.437 the seed becomes 437. A reading of exactly
	/// 0 leaves a seed that GetMissionGenSeed will treat as unset on its next call.
	/// </summary>
	public void NewGenSeed()
	{
		ClearShopItems("talrie");
		ClearShopItems("medbay");
		ClearShopItems("blackmarket");
		ClearShopItems("hackshop");
		ClearShopItems("eontrader");

		System.DateTime myDateTime = System.DateTime.Now;
		missionGenSeed = myDateTime.Millisecond;
	}

	
	public void ShowTpNotification()
	{
		if (!tpNotifier) tpNotifier = TpNotifier.GetInstance();
		if (tpNotifier) tpNotifier.Show();
	}

	public void HideTpNotification()
	{
		if (!tpNotifier) tpNotifier = TpNotifier.GetInstance();
		if (tpNotifier) tpNotifier.Hide();
	}

	/// <summary>
	/// During a mission the mail held on this object is used. Otherwise the items come from the
	/// MailSystem's mail, and the result is empty if there is no MailSystem.
	/// </summary>
	public List<InventoryItem> GetMailItems()
	{
		List<InventoryItem> all = new List<InventoryItem>();

		if (Game.GetMission())
		{
			foreach (MailItem mail in mailItems)
			{
				if (mail)
				{
					all.AddRange(mail.items);
				}
			}
		}
		else
		{
			MailSystem ms = MailSystem.GetInstance();
			if (ms)
			{
				foreach (MailItem mail in ms.MailItems)
				{
					if (mail)
					{
						all.AddRange(mail.items);
					}
				}
			}
		
		}
		return all;
	}

	/// <summary>
	/// Unity scene-load callback. Held mail is dropped on the title screen. In the hub,
	/// loadingInHub is cleared before the copy so mail held here moves into the hub's MailSystem.
	/// The save-loading flag is cleared at the end of every load.
	/// </summary>
	public void OnLevelWasLoaded(int level)
	{
		if (SceneManager.GetActiveScene().name == "SC_TitleScreen")
		{
			mailItems = new List<MailItem>();
		}

		if (SceneManager.GetActiveScene().name == "StarCrawlers_Hub")
		{
			loadingInHub = false;
			CopyMailToMailSystem(MailSystem.GetInstance());
		}

		if (TpNotifier.GetInstance())
		{
			TpNotifier.GetInstance().PointCheck();
		}

		isLoadingSave = false;
	}

	/// <summary>
	/// Takes a shallow copy of the list, so the MailItem objects are shared with the MailSystem
	/// while the list itself is separate.
	/// </summary>
	public void CopyMailFromMailSystem(List<MailItem> list)
	{
		mailItems = new List<MailItem>(list);
	}

	public void CopyMailToMailSystem(MailSystem m)
	{
		// dont copy mail if we are in a mission, as the mail info should already be in MailSystem from a save file load, once inside a mission
		if (Game.ExecutingMissionLoad) return;

		// dont copy if we are loading on Boot or Continue.. let MailSystem get the memo, and we wont lose it in  CopyMailFromMailSystem()
		if (loadingInHub) return;

		// Hands each held mail to the MailSystem and then empties the local list, so each mail
		// lives in only one place. A null MailSystem skips every entry, yet the list is still
		// emptied.
		foreach (MailItem mail in mailItems)
		{
			if (mail && m)
			{
				m.CreateMail(mail);
			}
		}
		mailItems = new List<MailItem>();
	}

	/// <summary>
	/// Wraps a single item in a list and forwards it to CreateMail.
	/// </summary>
	public void CreateMail_SingleItem(InventoryItem item, int credits, string message, string senderName, string subject, bool preserveOnFail)
	{
		List<InventoryItem> list = new List<InventoryItem>();
		list.Add(item);
		CreateMail(list, credits, message, senderName, subject, preserveOnFail);
	}

	/// <summary>
	/// Builds a mail object from the prefab. Items are reparented under it with unit scale and z
	/// set to 0, and the mail itself is parented under this persistent object. When preserveOnFail
	/// is false the mail is flagged onMission, which lets DeleteMissionMail remove it. A null item
	/// list becomes an empty one.
	/// </summary>
	public void CreateMail(List<InventoryItem> items, int credits, string message, string senderName, string subject, bool preserveOnFail)
	{
		MailItem mail = Instantiate(MailItemPrefab);
		mail.onMission = !preserveOnFail;

		if (items == null) items = new List<InventoryItem>();
		mail.items = items;

		foreach (InventoryItem item in items)
		{
			if (item)
			{
				item.transform.SetParent(mail.gameObject.transform, false);
				item.gameObject.transform.localScale = Vector3.one;
				Vector3 itemPos = item.gameObject.transform.localPosition;
				itemPos.z = 0;
				item.gameObject.transform.localPosition = itemPos;
			}
		}

		mail.credits = credits;
		mail.message = message;
		mail.senderName = senderName;
		mail.subject = subject;

		mail.gameObject.transform.SetParent(gameObject.transform, false);
		mail.gameObject.transform.localScale = Vector3.one;
		Vector3 mailPos = mail.gameObject.transform.localPosition;
		mailPos.z = 0;
		mail.gameObject.transform.localPosition = mailPos;

		// The mail is first stored here. If a MailSystem exists it is taken back out and handed
		// over, so it is held in one place only.
		mailItems.Add(mail);

		// copy to Mailbox it shortcut if needed
		if (MailSystem.GetInstance())
		{
			mailItems.Remove(mail);
			MailSystem.GetInstance().CreateMail(mail);
		}
	}

	// cleanup mail on new mission load, as we are checking old items in players inventory
	public void DeleteMissionMail()
	{
		// Targets only mail created with preserveOnFail false. Those objects are destroyed but
		// their entries stay in mailItems, where later null checks skip them.
		bool onMission = true;
		foreach (MailItem mail in mailItems)
		{
			if (mail && (mail.onMission == onMission))
			{
				Destroy(mail.gameObject);
			}
		}
	}

	/// <summary>
	/// Re-checks an active pub crawl. The crawl ends if no mission is running, if the living
	/// selection list is null, or if fewer than four living selected characters still have the
	/// BOOZE syndrome. With five living, three of them drunk, the count is 3 and the crawl fails.
	/// </summary>
	public void PubCrawlCheck()
	{
		if (!pubCrawl) return;

		if (!Game.GetMission())
		{
			pubCrawl = false;
		}
		else
		if (Party.GetSelectedCharacters_Living() == null)
		{
			pubCrawl = false;
		}
		else
		{
			boozeCharacters = 0;
			foreach (Character c in Party.GetSelectedCharacters_Living())
			{
				if (c)
				{
					if (c.HasSyndrome("BOOZE"))
					{
						boozeCharacters++;
					}
				}
			}
			if (boozeCharacters < 4)
			{
				Debug.Log("Pub Crawl FAILED! Only " + boozeCharacters + " drunk characters alive");
				pubCrawl = false;
			}
			else Debug.Log("4+ drunk crawlers found... pub crawl is still on!");
		}
	}

	/// <summary>
	/// Starts a mission for the party and for each living selected character. Each character gets
	/// the SM_MissionStart message, every child Ability is started, each equipped item fires its
	/// mission-start event, and each Syndrome component is restarted. A pub crawl begins when the
	/// BOOZE count reaches 4. The inventory is notified last.
	/// </summary>
	public void MissionStart()
	{
		if (Party) Party.MissionStart();

		boozeCharacters = 0;
		pubCrawl = false;

		foreach (Character c in Party.GetSelectedCharacters_Living())
		{
			if (c)
			{
				c.gameObject.SendMessage("SM_MissionStart", SendMessageOptions.DontRequireReceiver);

				Ability[] allAbilities = c.gameObject.GetComponentsInChildren<Ability>();
				foreach (Ability a in allAbilities)
				{
					if (a) a.MissionStart();
				}

				foreach (InventoryItem item in c.Inventory.GetEquippedGear())
				{
					if (item)
					{
						item.ItemEvent_OnMissionStart(c);
					}
				}

				// reapply persistent syndrome particles
				foreach (Syndrome syn in c.gameObject.GetComponents<Syndrome>())
				{
					if (syn)
					{
						syn.OnMissionStart();
					}
				}

				if (c.HasSyndrome("BOOZE")) boozeCharacters++;
			}
		}

		if (boozeCharacters >= 4)
		{
			Debug.Log("Pub Crawl began!");
			pubCrawl = true;
		}

		if (Inventory) Inventory.MissionStart();
	}

	/// <summary>
	/// Refreshes the crawl state first, so only a party that is still at least four drunk and alive
	/// counts. The achievement also needs the game difficulty setting and the mission's difficulty
	/// modifier each to be at least 1. The crawl flag is always reset afterwards.
	/// </summary>
	public void MissionComplete()
	{
		PubCrawlCheck();

		if (pubCrawl == true)
		{
			Debug.Log("1. Pub Crawl == true");
			Debug.Log("2. Settings.GetDifficulty() = " + Settings.GetDifficulty() + " (need >= 1)");
			Debug.Log("3. Game.GetMission().GetDifficultyMod() = " + Game.GetMission().GetDifficultyMod() + " (need >= 1)");
			if ((Settings.GetDifficulty() >= 1) && (Game.GetMission().GetDifficultyMod() >= 1))
			{
				Debug.Log("Pub Crawl achieved!");
				AchievementControl.GetAchievement("ACH_PUB_CRAWL");
			}

		}
		pubCrawl = false;
	}

	/// <summary>
	/// Replaces the run with a fixed debug setup. It builds a 5-member party, wipes story missions,
	/// completed missions and story flags, queues the single "PAX_Privateer" story mission, sets
	/// the progression index to -1 and empties the inventory. A sound plays and the hub runs its
	/// matching dialog if a hub is present.
	/// </summary>
	public void DEBUG_DoPAX()
	{
		Debug.Log("PAX MODE ACTIVE!");

		

		// create a simple party
		Game.GetPlayerInfo().Party.GenerateDebugPaxParty(5);

		// make sure progression is clean
		Progression.ClearStoryMissons();
		Progression.WipeCompletedMissions();
		Progression.ClearStoryFlags();
		Progression.DEBUG_AddStoryMission("PAX_Privateer");

		ProgressionIndex = -1;

		// make sure inventory is empty
		Inventory.WipeInventory();

		DEBUG_PaxMode = true;

		MusicPlayer mp = MusicPlayer.GetInstance();
		mp.PlayUiSound("event:/abilities/prototype/haiku");

		// do special dialog
		if (HubControl.GetInstance()) HubControl.GetInstance().DEBUG_DoPAX();
	}


	/// <summary>
	/// Applies every queued change and then empties each queue: reputation first, then progression
	/// index, then progression keys. Within a queue, order matters: a set of 5 followed by an
	/// adjust of +2 leaves the index at 7, while the reverse order leaves it at 5. Reputation
	/// entries without a faction are skipped.
	/// </summary>
	public void CueChange_Commit()
	{
		// adjust rep
		foreach (CueChange_Rep ccr in CueChange_Reps)
		{
			if (ccr == null) continue;
			if (!ccr.faction) continue;

			FactionManager.GetInstance().AdjustReputation(ccr.faction, ccr.amount);
		}
		CueChange_Reps = new List<CueChange_Rep>();


		// adjust prog
		foreach (CueChange_Prog ccp in CueChange_Progs)
		{
			if (ccp == null) continue;

			if (ccp.isSet)
			{
				SetProgressionIndex(ccp.amount);
			}
			else
			{
				AdjustProgressionIndex(ccp.amount);
			}
		}
		CueChange_Progs = new List<CueChange_Prog>();

		// adjust key
		foreach (CueChange_Key cck in CueChange_Keys)
		{
			if (cck == null) continue;
			if (cck.isSet)
			{
				Progression.SetKey(cck.key, cck.amount);
			}
			else
			{
				Progression.AdjustKey(cck.key, cck.amount);
			}
		}
		CueChange_Keys = new List<CueChange_Key>();
	}

	/// <summary>
	/// Holds a live Faction reference, so it is not written to saves directly; Serialize converts
	/// it to CueChange_RepData.
	/// </summary>
	[System.Serializable]
	private class CueChange_Rep
	{
		public Faction faction;
		public int amount;
	}

	/// <summary>
	/// Save form of a queued reputation change. On load the faction is found again by its internal
	/// name.
	/// </summary>
	[System.Serializable]
	public class CueChange_RepData
	{
		public string factionName;
		public int amount;
	}

	public void CueChange_Add(Faction f, int a)
	{
		CueChange_Rep crep = new CueChange_Rep();
		crep.faction = f;
		crep.amount = a;
		CueChange_Reps.Add(crep);
	}

	/// <summary>
	/// isSet chooses between setting the progression index to amount and adding amount to it.
	/// </summary>
	[System.Serializable]
	public class CueChange_Prog
	{
		public int amount;
		public bool isSet;
	}

	public void CueChange_Add(int a, bool isSet)
	{
		CueChange_Prog cc = new CueChange_Prog();
		cc.amount = a;
		cc.isSet = isSet;
		CueChange_Progs.Add(cc);
	}

	/// <summary>
	/// Saved directly in mission saves. isSet chooses between SetKey and AdjustKey on the named
	/// progression key.
	/// </summary>
	[System.Serializable]
	public class CueChange_Key
	{
		public string key;
		public int amount;
		public bool isSet;
	}

	public void CueChange_Add(string k, int a, bool isSet)
	{
		CueChange_Key cc = new CueChange_Key();
		cc.key = k;
		cc.amount = a;
		cc.isSet = isSet;
		CueChange_Keys.Add(cc);
	}


	
	/// <summary>
	/// Resets the run for a fresh game. It clears triggered events, completed missions and story
	/// flags, and leaves the tutorial as the only static mission. It also resets progression index,
	/// playthrough index, Proto unlock, factions, PAX mode and permadeath classes, and gives
	/// HackingControl its new-game reset.
	/// </summary>
	public void NewGame()
	{
		Game.ClearTriggeredEvents();

		if (Progression)
		{
			Progression.WipeCompletedMissions();
			Progression.StaticMissions = new List<Mission>();
			Progression.StaticMissions.Add(tutorialMission);
			Progression.SetMissionsComplete(0);
		}
		ProtoUnlocked = false;
		PlaythroughIndex = 1;

		Progression.ClearStoryFlags();
		SetProgressionIndex(0);

		if (FactionManager.GetInstance())
		{
			FactionManager.GetInstance().ResetOpStatus();
			FactionManager.GetInstance().LoadDefaultReputations();
		}

		DEBUG_PaxMode = false;
		PermadeathClasses = new List<string>();

		HackingControl.GetInstance().NewGame(this);
	}

	/// <summary>
	/// Like NewGame, except the party is revived and kept and PlaythroughIndex is left unchanged.
	/// Story flags go through the new-game-plus reset instead of a full clear. The mission board is
	/// wiped so it is rebuilt for the reset progression.
	/// </summary>
	public void NewGamePlus()
	{
		Game.ClearTriggeredEvents();
		Party.NewGameRevive();
		if (Progression)
		{
			Progression.WipeCompletedMissions();
			Progression.StaticMissions = new List<Mission>();
			Progression.StaticMissions.Add(tutorialMission);
			Progression.SetMissionsComplete(0);
		}
		ProtoUnlocked = false;

		Progression.NewGamePlusStoryFlags();
		SetProgressionIndex(0);
		// the board was rolled for the loaded save's progression: a new run's board, as a new game's
		if (Menu_MissionSelect.GetInstance()) Menu_MissionSelect.GetInstance().WipeBoard();

		if (FactionManager.GetInstance())
		{
			FactionManager.GetInstance().ResetOpStatus();
			FactionManager.GetInstance().LoadDefaultReputations();
		}

		DEBUG_PaxMode = false;
		PermadeathClasses = new List<string>();

		HackingControl.GetInstance().NewGame(this);
	}

	public void SetProgressionIndex(int amount) { ProgressionIndex = amount; }
	public void AdjustProgressionIndex(int amount) { ProgressionIndex += amount; }
	public int GetProgressionIndex() { return ProgressionIndex; }

	/// <summary>
	/// Destroys any existing hack character and builds a fresh one, so the returned instance starts
	/// from its prefab state and default gear.
	/// </summary>
	public PlayerCharacter ResetHackProgram()
	{
		if (HACK_instance != null)
		{
			PlayerCharacter pnew = HACK_instance;
			Destroy(pnew.gameObject);
			HACK_instance = null;
		}
		HACK_instance = GetHackProgram();
		return HACK_instance;
	}

	/// <summary>
	/// Builds the hack character on first use. It is instantiated from HACK_prefab, parented under
	/// this object so it persists, and equipped with new copies of its class's default weapon,
	/// armor, shield and accessory.
	/// </summary>
	public PlayerCharacter GetHackProgram()
	{
		if (HACK_instance == null)
		{
			HACK_instance = Instantiate(HACK_prefab);
			HACK_instance.InitMobLeveling();
			HACK_instance.transform.SetParent(transform);
			HACK_instance.gameObject.name = "HACK_Player_Core";
			InventoryItem newItem = null;
			newItem = Instantiate(HACK_instance.Class.DefaultWeapon);
			HACK_instance.Inventory.Equip(newItem, false, true);

			newItem = Instantiate(HACK_instance.Class.DefaultArmor);
			HACK_instance.Inventory.Equip(newItem, false, true);

			newItem = Instantiate(HACK_instance.Class.DefaultShield);
			HACK_instance.Inventory.Equip(newItem, false, true);

			newItem = Instantiate(HACK_instance.Class.DefaultAccessory);
			HACK_instance.Inventory.Equip(newItem, false, true);
		}
		return HACK_instance;
	}

	/// <summary>
	/// Syncs the shared hack character's max and current HP from progression keys. It then returns
	/// it repeated HACK_CORES times, with at least one entry. With HACK_CORES 3 the list holds
	/// three references to the same object, and with 0 it holds one.
	/// </summary>
	public List<PlayerCharacter> GetHackPrograms()
	{
		if (HACK_instance == null) GetHackProgram();

		HACK_instance.SetMaxHealth(GetKey("HACK_HP_MAX"));
		HACK_instance.SetCurrentHp(GetKey("HACK_HP"));

		List<PlayerCharacter> ret = new List<PlayerCharacter>();

		int count = GetKey("HACK_CORES");
		if (count < 1) count = 1;

		while (count > 0)
		{
			ret.Add(HACK_instance);
			count--;
		}

		return ret;
	}

	/// <summary>
	/// Sprite choices for one SpriteSetTag, with separate battle and figure sprites per gender.
	/// </summary>
	[System.Serializable]
	private class PlayerSpriteSet
	{
		public string tag;
		public Sprite BattleSprite_Male;
		public Sprite FigureSprite_Male;
		public Sprite BattleSprite_Female;
		public Sprite FigureSprite_Female;
	}

#region Saving and Loading
	/// <summary>
	/// Builds a PlayerInfoData from the current run. Vendor stock is written per shop: a remembered
	/// list (or empty flag) is written first and then the live vendor reference is cleared. A live
	/// vendor with modified stock is used only when no list was written. Queued cue changes are
	/// included only when Game.ExecutingMissionSave is set.
	/// </summary>
	public object Serialize()
	{
		PlayerInfoData ret = new PlayerInfoData();

		// basic data
		ret.Party = Party.Serialize();
		ret.Inventory = Inventory.Serialize();
		ret.Stash = Stash.Serialize();
		ret.Factions = FactionManager.GetInstance().Serialize();
		ret.Progression = Progression.Serialize();
		ret.Settings = Settings;
		ret.Hacking = HackingControl.GetInstance().Serialize();

		ret.PermadeathClasses = new List<string>();
		foreach (string s in PermadeathClasses)
		{
			// Null or empty class names are dropped from the save.
			if (!string.IsNullOrEmpty(s))
			{
				ret.PermadeathClasses.Add(s);
			}
		}

		ret.ProgressionIndex = ProgressionIndex;
		ret.missionGenSeed = missionGenSeed;

		ret.ProtoUnlocked = ProtoUnlocked;

		// code items
		foreach (CodeItem code in Game.GetInstance().GetPlayerInfoItems())
		{
			if (code == null) continue;
			CodeItemData cdata = new CodeItemData();
			cdata.passcode = code.passcode;
			cdata.credits = code.credits;
			foreach (InventoryItem item in code.items)
			{
				if (item)
				{
					cdata.ItemDatas.Add(item.Serialize());
				}
			}
			ret.CodeItemDatas.Add(cdata);
		}

		// mail
		if (MailSystem.GetInstance())
		{
			// Pulls the MailSystem's current mail into mailItems first, so the save reflects the
			// mailbox rather than a stale local list.
			CopyMailFromMailSystem(MailSystem.GetInstance().MailItems);
		}

		foreach (MailItem mail in mailItems)
		{
			if (mail)
			{
				ret.MailDatas.Add(mail.Serialize());
			}
		}

		// Saves stay at a playthrough index of at least 1, matching the clamp in Deserialize.
		if (PlaythroughIndex < 1) PlaythroughIndex = 1;
		ret.PlaythroughIndex = PlaythroughIndex;

		ret.FLAG_Complete = FLAG_Complete;

		// save last shop items
		if (saved_shopItems != null)
			if (saved_shopItems.Count > 0 || shopSavedEmpty)
			{
				List<object> itemDatas = new List<object>();

				foreach (InventoryItem item in saved_shopItems)
				{
					if (item)
					{
						itemDatas.Add(item.Serialize());
					}
				}

				ret.ShopData = itemDatas;
				ret.ShopSavedEmpty = shopSavedEmpty;
				// Clearing the reference stops the live-vendor check below from overwriting the
				// stock written from the saved list.
				ref_shop = null;
			}
		if (ref_shop && ref_shop.GetStockModified())
		{
			ret.ShopData = ref_shop.GetShopSaveData();
			ret.ShopSavedEmpty = ref_shop.GetStockEmpty();
		}

		// save last shop items
		if (saved_medbayItems != null)
			if (saved_medbayItems.Count > 0 || medbaySavedEmpty)
			{
				List<object> itemDatas = new List<object>();

				foreach (InventoryItem item in saved_medbayItems)
				{
					if (item)
					{
						itemDatas.Add(item.Serialize());
					}
				}

				ret.MedbayData = itemDatas;
				ret.MedbaySavedEmpty = medbaySavedEmpty;
				ref_medbay = null;
			}
		if (ref_medbay && ref_medbay.GetStockModified())
		{
			ret.MedbayData = ref_medbay.GetShopSaveData();
			ret.MedbaySavedEmpty = ref_medbay.GetStockEmpty();
		}

		// save last shop items
		if (saved_blackmarketItems != null)
			if (saved_blackmarketItems.Count > 0 || blackmarketSavedEmpty)
			{
				List<object> itemDatas = new List<object>();

				foreach (InventoryItem item in saved_blackmarketItems)
				{
					if (item)
					{
						itemDatas.Add(item.Serialize());
					}
				}

				ret.BlackmarketData = itemDatas;
				ret.BlackmarketSavedEmpty = blackmarketSavedEmpty;
				ref_blackmarket = null;
			}

		// save last shop items
		if (saved_hackshopItems != null)
			if (saved_hackshopItems.Count > 0 || hackshopSavedEmpty)
			{
				List<object> itemDatas = new List<object>();

				foreach (InventoryItem item in saved_hackshopItems)
				{
					if (item)
					{
						itemDatas.Add(item.Serialize());
					}
				}

				ret.HackshopData = itemDatas;
				ret.HackshopSavedEmpty = hackshopSavedEmpty;
				ref_hackshop = null;
			}
		if (ref_blackmarket && ref_blackmarket.GetStockModified())
		{
			ret.BlackmarketData = ref_blackmarket.GetShopSaveData();
			ret.BlackmarketSavedEmpty = ref_blackmarket.GetStockEmpty();
		}

		if (ref_hackshop && ref_hackshop.GetStockModified())
		{
			ret.HackshopData = ref_hackshop.GetShopSaveData();
			ret.HackshopSavedEmpty = ref_hackshop.GetStockEmpty();
		}

		// save last shop items
		if (saved_eontraderItems != null)
			if (saved_eontraderItems.Count > 0 || eontraderSavedEmpty)
			{
				List<object> itemDatas = new List<object>();

				foreach (InventoryItem item in saved_eontraderItems)
				{
					if (item)
					{
						Debug.Log("PI is saving eontrader item: " + item.GetDisplayName());
						itemDatas.Add(item.Serialize());
					}
				}

				ret.EonTraderData = itemDatas;
				ret.EonTraderSavedEmpty = eontraderSavedEmpty;
				ref_eontrader = null;
			}
		if (ref_eontrader && ref_eontrader.GetStockModified())
		{
			Debug.Log("eontrader " + ref_eontrader.gameObject + " has modified stock! Saving it...");
			ret.EonTraderData = ref_eontrader.GetShopSaveData();
			ret.EonTraderSavedEmpty = ref_eontrader.GetStockEmpty();
		}

		// Only a mission save carries the uncommitted cue queues. A hub save leaves them out and
		// IsMissionSave false.
		if (Game.ExecutingMissionSave == true)
		{
			ret.IsMissionSave = true;
		
			ret.CueChanges = new List<object>();

			// cue reps
			foreach (CueChange_Rep ccr in CueChange_Reps)
			{
				if (ccr == null) continue;
				if (!ccr.faction) continue;

				CueChange_RepData ccrData = new CueChange_RepData();
				ccrData.factionName = ccr.faction.GetInternalName();
				ccrData.amount = ccr.amount;

				ret.CueChanges.Add(ccrData);
			}

			ret.CueChange_Keys = new List<object>();
			
			// cue key
			foreach (CueChange_Key cck in CueChange_Keys)
			{
				if (cck == null) continue;
				ret.CueChange_Keys.Add(cck);
	
			}

			ret.CueChange_Progs = new List<object>();

			// cue progs
			foreach (CueChange_Prog ccp in CueChange_Progs)
			{
				if (ccp == null) continue;
				ret.CueChange_Progs.Add(ccp);
			}
		}
		else
		{
			ret.IsMissionSave = false;
		}


		return ret;
	}
	

	/// <summary>
	/// Rebuilds state from a PlayerInfoData into this object, which LoadFrom has just instantiated.
	/// Party, inventory, stash, faction manager and progression are loaded and parented under this
	/// object so they persist across scenes. Code items, mail and vendor stock are then rebuilt,
	/// and the cue queues are appended only for a mission save.
	/// </summary>
	public void Deserialize(object dataObject)
	{
		PlayerInfoData data = dataObject as PlayerInfoData;

		// back compat
		PlaythroughIndex = data.PlaythroughIndex;
		// Older saves may hold 0 here, so values below 1 are raised to 1.
		if (PlaythroughIndex < 1) PlaythroughIndex = 1;

		// load in basic data
		CharacterLeveling.SetPlayerInfo(this);
		LevelScaling.SetPlayerInfo(this);

		ProgressionIndex = data.ProgressionIndex;
		missionGenSeed = data.missionGenSeed;

		Party = PlayerParty.LoadFrom(data.Party);
		Party.transform.SetParent(transform);

		Inventory = PlayerInventory.LoadFrom(data.Inventory);
		Inventory.transform.SetParent(transform);

		Stash = PlayerStash.LoadFrom(data.Stash);
		Stash.transform.SetParent(transform);

		// A new FactionManager is created from the resource prefab each load and filled from the
		// save.
		FactionManager newFactionManager = (Instantiate(Resources.Load("Prefabs/LoadedFactionManager")) as GameObject).GetComponent<FactionManager>();
		FactionManager.LoadFrom(newFactionManager, data.Factions);
		newFactionManager.transform.SetParent(transform);

		// catch legacy values
		if (data.ProtoUnlocked) ProtoUnlocked = data.ProtoUnlocked;

		Progression = StoryProgression.LoadFrom(data.Progression, gameObject);

		if (data.Hacking != null)
		{
			HackingControl.GetInstance().LoadFrom((HackingControlData)data.Hacking, this);
		}
		

		// when loading from the start of the game, reset the discovered markers
		if (ProgressionIndex <= 10)
		{
			newFactionManager.ResetDiscovered();
		}

		Settings = data.Settings;

		// Saved permadeath classes are only restored when the loaded settings have permadeath on.
		// Otherwise the list ends up empty. Each restored class present in the party is passed to
		// LoadedPermadeath.
		if (data.PermadeathClasses != null)
		{
			PermadeathClasses = new List<string>();
			if (Settings.Permadeath)
			{
				// init permadeath stuff
				foreach (string s in data.PermadeathClasses)
				{
					if (!string.IsNullOrEmpty(s))
					{
						PermadeathClasses.Add(s);
						if (Party.GetClass(s))
						{
							Party.LoadedPermadeath(Party.GetClass(s));
						}
					}
				}
			}
		}

		// reset mission markers: the board is generated for this player, so it is the game's player from here
		Game.SetPlayerInfo(this);
		if (Menu_MissionSelect.GetInstance()) Menu_MissionSelect.GetInstance().WipeBoard();

		// clear PAX mode incase it was a mission from PAX and we are returning to normal game
		DEBUG_PaxMode = false;

		// fix the blank inv on returning to base
		if (HubControl.GetInstance())
		{
			// Hidden vendor UIs are included through the true argument, so every hub vendor drops
			// its shown stock.
			UIVendor[] uivendors = HubControl.GetInstance().gameObject.GetComponentsInChildren<UIVendor>(true);
			foreach (UIVendor ui in uivendors)
			{
				if (ui)
				{
					ui.WipeInventory();
				}
			}
		}

		// build code items
		Game.GetInstance().ClearPlayerInfoCodeItems();
		if (data.CodeItemDatas != null)
		{
			foreach (object c in data.CodeItemDatas)
			{
				if (c != null)
				{
					LoadCodeItemData(c);
				}
			}
		}

		// build mail
		mailItems = new List<MailItem>();
		if (data.MailDatas != null)
		{
			foreach (object c in data.MailDatas)
			{
				if (c != null)
				{
					LoadMailData(c);
				}
			}
			// Skipped while loadingInHub or a mission load is running. In that case the mail stays
			// here until OnLevelWasLoaded copies it on reaching the hub.
			CopyMailToMailSystem(MailSystem.GetInstance());
		}

		FLAG_Complete = data.FLAG_Complete;

		// load shop items 
		InventoryItem iii = null;

		// A shop's list and flag are replaced only if the save holds data for it. Otherwise the
		// current saved stock is kept. Loaded items are parented under this object so they survive
		// scene changes.
		if (data.ShopData != null)
		{
			saved_shopItems = new List<InventoryItem>();
			foreach (object o in data.ShopData)
			{
				if (o != null)
				{
					iii = InventoryItem.LoadFrom(o);
					saved_shopItems.Add(iii);
					iii.transform.SetParent(gameObject.transform);
				}
			}
			shopSavedEmpty = data.ShopSavedEmpty;
		}


		if (data.MedbayData != null)
		{
			saved_medbayItems = new List<InventoryItem>();
			foreach (object o in data.MedbayData)
			{
				if (o != null)
				{
					iii = InventoryItem.LoadFrom(o);
					saved_medbayItems.Add(iii);
					iii.transform.SetParent(gameObject.transform);
				}
			}
			medbaySavedEmpty = data.MedbaySavedEmpty;
		}

		if (data.BlackmarketData != null)
		{
			saved_blackmarketItems = new List<InventoryItem>();
			foreach (object o in data.BlackmarketData)
			{
				if (o != null)
				{
					iii = InventoryItem.LoadFrom(o);
					saved_blackmarketItems.Add(iii);
					iii.transform.SetParent(gameObject.transform);
				}
			}
			blackmarketSavedEmpty = data.BlackmarketSavedEmpty;
		}

		if (data.HackshopData != null)
		{
			saved_hackshopItems = new List<InventoryItem>();
			foreach (object o in data.HackshopData)
			{
				if (o != null)
				{
					iii = InventoryItem.LoadFrom(o);
					saved_hackshopItems.Add(iii);
					iii.transform.SetParent(gameObject.transform);
				}
			}
			hackshopSavedEmpty = data.HackshopSavedEmpty;
		}

		if (data.EonTraderData != null)
		{
			saved_eontraderItems = new List<InventoryItem>();
			foreach (object o in data.EonTraderData)
			{
				if (o != null)
				{
					iii = InventoryItem.LoadFrom(o);
					saved_eontraderItems.Add(iii);
					iii.transform.SetParent(gameObject.transform);
				}
			}
			eontraderSavedEmpty = data.EonTraderSavedEmpty;
		}

		// execute cue changes only if this was the mission save!
		if (data.IsMissionSave == true)
		{
			// cue changes
			foreach (object o in data.CueChanges)
			{
				if (o != null)
				{
					CueChange_RepData ccrData = o as CueChange_RepData;
					if (ccrData != null)
					{
						CueChange_Rep ccr = new CueChange_Rep();
						ccr.faction = FactionManager.GetInstance().GetFactionByInternalName(ccrData.factionName);
						ccr.amount = ccrData.amount;

						CueChange_Reps.Add(ccr);
					}
				}
			}
			
			// cue key
			foreach (object o in data.CueChange_Keys)
			{
				if (o != null)
				{
					CueChange_Key cck = o as CueChange_Key;
					if (cck != null)
					{
						CueChange_Keys.Add(cck);
					}
				}
			}
			
			// cue progs
			foreach (object o in data.CueChange_Progs)
			{
				if (o != null)
				{
					CueChange_Prog ccp = o as CueChange_Prog;
					if (ccp != null)
					{
						CueChange_Progs.Add(ccp);
					}
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds one passcode reward from save data and registers it with Game, skipping null item
	/// entries.
	/// </summary>
	public void LoadCodeItemData(object dataObject)
	{
		CodeItemData data = dataObject as CodeItemData;

		List<InventoryItem> items = new List<InventoryItem>();

		foreach (object o in data.ItemDatas)
		{
			if (o != null)
			{
				items.Add(InventoryItem.LoadFrom(o));
			}
		}

		Game.GetInstance().AddPlayerInfoItem(data.passcode, items, data.credits);
	}

	/// <summary>
	/// Rebuilds one mail from save data the same way CreateMail builds one, and also restores its
	/// opened state. The mail is only added to mailItems here; Deserialize later decides whether it
	/// moves to the MailSystem.
	/// </summary>
	public void LoadMailData(object dataObject)
	{
		MailData mail = dataObject as MailData;

		MailItem mailItem = Instantiate(MailItemPrefab);

		List<InventoryItem> items = new List<InventoryItem>();
		foreach (object o in mail.ItemDatas)
		{
			if (o != null)
			{
				items.Add(InventoryItem.LoadFrom(o));
			}
		}
		mailItem.items = items;
		foreach (InventoryItem item in items)
		{
			if (item)
			{
				item.transform.SetParent(mailItem.gameObject.transform, false);
				item.gameObject.transform.localScale = Vector3.one;
				Vector3 itemPos = item.gameObject.transform.localPosition;
				itemPos.z = 0;
				item.gameObject.transform.localPosition = itemPos;
			}
		}

		mailItem.credits = mail.credits;
		mailItem.message = mail.message;
		mailItem.senderName = mail.senderName;
		mailItem.subject = mail.subject;
		mailItem.opened = mail.opened;

		mailItem.gameObject.transform.SetParent(gameObject.transform);
		mailItem.gameObject.transform.localScale = Vector3.one;
		Vector3 mailPos = mailItem.gameObject.transform.localPosition;
		mailPos.z = 0;
		mailItem.gameObject.transform.localPosition = mailPos;

		mailItems.Add(mailItem);
	}

	/// <summary>
	/// Creates a new PlayerInfo from the LoadedPlayerInfo resource prefab and fills it from save
	/// data. isHub is recorded before Deserialize runs so mail copying waits for the hub scene.
	/// </summary>
	public static PlayerInfo LoadFrom(object dataObject, bool isHub)
	{
		// the prefab used must be a clone of the default prefab as seen in the Resources/Default folder
		PlayerInfo info = (Instantiate(Resources.Load("Prefabs/LoadedPlayerInfo")) as GameObject).GetComponent<PlayerInfo>();
		info.loadingInHub = isHub;
		info.name = "PlayerInfo";
		info.Deserialize(dataObject);
		return info;
	}
#endregion
}
