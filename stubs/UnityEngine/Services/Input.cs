// Stand-in for the engine's Input (UnityEngine): key and mouse-button state that the host sets, one frame at a time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		private static Vector3 mouse;

		// The engine's default virtual buttons; the host may map more with MapButton.
		private static readonly Dictionary<string, KeyCode[]> buttons = DefaultButtons();

		private static Dictionary<string, KeyCode[]> DefaultButtons()
		{
			return new Dictionary<string, KeyCode[]>
			{
				{ "Fire1", new[] { KeyCode.LeftControl, KeyCode.Mouse0 } },
				{ "Fire2", new[] { KeyCode.LeftAlt, KeyCode.Mouse1 } },
				{ "Fire3", new[] { KeyCode.LeftShift, KeyCode.Mouse2 } },
				{ "Jump", new[] { KeyCode.Space } },
				{ "Submit", new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space } },
				{ "Cancel", new[] { KeyCode.Escape } },
			};
		}

		// A key (or mouse button, KeyCode.Mouse0..) pressed for one frame: GetKeyDown and GetKey are
		// true in the next frame, GetKeyUp in the frame after.
		public static void Press(KeyCode key)
		{
			up.Remove(key);
			held.Add(key);
			down.Add(key);
		}

		public static void MapButton(string buttonName, params KeyCode[] keys) { buttons[buttonName] = keys; }

		public static void SetMousePosition(Vector3 position) { mouse = position; }

		// Called by the frame loop at the end of each frame.
		internal static void EndFrame()
		{
			up.Clear();
			up.UnionWith(held);
			// Held keys are dropped every frame, so GetKey stays true only for the frame after
			// Press; Unity keeps it true for as long as the key is held down.
			held.Clear();
			down.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			up.Clear();
			mouse = Vector3.zero;
			buttons.Clear();
			foreach (KeyValuePair<string, KeyCode[]> kv in DefaultButtons()) buttons[kv.Key] = kv.Value;
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		public static bool GetKeyDown(string name)
		{
			KeyCode key;
			return KeyFromName(name, out key) && down.Contains(key);
		}

		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

		public static bool GetButtonDown(string buttonName)
		{
			KeyCode[] keys;
			// An unmapped button name gives false in this stub, where Unity throws an
			// ArgumentException.
			if (buttonName == null || !buttons.TryGetValue(buttonName, out keys)) return false;
			foreach (KeyCode k in keys) if (down.Contains(k)) return true;
			return false;
		}

		// Keyboard axes from the arrow and WASD keys; other axes (mouse movement) stay at rest.
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

		/// <summary>
		/// GetAxis above returns this value unsmoothed, whereas Unity's GetAxis eases toward it; an
		/// unknown axis name gives 0 here, where Unity throws.
		/// </summary>
		public static float GetAxisRaw(string axisName)
		{
			if (axisName == "Horizontal") return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
			if (axisName == "Vertical") return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
			return 0f;
		}

		private static float Axis(KeyCode a, KeyCode b) { return held.Contains(a) || held.Contains(b) ? 1f : 0f; }

		public static bool anyKeyDown { get { return down.Count > 0; } }

		public static Vector3 mousePosition { get { return mouse; } }

		public static int touchCount { get { return 0; } }

		// The engine's key names: "a", "1", "space", "tab", "left shift", "[1]", "f1", "up", ...
		private static bool KeyFromName(string name, out KeyCode key)
		{
			key = KeyCode.None;
			if (string.IsNullOrEmpty(name)) return false;
			string n = name.ToLowerInvariant();
			if (n.Length == 1)
			{
				char c = n[0];
				if (c >= 'a' && c <= 'z') { key = KeyCode.A + (c - 'a'); return true; }
				if (c >= '0' && c <= '9') { key = KeyCode.Alpha0 + (c - '0'); return true; }
			}
			if (n.Length == 3 && n[0] == '[' && n[2] == ']' && n[1] >= '0' && n[1] <= '9') { key = KeyCode.Keypad0 + (n[1] - '0'); return true; }
			int f;
			if (n.Length >= 2 && n[0] == 'f' && int.TryParse(n.Substring(1), out f) && f >= 1 && f <= 15) { key = KeyCode.F1 + (f - 1); return true; }
			switch (n)
			{
				case "space": key = KeyCode.Space; return true;
				case "tab": key = KeyCode.Tab; return true;
				case "return": key = KeyCode.Return; return true;
				case "enter": key = KeyCode.KeypadEnter; return true;
				case "escape": key = KeyCode.Escape; return true;
				case "backspace": key = KeyCode.Backspace; return true;
				case "delete": key = KeyCode.Delete; return true;
				case "up": key = KeyCode.UpArrow; return true;
				case "down": key = KeyCode.DownArrow; return true;
				case "left": key = KeyCode.LeftArrow; return true;
				case "right": key = KeyCode.RightArrow; return true;
				case "left shift": key = KeyCode.LeftShift; return true;
				case "right shift": key = KeyCode.RightShift; return true;
				case "left ctrl": key = KeyCode.LeftControl; return true;
				case "right ctrl": key = KeyCode.RightControl; return true;
				case "left alt": key = KeyCode.LeftAlt; return true;
				case "right alt": key = KeyCode.RightAlt; return true;
			}
			// An unknown key name makes GetKeyDown(string) return false here, where Unity throws
			// an ArgumentException.
			return false;
		}
	}
}
