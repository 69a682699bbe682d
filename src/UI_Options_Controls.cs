/*
 * Keeps a controls options panel and a set of PlayerPrefs keys in step, and has the player and
 * combat code re-read those keys. Init runs once. It creates any missing key with a default,
 * copies the stored values onto the widgets and applies the combat time speed. It then calls
 * Refresh, which rebuilds the grid of key-binding buttons from cInput. The TOGGLE_ and setter
 * methods are widget callbacks that write one key and mostly end in UpdatePlayer, which notifies
 * CombatTargeting and PlayerControl. resetDefaults rewrites every key, resets the cInput bindings,
 * rebuilds the grid and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class UI_Options_Controls : MonoBehaviour
{	
	
	/* Late 2019 */
	public GridLayoutGroup buttonGrid;
	public UI_OptionsControlButton keyButtonPrefab;
	public Toggle permLook;
	public Toggle stickyAbilityWheel;
	public Toggle useSmooth;
	public GameObject[] permToggleObjects;
	public Toggle clickToMove;
	public Toggle confineMouse;
	public Toggle mouseYToggle;
	public Toggle lockMouse;
	public Toggle fastCombatToggle;
	public Slider sensitvitySlider;
	public Text sensitvityText;
	/// <summary>
	/// Start fills this from PlayerControl.GetInstance, but Init has already run in Awake by then.
	/// Anything Init reaches through this field, such as Clear, sees only a value assigned before
	/// Awake.
	/// </summary>
	public PlayerControl playerControl;
	public PlayerInfo playerInfo;
	public Text context;
	public PlayerControl tempplayerControl;
	/// <summary>
	/// Handed to every key button that Refresh creates; eyeXwaitPanel plays the same role for the
	/// EyeX hotkey button.
	/// </summary>
	public GameObject waitPanel;
	
	//EyeX
	private bool initiated = false;
	public GameObject eyeXicon;
	public Toggle eyeXfreelook_toggle;
	public Text eyeXsensitvity_text;
	public Slider eyeXsensitvity_slider;
	public Toggle eyeXinteract_toggle;
	public Toggle eyeXevent_toggle;
	public Toggle eyeXcombat_toggle;
	public Toggle eyeXtips_toggle;
	public UI_OptionsControlButton eyeXhotkey;
	public Text eyeXhotkey_text;
	public GameObject eyeXwaitPanel;
	
	/// <summary>
	/// Cache for GetInstance, filled on the first request.
	/// </summary>
	[System.NonSerialized]
	private static UI_Options_Controls _instance;
	//End Late 2019
	
	public virtual void Context_Set(string p)
	{
		// Refresh calls Context_Clear each time the list is rebuilt, so any text set here lasts
		// until the next rebuild.
		context.text = p;
	}
	public virtual void Context_Clear()
	{
		context.text = string.Empty;
	}
	public virtual void Awake()
	{
		Init();
	}
	
	public virtual void Start()
	{
		// Awake has already run Init, so this call returns at once through the initiated guard
		// unless a subclass overrode Awake.
		playerControl = PlayerControl.GetInstance();
		Init();
	}

	// =================================================================================================================
	// INITIALIZATION FUNCTIONS
	public virtual void Init()
	{
		if(initiated) return;
		initiated = true;
		if(!PlayerPrefs.HasKey("PREF_StickyAbilityWheel")) PlayerPrefs.SetInt("PREF_StickyAbilityWheel", 0); //Create prefs if they don't exist
		if(stickyAbilityWheel) stickyAbilityWheel.isOn = (PlayerPrefs.GetInt("PREF_StickyAbilityWheel") == 1); //Load prefs
		// PermLook defaults to 1. When it is 1 and the permLook toggle exists, the toggle is
		// ticked and permToggleObjects are hidden; with no toggle assigned, those objects are
		// shown instead. When it is 0, click-to-move is forced to 0, as TOGGLE_permLook does in
		// that mode.
		if(!PlayerPrefs.HasKey("PREF_PermLook")) PlayerPrefs.SetInt("PREF_PermLook", 1);
		if(PlayerPrefs.GetInt("PREF_PermLook") == 1)		
		{
			if(permLook)
			{
				permLook.isOn = true;
				TogglePermObjects(false);
			}
			else TogglePermObjects(true);
		}
	
		else
		{
			PlayerPrefs.SetInt("PREF_clickToMove", 0);
			if(permLook) permLook.isOn = false;
		}
		
		/* @Deprecated since Untold 1*/
		PlayerPrefs.SetInt("PREF_confineMouse", 0);
		if(confineMouse) confineMouse.isOn = false;
		/* @Deprecated since Untold 1*/
		
		if(!PlayerPrefs.HasKey("PREF_useSmooth")) PlayerPrefs.SetInt("PREF_useSmooth", 0);
		
			if(PlayerPrefs.GetInt("PREF_useSmooth") == 1)
			{
				if(useSmooth) useSmooth.isOn = true; 
			}	
		else if(useSmooth) useSmooth.isOn = false;
		
		if(!PlayerPrefs.HasKey("PREF_clickToMove")) PlayerPrefs.SetInt("PREF_clickToMove", 0);
		if(PlayerPrefs.GetInt("PREF_clickToMove") == 1)		
		{
			if(clickToMove) clickToMove.isOn = true;
		}
		else if(clickToMove) clickToMove.isOn = false;

		// PREF_confineMouse was set to 0 unconditionally above, so this branch always unticks
		// confineMouse.
		if(!PlayerPrefs.HasKey("PREF_confineMouse")) PlayerPrefs.SetInt("PREF_confineMouse", 0);
			if(PlayerPrefs.GetInt("PREF_confineMouse") == 1)
			{
				if(confineMouse) confineMouse.isOn = true;
			}
		else if(confineMouse) confineMouse.isOn = false;
			
		
		//Sensitivity	
		if(!PlayerPrefs.HasKey("PREF_LookSensitivity")) PlayerPrefs.SetFloat("PREF_LookSensitivity", 2.0f); //Create prefs if they don't exist
		// The slider takes the raw float, while the label shows it rounded; for example, 2.4 shows
		// "2" and 2.6 shows "3".
		sensitvitySlider.value = PlayerPrefs.GetFloat("PREF_LookSensitivity"); //Load prefs
		if(sensitvityText) sensitvityText.text = Mathf.Round(PlayerPrefs.GetFloat("PREF_LookSensitivity")).ToString();
		
		 
		// LockMouse only gets a default here; Init never loads its toggle, and Refresh hides it.
		if(!PlayerPrefs.HasKey("PREF_LockMouse")) PlayerPrefs.SetInt("PREF_LockMouse", 1);
		
		if(!PlayerPrefs.HasKey("PREF_InvertY")) PlayerPrefs.SetInt("PREF_InvertY", 0);
		// Unlike the toggles above, mouseYToggle, fastCombatToggle and the EyeX toggles, slider
		// and text are used without null checks, so they must be assigned.
		if(PlayerPrefs.GetInt("PREF_InvertY") == 1) 		mouseYToggle.isOn = true; else mouseYToggle.isOn = false;

		// Auto-center on move is reset to 0 on every Init and has no widget in this panel.
		PlayerPrefs.SetInt("PREF_autoCenterCam_onMove", 0);
		
		if(!PlayerPrefs.HasKey("PREF_fastCombat")) PlayerPrefs.SetInt("PREF_fastCombat", 0); //Create prefs if they don't exist
		// Besides ticking the toggle, this applies the stored choice to Game's combat time speed
		// straight away.
		if(PlayerPrefs.GetInt("PREF_fastCombat") == 1) 		
		{
			fastCombatToggle.isOn = true;
			Game.SetCombatTimeSpeed(Game.GetFastCombatSpeed());
		}
		else
		{
			fastCombatToggle.isOn = false;
			Game.SetCombatTimeSpeed(Game.GetDefaultTimeSpeed());
		}
			
		/* ============================================================================ */
		/* EYE X */
		/* ============================================================================ */
		
		if(!PlayerPrefs.HasKey("PREF_EYEX_freelook")) PlayerPrefs.SetInt("PREF_EYEX_freelook", 1);
		if(PlayerPrefs.GetInt("PREF_EYEX_freelook") == 1) 		eyeXfreelook_toggle.isOn = true; else eyeXfreelook_toggle.isOn = false;
		
		if(!PlayerPrefs.HasKey("PREF_EYEX_sensitivity")) PlayerPrefs.SetInt("PREF_EYEX_sensitivity", 3);
		// EyeX sensitivity is stored as an int, default 3, and its label shows it unrounded.
		eyeXsensitvity_slider.value = PlayerPrefs.GetInt("PREF_EYEX_sensitivity");
		eyeXsensitvity_text.text = PlayerPrefs.GetInt("PREF_EYEX_sensitivity").ToString();
		
		if(!PlayerPrefs.HasKey("PREF_EYEX_interact")) PlayerPrefs.SetInt("PREF_EYEX_interact", 1);
		if(PlayerPrefs.GetInt("PREF_EYEX_interact") == 1) 		eyeXinteract_toggle.isOn = true; else eyeXinteract_toggle.isOn = false;
		
		if(!PlayerPrefs.HasKey("PREF_EYEX_event")) PlayerPrefs.SetInt("PREF_EYEX_event", 1);
		if(PlayerPrefs.GetInt("PREF_EYEX_event") == 1) 		eyeXevent_toggle.isOn = true; else eyeXevent_toggle.isOn = false;
		
		if(!PlayerPrefs.HasKey("PREF_EYEX_combat")) PlayerPrefs.SetInt("PREF_EYEX_combat", 1);
		if(PlayerPrefs.GetInt("PREF_EYEX_combat") == 1) 		eyeXcombat_toggle.isOn = true; else eyeXcombat_toggle.isOn = false;
		
		if(!PlayerPrefs.HasKey("PREF_EYEX_tips")) PlayerPrefs.SetInt("PREF_EYEX_tips", 1);
		if(PlayerPrefs.GetInt("PREF_EYEX_tips") == 1) 		eyeXtips_toggle.isOn = true; else eyeXtips_toggle.isOn = false;
		
		//Render hotkey settings
		if(eyeXhotkey)
		{
			
			// Entry 15 is the EyeX hotkey, just past entries 0 to 14, which Refresh lists in the
			// grid.
			eyeXhotkey.keyDisplayName.text = cInput.GetText(15,1);
			eyeXhotkey.setKey("EyeX", cInput.GetText(15,1));
			eyeXhotkey.controlMenu = this;
			eyeXhotkey.waitPanel = eyeXwaitPanel;
		}
		/* ============================================================================ */
		
		Refresh();;
		this.UpdatePlayer();		
		this.UpdateCombat();
	}
	
	
	//Basically refresh the list of keys
	public virtual void Refresh()
	{
		Context_Clear();
		// lockMouse is hidden on every rebuild; resetDefaults hides it as well.
		lockMouse.gameObject.SetActive(false);
		
		string intention; string binding;
		// Clear saves prefs and destroys the previous buttons before the new ones are made.
		Clear();
		List<GameObject> buttons = new List<GameObject>();
		// One button for each cInput entry from 0 to 14, showing its action text and its binding.
		// Each button gets this menu and the shared wait panel so it can report back.
		for(int i = 0 ; i < 15 ; i++)
		{
			intention = cInput.GetText(i);
			binding	  = cInput.GetText(i, 1);
			
			UI_OptionsControlButton b	= Instantiate(keyButtonPrefab);
								// SetParent with its default keeps world position and scale, so
								// SortButtons later resets the local scale.
								b.gameObject.transform.SetParent(buttonGrid.gameObject.transform);
								b.setKey(intention, binding);
								b.controlMenu = this;
								b.waitPanel = waitPanel;
			buttons.Add(b.gameObject);
		}

		/* ===================================================================== */
		/* EYE X*/
		if(eyeXicon)  eyeXicon.SetActive(false);
		
		//Render hotkey settings
		if(EyeXCheck.UsingEyeTracking() && eyeXhotkey)
		{			
			eyeXhotkey.keyDisplayName.text = cInput.GetText(15,1);
			if(eyeXhotkey.keyDisplayName.text == " ") eyeXhotkey.keyDisplayName.text = "Space";
			if(eyeXhotkey_text) eyeXhotkey_text.text = cInput.GetText(15,1);
		}
		
		
		/* ===================================================================== */
		
		//Lazy
		SortButtons(buttons);
	}
	
	//Reset the buttons in grid layout
	void SortButtons(List<GameObject> btns)
	{
		// i is never changed, so every button ends at local z 0.
		float i = 0;
		foreach(GameObject b in btns)
		{
			if(b)
			{
				// Resets the local z and sets the local scale back to one, undoing any scale
				// change from parenting under the grid. Null entries are skipped.
				Vector3 zero = b.transform.localPosition;	zero.z = i;		b.transform.localPosition = zero;
							b.transform.localScale = Vector3.one;
			}
		}
	}
	
	
	
	/// <summary>
	/// Writes the default for every key and mirrors it on the widgets, then resets the bindings and
	/// rebuilds the list. The defaults match those Init writes for missing keys.
	/// </summary>
	public virtual void resetDefaults()
	{
		//Reset PermLook
		PlayerPrefs.SetInt("PREF_PermLook", 1);
		permLook.isOn = true;
		TogglePermObjects(false);	
		
		//Reset Sticky AbilityWheel
		PlayerPrefs.SetInt("PREF_StickyAbilityWheel", 0);
		stickyAbilityWheel.isOn = false;
		
		//Reset useSmooth
		PlayerPrefs.SetInt("PREF_useSmooth", 0);
		useSmooth.isOn = false;
		
		
		PlayerPrefs.SetInt("PREF_clickToMove", 0);
		clickToMove.isOn = false;
		
		PlayerPrefs.SetInt("PREF_confineMouse", 0);
		if(confineMouse != null) confineMouse.isOn = false;
		
		//Reset sensitivity
		PlayerPrefs.SetFloat("PREF_LookSensitivity", 2.0f);
		// The slider is set to match the stored 2.0 before setSensitivity below reads it back.
		sensitvitySlider.value = 2; // 1 2 3 pref
		if(sensitvityText) sensitvityText.text = Mathf.Round(PlayerPrefs.GetFloat("PREF_LookSensitivity")).ToString();

		//Reset mouse
		mouseYToggle.isOn = false;
		PlayerPrefs.SetInt("PREF_InvertY", 0);
		PlayerPrefs.SetInt("PREF_autoCenterCam_onMove", 0);
		
		//FastCombat
		fastCombatToggle.gameObject.SetActive(true);
		fastCombatToggle.isOn = false;
		PlayerPrefs.SetInt("PREF_fastCombat", 0);
		Game.SetCombatTimeSpeed(Game.GetDefaultTimeSpeed());
		
		//Reset lock mouse
		PlayerPrefs.SetInt("PREF_LockMouse", 1);
		lockMouse.isOn = true;
		lockMouse.gameObject.SetActive(false);
		
		// EYEX
		PlayerPrefs.SetInt("PREF_EYEX_freelook",1);
		PlayerPrefs.SetInt("PREF_EYEX_sensitivity",3 );
		PlayerPrefs.SetInt("PREF_EYEX_interact",1);
		PlayerPrefs.SetInt("PREF_EYEX_event", 1);
		PlayerPrefs.SetInt("PREF_EYEX_combat", 1);
		PlayerPrefs.SetInt("PREF_EYEX_tips", 1);
		
		//Reformat controls
		cInput.Clear();
		cInput.ResetInputs();
		// invertY reads the now unticked mouseYToggle, so it writes 0 and clears
		// playerControl.invertY. setSensitivity then reads the slider value of 2 set above.
		toggleSnap();
		invertY();
		
		//Sensitivity
		setSensitivity();
		
		Refresh();
		UpdatePlayer();
		// Writes all the changed keys to disk.
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Does nothing when no CombatTargeting instance exists.
	/// </summary>
	void UpdateCombat()
	{
		if(CombatTargeting.GetInstance()) CombatTargeting.GetInstance().UpdatePlayerPrefs();
	}
	
	// ================================================================================================================
	// EyeX
	public virtual void TOGGLE_EYEX_tips()
	{
		// Each EyeX callback stores its toggle as 1 or 0, and most then have the player and combat
		// code re-read prefs.
		if(eyeXtips_toggle.isOn == true) PlayerPrefs.SetInt("PREF_EYEX_tips", 1); else PlayerPrefs.SetInt("PREF_EYEX_tips", 0);
		UpdatePlayer();
	}
	public virtual void TOGGLE_EYEX_sensitivity()
	{
		// The cast truncates, so a slider value of 3.7 would be stored as 3 and shown as "3".
		PlayerPrefs.SetInt("PREF_EYEX_sensitivity", (int)eyeXsensitvity_slider.value);
		eyeXsensitvity_text.text = PlayerPrefs.GetInt("PREF_EYEX_sensitivity").ToString();
		UpdatePlayer();
	}
	public virtual void TOGGLE_EYEX_freelook()
	{
		if(eyeXfreelook_toggle.isOn == true) PlayerPrefs.SetInt("PREF_EYEX_freelook", 1); else PlayerPrefs.SetInt("PREF_EYEX_freelook", 0);
		UpdatePlayer();
	}
	public virtual void TOGGLE_EYEX_interact()
	{
		// Stores the pref only; nothing is notified here.
		if(eyeXinteract_toggle.isOn == true) PlayerPrefs.SetInt("PREF_EYEX_interact", 1); else PlayerPrefs.SetInt("PREF_EYEX_interact", 0);
		
	}
	public virtual void TOGGLE_EYEX_event()
	{
		if(eyeXevent_toggle.isOn == true) PlayerPrefs.SetInt("PREF_EYEX_event", 1); else PlayerPrefs.SetInt("PREF_EYEX_event", 0);
		UpdatePlayer();
	}
	public virtual void TOGGLE_EYEX_combat()
	{
		if(eyeXcombat_toggle.isOn == true) PlayerPrefs.SetInt("PREF_EYEX_combat", 1); else PlayerPrefs.SetInt("PREF_EYEX_combat", 0);
		UpdatePlayer();
	}
	
	// ================================================================================================================
	// TOGGLE FUNCTIONS
	
	public virtual void TOGGLE_fastCombat()
	{
		// Like Init, this pairs the pref with Game's combat time speed so that both change
		// together.
		if(fastCombatToggle.isOn == true) 		
		{
			PlayerPrefs.SetInt("PREF_fastCombat", 1);
			Game.SetCombatTimeSpeed(Game.GetFastCombatSpeed());
		}
		else
		{
			PlayerPrefs.SetInt("PREF_fastCombat", 0);
			Game.SetCombatTimeSpeed(Game.GetDefaultTimeSpeed());
		}
		
		UpdatePlayer();
	}
	
	/// <summary>
	/// Shows or hides every entry of permToggleObjects, skipping unassigned ones.
	/// </summary>
	public virtual void TogglePermObjects(bool f)
	{
		foreach(GameObject ui in permToggleObjects)
			if(ui) ui.SetActive(f);	
	}
	
	public virtual void TOGGLE_stickyAbilityWheel()
	{
	// Stores the pref only; the player and combat code are not notified.
	if(stickyAbilityWheel.isOn == true) PlayerPrefs.SetInt("PREF_StickyAbilityWheel", 1); else PlayerPrefs.SetInt("PREF_StickyAbilityWheel", 0);
	}
	
	public virtual void TOGGLE_permLook()
	{
		
		if(permLook.isOn == true) //Mode is Hold-to-click 
		{	
			PlayerPrefs.SetInt("PREF_PermLook", 1);
			
			// With permLook on, click-to-move is shown again and restored from its stored pref.
			if(clickToMove)
			{
				clickToMove.gameObject.SetActive(true);
				if(PlayerPrefs.GetInt("PREF_clickToMove") == 1) clickToMove.isOn = true; else clickToMove.isOn = false; 
			}
			
			if(confineMouse) 
			{
				confineMouse.gameObject.SetActive(false);
				// confineMouse stays hidden, but its tick is still synced from its pref.
				if(PlayerPrefs.GetInt("PREF_confineMouse") == 1) confineMouse.isOn = true; else confineMouse.isOn = false; 
			}
		
			TogglePermObjects(false);
		}
		
		else //Mode is always-on 
		{
			PlayerPrefs.SetInt("PREF_PermLook", 0);
			
			//Turn off/hide click to move
			if(clickToMove)
			{
				// With permLook off, click-to-move is hidden, unticked and its pref cleared,
				// matching what Init enforces.
				clickToMove.gameObject.SetActive(false);
				clickToMove.isOn = false;
				PlayerPrefs.SetInt("PREF_clickToMove", 0);
			}
			
			//Render reticule if off
			TogglePermObjects(true);
		}
		
		UpdatePlayer();
	}
	
	
	public virtual void TOGGLE_useSmooth()
	{
		if(useSmooth.isOn == true) PlayerPrefs.SetInt("PREF_useSmooth", 1); else PlayerPrefs.SetInt("PREF_useSmooth", 0);
		UpdatePlayer();
	}
		
	public virtual void TOGGLE_clickToMove()
	{
		if(clickToMove.isOn == true) PlayerPrefs.SetInt("PREF_clickToMove", 1); else PlayerPrefs.SetInt("PREF_clickToMove", 0);
		UpdatePlayer();
	}
	
	public virtual void TOGGLE_confineMouse()
	{
		if(confineMouse.isOn == true) PlayerPrefs.SetInt("PREF_confineMouse", 1); else PlayerPrefs.SetInt("PREF_confineMouse", 0);
		UpdatePlayer();
	}
	/* ============================================================================ */
	
	public virtual void toggleSnap()
	{
	}
	/* ============================================================================ */
	
	public virtual void TOGGLE_lockMouse()
	{
		// Stored even though Refresh keeps this toggle hidden.
		if(lockMouse.isOn == true) PlayerPrefs.SetInt("PREF_LockMouse", 1); else PlayerPrefs.SetInt("PREF_LockMouse", 0);
		UpdatePlayer();
	}
	
	public virtual void invertY()
	{
		// Sets both the pref and the cached player's flag, then UpdatePlayer has the singleton
		// re-read its prefs as well.
		if(mouseYToggle.isOn == true) 		
		{
			PlayerPrefs.SetInt("PREF_InvertY", 1);
			if(playerControl) playerControl.invertY = true;
		}
		else 
		{
			PlayerPrefs.SetInt("PREF_InvertY", 0);
			if(playerControl) playerControl.invertY = false;
		}
		
		UpdatePlayer();
	}
	
	/// <summary>
	/// Uses PlayerControl.GetInstance rather than the playerControl field, so it still reaches the
	/// player when the field is unset.
	/// </summary>
	void UpdatePlayer()
	{
		UpdateCombat();
		if(PlayerControl.GetInstance()) PlayerControl.GetInstance().UpdatePrefs();
	}
		
	public virtual void setSensitivity()
	{
		// Writes the slider value to the pref and to both look axes of the cached player.
		// sensitvityText must be assigned here, because it is used without a check.
		PlayerPrefs.SetFloat("PREF_LookSensitivity", sensitvitySlider.value );
		sensitvityText.text = Mathf.Round(PlayerPrefs.GetFloat("PREF_LookSensitivity")).ToString();
		
		if(playerControl)
		{
			playerControl.LookSensitivityX = sensitvitySlider.value;
			playerControl.LookSensitivityY = sensitvitySlider.value;
		}
	}
	// ================================================================================================================
	public virtual void Clear()
	{
		// Saves prefs and lets the cached player re-read them before the grid is wiped, so every
		// rebuild also persists any pending changes.
		PlayerPrefs.Save();
		if(playerControl) playerControl.UpdatePrefs();
		int i = buttonGrid.transform.childCount;
		if(i != 0)
		{
			// Destroy takes effect only at the end of the frame, so childCount and the child
			// indices stay valid throughout this loop.
			for(int ii = 0 ; ii < i ; ii++)
			{
				Transform child = buttonGrid.transform.GetChild(ii);
				Destroy(child.gameObject);
			}
		}
	}
	
	
	public static UI_Options_Controls GetInstance()
	{
		// Unity's null check is also true for a destroyed object, so a destroyed cached panel
		// triggers a new search. The result is null when no instance exists in the scene.
		if(_instance == null)
		{
			_instance = FindObjectOfType(typeof(UI_Options_Controls)) as UI_Options_Controls;
		}
		return _instance;
	}
}
