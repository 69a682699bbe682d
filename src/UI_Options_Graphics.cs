/*
 * Keeps graphics options in PlayerPrefs and applies them to the screen, QualitySettings, the
 * player's camera effects and the start-screen components. BeginGame writes defaults for missing
 * keys, sets the screen resolution and then calls Init. Init copies saved values into the toggles
 * and sliders while initingToggles is true, then clears it and calls CheckToggles, which turns
 * each toggle's state into a pref and its runtime effect and saves. Resolution changes are staged
 * in _currentRes by the up/down buttons. Button_ApplySetting applies them and starts a countdown
 * coroutine that reverts the change unless endTimer(true) confirms it first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class UI_Options_Graphics : MonoBehaviour
{
	public Slider qualitySlider;
	public Text resolutionText;
	public Toggle fullscreenToggle;
	public Text qualityText;	
	public GameObject confirmPanel;
	public Text confirmTimerText;
	
	private bool _fullscreenMode;
	private int _graphicSetting;
	
	/// <summary>
	/// Pending resolution shown in resolutionText. Init loads it from prefs, the up/down buttons
	/// change it, and it is written back to the prefs only when resolutionTimer sees a
	/// confirmation.
	/// </summary>
	private Resolution _currentRes;
	private int _qualityLevel;
	private string [] _qualityNames;
	
	/// <summary>
	/// Set by endTimer(true) and polled once per second by resolutionTimer, which clears it after
	/// saving the resolution.
	/// </summary>
	private bool _keepResolution;
	/// <summary>
	/// Seconds left on the confirm panel; endTimer(false) zeroes it so the next tick of
	/// resolutionTimer reverts at once.
	/// </summary>
	private int _resTimer;	

	public Text fovText;	
	public Slider fovSlider;
	/// <summary>
	/// Matches the PREF_FOV default of 55 written by Init and CancelSettings.
	/// </summary>
	private float fov=55;
	public CanvasGroup canvasGroup_A;
	public CanvasGroup canvasGroup_B;
	public GameObject otherObjects;
		
	public Text gammaText;	
	public Slider gammaSlider;
	private float gamma=1;
	
	public Toggle vSynchToggle;
	public int vSyncCount;
	
	public Toggle tog_antialias;
	public Toggle tog_fog;
	public Toggle tog_bloom;
	public Toggle tog_shadows;
	public Toggle tog_capfps;
	public Toggle tog_ansio;
	public Toggle tog_uiscaling;
	public Toggle tog_beautify;
	
	public GameObject[] beautifyCameras;
	
	//Canvas Scaling
	public List<CanvasScaler> canvasScalers = new List<CanvasScaler>();
	/// <summary>
	/// Interpolation factor for the canvas reference width. With Screen.width 1920, a value of 0
	/// gives 1920 and 1 gives 3840 (see SetUiScaling).
	/// </summary>
	public float canvasScaleLerp = 0;
	public Slider canvasScaleSlider;
	
	//Alternative Scene components (Start screen)
	public GlobalFog alt_fog;
	public Bloom alt_bloom;
	public AntialiasingAsPostEffect alt_antialias;
	public Camera alt_cam;
	
	/// <summary>
	/// Filled lazily by UpdateFov and stays null while no PlayerControl instance exists.
	/// </summary>
	PlayerControl PC;
	
	/// <summary>
	/// True from construction until the end of Init, so CheckToggles and SLIDER_SetUiScaling return
	/// early while Init is pushing saved values into the controls and nothing is written back
	/// half-initialised.
	/// </summary>
	bool initingToggles=true;
 
	/// <summary>
	/// Clears the cInput bindings and every pref, then BeginGame writes all the defaults again and
	/// reapplies them.
	/// </summary>
	public virtual void ResetPrefs()
	{
		Debug.Log ("Clearing PlayerPrefs");
		cInput.ResetInputs();
		PlayerPrefs.DeleteAll();
		BeginGame();
	}
		
    public virtual void BeginGame()
    {
		//If the player chose to hide the interface, clear that out so it doesn't cause the game to hide the interface upon starting a new game.
		if(PlayerPrefs.HasKey("Toggle HUD"))
			PlayerPrefs.DeleteKey("Toggle HUD");
		
		//Default to low settings
		QualitySettings.SetQualityLevel(0);
	
		// The last entry of this list supplies the default width and height below.
		Resolution [] rezList;	
		rezList = Screen.resolutions;

		//Check if there's no gamma value
		if(!PlayerPrefs.HasKey("PREF_gamma")) 
		{
			PlayerPrefs.SetFloat("PREF_gamma",1f);	
			// The gamma pref also drives ambient light intensity at startup; UpdateGamma later
			// routes it to the main camera's Brightness component instead.
			RenderSettings.ambientIntensity=1f;
		}
		else RenderSettings.ambientIntensity = PlayerPrefs.GetFloat("PREF_gamma");
		
		//Check if there's no resolution value
		if(!PlayerPrefs.HasKey("PREF_rezWidth")) 
		{
			PlayerPrefs.SetInt("PREF_rezWidth",rezList[rezList.Length-1].width);
			Debug.Log("No PlayerPref for rezWidth. Default to: "+PlayerPrefs.GetInt("PREF_rezWidth"));
		}
		if(!PlayerPrefs.HasKey("PREF_rezHeight")) 
		{
			PlayerPrefs.SetInt("PREF_rezHeight",rezList[rezList.Length-1].height);
			Debug.Log("No PlayerPref for rezHeight. Default to: "+PlayerPrefs.GetInt("PREF_rezHeight"));
		}	
	
		if(!PlayerPrefs.HasKey("PREF_antialias")) 
		{
			// On macOS players antialiasing defaults to off; every other platform defaults to on.
			if(Application.platform==RuntimePlatform.OSXPlayer)
			{
				Debug.Log("OSX detected - disabling antialias by default");
				PlayerPrefs.SetInt("PREF_antialias",0);
			}
			else PlayerPrefs.SetInt("PREF_antialias",1);
			
			Debug.Log("No PlayerPref for PREF_antialias. Default to: "+PlayerPrefs.GetInt("PREF_antialias"));
		}
		
		if(!PlayerPrefs.HasKey("PREF_fog")) 
		{
			PlayerPrefs.SetInt("PREF_fog",1);
			Debug.Log("No PlayerPref for PREF_fog. Default to: "+PlayerPrefs.GetInt("PREF_fog"));
		}
		
		if(!PlayerPrefs.HasKey("PREF_bloom")) 
		{
			PlayerPrefs.SetInt("PREF_bloom",1);
			Debug.Log("No PlayerPref for PREF_bloom. Default to: "+PlayerPrefs.GetInt("PREF_bloom"));
		}
		
		if(!PlayerPrefs.HasKey("PREF_shadows")) 
		{
			PlayerPrefs.SetInt("PREF_shadows",1);
			Debug.Log("No PlayerPref for PREF_shadows. Default to: "+PlayerPrefs.GetInt("PREF_shadows"));
		}
		
		if(!PlayerPrefs.HasKey("PREF_capfps")) 
		{
			PlayerPrefs.SetInt("PREF_capfps",1);
			Debug.Log("No PlayerPref for PREF_capfps. Default to: "+PlayerPrefs.GetInt("PREF_capfps"));
			// The frame cap is only set here for a fresh pref; otherwise CheckToggles applies it
			// from tog_capfps when Init runs.
			Application.targetFrameRate = 60;
		}
						
		if(!PlayerPrefs.HasKey("PREF_ansio")) 
		{
			PlayerPrefs.SetInt("PREF_ansio",1);
			Debug.Log("No PlayerPref for PREF_ansio. Default to: "+PlayerPrefs.GetInt("PREF_ansio"));
		}
		
 		if(!PlayerPrefs.HasKey("PREF_fullscreen")) 
		{
			PlayerPrefs.SetInt("PREF_fullscreen",1);
			Debug.Log("No PlayerPref for PREF_fullscreen. Default to: "+PlayerPrefs.GetInt("PREF_fullscreen"));
		}
		
		// Runs before the UI scaling defaults; it creates PREF_beautify itself if missing.
		UpdateBeautify();

		//CANVAAASSS		
		if(!PlayerPrefs.HasKey("PREF_uiscaling"))
		{
			PlayerPrefs.SetInt("PREF_uiscaling",1);
			
			if(canvasScaleSlider) canvasScaleSlider.interactable = true;
			Debug.Log("No PlayerPref for PREF_uiscaling. Default to: "+PlayerPrefs.GetInt("PREF_uiscaling"));	
		}
		
		if(!PlayerPrefs.HasKey("PREF_uiscalingAmount")) 
		{
			PlayerPrefs.SetFloat("PREF_uiscalingAmount",0);
			canvasScaleLerp = 0;
			Debug.Log("No PlayerPref for PREF_uiscalingAmount. Default to: "+PlayerPrefs.GetInt("PREF_uiscalingAmount"));		
		}
		
		//Check if we were fullscreen or windowed
		if(PlayerPrefs.GetInt("PREF_fullscreen")==1) Screen.SetResolution(PlayerPrefs.GetInt("PREF_rezWidth"),PlayerPrefs.GetInt("PREF_rezHeight"),true);
		else Screen.SetResolution(PlayerPrefs.GetInt("PREF_rezWidth"),PlayerPrefs.GetInt("PREF_rezHeight"),false);

		// Ends up true when some entry matches the current height and some entry, not necessarily
		// the same one, matches the current width. Only when it stays false is the screen re-set
		// to Screen.width x Screen.height fullscreen.
		var unsupportedResolution=false;
		
		//Check if resolution is supported
		foreach(Resolution rez in rezList) if ( rez.height == Screen.currentResolution.height) foreach ( Resolution subRez in rezList ) if ( subRez.width == Screen.currentResolution.width) unsupportedResolution=true;
		if(!unsupportedResolution)
		{
			Debug.Log("Resolution unsupported! Setting to naitive supported : "+Screen.width+" x "+Screen.height);
			Screen.SetResolution(Screen.width, Screen.height, true);
		}

		//Check if resolution could not be set
		if(Screen.currentResolution.height<=1 || Screen.currentResolution.width<=1)
		{
			Debug.Log("Resolution fail! Setting to highest supported");
			Screen.SetResolution(rezList[0].width, rezList[0].height, true);
		}

		// Save before Init, which reads back the prefs written above.
		PlayerPrefs.Save();
		Init();
    }	
	
	/// <summary>
	/// Writes a default of 1 for PREF_beautify, then messages each non-null beautify camera and the
	/// player's ExploreCam. The bloom message follows PREF_bloom whether beautify is on or off.
	/// DontRequireReceiver means objects without a matching method are skipped without an error.
	/// </summary>
	public virtual void UpdateBeautify()
	{
		if(!PlayerPrefs.HasKey("PREF_beautify")) PlayerPrefs.SetInt("PREF_beautify",1);

		if(PlayerPrefs.GetInt("PREF_beautify")==1)
		{
			foreach(GameObject go in beautifyCameras) if(go!=null) 
			{
				go.SendMessage("SM_Beautify_On", SendMessageOptions.DontRequireReceiver);
				if(PlayerPrefs.HasKey("PREF_bloom") && PlayerPrefs.GetInt("PREF_bloom")==1) go.SendMessage("SM_Beautify_Bloom_On", SendMessageOptions.DontRequireReceiver);
				else go.SendMessage("SM_Beautify_Bloom_Off", SendMessageOptions.DontRequireReceiver);
			}
			if(PlayerControl.GetInstance()!=null && PlayerControl.GetInstance().ExploreCam!=null) 
			{
				PlayerControl.GetInstance().ExploreCam.gameObject.SendMessage("SM_Beautify_On", SendMessageOptions.DontRequireReceiver);
				if(PlayerPrefs.HasKey("PREF_bloom") && PlayerPrefs.GetInt("PREF_bloom")==1) PlayerControl.GetInstance().ExploreCam.gameObject.SendMessage("SM_Beautify_Bloom_On", SendMessageOptions.DontRequireReceiver);
				else PlayerControl.GetInstance().ExploreCam.gameObject.SendMessage("SM_Beautify_Bloom_Off", SendMessageOptions.DontRequireReceiver);
			}

			
		}
		else
		{
			foreach(GameObject go in beautifyCameras) if(go!=null)
			{
				go.SendMessage("SM_Beautify_Off", SendMessageOptions.DontRequireReceiver);
				if(PlayerPrefs.HasKey("PREF_bloom") && PlayerPrefs.GetInt("PREF_bloom")==1) go.SendMessage("SM_Beautify_Bloom_On", SendMessageOptions.DontRequireReceiver);
				else go.SendMessage("SM_Beautify_Bloom_Off", SendMessageOptions.DontRequireReceiver);
			}
			if(PlayerControl.GetInstance()!=null && PlayerControl.GetInstance().ExploreCam!=null) 
			{
				PlayerControl.GetInstance().ExploreCam.gameObject.SendMessage("SM_Beautify_Off", SendMessageOptions.DontRequireReceiver);
				if(PlayerPrefs.HasKey("PREF_bloom") && PlayerPrefs.GetInt("PREF_bloom")==1) PlayerControl.GetInstance().ExploreCam.gameObject.SendMessage("SM_Beautify_Bloom_On", SendMessageOptions.DontRequireReceiver);
				else PlayerControl.GetInstance().ExploreCam.gameObject.SendMessage("SM_Beautify_Bloom_Off", SendMessageOptions.DontRequireReceiver);
			}
		}

		// The else binds to the inner if, so the toggle is only touched when it is assigned.
		if(tog_beautify!=null)
		if(PlayerPrefs.GetInt("PREF_beautify")>0) tog_beautify.isOn=true;
		else tog_beautify.isOn=false;
	
	}
	
	/// <summary>
	/// Slider callback. It stores the value in canvasScaleLerp and the pref, then CheckToggles
	/// reapplies everything, including SetUiScaling with the new amount.
	/// </summary>
	public virtual void SLIDER_SetUiScaling()
	{
		if(initingToggles) return;
		
		if(canvasScaleSlider)
		{
			canvasScaleLerp = canvasScaleSlider.value;
			PlayerPrefs.SetFloat("PREF_uiscalingAmount",canvasScaleLerp);
		}
		
		CheckToggles();		
	}
	
	/// <summary>
	/// Enables or disables every assigned CanvasScaler and changes only the x of its reference
	/// resolution. LerpUnclamped lets amounts outside 0..1 extrapolate: with Screen.width 1920,
	/// amount 0.5 gives 2880 and amount 1.5 gives 4800.
	/// </summary>
	private void SetUiScaling(bool t)
	{
		if(canvasScaleSlider)
		{
			canvasScaleSlider.interactable = t;			
			// When scaling is off the slider is locked at 0, but the saved amount is left to the
			// caller.
			if(t) canvasScaleSlider.value = PlayerPrefs.GetFloat("PREF_uiscalingAmount");
			else canvasScaleSlider.value = 0;
		}
		
		foreach(CanvasScaler cs in canvasScalers) 
		{
			if(cs) 
			{	
				cs.enabled=t;
				
				if(t==true) 
				{	
					var newval=Mathf.LerpUnclamped(Screen.width,Screen.width*2,PlayerPrefs.GetFloat("PREF_uiscalingAmount")); 
					Vector2 refRes = cs.referenceResolution;
					refRes.x = newval;
					cs.referenceResolution = refRes;
				}
			}
		}
	}
	
	/// <summary>
	/// Copies the slider into canvasScaleLerp. SetUiScaling itself reads the amount from
	/// PREF_uiscalingAmount, not from this field.
	/// </summary>
	public virtual void CheckUiScaling()
	{
		if(canvasScaleSlider)
		{canvasScaleLerp = canvasScaleSlider.value;}
		
		if(PlayerPrefs.GetInt("PREF_uiscaling")==1){SetUiScaling(true);}
		else{SetUiScaling(false);}
	}
	
	public virtual void Init()
	{			
		//Clear our cache
		_fullscreenMode = Screen.fullScreen;
		// Taken from prefs rather than the screen, so the label shows the last confirmed or
		// default resolution.
		_currentRes.width = PlayerPrefs.GetInt("PREF_rezWidth");
		_currentRes.height = PlayerPrefs.GetInt("PREF_rezHeight");
		Resolution [] rezList;

		//Get all available resolutions
		rezList = Screen.resolutions;

		initingToggles=true;

		// V-sync defaults to off (0) when no pref exists.
		if(!PlayerPrefs.HasKey("PREF_vSynch")) PlayerPrefs.SetInt("PREF_vSynch",0);
		if(vSynchToggle!=null)
		if(PlayerPrefs.GetInt("PREF_vSynch")>0) vSynchToggle.isOn=true;
		else vSynchToggle.isOn=false;

		if(fullscreenToggle!=null)
		if(PlayerPrefs.GetInt("PREF_fullscreen")>0) fullscreenToggle.isOn=true;
		else fullscreenToggle.isOn=false;
		
		if(tog_capfps!=null)
		if(PlayerPrefs.GetInt("PREF_capfps")>0) tog_capfps.isOn=true;
		else tog_capfps.isOn=false;
		
		if(tog_shadows!=null) 
		if(PlayerPrefs.GetInt("PREF_shadows")>0) tog_shadows.isOn=true;
		else tog_shadows.isOn=false;
		
		if(tog_bloom!=null) 
		if(PlayerPrefs.GetInt("PREF_bloom")>0) tog_bloom.isOn=true;
		else tog_bloom.isOn=false;
		
		if(tog_fog!=null) 
		if(PlayerPrefs.GetInt("PREF_fog")>0) tog_fog.isOn=true;
		else tog_fog.isOn=false;
		
		if(tog_antialias!=null) 
		if(PlayerPrefs.GetInt("PREF_antialias")>0) tog_antialias.isOn=true;
		else tog_antialias.isOn=false;
		
		if(tog_ansio!=null) 
		if(PlayerPrefs.GetInt("PREF_ansio")>0) tog_ansio.isOn=true;
		else tog_ansio.isOn=false;
		
		if(tog_uiscaling!=null) 
		if(PlayerPrefs.GetInt("PREF_uiscaling")>0) {tog_uiscaling.isOn=true; if(canvasScaleSlider) canvasScaleSlider.interactable = true;}
		else {tog_uiscaling.isOn=false;  if(canvasScaleSlider) canvasScaleSlider.interactable = false;}

		UpdateBeautify();

		if(canvasScaleSlider)
		{
			//Check if there's no canvas scaling amount
			if(!PlayerPrefs.HasKey("PREF_uiscalingAmount")) PlayerPrefs.SetFloat("PREF_uiscalingAmount",0f);	
			canvasScaleSlider.value = PlayerPrefs.GetFloat("PREF_uiscalingAmount");	
			canvasScaleLerp = PlayerPrefs.GetFloat("PREF_uiscalingAmount");
		}
		
		if(fovSlider)
		{
			//Check if there's no fov value
			if(!PlayerPrefs.HasKey("PREF_FOV")) PlayerPrefs.SetFloat("PREF_FOV",55);
			fov = PlayerPrefs.GetFloat("PREF_FOV");	
			// UpdateFov reads fovSlider.value, so the slider must hold the saved value before it
			// is called.
			fovSlider.value = fov;
			fovText.text = fov.ToString();
			UpdateFov();
		}		
		
		if(gammaSlider)
		{
			//Check if there's no gamma value
			if(!PlayerPrefs.HasKey("PREF_gamma")) PlayerPrefs.SetFloat("PREF_gamma",1);
			gamma = PlayerPrefs.GetFloat("PREF_gamma");
			
			// Clamped to 0..2, and anything under 0.1 resets to 1. For example, a stored 0.05
			// becomes 1 and a stored 3 becomes 2.
			gamma = Mathf.Clamp(gamma,0,2);
			
			if(gamma<0.1f) gamma=1;

			gammaSlider.value = gamma;
			// Shown to one decimal: 1.26 becomes 12.6, rounds to 13, and displays as 1.3.
			gammaText.text = (Mathf.Round(gamma*10)/10).ToString();
			UpdateGamma();
		}	
		

		
		// The guard is lifted only after every control holds its saved value, so the single
		// CheckToggles call applies a consistent set.
		initingToggles=false;
		CheckToggles();
		
		// Applied again here so the saved v-sync takes effect even when vSynchToggle is unassigned
		// and CheckToggles skips it.
		QualitySettings.vSyncCount = PlayerPrefs.GetInt("PREF_vSynch");

		resolutionText.text = _currentRes.width + " x " + _currentRes.height;
	}
	
	/// <summary>
	/// Each block runs only when its toggle is assigned; a missing toggle leaves its pref and
	/// runtime setting untouched. Bloom, fog and antialias go to the player through pc when it
	/// exists, and to the alt_ start-screen components whenever those are assigned.
	/// </summary>
	public virtual void CheckToggles()
	{
		if(initingToggles) return;
		
		PlayerControl pc = PlayerControl.GetInstance();

		if(fullscreenToggle!=null)
		if(fullscreenToggle.isOn)
		{
			PlayerPrefs.SetInt("PREF_fullscreen",1);
			// Screen.fullScreen is only written when it differs, so an unchanged toggle does not
			// trigger a mode switch.
			if(!Screen.fullScreen) Screen.fullScreen=true;
		}
		else 
		{
			PlayerPrefs.SetInt("PREF_fullscreen",0);
			if(Screen.fullScreen) Screen.fullScreen=false;
		}
		
		if(tog_capfps!=null)
		if(tog_capfps.isOn)
		{
			PlayerPrefs.SetInt("PREF_capfps",1);
			Application.targetFrameRate = 60;
		}
		else 
		{
			PlayerPrefs.SetInt("PREF_capfps",0);
			// Turning the cap off raises the target frame rate to 200 rather than removing the
			// limit.
			Application.targetFrameRate = 200;
		}
		
		if(tog_ansio!=null)
		if(tog_ansio.isOn)
		{
			PlayerPrefs.SetInt("PREF_ansio",1);
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
		}
		else
		{
			PlayerPrefs.SetInt("PREF_ansio",0);
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
		}
	
		if(tog_shadows!=null)
		if(tog_shadows.isOn)
		{
			PlayerPrefs.SetInt("PREF_shadows",1);
			// Distance 0 disables shadow rendering; 1000 is the distance used when shadows are on.
			QualitySettings.shadowDistance=1000;
		}
		else 
		{
			PlayerPrefs.SetInt("PREF_shadows",0);
			QualitySettings.shadowDistance=0;
		}
		
		if(tog_uiscaling!=null)
		if(tog_uiscaling.isOn)
		{
			PlayerPrefs.SetInt("PREF_uiscaling",1);
			// Turning scaling off also stores an amount of 0.
			PlayerPrefs.SetFloat("PREF_uiscalingAmount",canvasScaleLerp);
			SetUiScaling(true);
		}
		else 
		{
			PlayerPrefs.SetInt("PREF_uiscaling",0);
			PlayerPrefs.SetFloat("PREF_uiscalingAmount",0);
			SetUiScaling(false);
		}
		
		if(tog_bloom!=null)
		if(tog_bloom.isOn)
		{
			PlayerPrefs.SetInt("PREF_bloom",1);
			if(pc) pc.SetBloom(true);
			if(alt_bloom) alt_bloom.enabled=true;
		}
		else 
		{
			PlayerPrefs.SetInt("PREF_bloom",0);
			if(pc) pc.SetBloom(false);
			if(alt_bloom) alt_bloom.enabled=false;
		}

		// Runs after the bloom block so UpdateBeautify reads the PREF_bloom value just written.
		if(tog_beautify!=null)
		{
			if(tog_beautify.isOn) PlayerPrefs.SetInt("PREF_beautify",1);
			else PlayerPrefs.SetInt("PREF_beautify",0);
			UpdateBeautify();
		}
		
		if(tog_fog!=null)
		if(tog_fog.isOn)
		{
			PlayerPrefs.SetInt("PREF_fog",1);
			if(pc) pc.SetGlobalFog(true);
			if(alt_fog) alt_fog.enabled=true;
		}
		else 
		{
			PlayerPrefs.SetInt("PREF_fog",0);
			if(pc) pc.SetGlobalFog(false);
			if(alt_fog) alt_fog.enabled=false;
		}
		
		if(tog_antialias!=null)
		if(tog_antialias.isOn)
		{
			PlayerPrefs.SetInt("PREF_antialias",1);
			if(pc) pc.SetAntialias(true);
			if(alt_antialias) alt_antialias.enabled=true;
		}
		else 
		{
			PlayerPrefs.SetInt("PREF_antialias",0);
			if(pc) pc.SetAntialias(false);
			if(alt_antialias) alt_antialias.enabled=false;
		}
		
		if(vSynchToggle!=null)
		{
			if(vSynchToggle.isOn) PlayerPrefs.SetInt("PREF_vSynch",1);
			else PlayerPrefs.SetInt("PREF_vSynch",0);
			QualitySettings.vSyncCount = PlayerPrefs.GetInt("PREF_vSynch");
		}

		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// A missing v-sync pref is seeded from the current QualitySettings before it is reapplied. The
	/// label then shows the pending _currentRes, which may not be applied yet.
	/// </summary>
	public virtual void Refresh()
    {
		if(vSynchToggle!=null)
		{
			if(!PlayerPrefs.HasKey("PREF_vSynch")) PlayerPrefs.SetInt("PREF_vSynch",QualitySettings.vSyncCount);
			QualitySettings.vSyncCount = PlayerPrefs.GetInt("PREF_vSynch");
		}

		CheckToggles();
			
		resolutionText.text = _currentRes.width + " x " + _currentRes.height;
	}

	/// <summary>
	/// While the FOV slider is dragged, otherObjects is hidden, group A goes fully transparent and
	/// group B drops to half alpha; FovDrag_End restores all three.
	/// </summary>
	public virtual void FovDrag_Begin()
	{
		if(otherObjects) otherObjects.SetActive(false);
		if(canvasGroup_A) canvasGroup_A.alpha = 0;
		if(canvasGroup_B) canvasGroup_B.alpha = 0.5f;
	}
	
	public virtual void FovDrag_End()
	{
		if(otherObjects) otherObjects.SetActive(true);
		if(canvasGroup_A) canvasGroup_A.alpha = 1;
		if(canvasGroup_B) canvasGroup_B.alpha = 1;
	}

	/// <summary>
	/// Pushes the slider value to the player if one exists, otherwise to alt_cam. PREF_FOV is saved
	/// only when one of them received it.
	/// </summary>
	public virtual void UpdateFov()
	{
		fov = fovSlider.value;
		fovText.text = fov.ToString();
		
		// The cache is only refilled while empty, so a player created later is picked up on the
		// next call.
		if(!PC) PC = PlayerControl.GetInstance();
		
		if(PC)
		{
			PC.UpdateFoV(fov);
			PlayerPrefs.SetFloat("PREF_FOV",fov);
		}
		else
		if (alt_cam)
		{
			alt_cam.fieldOfView = fov;
			PlayerPrefs.SetFloat("PREF_FOV",fov);
		}
	}
	
	/// <summary>
	/// Applies the value through a Brightness component on the main camera if one is present. The
	/// pref is saved either way.
	/// </summary>
	public virtual void UpdateGamma()
	{
		gamma = gammaSlider.value;
		gammaText.text = (Mathf.Round(gamma*10)/10).ToString();
		
		if(Camera.main)
		{
			Brightness brightness = Camera.main.gameObject.GetComponent<Brightness>();
			if(brightness) brightness.SetBrightness(gamma);
		}
		
		PlayerPrefs.SetFloat("PREF_gamma",gamma);
	}

	public virtual void Button_UpResolution()
	{
		Resolution [] rezList = Screen.resolutions;

		for (int i=0;i<rezList.Length;i++)
		{
			if(rezList[i].width==_currentRes.width && rezList[i].height==_currentRes.height)
			{
				// Stepping moves to the next entry of a different size in Screen.resolutions order
				// and stops at the last entry instead of wrapping; if the current resolution is not
				// in the list, nothing changes.
				while(i<rezList.Length && rezList[i].width==_currentRes.width && rezList[i].height==_currentRes.height) i++;
				if(i>=rezList.Length) i=rezList.Length-1;
				_currentRes = rezList[i];
				Refresh();
				break;
			}
		}
	}

	public virtual void setQuality()
	{
		// The cast truncates, so a slider value of 2.7 selects entry 2.
		_qualityLevel = (int)qualitySlider.value;
		qualityText.text = _qualityNames[_qualityLevel];
	}
	
	/// <summary>
	/// Finds the first entry matching the pending size and steps to the entry before it. Because
	/// the match is the first of its size, the previous entry always has a different size. Index 0
	/// stays at 0, and a size not in the list changes nothing.
	/// </summary>
	public virtual void Button_DownResolution()
	{
		Resolution [] rezList = Screen.resolutions;
		
		for (int i=0;i<rezList.Length;i++)
		{
			// Logs each entry up to and including the match.
			Debug.Log(rezList[i].width+"x"+rezList[i].height);
					
			if(rezList[i].width==_currentRes.width && rezList[i].height==_currentRes.height)
			{
				i=i-1;
				if(i<0) i=0;
				_currentRes = rezList[i];
				Refresh();
				break;
			}
		}
	}

	/// <summary>
	/// Restores the player's FOV from the saved pref, discarding an unsaved slider change; the
	/// slider itself is not reset.
	/// </summary>
	public virtual void CancelSettings()
	{
		if(!PlayerPrefs.HasKey("PREF_FOV")) PlayerPrefs.SetFloat("PREF_FOV",55);
		if(PlayerControl.GetInstance()) PlayerControl.GetInstance().UpdateFoV(PlayerPrefs.GetFloat("PREF_FOV"));
	}

	/// <summary>
	/// Only acts when the pending resolution differs from the current one. It applies the change
	/// with the saved fullscreen flag and passes the previous resolution and fullscreen state to
	/// the timer so they can be restored. The resolution prefs are not written here.
	/// </summary>
	public virtual void Button_ApplySetting()
	{
		Resolution res = Screen.currentResolution;
		var fullscreen = Screen.fullScreen;

		if(!_currentRes.Equals(res))
		{
			confirmPanel.SetActive(true);

			if(PlayerPrefs.GetInt("PREF_fullscreen")==1) 
			{
				Screen.SetResolution(_currentRes.width,_currentRes.height,true);
				StartCoroutine(resolutionTimer(res,fullscreen));
			}
			else 
			{
				Screen.SetResolution(_currentRes.width,_currentRes.height,false);
				StartCoroutine(resolutionTimer(res,fullscreen));
			}
		}
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// false ends the countdown (revert); true asks to keep the new resolution. Either way
	/// resolutionTimer acts on its next one-second tick.
	/// </summary>
	public virtual void endTimer(bool revertSetting)
	{
		if(!revertSetting) _resTimer=0;
		else _keepResolution = true;
	}

	/// <summary>
	/// Counts from 30, decrementing before each check, so the display starts at 29. Without a
	/// confirmation the revert happens on the 30th iteration, after 29 one-second waits. Because
	/// the timer check comes first, a zeroed timer reverts before a pending keep flag is read.
	/// </summary>
	private IEnumerator resolutionTimer(Resolution resolution, bool fullscreen)
	{
		_resTimer = 30;	
		
		for (int i=1;i<=30;i++)
		{
			_resTimer--;
			confirmTimerText.text = _resTimer.ToString();
			
			if(_resTimer<=0)
			{
				Screen.SetResolution(resolution.width,resolution.height,fullscreen);
				confirmPanel.SetActive(false);
				yield break;
			}
			
			if(_keepResolution==true)
			{
				// Confirmation is the only place the new resolution reaches the prefs.
				PlayerPrefs.SetInt("PREF_rezWidth",_currentRes.width);
				PlayerPrefs.SetInt("PREF_rezHeight",_currentRes.height);
				_keepResolution=false;
				confirmPanel.SetActive(false);
				PlayerPrefs.Save();
				yield break;
			}

			yield return new WaitForSeconds(1);			
		}
	}

	/// <summary>
	/// Only flushes prefs to disk; every setter above has already written its value.
	/// </summary>
	public virtual void Button_SaveAndExit()
	{
		PlayerPrefs.Save();
	}
}
