/// <summary>
/// Either stops the explore map song or plays the chosen song on the shared music player.
/// </summary>
public class EventEffect_SetMusic : global::EventEffect
{
	public MusicPlayer.SongName SetMusicTo;
	public bool stopMusicInExplore;
	
	public EventEffect_SetMusic()
	{
	}
	
	public override void TriggerEffect( EventClass caller )
	{
		// With `stopMusicInExplore` set, `SetMusicTo` is ignored.
		if( stopMusicInExplore ) MusicPlayer.GetInstance().StopMapSong();
		else MusicPlayer.GetInstance().PlaySong( SetMusicTo );
	}
}
