// Stand-in for the FMOD Unity integration's StudioEventEmitter (FMODUnity): a component that plays its event path through RuntimeManager on Play and stops it on Stop; no sound.
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
	public class StudioEventEmitter : MonoBehaviour
	{
		/// <summary>The event path to play, as a scene or prefab sets it.</summary>
		public string Event = "";

		private EventInstance instance;

		/// <summary>The instance of the last Play, or null after Stop.</summary>
		public EventInstance Instance
		{
			get { return instance; }
		}

		public bool IsPlaying()
		{
			return instance != null && instance.IsPlaying;
		}

		public void Play()
		{
			if (string.IsNullOrEmpty(Event)) return;
			if (instance == null || !instance.isValid()) instance = RuntimeManager.CreateInstance(Event);
			instance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
			instance.start();
		}

		public void Stop()
		{
			if (instance == null) return;
			instance.stop(STOP_MODE.ALLOWFADEOUT);
			instance.release();
			instance = null;
		}
	}
}
