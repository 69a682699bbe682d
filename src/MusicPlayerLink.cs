/*
 * Forwards UI preset playback to the MusicPlayer and looks it up again if it is missing.
 */
using UnityEngine;

public class MusicPlayerLink : MonoBehaviour
{
	MusicPlayer mp;

	public virtual void Awake()
	{
		mp = MusicPlayer.GetInstance();
	}

	public virtual void PlayUiPreset( string u )
	{
		if ( !mp )
		{
			mp = MusicPlayer.GetInstance();
		}
		mp.PlayUiPreset( u );
	}
}
