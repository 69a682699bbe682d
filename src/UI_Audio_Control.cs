/*
 * Keeps four volume channels (music, effects, UI, ambient) in step between UI sliders, number
 * labels and the MusicPlayer singleton. Start copies MusicPlayer's current volumes into local
 * fields and sliders. Each Set_ handler then reads its slider, passes the value to MusicPlayer and
 * refreshes the labels, and the UI and effect handlers also play a sample sound at the new level.
 * Reset_Volumes restores MusicPlayer's defaults. SaveAndExit saves the local fields, not the
 * sliders, so every change must pass through a handler before it is saved.
 */
using UnityEngine;
using UnityEngine.UI;
using FMOD.Studio;
using FMODUnity;

[System.Serializable]
public class UI_Audio_Control : MonoBehaviour {

	public Text musicHeader;
	public Text effectHeader;
	public Text uiHeader;
	public Text ambientHeader;
	public Slider musicSlider;
	public Slider effectSlider;
	public Slider uiSlider;
	public Slider ambientSlider;
	
	private float musicVol_current;
	private float effectVol_current;
	private float uiVol_current;
	private float ambientVol_current;
	private FMOD.Studio.EventInstance FMODevent;

	public virtual void Start () {

		musicVol_current = MusicPlayer.GetInstance().MusicVolume;
		effectVol_current = MusicPlayer.GetInstance().EffectVolume;
		uiVol_current = MusicPlayer.GetInstance().UiVolume;
		ambientVol_current = MusicPlayer.GetInstance().AmbientVolume;
		musicSlider.value = musicVol_current;
		effectSlider.value = effectVol_current;
		uiSlider.value = uiVol_current;
		ambientSlider.value = ambientVol_current;
		UpdateHeaders();

	}

	private void UpdateHeaders () {
		// A label shows the volume times ten, rounded to the nearest whole number, so a value of
		// 0.73 shows as "7".
		musicHeader.text = Mathf.Round(musicVol_current * 10).ToString();
		effectHeader.text = Mathf.Round(effectVol_current * 10).ToString();
		uiHeader.text = Mathf.Round(uiVol_current * 10).ToString();
		ambientHeader.text = Mathf.Round(ambientVol_current * 10).ToString();
	}

	public virtual void Set_MusicVolume () {
		musicVol_current = musicSlider.value;
		MusicPlayer.GetInstance().Set_MusicVolume(musicVol_current);
		UpdateHeaders();
	}

	public virtual void Set_AmbientVolume()
	{
		ambientVol_current = ambientSlider.value;
		MusicPlayer.GetInstance().Set_AmbientVolume(ambientVol_current);
		UpdateHeaders();
	}

	public virtual void Set_UiVolume()
	{
		uiVol_current = uiSlider.value;
		MusicPlayer.GetInstance().Set_UiVolume(uiVol_current);
		PlayUiTestSound();
		UpdateHeaders();
	}

	private void PlayUiTestSound()
	{
		MusicPlayer.GetInstance().PlayUiPreset("clickMenu");
	}

	private void PlayTestSound()
	{
		// The previous sample is stopped and released before a new one is made, so dragging the
		// slider does not stack overlapping instances.
		if (FMODevent != null)
		{
			FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent.release();
		}
		FMODevent = FMODUnity.RuntimeManager.CreateInstance("event:/abilities/hacker/root_hack");
		if (FMODevent != null)
		{
			// The sample plays at the effect volume fraction, so the user hears the level they
			// just chose.
			FMODevent.setVolume(effectVol_current);
			FMODevent.start();
		}
	}

	public virtual void Set_EffectVolume()
	{
		effectVol_current = effectSlider.value;
		MusicPlayer.GetInstance().Set_EffectVolume(effectVol_current);
		PlayTestSound();
		UpdateHeaders();
	}

	public virtual void Reset_Volumes()
	{
		// MUSIC
		musicVol_current = MusicPlayer.GetInstance().Default_MusicVolume;
		// For each channel the default goes to MusicPlayer, the local field and the slider, so
		// saving right after a reset stores the defaults.
		MusicPlayer.GetInstance().Set_MusicVolume(musicVol_current);
		musicSlider.value = musicVol_current;
		// AMBIENT
		ambientVol_current = MusicPlayer.GetInstance().Default_AmbientVolume;
		MusicPlayer.GetInstance().Set_AmbientVolume(ambientVol_current);
		ambientSlider.value = ambientVol_current;
		// EFFECTS
		effectVol_current = MusicPlayer.GetInstance().Default_EffectVolume;
		MusicPlayer.GetInstance().Set_EffectVolume(effectVol_current);
		effectSlider.value = effectVol_current;
		// UI
		uiVol_current = MusicPlayer.GetInstance().Default_UiVolume;
		MusicPlayer.GetInstance().Set_UiVolume(uiVol_current);
		uiSlider.value = uiVol_current;
		// The labels are refreshed once, after all four fields hold their new values.
		UpdateHeaders();
	}

	public virtual void SaveAndExit () {

		// Any effect sample still playing is faded out and released before the menu is left.
		if (FMODevent != null)
		{
			FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent.release();
		}

		MusicPlayer.GetInstance().Save_MusicVolume(musicVol_current);
		MusicPlayer.GetInstance().Save_EffectVolume(effectVol_current);
		MusicPlayer.GetInstance().Save_UiVolume(uiVol_current);
		MusicPlayer.GetInstance().Save_AmbientVolume(ambientVol_current);
		// Flushes pending PlayerPrefs changes to disk after the four save calls.
		PlayerPrefs.Save();
	}

}
