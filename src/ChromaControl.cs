using System;
using System.Collections.Generic;
using UnityEngine;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Color = UnityEngine.Color;

/// <summary>
/// Keyboard lighting over the Razer Chroma SDK (Corale.Colore). The calls are static; a key lit
/// "to black" holds its colour for the sustain time and then fades out over the fade time, driven
/// by the ChromaControl component that SetChromaEffectControl adds to the ChromaEffectControl
/// object. Without that object the colour is set and stays. Nothing happens where the SDK is not
/// available.
/// </summary>
[Serializable]
public class ChromaControl : MonoBehaviour
{
	private class KeyFade
	{
		public Key key;
		public bool allKeys;
		public Color color;
		public float start;
		public float fadeTime;
		public float sustain;
	}

	[NonSerialized] private static List<KeyFade> fades = new List<KeyFade>();
	[NonSerialized] private static GameObject effectControl;

	/// <summary>
	/// The game uses keyboard lighting wherever the SDK is available.
	/// </summary>
	public static bool Using()
	{
		return Chroma.SdkAvailable;
	}

	public static bool IsChromaInitialized()
	{
		return Using() && Chroma.Instance.Initialized;
	}

	public static void InitializeChromaPlease()
	{
		if (Using() && !Chroma.Instance.Initialized)
			Chroma.Instance.Initialize();
	}

	public static void UninitializeChromaPlease()
	{
		fades.Clear();
		if (Using() && Chroma.Instance.Initialized)
			Chroma.Instance.Uninitialize();
	}

	/// <summary>
	/// Makes sure the SDK is up and the keyboard starts from black.
	/// </summary>
	public static void Initialize()
	{
		if (!Using()) return;
		InitializeChromaPlease();
		Reset();
	}

	public static void SetChromaEffectControl(GameObject go)
	{
		effectControl = go;
		if (go && !go.GetComponent<ChromaControl>())
			go.AddComponent<ChromaControl>();
	}

	/// <summary>
	/// Stops every fade and turns all keys black.
	/// </summary>
	public static void Reset()
	{
		fades.Clear();
		if (!Using()) return;
		Chroma.Instance.Keyboard.Clear();
	}

	/// <summary>
	/// The whole keyboard in one colour until something else lights it.
	/// </summary>
	public static void CreateEffect(Corale.Colore.Core.Color c)
	{
		fades.Clear();
		if (!Using()) return;
		Chroma.Instance.Keyboard.SetAll(c);
	}

	public static void CreateEffect(Color c)
	{
		CreateEffect(ToChroma(c));
	}

	public static void AllColorToBlack(Color c)
	{
		AllColorToBlack(c, 0.5f, 1f);
	}

	/// <summary>
	/// Lights every key in c, holds it sustain seconds and fades it to black over fadeTime.
	/// </summary>
	public static void AllColorToBlack(Color c, float fadeTime, float sustain)
	{
		if (!Using()) return;
		fades.Clear();
		Chroma.Instance.Keyboard.SetAll(ToChroma(c));
		AddFade(Key.Invalid, true, c, fadeTime, sustain);
	}

	/// <summary>
	/// As AllColorToBlack for one key; true when the key was lit.
	/// </summary>
	public static bool KeyColorToBlack(Key key, Color c, float fadeTime, float sustain)
	{
		if (!Using()) return false;
		if (key == Key.Invalid || key == 0) return false;
		fades.RemoveAll(f => !f.allKeys && f.key == key);
		Chroma.Instance.Keyboard.SetKey(key, ToChroma(c));
		AddFade(key, false, c, fadeTime, sustain);
		return true;
	}

	/// <summary>
	/// Named colours of the game's lighting; "colorA" is the interface blue. Other names give
	/// white.
	/// </summary>
	public static Color GetBaseColor(string colorName)
	{
		switch (colorName)
		{
			case "colorA":
				return new Color(0.447f, 0.792f, 0.933f, 1f);
		}
		return Color.white;
	}

	private static void AddFade(Key key, bool allKeys, Color c, float fadeTime, float sustain)
	{
		// Without a driver on the effect control object nobody would finish the fade, so the
		// colour simply stays.
		if (!effectControl) return;
		KeyFade f = new KeyFade();
		f.key = key;
		f.allKeys = allKeys;
		f.color = c;
		f.start = Time.time;
		f.fadeTime = fadeTime;
		f.sustain = sustain;
		fades.Add(f);
	}

	private static Corale.Colore.Core.Color ToChroma(Color c)
	{
		return new Corale.Colore.Core.Color(c.r, c.g, c.b);
	}

	/// <summary>
	/// Advances the fades; a finished one leaves its keys black.
	/// </summary>
	public virtual void Update()
	{
		if (fades.Count == 0 || !Using()) return;
		foreach (KeyFade f in new List<KeyFade>(fades))
		{
			float elapsed = Time.time - f.start;
			if (elapsed < f.sustain) continue;
			float t = f.fadeTime > 0 ? Mathf.Clamp01((elapsed - f.sustain) / f.fadeTime) : 1f;
			Corale.Colore.Core.Color now = ToChroma(Color.Lerp(f.color, Color.black, t));
			if (f.allKeys) Chroma.Instance.Keyboard.SetAll(now);
			else Chroma.Instance.Keyboard.SetKey(f.key, now);
			if (t >= 1f) fades.Remove(f);
		}
	}
}
