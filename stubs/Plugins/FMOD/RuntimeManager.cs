// Stand-in for the FMOD Unity integration's RuntimeManager (FMODUnity): creates event instances for any path and keeps the list of instances not yet released, and the mixer buses; no sound.
using System.Collections.Generic;
using FMOD.Studio;

namespace FMODUnity
{
	public static class RuntimeManager
	{
		private static readonly List<EventInstance> instances = new List<EventInstance>();
		private static readonly Dictionary<string, Bus> buses = new Dictionary<string, Bus>();

		/// <summary>Instances created and not yet released, oldest first.</summary>
		public static IReadOnlyList<EventInstance> Instances
		{
			get { return instances; }
		}

		/// <summary>The most recently created instance (released or not), or null.</summary>
		public static EventInstance LastCreated { get; private set; }

		/// <summary>A new instance of the event at the path; a null or empty path gives an instance that is not valid.</summary>
		public static EventInstance CreateInstance(string path)
		{
			EventInstance instance = new EventInstance(path);
			if (instance.isValid()) instances.Add(instance);
			LastCreated = instance;
			return instance;
		}

		/// <summary>The mixer bus at the path (the same object for the same path).</summary>
		public static Bus GetBus(string path)
		{
			Bus bus;
			string key = path ?? "";
			if (!buses.TryGetValue(key, out bus))
			{
				bus = new Bus(key);
				buses[key] = bus;
			}
			return bus;
		}

		/// <summary>The instances of the given path that are playing now.</summary>
		public static List<EventInstance> GetPlaying(string path)
		{
			List<EventInstance> result = new List<EventInstance>();
			foreach (EventInstance e in instances)
			{
				if (e.IsPlaying && e.Path == path) result.Add(e);
			}
			return result;
		}

		/// <summary>Forgets every instance (for a fresh start of the host or a test).</summary>
		public static void ResetAll()
		{
			instances.Clear();
			buses.Clear();
			LastCreated = null;
		}

		internal static void Forget(EventInstance instance)
		{
			instances.Remove(instance);
		}
	}
}
