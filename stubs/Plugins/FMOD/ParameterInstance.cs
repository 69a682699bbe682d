// Stand-in for the FMOD Studio parameter instance (FMOD.Studio.ParameterInstance): a named parameter of an event instance that keeps the value set on it.
namespace FMOD.Studio
{
	public class ParameterInstance
	{
		private readonly EventInstance owner;
		private float value;

		internal ParameterInstance(EventInstance owner, string name)
		{
			this.owner = owner;
			Name = name;
		}

		public string Name { get; }

		public EventInstance Event
		{
			get { return owner; }
		}

		public bool HasValue { get; private set; }

		public float Value
		{
			get { return value; }
		}

		public RESULT setValue(float newValue)
		{
			if (!owner.isValid()) return RESULT.ERR_INVALID_HANDLE;
			value = newValue;
			HasValue = true;
			return RESULT.OK;
		}

		public RESULT getValue(out float current)
		{
			current = value;
			return owner.isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}
	}
}
