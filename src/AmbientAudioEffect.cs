/*
 * Plays a looping FMOD event at this object's position while the component is enabled, at the
 * MusicPlayer's ambient volume. Awake swaps two event paths for their looping versions before
 * OnEnable creates and starts the instance. Update re-sends position and volume, and disabling or
 * destroying stops the event with a fade and releases it. PlayEvent instead passes a path to the
 * MusicPlayer and does not touch this instance.
 */
using UnityEngine;

public class AmbientAudioEffect : MonoBehaviour
{
    private MusicPlayer MP;
    public string idleLoop = string.Empty;
    //The FMOD event used to play this Ambient Sound
    private FMOD.Studio.EventInstance FMODevent;

    /// <summary>
    /// Awake runs before OnEnable, so the swapped paths are the ones that get instanced.
    /// </summary>
    public void Awake()
    {
        //this uses the wrong 3d distance, so swap it for one that has the correct distance attenuation
        if (idleLoop == "event:/env/amb_local/fan_small_idle")
        {
            idleLoop = "event:/env/amb_local/fan_small_idle_lp";
        }
        if (idleLoop == "event:/env/amb_local/workstation_console")
        {
            idleLoop = "event:/env/amb_local/workstation_console_lp";
        }
    }

    public void OnEnable()
    {
        if (!MP) { MP = MusicPlayer.GetInstance(); }
        // An empty idleLoop plays nothing. If no MusicPlayer exists yet, playback is skipped and
        // is not retried until the next enable.
        if (idleLoop != string.Empty && MP != null) //MP should be checked so we don't throw errors at player on load
        {
            FMODevent = FMODUnity.RuntimeManager.CreateInstance(idleLoop);
            if (FMODevent.isValid())
            {
                FMODevent.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject.transform));
                FMODevent.setVolume(MP.GetAmbientVolume());
                FMODevent.start();
            }
        }
    }

    public void Update()
    {
        // Position and volume are sent only on frames where transform.hasChanged is set, so a
        // volume change alone waits for such a frame.
        if (transform.hasChanged == true)
        {
            if (!MP) { MP = MusicPlayer.GetInstance(); }
            if (FMODevent.isValid() && MP)
            {
                FMODevent.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject.transform));
                FMODevent.setVolume(MP.GetAmbientVolume());
            }
        }
    }

    public void OnDisable()
    {
        // The event fades out and is then released. OnDestroy repeats these steps unless the game
        // is quitting.
        if (FMODevent.isValid())
        {
            FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }
    }

    public void OnDestroy()
    {
        if (Game.IsQuitting) return;
        if (FMODevent.isValid())
        {
            FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }
    }

    public void PlayEvent(string s)
    {
        if (!MP) { MP = MusicPlayer.GetInstance(); }
        if (MP)
        {
            // Only the fan path is swapped here before MusicPlayer plays the sound for this
            // object.
            if (s == "event:/env/amb_local/fan_small_idle")
            {
                s = "event:/env/amb_local/fan_small_idle_lp";
            }
            MP.PlayAmbientEffect(s, this.gameObject);
        }
    }
}
