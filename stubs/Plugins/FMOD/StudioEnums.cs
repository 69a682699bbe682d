// Stand-in for the FMOD Studio API enums (FMOD.Studio): how an event is stopped and what state it is in.
namespace FMOD.Studio
{
	public enum STOP_MODE
	{
		ALLOWFADEOUT,
		IMMEDIATE,
	}

	public enum PLAYBACK_STATE
	{
		PLAYING,
		SUSTAINING,
		STOPPED,
		STARTING,
		STOPPING,
	}
}
