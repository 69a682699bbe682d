// Stand-in for the cInput key-rebinding asset (global cInput): named inputs bound to up to two keys, read through the engine's Input, rebound by scanning for the next key pressed, saved in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class cInput
{
	/// <summary>The PlayerPrefs key under which the bindings are saved.</summary>
	public const string PrefsKey = "cInput_bindings";

	private sealed class Binding
	{
		public string Name;
		public string DefaultPrimary;
		public string DefaultSecondary;
		public string Primary;
		public string Secondary;
	}

	private static readonly List<Binding> inputs = new List<Binding>();
	private static readonly Dictionary<string, Binding> byName = new Dictionary<string, Binding>();
	private static readonly Dictionary<string, string[]> saved = new Dictionary<string, string[]>();
	private static bool initialized;

	// Scanning state of ChangeKey.
	private static Binding scanTarget;
	private static int scanSlot;
	private static bool scanMouseButtons;
	private static readonly HashSet<KeyCode> heldAtScanStart = new HashSet<KeyCode>();
	private static KeyCode[] allKeyCodes;

	/// <summary>True while ChangeKey waits for the next key press.</summary>
	public static bool scanning
	{
		get { return scanTarget != null; }
	}

	/// <summary>Reads the saved bindings from PlayerPrefs (once; every other member calls it).</summary>
	public static void Init()
	{
		if (initialized) return;
		initialized = true;
		saved.Clear();
		if (!PlayerPrefs.HasKey(PrefsKey)) return;
		string text = PlayerPrefs.GetString(PrefsKey);
		if (string.IsNullOrEmpty(text)) return;
		foreach (string line in text.Split(';'))
		{
			string[] parts = line.Split('|');
			if (parts.Length >= 3 && parts[0].Length > 0) saved[parts[0]] = new[] { parts[1], parts[2] };
		}
	}

	/// <summary>Defines an input (or changes its default keys), e.g. SetKey("Wait", "Space") or SetKey("MoveForward", "W", "UpArrow").
	/// Key names are the engine's KeyCode names. A binding saved earlier for the name wins over the defaults.</summary>
	public static void SetKey(string name, string primary, string secondary = "")
	{
		Init();
		if (string.IsNullOrEmpty(name)) throw new ArgumentException("An input needs a name.", nameof(name));
		Binding b;
		if (!byName.TryGetValue(name, out b))
		{
			b = new Binding { Name = name };
			inputs.Add(b);
			byName[name] = b;
		}
		b.DefaultPrimary = primary ?? "";
		b.DefaultSecondary = secondary ?? "";
		string[] keys;
		if (saved.TryGetValue(name, out keys))
		{
			b.Primary = keys[0];
			b.Secondary = keys[1];
		}
		else
		{
			b.Primary = b.DefaultPrimary;
			b.Secondary = b.DefaultSecondary;
		}
	}

	public static bool IsKeyDefined(string name)
	{
		Init();
		return name != null && byName.ContainsKey(name);
	}

	public static bool GetKey(string name)
	{
		return Read(name, Input.GetKey);
	}

	public static bool GetKeyDown(string name)
	{
		return Read(name, Input.GetKeyDown);
	}

	public static bool GetKeyUp(string name)
	{
		return Read(name, Input.GetKeyUp);
	}

	private static bool Read(string name, Func<KeyCode, bool> state)
	{
		Init();
		Poll();
		Binding b;
		if (name == null || !byName.TryGetValue(name, out b)) return false;
		KeyCode code;
		if (TryKeyCode(b.Primary, out code) && state(code)) return true;
		return TryKeyCode(b.Secondary, out code) && state(code);
	}

	/// <summary>The name of the input at the index (slot 0), or its primary (1) or secondary (2) key name; "" when there is none.</summary>
	public static string GetText(int index)
	{
		return GetText(index, 0);
	}

	public static string GetText(int index, int slot)
	{
		Init();
		Poll();
		if (index < 0 || index >= inputs.Count) return "";
		return Text(inputs[index], slot);
	}

	/// <summary>The primary key name of the named input ("" when not defined).</summary>
	public static string GetText(string name)
	{
		return GetText(name, 1);
	}

	public static string GetText(string name, int slot)
	{
		Init();
		Poll();
		Binding b;
		if (name == null || !byName.TryGetValue(name, out b)) return "";
		return Text(b, slot);
	}

	private static string Text(Binding b, int slot)
	{
		switch (slot)
		{
			case 0: return b.Name;
			case 1: return b.Primary ?? "";
			case 2: return b.Secondary ?? "";
			default: return "";
		}
	}

	/// <summary>Rebinds a slot (1 primary, 2 secondary) of the named input to the next key pressed; keys already held
	/// when the scan starts count only after they are let go. Mouse buttons count when allowed; there are no mouse axes here.</summary>
	public static void ChangeKey(string name, int slot, bool allowMouseAxis, bool allowMouseButtons)
	{
		Init();
		Binding b;
		if (name == null || !byName.TryGetValue(name, out b))
		{
			Debug.LogWarning("cInput: no input named " + name + " to change.");
			return;
		}
		scanTarget = b;
		scanSlot = slot == 2 ? 2 : 1;
		scanMouseButtons = allowMouseButtons;
		heldAtScanStart.Clear();
		foreach (KeyCode code in KeyCodes())
		{
			if (Input.GetKey(code)) heldAtScanStart.Add(code);
		}
	}

	/// <summary>Rebinds the named input directly and saves the bindings.</summary>
	public static void ChangeKey(string name, string primary, string secondary)
	{
		Init();
		Binding b;
		if (name == null || !byName.TryGetValue(name, out b))
		{
			Debug.LogWarning("cInput: no input named " + name + " to change.");
			return;
		}
		b.Primary = primary ?? "";
		b.Secondary = secondary ?? "";
		Save();
	}

	/// <summary>Drops the saved bindings from PlayerPrefs (the inputs in use stay as they are).</summary>
	public static void Clear()
	{
		Init();
		saved.Clear();
		PlayerPrefs.DeleteKey(PrefsKey);
		PlayerPrefs.Save();
	}

	/// <summary>Every input back to its default keys; the defaults are saved.</summary>
	public static void ResetInputs()
	{
		Init();
		scanTarget = null;
		foreach (Binding b in inputs)
		{
			b.Primary = b.DefaultPrimary;
			b.Secondary = b.DefaultSecondary;
		}
		Save();
	}

	/// <summary>Stand-in helper (host/tests): forgets every input and the scan; saved bindings are read again on next use.</summary>
	public static void ResetAll()
	{
		inputs.Clear();
		byName.Clear();
		saved.Clear();
		scanTarget = null;
		heldAtScanStart.Clear();
		initialized = false;
	}

	/// <summary>Writes every binding to PlayerPrefs under PrefsKey.</summary>
	public static void Save()
	{
		Init();
		StringBuilder text = new StringBuilder();
		saved.Clear();
		foreach (Binding b in inputs)
		{
			if (text.Length > 0) text.Append(';');
			text.Append(b.Name).Append('|').Append(b.Primary).Append('|').Append(b.Secondary);
			saved[b.Name] = new[] { b.Primary, b.Secondary };
		}
		PlayerPrefs.SetString(PrefsKey, text.ToString());
		PlayerPrefs.Save();
	}

	/// <summary>While scanning, binds the first key that went down (checked on every cInput call).</summary>
	private static void Poll()
	{
		if (scanTarget == null) return;
		foreach (KeyCode code in KeyCodes())
		{
			if (heldAtScanStart.Contains(code))
			{
				if (!Input.GetKey(code)) heldAtScanStart.Remove(code);
				continue;
			}
			if (!scanMouseButtons && IsMouseButton(code)) continue;
			if (!Input.GetKeyDown(code)) continue;
			if (scanSlot == 2) scanTarget.Secondary = code.ToString();
			else scanTarget.Primary = code.ToString();
			scanTarget = null;
			heldAtScanStart.Clear();
			Save();
			return;
		}
	}

	private static bool IsMouseButton(KeyCode code)
	{
		return code.ToString().StartsWith("Mouse", StringComparison.Ordinal);
	}

	private static KeyCode[] KeyCodes()
	{
		if (allKeyCodes == null)
		{
			List<KeyCode> codes = new List<KeyCode>();
			foreach (KeyCode code in Enum.GetValues(typeof(KeyCode)))
			{
				if (code != KeyCode.None && !codes.Contains(code)) codes.Add(code);
			}
			allKeyCodes = codes.ToArray();
		}
		return allKeyCodes;
	}

	private static bool TryKeyCode(string name, out KeyCode code)
	{
		code = KeyCode.None;
		if (string.IsNullOrEmpty(name)) return false;
		return Enum.TryParse(name, false, out code) && code != KeyCode.None;
	}
}
