/*
 * Serializable holder for difficulty, permadeath and ironmode flags, the ironmode key and several
 * camera, tooltip and music preferences, read through a few simple accessors.
 */
using System;

[Serializable]
public class GameplaySettings
{
    public int Difficulty;
    public bool Permadeath;
    public bool Ironmode;
    public string IronmodeKey;
    public bool PREF_autoCenterCam_onMove;
    public bool PREF_useVerboseToolips = true;
    public bool PREF_doCombatCameraShake = true;
    public bool PREF_playMusic_explore = true;
    public bool PREF_playMusic_combat = true;
    public virtual int GetDifficulty()
    {
        return Difficulty;
    }

    public virtual bool GetIsIronmode()
    {
        return Ironmode;
    }

    public virtual string GetIronmodeKey()
    {
        // A null or empty key comes back as null, so callers only need to test for null; any other
        // key is returned as is.
        return !(!string.IsNullOrEmpty(IronmodeKey) && IronmodeKey != string.Empty) ? null : IronmodeKey;
    }

    public virtual void SetIronmodeKey(string s)
    {
        IronmodeKey = s;
    }

    public virtual void Main()
    {
    }
}
