/*
 * Runs the title screen and hands the player off to the hub or straight into a saved mission.
 * Awake makes sure one Game instance exists, then after a delay DoStart picks a normal or holiday
 * backdrop room and works out which of Continue, Load and the new-game-plus buttons to show from
 * PlayerPrefs and the saves on disk. Each button handler stores its choice in one of the do* flags
 * and the shared _saveData, then starts LoadHub or LoadMission. This object survives the scene
 * change, so OnLevelWasLoaded can read those flags in the hub, rebuild PlayerInfo and then destroy
 * itself. A separate coroutine plays the title music, sweeps the keyboard lighting and finally
 * shows the remote message of the day.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Boo.Lang.Runtime;
using UnityScript.Lang;
[Serializable]
public class MainScreen : MonoBehaviour
{
	/// <summary>
	/// Used when no holiday is active. DoStart indexes this with Random.Range(0, Length), which is
	/// the int overload with an exclusive upper bound, so the array must hold at least one room.
	/// </summary>
	public GameObject[] titleRooms;
	/// <summary>
	/// SetHolidayTitle reads fixed slots: 0 for "halloween", 1 for "xmas" and 2 for "lunar". The
	/// array therefore needs at least three entries.
	/// </summary>
	public GameObject[] holidayRooms;
	/// <summary>
	/// The backdrop currently shown. It is deactivated before another room replaces it, so only one
	/// room is visible at a time.
	/// </summary>
	public GameObject activeRoom;
	/// <summary>
	/// "none" means a random title room is shown. DoStart overwrites this from the
	/// "holidayOverride" PlayerPrefs key.
	/// </summary>
	public string holiday = "none";
	public float MOTD_delay = 5f;
	public GameObject MOTD_container;
	/// <summary>
	/// These are copied from Game's statics in MOTD. The text "none" marks a missing part of the
	/// message.
	/// </summary>
	private string REMOTE_MOTD_title = "none";
	public UnityEngine.UI.Text MOTD_title_text;
	private string REMOTE_MOTD_message = "none";
	public UnityEngine.UI.Text REMOTE_MOTD_message_text;
	/// <summary>
	/// Replaced by Game.REMOTE_MOTD_url in MOTD before it is used anywhere.
	/// </summary>
	private string REMOTE_MOTD_url = "https://studio-news.example/";
	public UnityEngine.UI.Text REMOTE_MOTD_url_text;
	public GoToURL url;
	public Game GamePrefab;
	public Game gameInstance;
	public string HolidayOverride = "none";
	public string HOLIDAY_LunarDates = "02/15*02/23";
	public string HOLIDAY_HalloweenDates = "08/22*08/31";
	public string HOLIDAY_WinterDates = "12/17*12/31";
	private UnityScript.Lang.Array holidayParseArray = new UnityScript.Lang.Array();
	public float delayStart = 5f;
	public GameObject tipBtn;
	/// <summary>
	/// Makes DoStart write the launch log line only once per instance, even though
	/// SetHolidayOverride runs DoStart again.
	/// </summary>
	private bool initialStart;
	public MissionGenerator MissionGeneratorPrefab;
	/// <summary>
	/// Re-entry guard for LoadHub. Nothing in this class clears it, so a second LoadHub on the same
	/// instance returns at once.
	/// </summary>
	private bool isLoadingHub = false;
	/// <summary>
	/// Cached by GetInstance and cleared in CleanupMissionSaveData.
	/// </summary>
	[NonSerialized]
	public static MainScreen _instance;
	public GameObject blocker;
	public bool isDemo;
	public UnityEngine.UI.Text versionText;
	public UnityEngine.UI.Button newgameButton;
	public UnityEngine.UI.Button continueButton;
	public UnityEngine.UI.Button loadButton;
	public Menu_SaveLoad loadMenu;
	public GameObject autosaveWarning;
	public UnityEngine.UI.Text warningText;
	public GameObject proceedLoadBtn;
	public GameObject proceedNewGameBtn;
	public UnityEngine.UI.Text context;
	public GameObject screen;
	/// <summary>
	/// The save the current action works on. DoStart fills it from the last save, and Button_Load
	/// or Button_NewGamePlus replace it with the player's selection. LoadMission, OnLevelWasLoaded
	/// and the two save-description methods read it.
	/// </summary>
	private SaveData _saveData;
	private string dataPath = string.Empty;
	public UnityEngine.UI.Text savePathText;
	/// <summary>
	/// The button handlers set these before the hub loads. OnLevelWasLoaded reads them after the
	/// scene change to decide how to build the player.
	/// </summary>
	private bool doContinue;
	private bool doNewGame;
	private bool doNewGamePlus;
	private bool doLoad;
	public Animator floater;
	/// <summary>
	/// Seconds counted since the floater last played. Update compares this with floatTriggerTime.
	/// </summary>
	public float timer;
	public float floatTriggerTime = 30f;
	public GameObject hotkeys;
	public GameObject demo_teamSelect;
	public GameObject splash;
	public UI_Options_Graphics graphics;
	public string titleAmbient = string.Empty;
	/// <summary>
	/// Set after the Ctrl+Shift+Alt prefs reset. Once true, Update skips the key check for the rest
	/// of this object's life.
	/// </summary>
	private bool reset;
	public GameObject newGamePlus;
	public GameObject newGamePlusPlus;
	public Menu_NewGamePlus loadMenuNG;
	/// <summary>
	/// When true, BTN_NewGame opens the new-game-plus save picker instead of starting a fresh game.
	/// </summary>
	private bool newGamePlusActive = false;
	/// <summary>
	/// Copied into the new PlayerInfo settings during the new-game-plus branch of OnLevelWasLoaded.
	/// </summary>
	public int NGDifficulty;
	public bool NGIronmode = false;
	/// <summary>
	/// Hides the current room first, so the room DoStart picks next is not shown next to it. It
	/// then stores the override, sets "holidayEvent" to 0 and reruns DoStart, which reads the
	/// override back from PlayerPrefs.
	/// </summary>
	public virtual void SetHolidayOverride(string to)
	{
		if (activeRoom != null)
		{
			activeRoom.SetActive(false);
			activeRoom = null;
		}
		PlayerPrefs.SetString("holidayOverride", to);
		PlayerPrefs.SetInt("holidayEvent", 0);
		PlayerPrefs.Save();
		DoStart();
	}
	/// <summary>
	/// If a remembered save exists, shows a warning panel describing it and reveals only the
	/// proceed button that matches `to`. Any value other than "newgame" or "load" leaves both
	/// buttons hidden. With no save, it clears the context text and goes straight to the matching
	/// action.
	/// </summary>
	public virtual void AutosaveCheck(string to)
	{
		if (_saveData != null)
		{
			autosaveWarning.SetActive(true);
			if (_saveData.Name == "AUTOSAVE")
			{
				warningText.text = new StringBuilder().Append("<color=#feaf35>AUTOSAVE</color> : ").Append(_saveData.Location).ToString();
				// Inside an "AUTOSAVE", isMissionSave 1 relabels the text as a quicksave. For
				// example, a Location "Hub" with MISSION_DisplayName "Relay" gives "QUICKSAVE :
				// Hub on mission 'Relay'".
				if (_saveData.isMissionSave != 0 && _saveData.isMissionSave == 1)
				{
					warningText.text = new StringBuilder().Append("<color=#60cd61>QUICKSAVE</color> : ").Append(_saveData.Location).ToString();
					if (!string.IsNullOrEmpty(_saveData.MISSION_DisplayName))
					{
						warningText.text = new StringBuilder().Append(warningText.text).Append(new StringBuilder().Append(new StringBuilder().Append(" on mission '").Append(_saveData.MISSION_DisplayName).ToString()).Append("'").ToString()).ToString();
					}
				}
			}
			else
			{
				warningText.text = _saveData.Location;
			}
			// The ironmode tag is added last, so it comes before whatever label was built above.
			if (!string.IsNullOrEmpty(_saveData.ironmodeKey) && _saveData.ironmodeKey != string.Empty)
			{
				warningText.text = new StringBuilder().Append("<color=#feaf35>IRONMODE</color> ").Append(warningText.text).ToString();
			}
			proceedLoadBtn.SetActive(false);
			proceedNewGameBtn.SetActive(false);
			string choice = to;
			if (choice == "newgame")
			{
				proceedNewGameBtn.SetActive(true);
			}
			else if (choice == "load")
			{
				proceedLoadBtn.SetActive(true);
			}
		}
		else
		{
			Button_ClearContext();
			string choice = to;
			if (choice == "newgame")
			{
				BTN_NewGame();
			}
			else if (choice == "load")
			{
				BTN_Load();
			}
		}
	}
	/// <summary>
	/// Makes the New Game button non-interactable, then branches. The branch depends on whether the
	/// last save scan found a completed save.
	/// </summary>
	public virtual void BTN_NewGame()
	{
		newgameButton.interactable = false;
		if (newGamePlusActive)
		{
			loadMenuNG.Show();
		}
		else
		{
			Button_NewGame();
		}
	}
	/// <summary>
	/// Only opens the picker. Button_Load does the actual loading once a save is selected.
	/// </summary>
	public virtual void BTN_Load()
	{
		loadMenu.Show();
		loadMenu.EnterLoadMode();
	}
	public virtual void UI_SOUND(string s)
	{
		MusicPlayer.GetInstance().PlayUiPreset(s);
	}
	/// <summary>
	/// Every frame this advances the floater timer, retries the hotkeys lookup and checks the
	/// prefs-reset key chord.
	/// </summary>
	public virtual void Update()
	{
		if (floater)
		{
			timer += Time.deltaTime;
			// When the timer passes the trigger, the animation plays and a new wait is drawn. The
			// int overload of Random.Range(30, 90) gives 30 to 89 whole seconds.
			if (!(timer <= floatTriggerTime))
			{
				timer = 0f;
				floater.Play("DoAnim");
				timer = 0f;
				floatTriggerTime = UnityEngine.Random.Range(30, 90);
			}
		}
		if (!hotkeys)
		{
			// Retried every frame until an object with this name exists.
			hotkeys = GameObject.Find("cObject");
		}
		if (!reset)
		{
			// Holding Control, Shift and Alt together resets the graphics prefs one time.
			// Releasing Control clears the flag only while it is still false.
			if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
			{
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
					{
						UnityEngine.Debug.Log("MANUAL RESET OF PREFS REQUESTED");
						if (MusicPlayer.GetInstance())
						{
							MusicPlayer.GetInstance().PlayUiPreset("wirecall");
						}
						graphics.ResetPrefs();
						reset = true;
						return;
					}
				}
			}
			else
			{
				reset = false;
			}
		}
	}
	public virtual void Button_SetContext(string t)
	{
		context.text = t;
	}
	public virtual void Button_ClearContext()
	{
		context.text = string.Empty;
	}
	/// <summary>
	/// Hides both new-game-plus buttons, then scans every save. FLAG_Complete 1 shows the NG+
	/// button, and 2 shows the NG++ button and ends the scan. For example, saves flagged [2, 1]
	/// stop at the first save, so only NG++ appears, while [1, 2] show both.
	/// </summary>
	public virtual void NewGamePlusCheck()
	{
		if (newGamePlus)
		{
			newGamePlus.SetActive(false);
		}
		if (newGamePlusPlus)
		{
			newGamePlusPlus.SetActive(false);
		}
		newGamePlusActive = false;
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(loadMenu.GetSaveData());
			while (enumerator.MoveNext())
			{
				object item = enumerator.Current;
				if (!(item is SaveData))
					item = RuntimeServices.Coerce(item, typeof(SaveData));
				SaveData saveData = (SaveData)item;
				if (saveData != null)
				{
					if (saveData.FLAG_Complete != 0)
					{
						if (saveData.FLAG_Complete == 1)
						{
							if (newGamePlus)
							{
								newGamePlus.SetActive(true);
								newGamePlusActive = true;
							}
						}
						else if (saveData.FLAG_Complete == 2)
						{
							if (newGamePlusPlus)
							{
								newGamePlusPlus.SetActive(true);
								newGamePlusActive = true;
								break;
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// "none" and unknown names leave both holiday and activeRoom unchanged. DoStart then falls
	/// back to a random title room. A null slot also leaves the previous room in place.
	/// </summary>
	public virtual void SetHolidayTitle(string s)
	{
		if (!(s == "none"))
		{
			string holidayName = s;
			if (holidayName == "halloween")
			{
				holiday = s;
				if (holidayRooms[0] != null)
				{
					if (activeRoom != null)
					{
						activeRoom.SetActive(false);
					}
					holidayRooms[0].SetActive(true);
					activeRoom = holidayRooms[0];
				}
			}
			else if (holidayName == "xmas")
			{
				holiday = s;
				if (holidayRooms[1] != null)
				{
					if (activeRoom != null)
					{
						activeRoom.SetActive(false);
					}
					holidayRooms[1].SetActive(true);
					activeRoom = holidayRooms[1];
				}
			}
			else if (holidayName == "lunar")
			{
				holiday = s;
				if (holidayRooms[2] != null)
				{
					if (activeRoom != null)
					{
						activeRoom.SetActive(false);
					}
					holidayRooms[2].SetActive(true);
					activeRoom = holidayRooms[2];
				}
			}
		}
	}
	/// <summary>
	/// The panel appears only when both the title and the message are present. The link button is
	/// switched on only when a URL also came through. This method does not switch the link button
	/// off.
	/// </summary>
	private void MOTD()
	{
		REMOTE_MOTD_title = Game.REMOTE_MOTD_title;
		REMOTE_MOTD_message = Game.REMOTE_MOTD_message;
		REMOTE_MOTD_url = Game.REMOTE_MOTD_url;
		if (REMOTE_MOTD_title != "none" && REMOTE_MOTD_message != "none")
		{
			MOTD_container.SetActive(true);
			MOTD_title_text.text = REMOTE_MOTD_title;
			REMOTE_MOTD_message_text.text = REMOTE_MOTD_message;
			if (REMOTE_MOTD_url != "none")
			{
				url.gameObject.SetActive(true);
				REMOTE_MOTD_url_text.text = REMOTE_MOTD_url;
				url.url = REMOTE_MOTD_url;
			}
		}
		else
		{
			MOTD_container.SetActive(false);
		}
	}
	/// <summary>
	/// If the serialized gameInstance is not the live Game, its GameObject is destroyed. The live
	/// instance is then adopted, or a new one is spawned from GamePrefab when none exists yet.
	/// </summary>
	public virtual void Awake()
	{
		if (gameInstance != Game.GetInstance())
		{
			UnityEngine.Object.Destroy(gameInstance.gameObject);
		}
		gameInstance = Game.GetInstance();
		if (!gameInstance)
		{
			gameInstance = UnityEngine.Object.Instantiate(GamePrefab);
		}
		StartCoroutine(DelayStart());
	}
	/// <summary>
	/// Waits delayStart seconds before setting up the title screen.
	/// </summary>
	public virtual IEnumerator DelayStart()
	{
		yield return new WaitForSeconds(delayStart);
		DoStart();
	}
	/// <summary>
	/// Keeps the object through scene loads and through unloading of unused assets.
	/// </summary>
	public virtual void NoCleaning(GameObject Obj)
	{
		Obj.hideFlags = HideFlags.DontUnloadUnusedAsset;
		UnityEngine.Object.DontDestroyOnLoad(Obj);
	}
	/// <summary>
	/// This can run more than once per instance: from DelayStart and again from SetHolidayOverride.
	/// Each run re-picks the room and re-evaluates the saves.
	/// </summary>
	public virtual void DoStart()
	{
		bool expected = true;
		MainScreen self = this;
		if (blocker)
		{
			blocker.SetActive(false);
		}
		// On the first run the key is stored as 1. The tip button is hidden only when the stored
		// value is 0.
		if (tipBtn)
		{
			if (PlayerPrefs.HasKey("tipBtn"))
			{
				if (PlayerPrefs.GetInt("tipBtn") == 0)
				{
					tipBtn.SetActive(false);
				}
			}
			else
			{
				PlayerPrefs.SetInt("tipBtn", 1);
				PlayerPrefs.Save();
			}
		}
		int roomIndex = 0;
		if (PlayerPrefs.HasKey("holidayOverride"))
		{
			holiday = PlayerPrefs.GetString("holidayOverride");
		}
		else
		{
			PlayerPrefs.SetString("holidayOverride", "none");
			PlayerPrefs.Save();
		}
		// A room is picked in two steps. A holiday room is tried first, then a random title room
		// is used if activeRoom is still null. The fallback covers unknown holiday names and empty
		// holiday slots.
		if (holiday == "none")
		{
			roomIndex = UnityEngine.Random.Range(0, titleRooms.Length);
			titleRooms[roomIndex].SetActive(true);
			activeRoom = titleRooms[roomIndex];
		}
		else
		{
			SetHolidayTitle(holiday);
		}
		// Game receives the stored holiday string as it is, even when no room matched it.
		Game.REMOTE_SetHoliday(holiday);
		if (activeRoom == null)
		{
			roomIndex = UnityEngine.Random.Range(0, titleRooms.Length);
			titleRooms[roomIndex].SetActive(true);
			activeRoom = titleRooms[roomIndex];
		}
		if (versionText != null && !initialStart)
		{
			initialStart = true;
			UnityEngine.Debug.Log(new StringBuilder().Append(new StringBuilder().Append(new StringBuilder().Append("LAUNCHED: ").Append(versionText.text).ToString()).Append(" : ").ToString()).Append(DateTime.UtcNow.ToString("HH:mm dd MMMM, yyyy")).ToString());
		}
		// These calls do nothing when the folders already exist.
		System.IO.Directory.CreateDirectory(new StringBuilder().Append(Application.persistentDataPath).Append("/Images").ToString());
		System.IO.Directory.CreateDirectory(new StringBuilder().Append(Application.persistentDataPath).Append("/SaveGame").ToString());
		graphics.BeginGame();
		Shader.WarmupAllShaders();
		if (newGamePlus)
		{
			newGamePlus.SetActive(false);
		}
		if (newGamePlusPlus)
		{
			newGamePlusPlus.SetActive(false);
		}
		// Game.splashed is static, so the splash shows only on the first DoStart of the session in
		// which a splash object is assigned.
		if (!Game.splashed)
		{
			if (splash)
			{
				splash.SetActive(true);
				Game.splashed = true;
			}
		}
		else if (splash)
		{
			splash.SetActive(false);
		}
		if (!hotkeys)
		{
			hotkeys = Game.GetHotkeys();
			if (!hotkeys)
			{
				hotkeys = GameObject.Find("cObject");
			}
		}
		// Keeps this object alive into the hub scene, so OnLevelWasLoaded can finish the handoff
		// there.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		Game.SetExploreLockEscKey(false);
		Game.IsQuitting = false;
		Button_ClearContext();
		if (continueButton)
		{
			continueButton.gameObject.SetActive(false);
		}
		if (savePathText)
		{
			savePathText.transform.parent.gameObject.SetActive(false);
		}
		if (!isDemo)
		{
			{
				// saveFound starts true, so when there is no "lastSave" key the Autosave fallback
				// is skipped and Continue stays hidden from earlier.
				bool saveFound = true;
				if (PlayerPrefs.HasKey("lastSave"))
				{
					dataPath = PlayerPrefs.GetString("lastSave");
					if (Serializer.FileExists(dataPath))
					{
						_saveData = Serializer.Load(dataPath) as SaveData;
						continueButton.gameObject.SetActive(true);
						savePathText.transform.parent.gameObject.SetActive(true);
						saveFound = true;
					}
					else
					{
						UnityEngine.Debug.Log(new StringBuilder().Append("No save data found at path: ").Append(dataPath).ToString());
						saveFound = false;
					}
				}
				// Used when "lastSave" points to a file that no longer exists. "lastSave" is
				// rewritten to the autosave path so later runs go straight to it.
				if (!saveFound && Serializer.FileExists("SaveGame/Autosave.sc"))
				{
					UnityEngine.Debug.Log("Found an Autosave file - using that in place of continue");
					dataPath = "SaveGame/Autosave.sc";
					PlayerPrefs.SetString("lastSave", "SaveGame/Autosave.sc");
					PlayerPrefs.Save();
					_saveData = Serializer.Load(dataPath) as SaveData;
					continueButton.gameObject.SetActive(true);
					savePathText.transform.parent.gameObject.SetActive(true);
					saveFound = true;
				}
				if (!saveFound)
				{
					UnityEngine.Debug.Log("No Autosave data found");
					continueButton.gameObject.SetActive(false);
				}
				if (loadMenu.SaveDataFound() == expected)
				{
					loadButton.gameObject.SetActive(true);
				}
				else
				{
					loadButton.gameObject.SetActive(false);
				}
				// Runs the same scan as NewGamePlusCheck. Both buttons were already hidden above.
				newGamePlusActive = false;
				{
					IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(loadMenu.GetSaveData());
					while (enumerator.MoveNext())
					{
						object item = enumerator.Current;
						if (!(item is SaveData))
							item = RuntimeServices.Coerce(item, typeof(SaveData));
						SaveData saveData = (SaveData)item;
						if (saveData != null)
						{
							if (saveData.FLAG_Complete != 0)
							{
								if (saveData.FLAG_Complete == 1)
								{
									if (newGamePlus)
									{
										newGamePlus.SetActive(true);
										newGamePlusActive = true;
									}
								}
								else if (saveData.FLAG_Complete == 2)
								{
									if (newGamePlusPlus)
									{
										newGamePlusPlus.SetActive(true);
										newGamePlusActive = true;
										break;
									}
								}
							}
						}
					}
				}
				// Writes one line per party member, as ClassInternalName:DisplayName, to
				// SaveGame/SCP.txt. For example, "medic:Ana". A new StreamWriter on the path
				// replaces the file's old contents each time.
				if (!RuntimeServices.EqualityOperator(_saveData, null))
				{
					PlayerInfoData playerInfoData = _saveData.PlayerInfoData as PlayerInfoData;
					if (!RuntimeServices.EqualityOperator(playerInfoData, null))
					{
						PlayerPartyData playerPartyData = playerInfoData.Party as PlayerPartyData;
						if (!RuntimeServices.EqualityOperator(playerPartyData, null))
						{
							UnityEngine.Debug.Log("SCP - check!");
							PlayerCharacterData playerCharacterData = null;
							System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(new StringBuilder().Append(Application.persistentDataPath).Append("/SaveGame/SCP.txt").ToString());
							{
								IEnumerator characterEnumerator = UnityRuntimeServices.GetEnumerator(playerPartyData.Characters);
								while (characterEnumerator.MoveNext())
								{
									object current = characterEnumerator.Current;
									if (!RuntimeServices.EqualityOperator(current, null))
									{
										playerCharacterData = (current as PlayerCharacterData);
										UnityRuntimeServices.Update(characterEnumerator, current);
										if (!RuntimeServices.EqualityOperator(playerCharacterData, null) && !RuntimeServices.EqualityOperator(streamWriter, null))
										{
											streamWriter.WriteLine(new StringBuilder().Append(new StringBuilder().Append(playerCharacterData.ClassInternalName).Append(":").ToString()).Append(playerCharacterData.DisplayName).ToString());
										}
									}
								}
							}
							if (!RuntimeServices.EqualityOperator(streamWriter, null))
							{
								streamWriter.Flush();
								streamWriter.Close();
							}
						}
					}
				}
				// Sits inside the non-demo branch, so demo builds skip the title music and the
				// message of the day.
				StartCoroutine(self.DelayTitleMusic());
			}
		}
	}
	/// <summary>
	/// After half a second, starts the title music and the optional ambient track. If lighting is
	/// in use, it fades every key to the base color one per frame. It skips enum value 0 and the
	/// last enum entry. The message of the day therefore appears MOTD_delay seconds after that
	/// sweep, not after a fixed time.
	/// </summary>
	private IEnumerator DelayTitleMusic()
	{
		yield return new WaitForSeconds(0.5f);
		MusicPlayer.GetInstance().PlayTitle();
		if (titleAmbient != string.Empty)
		{
			StartCoroutine(MusicPlayer.GetInstance().PlayAmbientSong(titleAmbient));
		}
		if (ChromaControl.Using())
		{
			ChromaControl.Reset();
			yield return null;
			ChromaControl.AllColorToBlack(ChromaControl.GetBaseColor("colorA"));
			yield return new WaitForSeconds(1f);
			Corale.Colore.Razer.Keyboard.Key[] keys = (Corale.Colore.Razer.Keyboard.Key[])Enum.GetValues(typeof(Corale.Colore.Razer.Keyboard.Key));
			if (keys.Length > 1)
			{
				for (int keyIndex = 0; keyIndex < keys.Length - 1; keyIndex++)
				{
					if (keys[keyIndex] != 0)
					{
						ChromaControl.KeyColorToBlack(keys[keyIndex], ChromaControl.GetBaseColor("colorA"), 0.5f, 0.1f);
						yield return null;
					}
				}
			}
		}
		yield return new WaitForSeconds(MOTD_delay);
		MOTD();
	}
	/// <summary>
	/// Builds the same save description as AutosaveCheck, but into savePathText. With no save, it
	/// hides the text object.
	/// </summary>
	public virtual void ShowDataPath()
	{
		if (savePathText)
		{
			if (_saveData != null)
			{
				if (_saveData.Name == "AUTOSAVE")
				{
					savePathText.text = new StringBuilder().Append("<color=#feaf35>AUTOSAVE</color> : ").Append(_saveData.Location).ToString();
					if (_saveData.isMissionSave != 0 && _saveData.isMissionSave == 1)
					{
						savePathText.text = new StringBuilder().Append("<color=#60cd61>QUICKSAVE</color> : ").Append(_saveData.Location).ToString();
						if (!string.IsNullOrEmpty(_saveData.MISSION_DisplayName))
						{
							savePathText.text = new StringBuilder().Append(savePathText.text).Append(new StringBuilder().Append(new StringBuilder().Append(" on mission '").Append(_saveData.MISSION_DisplayName).ToString()).Append("'").ToString()).ToString();
						}
					}
				}
				else
				{
					savePathText.text = _saveData.Location;
				}
				if (!string.IsNullOrEmpty(_saveData.ironmodeKey) && _saveData.ironmodeKey != string.Empty)
				{
					savePathText.text = new StringBuilder().Append("<color=#feaf35>IRONMODE</color> ").Append(savePathText.text).ToString();
				}
			}
			else
			{
				savePathText.gameObject.SetActive(false);
			}
		}
	}
	public virtual void ClearDataPath()
	{
		if (savePathText)
		{
			savePathText.text = string.Empty;
		}
	}
	/// <summary>
	/// After a short pause, hides the menu, fades the title song and loads the hub through
	/// MissionLoader's async path. Then it runs OnLevelWasLoaded(1) itself.
	/// </summary>
	private IEnumerator LoadHub()
	{
		bool busy = true;
		if (isLoadingHub == busy)
		{
			yield break;
		}
		isLoadingHub = true;
		yield return new WaitForSeconds(0.1f);
		screen.SetActive(false);
		MusicPlayer.GetInstance().FadeTitleSong();
		MissionLoader.GetInstance().SetAsync();
		yield return StartCoroutine(MissionLoader.GetInstance().LoadScene("StarCrawlers_Hub"));
		StartCoroutine(OnLevelWasLoaded(1));
	}
	/// <summary>
	/// Fades out for one second, replaces the current PlayerInfo with the one in the save, then
	/// builds the saved mission. isStaticMission 1 takes a prefab from Resources, 0 regenerates the
	/// mission, and any other value creates no mission.
	/// </summary>
	private IEnumerator LoadMission()
	{
		bool scale = true;
		CameraFader.GetInstance().FadeOut();
		yield return new WaitForSeconds(1f);
		screen.SetActive(false);
		MusicPlayer.GetInstance().FadeTitleSong();
		Game.ExecutingMissionLoad = true;
		if (Game.GetPlayerInfo())
		{
			GameObject oldInfo = Game.GetPlayerInfo().gameObject;
			UnityEngine.Object.Destroy(oldInfo);
		}
		PlayerInfo newPlayerInfo = PlayerInfo.LoadFrom(_saveData.PlayerInfoData, false);
		Game.SetPlayerInfo(newPlayerInfo);
		Mission mission = null;
		if (_saveData.isStaticMission == 1)
		{
			Mission[] staticMissions = Resources.LoadAll<Mission>("Prefabs/StaticMissions/");
			int index = 0;
			Mission[] candidates = staticMissions;
			for (int count = candidates.Length; index < count; index++)
			{
				if (candidates[index] && candidates[index].InternalName == _saveData.MISSION_InternalName)
				{
					mission = UnityEngine.Object.Instantiate(candidates[index]);
					Game.SetMission(mission);
					mission.SetOriginalMissionSeed(_saveData.MISSION_Seed);
					// Adds 30 difficulty per playthrough after the first. For example, a base of
					// 12 on playthrough index 3 becomes 12 + 60 = 72.
					mission.SetDifficulty(mission.GetDifficulty() + (Game.GetPlayerInfo().GetPlaythroughIndex() * 30 - 30));
					// On game difficulty 2 or higher, the mission is raised to at least the
					// party's highest level. ScaleToPlayerLevel then sets it to exactly that
					// level.
					if (Game.GetDifficulty() >= 2 && mission.GetDifficulty() < Game.GetPlayerInfo().Party.HighestLevel())
					{
						mission.SetDifficulty(Game.GetPlayerInfo().Party.HighestLevel());
					}
					if (mission.ScaleToPlayerLevel == scale)
					{
						mission.SetDifficulty(Game.GetPlayerInfo().Party.HighestLevel());
					}
					mission.Calculate_MissionDifficulty();
					break;
				}
			}
		}
		// If no static prefab matched, mission stays null here and the load still continues.
		if (_saveData.isStaticMission == 0)
		{
			mission = RecreateMission(_saveData);
			if (mission)
			{
				Game.SetMission(mission);
				mission.SetOriginalMissionSeed(_saveData.MISSION_Seed);
			}
			else
			{
				UnityEngine.Debug.Log("Something has gone horribly wrong!");
			}
		}
		// The mission scene receives the full save through this static.
		MissionLoader.MissionSaveData = _saveData;
		Game.LoadMission();
	}
	/// <summary>
	/// Drops the save reference and the cached singleton, then destroys this title object.
	/// </summary>
	public virtual void CleanupMissionSaveData()
	{
		_saveData = null;
		_instance = null;
		UnityEngine.Object.Destroy(gameObject);
	}
	/// <summary>
	/// Rebuilds a generated mission from the stored MissionData. The factions, objective, map,
	/// difficulty, reputation changes, name, customization and rewards are applied in that order.
	/// AdLibber and the objective are seeded with MISSION_Seed before the ad-lib elements and the
	/// name are generated.
	/// </summary>
	private Mission RecreateMission(SaveData dataObject)
	{
		bool scale = true;
		MissionData missionData = dataObject.MISSION_Data as MissionData;
		Mission mission = Mission.NewMission();
		mission.SetOriginalMissionSeed(dataObject.MISSION_Seed);
		AdLibber.SetRandomSeed(dataObject.MISSION_Seed);
		MissionGenerator missionGenerator = UnityEngine.Object.Instantiate(MissionGeneratorPrefab);
		missionGenerator.SetMission(mission);
		FactionManager factionManager = FactionManager.GetInstance();
		mission.gameObject.name = "Mission";
		mission.gameObject.transform.parent = transform;
		mission.AssigningFaction = FactionManager.GetInstance().GetFactionByInternalName(missionData.AssigningFaction);
		mission.TargetFaction = FactionManager.GetInstance().GetFactionByInternalName(missionData.TargetFaction);
		// The object name becomes "Mission: <assigning> vs <target>". The objective type in
		// parentheses is added further down.
		mission.gameObject.name = new StringBuilder().Append(mission.gameObject.name).Append(new StringBuilder().Append(new StringBuilder().Append(new StringBuilder().Append(": ").Append(mission.AssigningFaction.name).ToString()).Append(" vs ").ToString()).Append(mission.TargetFaction.name).ToString()).ToString();
		MissionObjective.PrimaryObjectiveType pot = (MissionObjective.PrimaryObjectiveType)missionData.PrimaryObjective;
		MissionObjective missionObjective = MissionObjective.NewPrimaryObjective(pot, mission.gameObject);
		mission.AddPrimaryObjective(missionObjective);
		mission.gameObject.name = new StringBuilder().Append(mission.gameObject.name).Append(new StringBuilder().Append(new StringBuilder().Append(" (").Append(missionObjective.GetObjectiveType()).ToString()).Append(")").ToString()).ToString();
		mission.PrimaryObjective.SetObjectiveSeed(dataObject.MISSION_Seed);
		mission.MapPrefab = Game.GetMapList().GetMapPrefabByInternalName(missionData.MapName);
		mission.PrimaryObjective.GenerateAdLibElements(mission.MapPrefab.Theme);
		mission.Difficulty = missionData.Difficulty;
		mission.DifficultyMod = missionData.DifficultyMod;
		mission.DangerRating = missionData.DangerRating;
		// This runs after the saved Difficulty is restored, so scaling replaces it with the
		// party's highest level.
		if (mission.ScaleToPlayerLevel == scale)
		{
			mission.SetDifficulty(Game.GetPlayerInfo().Party.HighestLevel());
		}
		mission.Calculate_MissionDifficulty();
		mission.RewardReputationPackage = new ReputationPackage();
		mission.PenaltyReputationPackage = new ReputationPackage();
		ReputationPackageData reputationPackageData = null;
		if (missionData.RewardReputationPackage != null)
		{
			{
				IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(missionData.RewardReputationPackage);
				while (enumerator.MoveNext())
				{
					object item;
					item = enumerator.Current;
					// Items the Boo runtime treats as false are skipped. Each remaining entry adds
					// one faction change.
					if (RuntimeServices.ToBool(item))
					{
						reputationPackageData = (item as ReputationPackageData);
						UnityRuntimeServices.Update(enumerator, item);
						if (reputationPackageData != null)
						{
							mission.RewardReputationPackage.AddChange(factionManager.GetFactionByInternalName(reputationPackageData.faction), reputationPackageData.amount);
						}
					}
				}
			}
		}
		if (missionData.PenaltyReputationPackage != null)
		{
			{
				IEnumerator penaltyEnumerator = UnityRuntimeServices.GetEnumerator(missionData.PenaltyReputationPackage);
				while (penaltyEnumerator.MoveNext())
				{
					object item;
					item = penaltyEnumerator.Current;
					if (RuntimeServices.ToBool(item))
					{
						reputationPackageData = (item as ReputationPackageData);
						UnityRuntimeServices.Update(penaltyEnumerator, item);
						if (reputationPackageData != null)
						{
							mission.PenaltyReputationPackage.AddChange(factionManager.GetFactionByInternalName(reputationPackageData.faction), reputationPackageData.amount);
						}
					}
				}
			}
		}
		// Joins ActionWord, a space, ArticleWord and SubjectWord, then capitalizes the first
		// letter. No space is inserted between the article and the subject.
		mission.Name = new StringBuilder().Append(new StringBuilder().Append(new StringBuilder().Append(missionObjective.ActionWord()).Append(" ").ToString()).Append(missionObjective.ArticleWord()).ToString()).Append(missionObjective.SubjectWord()).ToString();
		mission.Name = TextFormatter.CapitalizeFirst(mission.Name);
		// The customization is looked up by title on the fresh generator and replayed with its
		// saved seed.
		if (!string.IsNullOrEmpty(missionData.ObjectiveCustomizationTitle) && missionData.ObjectiveCustomizationTitle != string.Empty)
		{
			ObjectiveCustomizer objectiveCustomizer = missionGenerator.FindCustomizationByTitle(missionData.ObjectiveCustomizationTitle);
			if (objectiveCustomizer)
			{
				objectiveCustomizer.ApplyObjectiveCustomization(mission, missionData.ObjectiveCustomizationSeed);
			}
		}
		if (mission)
		{
			mission.PrimaryObjective.XpReward = missionData.ObjectiveXpReward;
			mission.PrimaryObjective.CredReward = missionData.ObjectiveCredReward;
			mission.RewardXP = missionData.RewardXP;
			mission.SetRewardLootPackage(missionGenerator.GetRewardLootPackage(mission.AssigningFaction));
		}
		return mission;
	}
	/// <summary>
	/// In the hub, this unloads the loading scene, fades in, starts the hub music and builds the
	/// player according to the do* flags. After one more frame it destroys this title object. On
	/// the title scene, it only resets the music and unloads the loading scene.
	/// </summary>
	public virtual IEnumerator OnLevelWasLoaded(int levelIndex)
	{
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "StarCrawlers_Hub")
		{
			if (MissionLoader.GetInstance())
			{
				yield return StartCoroutine(MissionLoader.GetInstance().UnloadLoadingScene());
				CameraFader.GetInstance().FadeIn();
			}
			MusicPlayer.GetInstance().OnLevelWasLoaded(1);
			StartCoroutine(HubControl.GetInstance().StartHubMusic("hub"));
			GameObject oldInfo = null;
			PlayerInfo newPlayerInfo = null;
			SaveData saveData = null;
			if (doContinue || doLoad)
			{
				if (Game.GetPlayerInfo())
				{
					oldInfo = Game.GetPlayerInfo().gameObject;
					UnityEngine.Object.Destroy(oldInfo);
				}
				saveData = _saveData;
				newPlayerInfo = PlayerInfo.LoadFrom(saveData.PlayerInfoData, false);
				Game.SetPlayerInfo(newPlayerInfo);
				HubControl.GetInstance().PlayerEnteredHub_Delayed();
			}
			if (doNewGame)
			{
				// Waits one frame before opening the new-game menu.
				yield return null;
				Menu_NewGame.GetInstance().Show();
			}
			if (doNewGamePlus)
			{
				oldInfo = Game.GetPlayerInfo().gameObject;
				UnityEngine.Object.Destroy(oldInfo);
				saveData = (_saveData);
				// FLAG_Complete is cleared on the chosen save before the new PlayerInfo is built
				// from it.
				saveData.FLAG_Complete = 0;
				newPlayerInfo = PlayerInfo.LoadFrom(saveData.PlayerInfoData, false);
				Game.SetPlayerInfo(newPlayerInfo);
				newPlayerInfo.NewGamePlus();
				if (newPlayerInfo.Settings != null)
				{
					if (newPlayerInfo.Settings.Difficulty != NGDifficulty)
					{
						newPlayerInfo.Settings.Difficulty = NGDifficulty;
					}
					newPlayerInfo.Settings.Ironmode = NGIronmode;
				}
				if (newPlayerInfo.Party)
				{
					// Leaves the hero as the only selected party member for the new playthrough.
					newPlayerInfo.Party.SelectedCharacters.Clear();
					newPlayerInfo.Party.Select(newPlayerInfo.Party.GetHero());
				}
				// Creates the new save first, then removes the chosen completed save, then
				// autosaves.
				loadMenu.Confirm_NewSave_NG();
				loadMenuNG.Confirm_DeleteDataNG(saveData);
				Game.DoAutoSave();
				Menu_NewGame.GetInstance().BeginNewGame();
				HubControl.GetInstance().NewGamePlus();
			}
			yield return null;
			UnityEngine.Object.Destroy(gameObject);
		}
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "SC_TitleScreen")
		{
			MusicPlayer.GetInstance().OnLevelWasLoaded(0);
			if (MissionLoader.GetInstance())
			{
				StartCoroutine(MissionLoader.GetInstance().UnloadLoadingScene());
			}
		}
	}
	/// <summary>
	/// Resets any existing PlayerInfo and generates a fresh party before the hub loads.
	/// Menu_NewGame is shown there.
	/// </summary>
	public virtual void Button_NewGame()
	{
		MainScreen self = this;
		PlayerInfo playerInfo = Game.GetPlayerInfo();
		if (playerInfo)
		{
			playerInfo.NewGame();
			if (playerInfo.Party)
			{
				playerInfo.Party.GenerateNewPlayerParty();
			}
		}
		doNewGame = true;
		StartCoroutine(self.LoadHub());
	}
	/// <summary>
	/// Does nothing until a completed save is selected in the new-game-plus menu.
	/// </summary>
	public virtual void Button_NewGamePlus()
	{
		MainScreen self = this;
		if (loadMenuNG.GetSelectedSaveData() != null)
		{
			if (hotkeys)
			{
				hotkeys.SetActive(true);
			}
			_saveData = loadMenuNG.GetSelectedSaveData();
			loadMenuNG.gameObject.SetActive(false);
			Game.GetPlayerInfo().IsLoadingSave();
			doNewGamePlus = true;
			StartCoroutine(self.LoadHub());
		}
	}
	/// <summary>
	/// isMissionSave 1 resumes directly in the mission, and any other value loads the hub. This
	/// expects _saveData to be set, which DoStart does whenever it shows Continue.
	/// </summary>
	public virtual void Button_Continue()
	{
		MainScreen self = this;
		doContinue = true;
		if (hotkeys)
		{
			hotkeys.SetActive(true);
		}
		Game.GetPlayerInfo().IsLoadingSave();
		if (_saveData.isMissionSave != 0)
		{
			if (_saveData.isMissionSave == 1)
			{
				StartCoroutine(self.LoadMission());
			}
			else
			{
				StartCoroutine(self.LoadHub());
			}
		}
		else
		{
			StartCoroutine(self.LoadHub());
		}
	}
	/// <summary>
	/// Does nothing without a selection. The routing follows the same isMissionSave rule as
	/// Button_Continue.
	/// </summary>
	public virtual void Button_Load()
	{
		MainScreen self = this;
		if (loadMenu.GetSelectedSaveData() != null)
		{
			if (hotkeys)
			{
				hotkeys.SetActive(true);
			}
			loadMenu.gameObject.SetActive(false);
			_saveData = loadMenu.GetSelectedSaveData();
			doLoad = true;
			Game.GetPlayerInfo().IsLoadingSave();
			if (_saveData.isMissionSave != 0)
			{
				if (_saveData.isMissionSave == 1)
				{
					StartCoroutine(self.LoadMission());
				}
				else
				{
					StartCoroutine(self.LoadHub());
				}
			}
			else
			{
				StartCoroutine(self.LoadHub());
			}
		}
	}
	public virtual void Button_Quit()
	{
		MainScreen self = this;
		StartCoroutine(self.DelayQuit());
	}
	/// <summary>
	/// Sets Game.IsQuitting a tenth of a second after the click, just before quitting.
	/// </summary>
	private IEnumerator DelayQuit()
	{
		yield return new WaitForSeconds(0.1f);
		Game.IsQuitting = true;
		Application.Quit();
	}
	/// <summary>
	/// Searches the scene only when no instance is cached, for example after CleanupMissionSaveData
	/// cleared it.
	/// </summary>
	public static MainScreen GetInstance()
	{
		if (_instance == null)
		{
			_instance = UnityEngine.Object.FindObjectOfType<MainScreen>();
		}
		return _instance;
	}
}
