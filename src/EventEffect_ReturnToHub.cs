/*
 * Plays an airlock UI sound when a MusicPlayer exists, then loads the hub from a coroutine.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

[Serializable]
public class EventEffect_ReturnToHub : EventEffect
{
    public override void TriggerEffect(EventClass caller)
    {
        if ((bool)MusicPlayer.GetInstance())
        {
            MusicPlayer.GetInstance().PlayUiSound("event:/env/general/final_airlock");
        }
        StartCoroutine(LoadHub());
    }

    private IEnumerator LoadHub()
    {
        // Waiting one frame lets the sound call and the rest of this frame run before the hub load
        // starts.
        yield return null;
        Game.LoadHub();
    }
}
