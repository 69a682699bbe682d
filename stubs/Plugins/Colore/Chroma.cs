// Stand-in for the keyboard-lighting SDK's entry point (Corale.Colore.Core: Chroma, IChroma, IKeyboard): a keyboard device that records the colour of each key; lights nothing.
using System.Collections.Generic;
using Corale.Colore.Razer.Keyboard;

namespace Corale.Colore.Core
{
	public interface IChroma
	{
		IKeyboard Keyboard { get; }

		bool Initialized { get; }

		void Initialize();

		void Uninitialize();
	}

	public interface IKeyboard
	{
		/// <summary>The colour the key shows now (black when never set or cleared).</summary>
		Color this[Key key] { get; set; }

		/// <summary>Sets one key; with clear, every other key goes black first.</summary>
		void SetKey(Key key, Color color, bool clear = false);

		void SetAll(Color color);

		/// <summary>All keys black.</summary>
		void Clear();
	}

	public sealed class Chroma : IChroma
	{
		private static Chroma instance;
		private readonly KeyboardDevice keyboard = new KeyboardDevice();

		private Chroma()
		{
		}

		/// <summary>Whether the lighting SDK is installed; true unless the host or a test says otherwise.</summary>
		public static bool SdkAvailable { get; set; } = true;

		/// <summary>The SDK; initialized when first asked for.</summary>
		public static IChroma Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new Chroma();
					instance.Initialize();
				}
				return instance;
			}
		}

		public IKeyboard Keyboard
		{
			get { return keyboard; }
		}

		public bool Initialized { get; private set; }

		public void Initialize()
		{
			Initialized = true;
		}

		/// <summary>Lets go of the device: the key colours are dropped.</summary>
		public void Uninitialize()
		{
			keyboard.Clear();
			Initialized = false;
		}

		private sealed class KeyboardDevice : IKeyboard
		{
			private readonly Dictionary<Key, Color> keys = new Dictionary<Key, Color>();

			public Color this[Key key]
			{
				get
				{
					Color c;
					return keys.TryGetValue(key, out c) ? c : Color.Black;
				}
				set { SetKey(key, value, false); }
			}

			public void SetKey(Key key, Color color, bool clear = false)
			{
				if (clear) keys.Clear();
				if (key == Key.Invalid) return;
				keys[key] = color;
			}

			public void SetAll(Color color)
			{
				keys.Clear();
				foreach (Key key in System.Enum.GetValues(typeof(Key)))
				{
					if (key != Key.Invalid) keys[key] = color;
				}
			}

			public void Clear()
			{
				keys.Clear();
			}
		}
	}
}
