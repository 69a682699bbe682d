/*
 * Central audio controller that stays alive across scene loads and drives FMOD music, ambience and
 * sound effects, with a few Unity AudioSources alongside. It keeps one live event instance per
 * music slot (title, explore, hub, battle, ambient) and follows one pattern throughout: stop with
 * fade-out, release, create the new instance, set its volume, then start it. Volumes come from
 * PlayerPrefs in Awake, are clamped by the setters and pushed to whichever instances exist. Battle
 * flow follows a call order: Set_InBattle(true) mutes explore and ambience, a battle song plays,
 * and a victory, fail or outro call stops it and restores or replaces the explore music. One-shot
 * effects get a timed coroutine that stops and releases each instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MusicPlayer : MonoBehaviour
{
    /// <summary>
    /// Song identifiers that the Songs list maps to FMOD event paths. Null means no song and is
    /// ignored by PlaySong; StopMusic and Mute are handled as commands in PlaySong and are never
    /// looked up in Songs.
    /// </summary>
    [System.Serializable]
	public enum SongName
	{
		Null,
		CorporateHeist,
		CreepyShip,
		CreepyShip02,
		Cthulhu,
		Ghosts,
		ExploringMystery,
		OneLastHeist,
		VelvetExploration,
		ExploreWithConfidence,
		Battle1,
		Battle2,
		Battle3,
		Battle4,
		Battle5,
		Boss,
		FinalBoss,
		GameOver,
		MidBoss,
		Victory,
		DSJ1,
		DSJ2,
		DSJ3,
		SpaceStation,
		ChillCrawlers,
		CraneGame,
		Elevator,
		TitleTrack,
		AlternateTitleMusic,
		StopMusic,
		Mute
	}

	[System.Serializable]
	public class Song
	{
		/// <summary>
		/// Lookups compare against this value and the first entry with a matching title wins, so a
		/// duplicate title is never reached.
		/// </summary>
		public SongName title;
		/// <summary>
		/// FMOD event path passed to RuntimeManager.CreateInstance when this song is played.
		/// </summary>
		public string FMODevent;
	}

	/// <summary>
	/// Inspector flag; nothing in this class reads it.
	/// </summary>
	public bool MuteMusic;
	/// <summary>
	/// Current 0..1 music level, loaded from PlayerPrefs in Awake and clamped by Set_MusicVolume.
	/// </summary>
	[HideInInspector] public float MusicVolume = 1.0f;
	[HideInInspector] public float AmbientVolume = 1.0f;
	[HideInInspector] public float EffectVolume = 1.0f;
	[HideInInspector] public float UiVolume = 1.0f;
	/// <summary>
	/// Rate for the Update ramp, in volume units per second.
	/// </summary>
	public float MusicRampSpeed_Up = 1.0f;
	/// <summary>
	/// Written to PlayerPrefs in Awake only when no saved ambient level exists yet.
	/// </summary>
	public float Default_AmbientVolume = 0.5f;
	public float Default_MusicVolume = 1.0f;
	[HideInInspector] public float Default_EffectVolume = 1.0f;
	[HideInInspector] public float Default_UiVolume = 1.0f;

    //title
    FMOD.Studio.EventInstance FMODevent_title;
    /// <summary>
    /// Filled by SetParameterOnSong, which reuses it for whatever song it is given, so it only ever
    /// holds the latest parameter looked up.
    /// </summary>
    FMOD.Studio.ParameterInstance FMODeventParam_title;
    //explore
    FMOD.Studio.EventInstance FMODevent;
    /// <summary>
    /// Explore slot shared by PlaySong, the elevator song, alarm music and the explore GameOver;
    /// any new song here first stops the previous one.
    /// </summary>
    FMOD.Studio.ParameterInstance FMODeventParam;
    //Battle
    CombatManager cm;
    /// <summary>
    /// Battle slot; battle songs and the victory, game-over and hacking stingers all play through
    /// it.
    /// </summary>
    FMOD.Studio.EventInstance FMODevent_battle;
    FMOD.Studio.ParameterInstance FMODeventParam_battle;
	public List<FMOD.Studio.EventInstance> BattleEvents = new List<FMOD.Studio.EventInstance>();
	public HackingControl HC;
    //hub
    FMOD.Studio.EventInstance FMODevent_hub;
    FMOD.Studio.ParameterInstance FMODeventParam_hub;
	/// <summary>
	/// Id of the last hub track started by PlayHubSong; DoMissionToHubTransition only acts when it
	/// differs from "hub".
	/// </summary>
	string hubSongId = "hub";

	//ambient track
	FMOD.Studio.EventInstance FMODevent_ambient;
	/// <summary>
	/// Unity AudioSource whose volume follows AmbientVolume alongside the FMOD ambience.
	/// </summary>
	public AudioSource ambientSource;
	/// <summary>
	/// Single source used by PlayAmbientAudioClip, so each new clip cuts off the one before.
	/// </summary>
	public AudioSource audioClipSource;

	/// <summary>
	/// While true, Set_MusicVolume leaves the explore track at the volume Set_InBattle gave it.
	/// </summary>
	bool inBattle = false;
	/// <summary>
	/// Set when the title scene loads and cleared when the hub scene loads.
	/// </summary>
	bool loadingFromTitle = false;

	//Music Ramp
	bool doRamp = false;
	/// <summary>
	/// When set, the ramp stops and releases R_song once it has finished ramping down.
	/// </summary>
	bool doRampStop = false;
	float R_speed = 1.0f;
	/// <summary>
	/// Song being ramped in Update and snapped to R_targetVolume by CompleteRamp.
	/// </summary>
	FMOD.Studio.EventInstance R_song;
	float R_targetVolume;

	//Songlist
	public List<Song> Songs = new List<Song>();

	//other song FMOD events
	bool elevatorIsPlaying = false;

	/// <summary>
	/// First song PlaySong managed to start; it is only written while still Null, so later songs
	/// never replace it, and ReleaseAlarmSong goes back to it.
	/// </summary>
	public SongName cachedExploreSong = SongName.Null;

	//--------------------------------------------------
	//Volume Setters and Getters
	//--------------------------------------------------
	public virtual float GetMusicVolume()
	{
		return MusicVolume;
	}

	public virtual float GetAmbientVolume()
	{
		return AmbientVolume;
	}

    public virtual float GetEffectVolume()
    {
        return EffectVolume;
    }

	/// <summary>
	/// Returns the hub or title instance for "hub" or "title"; any other name gives null.
	/// </summary>
	public virtual FMOD.Studio.EventInstance GetMusicEvent(string name)
    {
        switch (name)
        {
            case "hub":
                return FMODevent_hub;
            case "title":
                return FMODevent_title;
        }

        return null;
    }

	public virtual void Set_MusicVolume(float setTo)
	{
		// Out-of-range input is clamped, e.g. 1.4 becomes 1 and -0.2 becomes 0, before being
		// stored and applied.
		setTo = Mathf.Clamp(setTo, 0, 1);
		MusicVolume = setTo;

		if(FMODevent_title != null)
			FMODevent_title.setVolume(MusicVolume);

		// The explore track is skipped in battle so the mute from Set_InBattle survives a change
		// to the music setting.
		if(!inBattle && FMODevent != null)
			FMODevent.setVolume(MusicVolume);

		if(FMODevent_hub != null)
			FMODevent_hub.setVolume(MusicVolume);

		if (FMODevent_battle != null)
			FMODevent_battle.setVolume(MusicVolume);
	}

	public virtual void Set_AmbientVolume(float setTo)
	{
		// Same clamp as music; the value goes to both the FMOD ambience and the Unity
		// ambientSource.
		setTo = Mathf.Clamp(setTo, 0, 1);
		AmbientVolume = setTo;

		if (FMODevent_ambient != null)
		{
			FMODevent_ambient.setVolume(AmbientVolume);
		}
		
		if(ambientSource)
		{
			ambientSource.volume = AmbientVolume;
		}
	}

	/// <summary>
	/// Coroutine that the caller must start; it restarts audioClipSource with the clip at ambient
	/// volume and stops it after the clip's length. With no source it ends at once.
	/// </summary>
	public IEnumerator PlayAmbientAudioClip(AudioClip ac)
    {
		if (audioClipSource)
        {
			audioClipSource.Stop();
			audioClipSource.clip = ac;
			audioClipSource.volume = AmbientVolume;
			audioClipSource.Play();

			// The clip must be non-null here, since its length sets the wait.
			yield return new WaitForSeconds(ac.length);
			audioClipSource.Stop();
		}
    }

    //overloaded methods for soft reset - otherwise ambient resets to default without this call
    public virtual float Get_AmbientVolume()
	{
		return AmbientVolume;
	}

	public virtual void Set_EffectVolume(float setTo)
	{
		setTo = Mathf.Clamp(setTo, 0, 1);
		EffectVolume = setTo;

        // Effect volume is also forwarded to FMOD_VolumeControl so that it applies beyond the
        // instances created here.
        FMOD_VolumeControl.SetVolume(setTo);

    }

    public virtual float Get_EffectVolume()
	{
		return EffectVolume;
	}

	public virtual void Set_UiVolume(float setTo)
	{
		setTo = Mathf.Clamp(setTo, 0, 1);
		// Stored only; UI sounds pick it up when they are created in PlayUiSound.
		UiVolume = setTo;
	}

	/// <summary>
	/// Writes the value as given, without clamping; Awake reads the same key back on the next
	/// start.
	/// </summary>
	public virtual void Save_MusicVolume(float saveAs)
	{
		PlayerPrefs.SetFloat("PREF_MusicVolume", saveAs);
	}

	public virtual void Save_EffectVolume(float saveAs)
	{
		PlayerPrefs.SetFloat("PREF_EffectVolume", saveAs);
	}

	public virtual void Save_UiVolume(float saveAs)
	{
		PlayerPrefs.SetFloat("PREF_UiVolume", saveAs);
	}

	public virtual void Save_AmbientVolume(float saveAs)
	{
		PlayerPrefs.SetFloat("PREF_AmbientVolume", saveAs);
	}


	//--------------------------------------------------
	//Sound Effects & Methods
	//--------------------------------------------------
	public virtual void Play3DSound(string @event, GameObject eventTarget)
    {
        // Creates a one-shot at effect volume, places it at the target's transform (so eventTarget
        // must not be null) and schedules its release 10 seconds later.
        var e = FMODUnity.RuntimeManager.CreateInstance(@event);

        if (e != null)
        {

            e.setVolume(GetEffectVolume());
            e.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(eventTarget.transform));
            e.start();

            CleanUiSound(e);
        }
    }

    /// <summary>
    /// Plays an effect whose FMOD "position" parameter matches the target's combat slot, and
    /// returns the started instance. Returns null for an empty path, when no CombatManager can be
    /// found or when creation fails.
    /// </summary>
    public virtual FMOD.Studio.EventInstance PlayPositionalFMODEvent(string @event, Character eventTarget)
    {
        if (@event == string.Empty)
            return null;

        // The CombatManager is cached on first use so later calls skip the lookup.
        if (!cm)
            cm = CombatManager.GetInstance();

        if (!cm)
            return null;

        var e = FMODUnity.RuntimeManager.CreateInstance(@event);

        FMOD.Studio.ParameterInstance positionParam = null;

        if (eventTarget)
        {
            //----SET VALUE ACCORDING TO TARGET POSITION----
            if (e != null)
                e.getParameter("position", out positionParam);
            //----POSITION PARAMETER----
            if (positionParam != null)
            {
                int eventPos = 0;

                var m = cm.GetMobSlotByOccupant(eventTarget);

                if (m)
                {
                    int ID = m.SlotID;
					// Combat slot IDs map to event positions: slot 0 gives 2, 1 gives 3, 2 gives
					// 1, 3 gives 4, 4 gives 0, and any other ID gives 1. A target with no slot
					// leaves the parameter unset.
					switch (ID)
                    {
                        case 0:
                            eventPos = 2;
                            break;
                        case 1:
                            eventPos = 3;
                            break;
                        case 2:
                            eventPos = 1;
                            break;
                        case 3:
                            eventPos = 4;
                            break;
                        case 4:
                            eventPos = 0;
                            break;
                        default:
                            eventPos = 1;
                            break;
                    }

                    positionParam.setValue(eventPos);
                } //End position setter
            } //End positional setter
        } //End has target

        //Play sound
        if (e != null)
        {
            // Volume comes from the singleton's EffectVolume rather than through GetEffectVolume.
            e.setVolume(MusicPlayer.GetInstance().EffectVolume);
            // The 10-second cleanup timer starts here, before the instance itself starts; a longer
            // sound is faded out and released when the timer ends.
            CleanUiSound(e);
            e.start();
            return e;
        }

        return null;
        //END PLAY SOUND

    }

    //UI Sound Method

    public virtual void SM_Boop()
	{
		// Plays the given event path as a UI sound with the default 10-second cleanup.
		PlayUiSound("event:/ui/victory_exp");
	}
	
	/// <summary>
	/// Plays the UI using Presets, previously using terms that meant frequency.
	/// </summary>
	/// <param name="u">U.</param>
	public virtual void PlayUiPreset(string u)
	{
        bool loadType = true;
        if (Game.GetLoadingState() == loadType)
            return;

        switch (u)
        {
            case "xp":
				PlayUiSound ("event:/ui/victory_xp");
                break;

            case "mainClick":
                PlayUiSound("event:/ui/main_click");
                break;

            case "clickMenu":
                PlayUiSound("event:/ui/main_click");
                break;

            case "subMenu":
                PlayUiSound("event:/ui/main_subclick");
                break;

            case "roll":
                PlayUiSound("event:/ui/main_roll");
                break;

            case "mainRoll":
                PlayUiSound("event:/ui/main_roll");
                break;

            case "back":
                PlayUiSound("event:/ui/main_back");
                break;

            case "clickHud":
                PlayUiSound("event:/ui/hud_click");
                break;

            case "subHud":
                PlayUiSound("event:/ui/hud_subclick");
                break;

            case "invalid":
                PlayUiSound("event:/ui/hud_invalidclick");
                break;

            case "consume":
                PlayUiSound("event:/ui/hud_consumable");
                break;

            case "upgrade":
                PlayUiSound("event:/abilities/engineer/upgrade");
                break;

            case "wirecall":
				// Passes the same 10-second delay that the one-argument overload would use.
				PlayUiSound ("event:/ui/wirecall", 10);
                break;

            case "equip":
                PlayUiSound ("event:/ui/hud_equip");
                break;

            case "levelup":
                PlayUiSound ("event:/ui/victory_levelup");
                break;

            default:
                PlayUiSound (u);
                break;

        }
	}

    /// <summary>
    /// Convenience overload that uses a 10-second cleanup delay.
    /// </summary>
    public virtual void PlayUiSound(string u)
    {
        PlayUiSound(u, 10);
    }

    
    //--------------------------------------------------
    //Play Sound FX
    //--------------------------------------------------
    public virtual void PlayUiSound(string u, float delay)
	{
        if (Game.ExecutingMissionLoad || Game.IsBuildingMap)
			return;
        
        if (u != string.Empty)
        {
			var e = FMODUnity.RuntimeManager.CreateInstance(u);

			if (e != null)
            {
				e.setVolume(UiVolume);
				e.start();
				StartCoroutine (CleanUiSound (e, delay));
			}

		}
		
	}

	/// <summary>
	/// Starts a non-positional effect at effect volume, returns the instance and releases it after
	/// 10 seconds, or returns null when creation fails.
	/// </summary>
	public virtual FMOD.Studio.EventInstance PlaySound(string u)
	{
		var e = FMODUnity.RuntimeManager.CreateInstance(u);

		if (e != null)
		{
			e.setVolume(GetEffectVolume ());
			e.start();
			CleanUiSound (e);
			return e;
		}
		
		return null;
	}

	/// <summary>
	/// Same as Play3DSound.
	/// </summary>
	public virtual void PlaySound(string u, GameObject c)
	{
		Play3DSound (u, c);
	}

	/// <summary>
	/// Passes the call on to PlayPositionalFMODEvent and returns null without the instance that
	/// method created.
	/// </summary>
	public virtual FMOD.Studio.EventInstance PlaySound(string u, Character c)
	{
		PlayPositionalFMODEvent (u, c);
		return null;
	}
	
	/// <summary>
	/// Schedules stop-and-release of the instance 10 seconds from now.
	/// </summary>
	void CleanUiSound(FMOD.Studio.EventInstance e)
	{
		StartCoroutine (CleanUiSound (e, 10.0f));
	}

	/// <summary>
	/// After the wait the instance is faded out and released, so callers must not use it
	/// afterwards. StopAllCoroutines cancels this wait.
	/// </summary>
	IEnumerator CleanUiSound(FMOD.Studio.EventInstance e, float delay)
	{
		yield return new WaitForSeconds(delay);

		if(e != null)
		{
			e.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			e.release();
		}
	}

    public virtual void PlayUiSound(string u, Character c)
    {
        PlayUiSound(u, c, 10.0f);
    }

    //positional SFX
    public virtual void PlayUiSound(string u, Character c, float cleanDelay)
	{
        if (c)
        {
            var e = FMODUnity.RuntimeManager.CreateInstance(u);

            if (e != null)
            {
                if (!cm)
                    cm = CombatManager.GetInstance();

                if (cm)
                {
                    FMOD.Studio.ParameterInstance positionParam;

                    e.getParameter("position", out positionParam);

                    int eventPos = 0;

                    var m = cm.GetMobSlotByOccupant(c);

                    // Unlike PlayPositionalFMODEvent, a target with no slot falls back to ID 0 and
                    // so gets position 2.
                    int ID = 0;

                    if (m)
                        ID = m.SlotID;

					// Same slot mapping as PlayPositionalFMODEvent but with no default case, so an
					// ID above 4 leaves the position at 0.
					switch (ID)
                    {
                        case 0:
                            eventPos = 2;
                            break;
                        case 1:
                            eventPos = 3;
                            break;
                        case 2:
                            eventPos = 1;
                            break;
                        case 3:
                            eventPos = 4;
                            break;
                        case 4:
                            eventPos = 0;
                            break;
                    }


                    if (positionParam != null)
                        positionParam.setValue(eventPos);

                    e.setVolume(UiVolume);
                    e.start();
                    StartCoroutine(CleanUiSound(e, cleanDelay));
                }
            }
        }
    }
	
	/// <summary>
	/// Caches the managers, then loads each volume from PlayerPrefs, first writing the default
	/// whenever a key is missing so that the later read always finds a value.
	/// </summary>
	public virtual void Awake()
	{
		if(!cm)
			cm = CombatManager.GetInstance();

		if(!HC)
			HC = HackingControl.GetInstance();

		//SETUP VOLUME ENTRIES
		if (! PlayerPrefs.HasKey("PREF_MusicVolume"))
			PlayerPrefs.SetFloat("PREF_MusicVolume", Default_MusicVolume);
		MusicVolume = PlayerPrefs.GetFloat ("PREF_MusicVolume");
        
        if (! PlayerPrefs.HasKey("PREF_AmbientVolume"))
			PlayerPrefs.SetFloat("PREF_AmbientVolume", Default_AmbientVolume);
		AmbientVolume = PlayerPrefs.GetFloat ("PREF_AmbientVolume");

		if(! PlayerPrefs.HasKey("PREF_EffectVolume"))
			PlayerPrefs.SetFloat("PREF_EffectVolume", Default_EffectVolume);
		EffectVolume = PlayerPrefs.GetFloat ("PREF_EffectVolume");
        
        // Pushes the loaded effect volume to FMOD_VolumeControl, matching what Set_EffectVolume
        // does.
        FMOD_VolumeControl.SetVolume(EffectVolume);

        if(! PlayerPrefs.HasKey("PREF_UiVolume"))
			PlayerPrefs.SetFloat("PREF_UiVolume", Default_UiVolume);
			UiVolume = PlayerPrefs.GetFloat ("PREF_UiVolume");

		// Keeps this object through scene loads, so music instances carry across levels until
		// stopped here.
		NoCleaning(gameObject);
	}

	private void NoCleaning(GameObject Obj)
	{
		// Stops Unity from unloading this object as an unused asset, and DontDestroyOnLoad keeps
		// it through scene changes.
		Obj.hideFlags = HideFlags.DontUnloadUnusedAsset;
		DontDestroyOnLoad(Obj);
	}

    /// <summary>
    /// Unity calls this after a scene loads. Entering the title scene stops every slot except the
    /// title track; entering the hub stops every slot except the hub track, so whichever song
    /// belongs to the new scene keeps playing.
    /// </summary>
    public virtual void OnLevelWasLoaded(int level)
    {
        //ensure no leftover coroutines cause a crash
        StopAllCoroutines();

        if (SceneManager.GetActiveScene().name == "SC_TitleScreen")
        {
            //Kill all songs currently active
            if (FMODevent_battle != null)
            {
                FMODevent_battle.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                FMODevent_battle.release();
            }
            if (FMODevent_ambient != null)
            {
                FMODevent_ambient.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                FMODevent_ambient.release();
            }
            if (FMODevent != null)
            {
                FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                FMODevent.release();
            }
            if (FMODevent_hub != null)
            {
                FMODevent_hub.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                FMODevent_hub.release();
            }

            loadingFromTitle = true;
        }


        // Clip ambience never carries over from one scene to the next.
        if (audioClipSource)
        {
            if (audioClipSource.isPlaying)
                audioClipSource.Stop();
        }

        if (SceneManager.GetActiveScene().name == "StarCrawlers_Hub")
        {
            if (loadingFromTitle)
            {
                loadingFromTitle = false;
            }


            if (FMODevent_battle != null)
            {
                FMODevent_battle.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                FMODevent_battle.release();
            }
            if (FMODevent_ambient != null)
            {
                FMODevent_ambient.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                FMODevent_ambient.release();
            }
            if (FMODevent != null)
            {
                FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                FMODevent.release();
            }
            if (FMODevent_title != null)
            {
                FMODevent_title.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                FMODevent_title.release();
            }
        }
    }
	
	//-------------------------------------------------------------------------------
	// Title Track
	//-------------------------------------------------------------------------------
	public virtual void PlayTitle()
	{
		if(FMODevent_title != null)
		{
			FMODevent_title.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent_title.release();
		}

		FMODevent_title = FMODUnity.RuntimeManager.CreateInstance("event:/music/mus_other_title_alt");

		if(FMODevent_title != null)
		{
			FMODevent_title.setVolume(MusicVolume);
            FMODevent_title.start();
		}
		
		StartCoroutine(PlayAmbientSong("highclass"));
	}
	
	//-------------------------------------------------------------------------------
	// Explore
	//-------------------------------------------------------------------------------
	public virtual void StopMapSong()
	{
		if (FMODevent != null)
		{
			FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent.release();
		}
	}

	public virtual void StopMapAmbient()
	{
		if(FMODevent_ambient != null)
		{
			FMODevent_ambient.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent_ambient.release();
		}
	}

    //Quickly resume what should be playing
    public virtual void PlayAlarmSong()
    {
        PlaySong(SongName.Battle4);
        
    }

    /// <summary>
    /// Returns from alarm music to cachedExploreSong, the first song PlaySong started.
    /// </summary>
    public virtual void ReleaseAlarmSong()
    {
        StopMapSong();
        PlaySong(cachedExploreSong);
    }
    //-------------------------------------------------------------------------------------
    //--PLAY SONG METHOD
    //-------------------------------------------------------------------------------------
    public virtual void PlaySong(SongName songName)
	{
        if (songName == SongName.Null)
            return;

        if(songName == SongName.Mute)
        {
            //stop
            if (FMODevent_hub != null)
            {
                FMODevent_hub.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                FMODevent_hub.release();
            }

            if (elevatorIsPlaying)
            {
                if (FMODevent != null)
                {
                    FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    FMODevent.release();
                }

                elevatorIsPlaying = false;
            }

            return;
        }
        else if(songName == SongName.StopMusic)
        {
            //stop
            if (FMODevent_hub != null)
            {
                FMODevent_hub.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                FMODevent_hub.release();
            }

            if (elevatorIsPlaying)
            {
                if (FMODevent != null)
                {
                    FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    FMODevent.release();
                }
                elevatorIsPlaying = false;
                // Leaving the elevator goes back to the hub music, the only case in which
                // StopMusic starts a song.
                PlayHubSong("hub");
            }




            return;
        }


        if (songName == SongName.Elevator)
        {
            // A repeat Elevator request while it already plays returns here so the song does not
            // restart.
            if (elevatorIsPlaying)
                return;
            else
                elevatorIsPlaying = true;
        }



		// Linear search; the first entry whose title matches is used.
		foreach(Song song in Songs)
		{
			if(songName == song.title)
			{
				if(FMODevent != null)
				{
					FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
					FMODevent.release();
				}

				FMODevent = FMODUnity.RuntimeManager.CreateInstance(song.FMODevent);

                if (FMODevent != null)
                {
                    if (FMODevent_hub != null)
                    {
                        FMODevent_hub.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                        FMODevent_hub.release();
                    }

                    // Only the first successful song is cached; later calls leave it alone.
                    if(cachedExploreSong == SongName.Null)
                        cachedExploreSong = songName;
                    //volume -> initial state of explore song is 1, transition will be from 0
                    FMODevent.setVolume(MusicVolume);

                    FMODevent.start();
                    break;
                }
			}
		}
	}

	/// <summary>
	/// Plays a non-positional ambient effect for 10 seconds.
	/// </summary>
	public virtual void PlayAmbientEffect(string t)
	{
		StartCoroutine(PlayAmbientEffect(t, null, 10.0f));

	}

    public virtual void PlayAmbientEffect(string t, GameObject refObject)
    {
        StartCoroutine(PlayAmbientEffect(t, refObject, 10.0f));

    }

    /// <summary>
    /// Coroutine that plays an ambient effect at AmbientVolume, placed at refObject when one is
    /// given, then fades and releases it after duration seconds. Nothing plays during a mission
    /// load or map build.
    /// </summary>
    public virtual IEnumerator PlayAmbientEffect(string t, GameObject refObject, float duration)
	{
        if (Game.ExecutingMissionLoad || Game.IsBuildingMap)
			yield break;
        
        var e = FMODUnity.RuntimeManager.CreateInstance(t);

        if (e != null)
        {
            if(refObject != null)
                e.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(refObject.transform));
			e.setVolume(AmbientVolume);

			e.start();
		}
        
        yield return new WaitForSeconds(duration);
        
		if (e != null)
		{
            e.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            e.release();
		}
	}
	
	//Split songs by location instead of via script
	public virtual IEnumerator PlayAmbientSong(string t)
	{
		if(t == string.Empty)
			yield break;

		yield return null;

		if(FMODevent_ambient != null)
		{
			FMODevent_ambient.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent_ambient.release();
		}

		switch(t)
		{
			case "ship":
				FMODevent_ambient = FMODUnity.RuntimeManager.CreateInstance("event:/env/amb_base/general_ship");
				break;
			case "highclass":
				FMODevent_ambient = FMODUnity.RuntimeManager.CreateInstance("event:/env/amb_base/highclass");
				break;
			case "manufacturing":
				FMODevent_ambient = FMODUnity.RuntimeManager.CreateInstance("event:/env/amb_base/manufacturing");
				break;
			case "train":
				FMODevent_ambient = FMODUnity.RuntimeManager.CreateInstance("event:/env/amb_base/train_job");
			break;
            case "sewer":
                FMODevent_ambient = FMODUnity.RuntimeManager.CreateInstance("event:/env/mission/05/amb_sewers");
			break;
            case "void":
                FMODevent_ambient = FMODUnity.RuntimeManager.CreateInstance("event:/env/mission/10/amb_void");
			break;
			case "stop":
				// Clearing the field means the start below is skipped.
				FMODevent_ambient = null;
				break;
			default:
                Debug.Log("No ambient song with name " + t + "!");
			break;
		}

		if (FMODevent_ambient != null)
		{
			FMODevent_ambient.setVolume(AmbientVolume);
			FMODevent_ambient.start();
		}
		
	}


	//--------------------------------------------------
	//Battle Track
	//--------------------------------------------------
	//play random battle song
	public virtual void PlayBattleSong()
	{
		//pick one at random
		int random = Random.Range(0, 3);
		//play one of the battle songs and set its reference point in order to be able to stop it later
		switch (random)
		{
			case 0:
                PlayBattleSong(SongName.Battle1);
				break;
			case 1:
                PlayBattleSong(SongName.Battle2);
				break;
			case 2:
                PlayBattleSong(SongName.Battle3);
				break;
		}
		
	}

	/// <summary>
	/// Entering battle mutes ambience and explore music. Leaving does not unmute them;
	/// BattleOutroComplete or HackingComplete restores their volumes.
	/// </summary>
	public virtual void Set_InBattle (bool value)
	{
		inBattle = value;
		
		if(inBattle)
		{
			//mute ambient track
			if (FMODevent_ambient != null)
				FMODevent_ambient.setVolume(0);
			
			//mute explore track
			if(FMODevent != null)
				FMODevent.setVolume(0);
		}
	}

	/// <summary>
	/// Mutes explore and ambience, then snaps any ramp to its target so Update cannot raise the
	/// volume again.
	/// </summary>
	public virtual void MuteExploreMusic()
	{
		if(FMODevent != null)
			FMODevent.setVolume(0);
		if (FMODevent_ambient != null)
			FMODevent_ambient.setVolume(0);

		CompleteRamp ();
	}

    /// <summary>
    /// Plays a Songs entry in the battle slot, first muting the explore track. The match compares
    /// enum names as strings; when there is no entry or its path is empty, the explore track is
    /// still muted but the current battle song keeps playing.
    /// </summary>
    public virtual void PlayBattleSong(SongName songName)
    {
        if (FMODevent != null)
        {
            FMODevent.setVolume(0);
        }

        string fmodEvent = null;

        string inString = songName.ToString();
        foreach (Song song in Songs)
        {


            string enumString = song.title.ToString();
            if (inString == enumString)
            {
                fmodEvent = song.FMODevent;
                break;
            }
        }

        if (!string.IsNullOrEmpty(fmodEvent))
        {
            //stop previous battle sound if it was playing
            if (FMODevent_battle != null)
            {
                FMODevent_battle.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                FMODevent_battle.release();
            }


            FMODevent_battle = FMODUnity.RuntimeManager.CreateInstance(fmodEvent);

            if (FMODevent_battle != null)
            {
                //updated when mixing is called 
                FMODevent_battle.setVolume(MusicVolume);
                FMODevent_battle.start();
            }
        }
    }

	
	
	//--------------------------------------------------
	//Victory / Fail
	//--------------------------------------------------

	//Stop ALL battle-related music
	public virtual void BattleFlee()
	{
		// Clears the battle flag and stops the battle song without restoring explore or ambient
		// volume.
		Set_InBattle(false);
		
		if (FMODevent_battle != null)
		{
			FMODevent_battle.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent_battle.release();
		}
	}

	/// <summary>
	/// Swaps the battle song for the Victory stinger in the battle slot.
	/// </summary>
	public virtual void BattleVictory()
	{
		Set_InBattle(false);
		
		if (FMODevent_battle != null)
		{
			FMODevent_battle.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent_battle.release();
		}
		
		PlayBattleSong(SongName.Victory);
		
	}
	/// <summary>
	/// Plays ExploreWithConfidence through the battle slot, so the later BattleOutroComplete or
	/// HackingComplete stops it.
	/// </summary>
	public virtual void HackingVictory()
	{
		Set_InBattle(false);

		if (FMODevent_battle != null)
		{
			FMODevent_battle.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent_battle.release();
		}

		PlayBattleSong(SongName.ExploreWithConfidence);
	}
	//play battle music fail loop
	public virtual void BattleFail()
	{
		// Plays GameOver in the battle slot and also removes the explore track, so nothing resumes
		// afterwards.
		Set_InBattle(false);

		if (FMODevent_battle != null)
		{
			FMODevent_battle.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent_battle.release();
		}

		PlayBattleSong(SongName.GameOver);

		//delete explore if present
		if(FMODevent != null)
		{
			FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent.release();
		}
	}

	/// <summary>
	/// Like BattleFail but leaves the explore track in place, still at the volume it had.
	/// </summary>
	public virtual void HackingBattleFail()
	{
		Set_InBattle(false);

		if(FMODevent_battle != null)
		{
			FMODevent_battle.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent_battle.release();
		}

		PlayBattleSong(SongName.GameOver);
	}

	/// <summary>
	/// Stops the battle and explore songs and then plays GameOver through the explore slot via
	/// PlaySong.
	/// </summary>
	public virtual void ExploreFail()
	{
		//kill OST & battle track
		if (FMODevent_battle != null)
		{
			FMODevent_battle.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent_battle.release();
		}

		if (FMODevent != null)
		{
			FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent.release();
		}

		PlaySong(SongName.GameOver);
	}

    /// <summary>
    /// Ends the battle song and restores explore and ambience to the current settings without
    /// checking the hacking state.
    /// </summary>
    public virtual void HackingComplete()
    {
        if (FMODevent_battle != null)
        {
            FMODevent_battle.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent_battle.release();
        }
        if (FMODevent != null)
			RampVolumeOnSong(FMODevent, MusicVolume, 1);

        if (FMODevent_ambient != null)
            FMODevent_ambient.setVolume(AmbientVolume);
    }

    //resume Explore Music and Ambience on victory
    public virtual void BattleOutroComplete()
    {
        // Restores explore and ambience to the current settings unless the player is still
        // hacking, in which case they stay muted.
        bool doHacking = true;

        if (FMODevent_battle != null)
        {
            FMODevent_battle.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent_battle.release();
        }

        if (HackingControl.GetInstance().PlayerIsHacking == doHacking)
        {
            Debug.Log("Player is hacking - ignore ambient / explore ramp");
        }
        else
        {
            if (FMODevent != null)
				RampVolumeOnSong(FMODevent, MusicVolume, 1);
            if (FMODevent_ambient != null)
                FMODevent_ambient.setVolume(AmbientVolume);
        }
    }

    //----FMOD METHODS ----

    //--------------------------------------------------------------------
    //UPDATE / RAMP METHODS
    //--------------------------------------------------------------------
    public virtual void RampVolumeOnSong(FMOD.Studio.EventInstance song, float targetVolume, float speed)
	{
		if (song != null)
		{
            song.setVolume (targetVolume);
			doRamp = false;//inhibiting explore transition
		}
	}

	/// <summary>
	/// Ends a ramp at once: the song jumps to its target volume and, when a stop was requested, is
	/// faded out and released.
	/// </summary>
	public virtual void CompleteRamp()
	{
		doRamp = false;

		if(R_song != null)
		{
			Debug.Log("Forcing ramp on explore to stop on " + R_song);
			R_song.setVolume(R_targetVolume);
		}

		if(doRampStop)
		{
			doRampStop = false;
			R_song.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			R_song.release();
		}
	}

    /// <summary>
    /// Each frame while doRamp is set, reads the song's volume and moves it toward R_targetVolume
    /// at R_speed per second, clamping at the target and ending the ramp there. E.g. from 0.2
    /// toward 1 at speed 1 and 0.016 s frames, it rises 0.016 per frame and reaches 1 after about
    /// 50 frames.
    /// </summary>
    public virtual void Update()
    {
		float targetVolume = 0;

		if (doRamp)
		{
			if(R_song == null)
				doRamp = false;

			if (R_song != null)
				R_song.getVolume(out targetVolume);

			// Ramping up ends at the target; there is no stop in this direction.
			if (targetVolume < R_targetVolume) // ramping up
			{
				targetVolume += Time.deltaTime * R_speed;
				if (targetVolume > R_targetVolume)
				{
					targetVolume = R_targetVolume;
					R_song.setVolume(targetVolume);
					doRamp = false;
				}
			}

			if (targetVolume > R_targetVolume) // ramping down
			{
				targetVolume -= Time.deltaTime * R_speed;
				// A downward ramp that was flagged with doRampStop releases the song once it
				// reaches the target.
				if (targetVolume < R_targetVolume)
				{
					targetVolume = R_targetVolume;
					R_song.setVolume(targetVolume);
					doRamp = false;
                    if (doRampStop)
                    {
                        doRampStop = false;
                        R_song.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                        R_song.release();
                    }
				}
			}

            
            if (R_song != null)
                R_song.setVolume(targetVolume);

			if(R_song == null)
				doRamp = false;
		}
    }

    //---- SET PARAMETERS
    public virtual void SetParameterOnSong(FMOD.Studio.EventInstance song, string param, int setting)
	{
		if (song != null)
		{
			//set parameter
			song.getParameter (param, out FMODeventParam);
			
			if (FMODeventParam != null)
				FMODeventParam.setValue (setting);
		}
		else
			Debug.Log ("Attempting to set paramter '" + param + "' but there is no FMODevent instance");
	}


    //----HUB PLAY/FADE
    public virtual void PlayHubSong(string id)
    {
        //kill instances
        if (FMODevent_title != null)
        {
            FMODevent_title.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent_title.release();
        }

        // Recorded before the switch, so an unknown id is still stored as given.
        hubSongId = id;

        if (FMODevent != null)
        {
            FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }

        if (FMODevent_hub != null)
        {
            FMODevent_hub.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent_hub.release();
        }

        //play desired song
        switch (id)
        {
            case "hub":
                FMODevent_hub = FMODUnity.RuntimeManager.CreateInstance("event:/music/mus_hub_dirtyspacejazz");
                int value = Random.Range(0,3);
                
                if (FMODevent_hub != null)
                    SetParameterOnSong(FMODevent_hub, "progression", value);
            break;

            case "victory":
                FMODevent_hub = FMODUnity.RuntimeManager.CreateInstance("event:/music/mus_battle_victory");
            break;
            case "fail":
                FMODevent_hub = FMODUnity.RuntimeManager.CreateInstance("event:/music/mus_battle_gameover");
            break;

            default:
                Debug.LogError ("No music hub hub with id: " + id + " - using dirty space jazz!");
                FMODevent_hub = FMODUnity.RuntimeManager.CreateInstance("event:/music/mus_hub_dirtyspacejazz");
            break;

        }

        if (FMODevent_hub != null)
        {
            // Cancels any ramp so Update does not change the hub volume after it starts.
            doRamp = false;

            //apply current MusicVolume setting
            float startVol = MusicVolume;

			if (!PlayerPrefs.HasKey("PREF_MusicVolume"))
                startVol = PlayerPrefs.GetFloat("PREF_MusicVolume");

			FMODevent_hub.setVolume(startVol);
			FMODevent_hub.start();
        }
    }

    public virtual void FadeHubSong()
    {
        if (FMODevent_hub != null)
        {
            FMODevent_hub.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent_hub.release();
        }
    }

    public virtual void FadeTitleSong()
    {
        if (FMODevent_title != null)
        {
            FMODevent_title.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent_title.release();
        }
    }

    /// <summary>
    /// After a victory or fail stinger in the hub slot, stops it and restarts the regular hub music
    /// after a short delay; if the hub music is already playing, nothing changes.
    /// </summary>
    public virtual void DoMissionToHubTransition()
    {
        if (hubSongId != "hub")
        {
            if (FMODevent_hub != null)
            {
                FMODevent_hub.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                FMODevent_hub.release();
            }

            StartCoroutine(MissionToHubSong());
        }
    }

    IEnumerator MissionToHubSong()
    {
        //give ample room for last explore track to fade out
        yield return new WaitForSeconds(0.5f);
        doRamp = false;
        PlayHubSong("hub");
    }

	/// <summary>
	/// Fades and releases the title, explore, hub and battle slots; ambience is left playing.
	/// </summary>
	public virtual void StopAllMusic()
	{
		if(FMODevent_title != null)
		{
			FMODevent_title.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent_title.release();
		}

		if(FMODevent != null)
		{
			FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent.release();
		}
		
		if(FMODevent_hub != null)
		{
			FMODevent_hub.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent_hub.release();
		}

		if(FMODevent_battle != null)
		{
			FMODevent_battle.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent_battle.release();
		}
	}

    public virtual void OnDestroy()
    {
        // When the application is quitting, the music is left alone and nothing is stopped here.
        if (Game.IsQuitting)
            return;

        StopAllCoroutines();

        if (FMODevent_title != null)
        {
            FMODevent_title.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent_title.release();
        }

        if (FMODevent != null)
        {
            FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }

        if (FMODevent_hub != null)
        {
            FMODevent_hub.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent_hub.release();
        }

        if (FMODevent_battle != null)
        {
            FMODevent_battle.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent_battle.release();
        }

        if (audioClipSource)
        {
            if (audioClipSource.isPlaying)
                audioClipSource.Stop();
        }
    }

	/// <summary>
	/// Returns the event path of the first matching Songs entry, or null when none matches.
	/// </summary>
	public virtual string GetSongEvent(SongName targetTitle)
	{
		foreach(Song song in Songs)
		{
			if(song.title == targetTitle)
				return song.FMODevent;
		}

		return null;
	}


	
	/// <summary>
	/// Lazily cached singleton; this class never clears it after the object is destroyed.
	/// </summary>
	static MusicPlayer _instance;
	
	/// <summary>
	/// Finds the scene's MusicPlayer on first call and returns the cached one after that; returns
	/// null when none exists yet, so the lookup is retried on the next call.
	/// </summary>
	public static MusicPlayer GetInstance()
	{
		if(_instance == null)
		{
			_instance = (MusicPlayer)FindObjectOfType(typeof(MusicPlayer));
		}
		return _instance;
	}
	
	
}
