// Stand-in for the FMOD Studio event instance (FMOD.Studio.EventInstance): holds the event path and what is set on it (playback state, volume, parameters, 3D position, timeline); plays no sound.
// The banks that would give each event's length are not here: music and ambience (event:/music/..., a part named amb...)
// and events named as loops (..loop, .._lp, ..idle) play until stopped; any other event is a one-shot that ends by
// itself OneShotLength seconds (on the engine's unscaled clock) after its start.
using System.Collections.Generic;

namespace FMOD.Studio
{
	public class EventInstance
	{
		private readonly Dictionary<string, ParameterInstance> parameters = new Dictionary<string, ParameterInstance>();
		private bool valid;
		private float volume = 1f;
		private int timelinePosition;
		private ATTRIBUTES_3D attributes;
		private PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
		private float startedAt;

		public const float OneShotLength = 2f;

		internal EventInstance(string path)
		{
			Path = path;
			valid = !string.IsNullOrEmpty(path);
		}

		/// <summary>The event path the instance was created for, e.g. "event:/music/...".</summary>
		public string Path { get; }

		/// <summary>Playing after start(), stopped after stop(); a released instance keeps the state it had.</summary>
		public PLAYBACK_STATE PlaybackState
		{
			get
			{
				if (state == PLAYBACK_STATE.PLAYING && !Loops(Path) && UnityEngine.Time.unscaledTime - startedAt >= OneShotLength) state = PLAYBACK_STATE.STOPPED;
				return state;
			}
		}

		private static bool Loops(string path)
		{
			if (path.StartsWith("event:/music/")) return true;
			foreach (string part in path.Split('/'))
				if (part.StartsWith("amb") || part.EndsWith("loop") || part.EndsWith("_lp") || part.EndsWith("idle")) return true;
			return false;
		}

		public bool IsPlaying
		{
			get { return PlaybackState == PLAYBACK_STATE.PLAYING; }
		}

		public bool IsReleased { get; private set; }

		/// <summary>How the last stop() asked the event to end; null before any stop().</summary>
		public STOP_MODE? LastStopMode { get; private set; }

		public float Volume
		{
			get { return volume; }
		}

		public int TimelinePosition
		{
			get { return timelinePosition; }
		}

		public ATTRIBUTES_3D Attributes3D
		{
			get { return attributes; }
		}

		/// <summary>The value last set for a parameter, or null when none was set.</summary>
		public float? GetParameterValue(string name)
		{
			ParameterInstance p;
			if (name != null && parameters.TryGetValue(name, out p) && p.HasValue) return p.Value;
			return null;
		}

		public bool isValid()
		{
			return valid;
		}

		public RESULT start()
		{
			if (!valid) return RESULT.ERR_INVALID_HANDLE;
			state = PLAYBACK_STATE.PLAYING;
			startedAt = UnityEngine.Time.unscaledTime;
			return RESULT.OK;
		}

		public RESULT stop(STOP_MODE mode)
		{
			if (!valid) return RESULT.ERR_INVALID_HANDLE;
			state = PLAYBACK_STATE.STOPPED;
			LastStopMode = mode;
			return RESULT.OK;
		}

		/// <summary>Frees the handle: the instance is no longer valid and further calls fail.</summary>
		public RESULT release()
		{
			if (!valid) return RESULT.ERR_INVALID_HANDLE;
			valid = false;
			IsReleased = true;
			FMODUnity.RuntimeManager.Forget(this);
			return RESULT.OK;
		}

		public RESULT getPlaybackState(out PLAYBACK_STATE playbackState)
		{
			playbackState = PlaybackState;
			return valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT setVolume(float value)
		{
			if (!valid) return RESULT.ERR_INVALID_HANDLE;
			volume = value;
			return RESULT.OK;
		}

		public RESULT getVolume(out float value)
		{
			value = volume;
			return valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT set3DAttributes(ATTRIBUTES_3D value)
		{
			if (!valid) return RESULT.ERR_INVALID_HANDLE;
			attributes = value;
			return RESULT.OK;
		}

		/// <summary>Declared with ref, as the callers pass it; the out form is EventInstanceExtensions.get3DAttributes.</summary>
		public RESULT get3DAttributes(ref ATTRIBUTES_3D value)
		{
			value = attributes;
			return valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT setTimelinePosition(int position)
		{
			if (!valid) return RESULT.ERR_INVALID_HANDLE;
			timelinePosition = position;
			return RESULT.OK;
		}

		/// <summary>The named parameter of this instance (the same object for the same name); null once released.</summary>
		public RESULT getParameter(string name, out ParameterInstance instance)
		{
			instance = null;
			if (!valid) return RESULT.ERR_INVALID_HANDLE;
			if (string.IsNullOrEmpty(name)) return RESULT.ERR_INVALID_PARAM;
			if (!parameters.TryGetValue(name, out instance))
			{
				instance = new ParameterInstance(this, name);
				parameters[name] = instance;
			}
			return RESULT.OK;
		}

		public RESULT setParameterValue(string name, float value)
		{
			ParameterInstance p;
			RESULT r = getParameter(name, out p);
			if (r != RESULT.OK) return r;
			return p.setValue(value);
		}

		public override string ToString()
		{
			return "EventInstance(" + Path + ", " + PlaybackState + (valid ? "" : ", released") + ")";
		}
	}

	/// <summary>The out form of get3DAttributes; an instance method cannot differ from the ref form only by out.</summary>
	public static class EventInstanceExtensions
	{
		public static RESULT get3DAttributes(this EventInstance instance, out ATTRIBUTES_3D value)
		{
			value = default(ATTRIBUTES_3D);
			return instance.get3DAttributes(ref value);
		}
	}
}
