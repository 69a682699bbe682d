/*
 * Asks the MusicPlayer singleton to play the chosen song, or logs with this object as context when
 * no instance exists.
 */
using System;

[Serializable]
public class EventEffect_PlaySong : EventEffect
{
    public MusicPlayer.SongName song;

    public override void TriggerEffect(EventClass caller)
    {
        if ((bool)MusicPlayer.GetInstance())
        {
            MusicPlayer.GetInstance().PlaySong(song);
        }
        else
        {
            UnityEngine.Debug.Log("No MusicPlayer instance found", gameObject);
        }
    }
}
