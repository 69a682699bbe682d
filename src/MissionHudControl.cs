/*
 * Holds scene references for the mission HUD and exposes one shared instance: OnEnable registers
 * the most recently enabled component as _instance, and GetInstance falls back to a scene search
 * when none has been enabled yet. UI_SOUND routes UI sound presets to the MusicPlayer.
 */
using UnityEngine;

[System.Serializable]
public class MissionHudControl : MonoBehaviour {

	public Canvas playerMenuCanvas;
    public Menu_Deck deckMenu;
    public GameObject inHackDeckBtn;
    public MusicPlayer MP;
    public UI_Options_Graphics graphics;

    public GameObject deckMenuBtn;

    [System.NonSerialized]
    static public MissionHudControl _instance;

    public virtual void UI_SOUND(string s)
    {
        // Fetches the MusicPlayer lazily and caches it in MP; if none exists the sound is skipped
        // silently.
        if (!MP)
            MP = MusicPlayer.GetInstance();

        if (MP)
            MP.PlayUiPreset(s);
    }

    public virtual void OnEnable()
    {
        _instance = this;

        if (graphics)
            graphics.CheckUiScaling();

        if (!Game.GetIsWireLive() && deckMenuBtn != null)
            deckMenuBtn.SetActive(false);
    }

    //static variable used for an effective singleton pattern

    public static MissionHudControl GetInstance()
    {
        if (_instance == null)
        {
            //this is to find my instance of this class whether it's on the player or child objects
            _instance = (MissionHudControl)GameObject.FindObjectOfType(typeof(MissionHudControl));
            if (_instance == null)
                Debug.LogError("HackingControl.GetInstance(): No MissionHudControl component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
        }
        return _instance;
    }
}
