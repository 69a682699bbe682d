// Stand-in for the FMOD Studio mixer bus (FMOD.Studio.Bus): holds the volume set on it; mixes nothing.
namespace FMOD.Studio
{
	public class Bus
	{
		private float volume = 1f;

		internal Bus(string path)
		{
			Path = path;
		}

		/// <summary>The bus path it was looked up by, e.g. "bus:/SFX".</summary>
		public string Path { get; }

		public float Volume
		{
			get { return volume; }
		}

		public RESULT setVolume(float value)
		{
			volume = value;
			return RESULT.OK;
		}

		public RESULT getVolume(out float value)
		{
			value = volume;
			return RESULT.OK;
		}
	}
}
