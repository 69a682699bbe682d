/*
 * Collects the ChromaEffect components under this object so static callers can fire an effect by
 * name, and records new effects from key presses. Validate or Initialize fills the shared effects
 * array and points each effect back at this control. The TriggerChromaEffect overloads then search
 * that array and pass speed and color to the first match. Recording runs CreateNewEffect, then
 * RecordNewEntry calls that append ChromaItem entries built from the current color and timing
 * fields, optional AddDelay calls, and finally StopRecording.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Corale.Colore;
using Corale.Colore.Razer.Keyboard;


[Serializable]
public class ChromaEffectControl : MonoBehaviour {
	
	/// <summary>
	/// Static, so every instance shares one array and the last Validate or Initialize call decides
	/// its contents; it stays null until one of them runs, and the static trigger methods loop over
	/// it without a null check.
	/// </summary>
	[NonSerialized]
	private static ChromaEffect[] effects;
	
	/// <summary>
	/// Set true by CreateNewEffect and false by StopRecording; this class only writes it.
	/// </summary>
	public bool isRecording;
	/// <summary>
	/// Amount added to the last recorded item's delay per AddDelay call.
	/// </summary>
	public float recording_addDelay = 0.1f;
	/// <summary>
	/// When true, AssignKey lights each recorded key on the keyboard in the current color as it is
	/// added.
	/// </summary>
	public bool highlightKeyWhenRecording = true;
		
	/// <summary>
	/// Effect being recorded into, created by CreateNewEffect; RecordNewEntry and AddDelay do
	/// nothing while it is null.
	/// </summary>
	public ChromaEffect activeEffect;
	/// <summary>
	/// These four values are copied into each new ChromaItem by AssignKey, so changing them affects
	/// only entries recorded afterwards.
	/// </summary>
	public Color color;
	public float sustain;
	public float fadeTime = 1f;
	public float delay;
	/// <summary>
	/// Pool for GetRandomKey, filled by Initialize; it starts empty, so the first GetRandomKey call
	/// runs Initialize.
	/// </summary>
	private List<KeyCode> keyCodes = new List<KeyCode>();
	/// <summary>
	/// Keys currently claimed; AddActiveKey keeps out duplicates, IsKeyAvailable checks membership
	/// and CombatStart swaps in an empty list.
	/// </summary>
	public List<Corale.Colore.Razer.Keyboard.Key> activeKeys = new List<Corale.Colore.Razer.Keyboard.Key>();
	
	public GameObject virtualKeyboard;
	/// <summary>
	/// Hides the on-screen keyboard and registers with ChromaControl, but does not fill the effects
	/// array, so Validate or Initialize must still run before any effect can be triggered.
	/// </summary>
	public void Start () {
		if (virtualKeyboard) {
			virtualKeyboard.SetActive(false);
		}
		ChromaControl.SetChromaEffectControl(this.gameObject);
		
	}
	
	/// <summary>
	/// Replaces the list rather than clearing it, so a reference taken earlier still holds the old
	/// keys.
	/// </summary>
	public void CombatStart() {
		activeKeys = new List<Corale.Colore.Razer.Keyboard.Key>();
	}
	
	public void AddActiveKey(Key k) {
		
		if (activeKeys.Contains(k) == false) {
			activeKeys.Add(k);				
		}
	}
	/// <summary>
	/// When keys are only added through AddActiveKey there is at most one occurrence, so removing
	/// the first match frees the key.
	/// </summary>
	public void SM_ReleaseKey(Key k) {
		if (activeKeys.Contains(k)) {
			activeKeys.RemoveAt(activeKeys.IndexOf(k));
		}
	}
		
	
	/// <summary>
	/// A key whose enum value is zero is logged and reported unavailable; any other key is
	/// available when it is not in activeKeys.
	/// </summary>
	public bool IsKeyAvailable(Key k) {
		if (k == 0) {
			Debug.Log("k is null");
			return false;
		}
		return activeKeys.Contains(k) == false;
	}

	
	/// <summary>
	/// Random.Range with int bounds excludes the maximum, so the index runs from 0 to Count - 1. A
	/// null or empty list is rebuilt by Initialize and the call retried, which also renames this
	/// object and re-links the effects.
	/// </summary>
	public KeyCode GetRandomKey() {
		if (keyCodes != null) {
			if (keyCodes.Count > 0) {
				return keyCodes[UnityEngine.Random.Range(0, keyCodes.Count)];
			}
			else {
				Initialize();
				return GetRandomKey();
			}
		}
		else {
			Initialize();
			return GetRandomKey();
		}
		
	}
	
	
	/// <summary>
	/// Refreshes the shared array, inactive children included, and runs each effect's own Validate
	/// after linking it here; unlike Initialize it neither renames objects nor rebuilds the key
	/// pool.
	/// </summary>
	public void Validate () {
		effects = this.gameObject.GetComponentsInChildren<ChromaEffect>(true);
		
		foreach (ChromaEffect ui in effects) {
			if (ui) {
				ui.control = this;
				ui.Validate();
			}
				
		}
	}
	
	/// <summary>
	/// Registers with ChromaControl, refreshes the shared effects array, renames this object and
	/// each effect's GameObject to its effectName and links each effect back here, then rebuilds
	/// the random key pool.
	/// </summary>
	public void Initialize() {
		ChromaControl.SetChromaEffectControl(this.gameObject);
		effects = this.gameObject.GetComponentsInChildren<ChromaEffect>(true);
		this.gameObject.name = "ChromaEffectControl";
		foreach (ChromaEffect ui in effects) {
			if (ui) {
				ui.gameObject.name = ui.effectName;
				ui.control = this;
			}
				
		}
		// Rebuilt on every call so repeated initialisation never grows the pool; every entry is a
		// code that ParseKey can map.
		keyCodes = new List<KeyCode>();
		keyCodes.Add(KeyCode.Escape);
		keyCodes.Add(KeyCode.F1);
		keyCodes.Add(KeyCode.F2);
		keyCodes.Add(KeyCode.F3);
		keyCodes.Add(KeyCode.F4);
		keyCodes.Add(KeyCode.F5);
		keyCodes.Add(KeyCode.F6);
		keyCodes.Add(KeyCode.F7);
		keyCodes.Add(KeyCode.F8);
		keyCodes.Add(KeyCode.F9);
		keyCodes.Add(KeyCode.F10);
		keyCodes.Add(KeyCode.F11);
		keyCodes.Add(KeyCode.F12);
		keyCodes.Add(KeyCode.Alpha0);
		keyCodes.Add(KeyCode.Alpha1);
		keyCodes.Add(KeyCode.Alpha2);
		keyCodes.Add(KeyCode.Alpha3);
		keyCodes.Add(KeyCode.Alpha4);
		keyCodes.Add(KeyCode.Alpha5);
		keyCodes.Add(KeyCode.Alpha6);
		keyCodes.Add(KeyCode.Alpha7);
		keyCodes.Add(KeyCode.Alpha8);
		keyCodes.Add(KeyCode.Alpha9);
		keyCodes.Add(KeyCode.Numlock);
		keyCodes.Add(KeyCode.Keypad0);
		keyCodes.Add(KeyCode.Keypad1);
		keyCodes.Add(KeyCode.Keypad2);
		keyCodes.Add(KeyCode.Keypad3);
		keyCodes.Add(KeyCode.Keypad4);
		keyCodes.Add(KeyCode.Keypad5);
		keyCodes.Add(KeyCode.Keypad6);
		keyCodes.Add(KeyCode.Keypad7);
		keyCodes.Add(KeyCode.Keypad8);
		keyCodes.Add(KeyCode.Keypad9);
		keyCodes.Add(KeyCode.KeypadDivide);
		keyCodes.Add(KeyCode.KeypadMultiply);
		keyCodes.Add(KeyCode.KeypadMinus);
		keyCodes.Add(KeyCode.KeypadPlus);
		keyCodes.Add(KeyCode.KeypadEnter);
		keyCodes.Add(KeyCode.KeypadPeriod);
		keyCodes.Add(KeyCode.Minus);
		keyCodes.Add(KeyCode.Equals);
		keyCodes.Add(KeyCode.Delete);
		keyCodes.Add(KeyCode.Backspace);
		keyCodes.Add(KeyCode.LeftBracket);
		keyCodes.Add(KeyCode.RightBracket);
		keyCodes.Add(KeyCode.BackQuote);
		keyCodes.Add(KeyCode.Backslash);
		keyCodes.Add(KeyCode.Semicolon);
		keyCodes.Add(KeyCode.Quote);
		keyCodes.Add(KeyCode.Comma);
		keyCodes.Add(KeyCode.Period);
		keyCodes.Add(KeyCode.Slash);
		keyCodes.Add(KeyCode.Tab);
		keyCodes.Add(KeyCode.CapsLock);
		keyCodes.Add(KeyCode.LeftShift);
		keyCodes.Add(KeyCode.RightShift);
		keyCodes.Add(KeyCode.LeftControl);
		keyCodes.Add(KeyCode.RightControl);
		keyCodes.Add(KeyCode.LeftAlt);
		keyCodes.Add(KeyCode.RightAlt);
		keyCodes.Add(KeyCode.Space);
		keyCodes.Add(KeyCode.RightCommand);
		keyCodes.Add(KeyCode.RightCommand);
		keyCodes.Add(KeyCode.LeftCommand);
		keyCodes.Add(KeyCode.LeftCommand);
		keyCodes.Add(KeyCode.ScrollLock);
		keyCodes.Add(KeyCode.Print);
		keyCodes.Add(KeyCode.Break);
		keyCodes.Add(KeyCode.Pause);
		keyCodes.Add(KeyCode.UpArrow);
		keyCodes.Add(KeyCode.DownArrow);
		keyCodes.Add(KeyCode.LeftArrow);
		keyCodes.Add(KeyCode.RightArrow);
		keyCodes.Add(KeyCode.Insert);
		keyCodes.Add(KeyCode.Home);
		keyCodes.Add(KeyCode.End);
		keyCodes.Add(KeyCode.PageUp);
		keyCodes.Add(KeyCode.PageDown);
		keyCodes.Add(KeyCode.Delete);
		keyCodes.Add(KeyCode.A);
		keyCodes.Add(KeyCode.B);
		keyCodes.Add(KeyCode.C);
		keyCodes.Add(KeyCode.D);
		keyCodes.Add(KeyCode.E);
		keyCodes.Add(KeyCode.F);
		keyCodes.Add(KeyCode.G);
		keyCodes.Add(KeyCode.H);
		keyCodes.Add(KeyCode.I);
		keyCodes.Add(KeyCode.J);
		keyCodes.Add(KeyCode.K);
		keyCodes.Add(KeyCode.L);
		keyCodes.Add(KeyCode.M);
		keyCodes.Add(KeyCode.N);
		keyCodes.Add(KeyCode.O);
		keyCodes.Add(KeyCode.P);
		keyCodes.Add(KeyCode.Q);
		keyCodes.Add(KeyCode.R);
		keyCodes.Add(KeyCode.S);
		keyCodes.Add(KeyCode.T);
		keyCodes.Add(KeyCode.U);
		keyCodes.Add(KeyCode.V);
		keyCodes.Add(KeyCode.W);
		keyCodes.Add(KeyCode.X);
		keyCodes.Add(KeyCode.Y);
		keyCodes.Add(KeyCode.Z);
		
	}
	
	/// <summary>
	/// Extends only the most recently recorded item, so calls accumulate: three calls with the
	/// default 0.1 turn a delay of 0 into about 0.3.
	/// </summary>
	public void AddDelay() {
		if (activeEffect && activeEffect.items.Count > 0) {
			activeEffect.items[activeEffect.items.Count - 1].delay = activeEffect.items[activeEffect.items.Count - 1].delay + recording_addDelay;
			Debug.Log("Increased delay to " + activeEffect.items[activeEffect.items.Count - 1].delay);
		}
	}



 	/// <summary>
 	/// Linear scan that triggers only the first effect whose effectName equals s; the break stops
 	/// later effects with the same name from running.
 	/// </summary>
 	public static void TriggerChromaEffect(string s, float speedMod) {
		
		foreach (ChromaEffect ui in effects) {
			if (ui && ui.effectName == s) {
				ui.TriggerChromaEffect(speedMod);
				
				break;
			}
		}
	}
	
	/// <summary>
	/// A null object or a name equal to string.Empty is ignored. With useColorOverride the color
	/// overload does the lookup; otherwise the first matching effect runs at the object's speedMod.
	/// </summary>
	public static void TriggerChromaEffect(ChromaAbilityObject s) {
		if (s == null) {
			return;
		}
		if (s.name == string.Empty) {
			return;
		}
		if (s.useColorOverride) {
			TriggerChromaEffect(s.name, s.colorOverride, s.speedMod);
		}
		else {
			foreach (ChromaEffect ui in effects) {
				if (ui && ui.effectName == s.name) {
					ui.TriggerChromaEffect(s.speedMod);
					break;
				}
					
			}
		}
		
	}
	
	
	/// <summary>
	/// Same first-match lookup as the string overload, but the effect also receives the given
	/// color.
	/// </summary>
	public static void TriggerChromaEffect(string s, Color c, float speedMod) {
		
		foreach (ChromaEffect ui in effects) {
			if (ui && ui.effectName == s) {
				
				ui.TriggerChromaEffect(c, speedMod);
				break;
			}
			
		}
	}
	
	/// <summary>
	/// Calls ChromaControl.Initialize before Reset and blacks out the on-screen keys on both sides
	/// of that Reset.
	/// </summary>
	public void Clear() {
		ChromaControl.Initialize();
		
		this.ClearVirtualKeys();
		ChromaControl.Reset();
		this.ClearVirtualKeys();
		
	}
	

	/// <summary>
	/// Makes sure Chroma is initialised, calls ChromaControl.Reset, clears the on-screen keys and
	/// parents a fresh GameObject holding an empty ChromaEffect here. The new effect is not in the
	/// shared array until Validate or Initialize runs again, so it cannot be triggered by name
	/// before then.
	/// </summary>
	public void CreateNewEffect() {
		isRecording = true;
		if (ChromaControl.IsChromaInitialized() == false) {
			ChromaControl.InitializeChromaPlease();
			
		}
		ChromaControl.Initialize();
		
		ChromaControl.Reset();
		this.ClearVirtualKeys();
		
		GameObject go = new GameObject();
		go.name = "NEW EFFECT";
		go.transform.SetParent(this.transform);
		activeEffect = go.AddComponent<ChromaEffect>();
		
		
	}
	
	/// <summary>
	/// The item joins the effect before AssignKey fills it, so a KeyCode ParseKey cannot map is
	/// still recorded, holding Key.Invalid and lighting nothing.
	/// </summary>
	public void RecordNewEntry(KeyCode e) {
		if (activeEffect) {
			ChromaItem ci = new ChromaItem();			
			activeEffect.items.Add(ci);
			this.AssignKey(ci, e);
			
			
		}
	}
	
	/// <summary>
	/// Stores the Key as given, skipping the ParseKey translation.
	/// </summary>
	public void RecordNewEntry(Key e) {
		if (activeEffect) {
			ChromaItem ci = new ChromaItem();			
			activeEffect.items.Add(ci);
			this.AssignKey(ci, e);
		}
	}
	
	
	/// <summary>
	/// Toggles on activeInHierarchy, so when a parent is inactive the call activates the object
	/// itself.
	/// </summary>
	public void ToggleVirtualKeyboard() {
		if (virtualKeyboard) {
			virtualKeyboard.SetActive(!virtualKeyboard.activeInHierarchy);				
		}		
	}
	
	
	/// <summary>
	/// GetComponentsInChildren without an argument skips inactive objects, so keys on a hidden
	/// keyboard are left untouched.
	/// </summary>
	private void ClearVirtualKeys() {
		if (virtualKeyboard) {
			
			foreach (ChromaVirtualKey ui in virtualKeyboard.GetComponentsInChildren<ChromaVirtualKey>()) {
				
				if (ui) {
					ui.Reset();
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Writes the Key matching a Unity KeyCode into c.key and returns it. A null item is replaced
	/// by a throwaway ChromaItem, so the method also works as a plain lookup; for example
	/// KeyCode.Break and KeyCode.Pause both yield Key.Pause.
	/// </summary>
	public Key ParseKey(KeyCode e, ChromaItem c) {
		
		if (c == null) {
			c = new ChromaItem();
		}    
 
		// Defaulting first makes any KeyCode not listed below return Key.Invalid, logged in the
		// final branch, rather than the item's previous key.
		c.key = Key.Invalid;
		
		KeyCode keyCode = e;
		if (keyCode == KeyCode.Escape) {
			c.key = Key.Escape;
		}
		else if (keyCode == KeyCode.F1) {
			c.key = Key.F1;
		}
		else if (keyCode == KeyCode.F2) {
			c.key = Key.F2;
		}
		else if (keyCode == KeyCode.F3) {
			c.key = Key.F3;
		}
		else if (keyCode == KeyCode.F4) {
			c.key = Key.F4;
		}
		else if (keyCode == KeyCode.F5) {
			c.key = Key.F5;
		}
		else if (keyCode == KeyCode.F6) {
			c.key = Key.F6;
		}
		else if (keyCode == KeyCode.F7) {
			c.key = Key.F7;
		}
		else if (keyCode == KeyCode.F8) {
			c.key = Key.F8;
		}
		else if (keyCode == KeyCode.F9) {
			c.key = Key.F9;
		}
		else if (keyCode == KeyCode.F10) {
			c.key = Key.F10;
		}
		else if (keyCode == KeyCode.F11) {
			c.key = Key.F11;
		}
		else if (keyCode == KeyCode.F12) {
			c.key = Key.F12;
		}
		else if (keyCode == KeyCode.Alpha0) {
			c.key = Key.D0;
		}
		else if (keyCode == KeyCode.Alpha1) {
			c.key = Key.D1;
		}
		else if (keyCode == KeyCode.Alpha2) {
			c.key = Key.D2;
		}
		else if (keyCode == KeyCode.Alpha3) {
			c.key = Key.D3;
		}
		else if (keyCode == KeyCode.Alpha4) {
			c.key = Key.D4;
		}
		else if (keyCode == KeyCode.Alpha5) {
			c.key = Key.D5;
		}
		else if (keyCode == KeyCode.Alpha6) {
			c.key = Key.D6;
		}
		else if (keyCode == KeyCode.Alpha7) {
			c.key = Key.D7;
		}
		else if (keyCode == KeyCode.Alpha8) {
			c.key = Key.D8;
		}
		else if (keyCode == KeyCode.Alpha9) {
			c.key = Key.D9;
		}
		else if (keyCode == KeyCode.Numlock) {
			c.key = Key.NumLock;
		}
		else if (keyCode == KeyCode.Keypad0) {
			c.key = Key.Num0;
		}
		else if (keyCode == KeyCode.Keypad1) {
			c.key = Key.Num1;
		}
		else if (keyCode == KeyCode.Keypad2) {
			c.key = Key.Num2;
		}
		else if (keyCode == KeyCode.Keypad3) {
			c.key = Key.Num3;
		}
		else if (keyCode == KeyCode.Keypad4) {
			c.key = Key.Num4;
		}
		else if (keyCode == KeyCode.Keypad5) {
			c.key = Key.Num5;
		}
		else if (keyCode == KeyCode.Keypad6) {
			c.key = Key.Num6;
		}
		else if (keyCode == KeyCode.Keypad7) {
			c.key = Key.Num7;
		}
		else if (keyCode == KeyCode.Keypad8) {
			c.key = Key.Num8;
		}
		else if (keyCode == KeyCode.Keypad9) {
			c.key = Key.Num9;
		}
		else if (keyCode == KeyCode.KeypadDivide) {
			c.key = Key.NumDivide;
		}
		else if (keyCode == KeyCode.KeypadMultiply) {
			c.key = Key.NumMultiply;
		}
		else if (keyCode == KeyCode.KeypadMinus) {
			c.key = Key.NumSubtract;
		}
		else if (keyCode == KeyCode.KeypadPlus) {
			c.key = Key.NumAdd;
		}
		else if (keyCode == KeyCode.KeypadEnter) {
			c.key = Key.NumEnter;
		}
		else if (keyCode == KeyCode.KeypadPeriod) {
			c.key = Key.NumDecimal;
		}
		else if (keyCode == KeyCode.Minus) {
			c.key = Key.OemMinus;
		}
		else if (keyCode == KeyCode.Equals) {
			c.key = Key.OemEquals;
		}
		else if (keyCode == KeyCode.Delete) {
			c.key = Key.Delete;
		}
		else if (keyCode == KeyCode.Backspace) {
			c.key = Key.Backspace;
		}
		else if (keyCode == KeyCode.LeftBracket) {
			c.key = Key.OemLeftBracket;
		}
		else if (keyCode == KeyCode.RightBracket) {
			c.key = Key.OemRightBracket;
		}
		else if (keyCode == KeyCode.BackQuote) {
			c.key = Key.OemTilde;
		}
		else if (keyCode == KeyCode.Backslash) {
			c.key = Key.EurBackslash;
		}
		else if (keyCode == KeyCode.Semicolon) {
			c.key = Key.OemSemicolon;
		}
		else if (keyCode == KeyCode.Quote) {
			c.key = Key.OemApostrophe;
		}
		else if (keyCode == KeyCode.Comma) {
			c.key = Key.OemComma;
		}
		else if (keyCode == KeyCode.Period) {
			c.key = Key.OemPeriod;
		}
		else if (keyCode == KeyCode.Slash) {
			c.key = Key.OemSlash;
		}
		else if (keyCode == KeyCode.Tab) {
			c.key = Key.Tab;
		}
		else if (keyCode == KeyCode.CapsLock) {
			c.key = Key.CapsLock;
		}
		else if (keyCode == KeyCode.LeftShift) {
			c.key = Key.LeftShift;
		}
		else if (keyCode == KeyCode.RightShift) {
			c.key = Key.RightShift;
		}
		else if (keyCode == KeyCode.LeftControl) {
			c.key = Key.LeftControl;
		}
		else if (keyCode == KeyCode.RightControl) {
			c.key = Key.RightControl;
		}
		else if (keyCode == KeyCode.LeftAlt) {
			c.key = Key.LeftAlt;
		}
		else if (keyCode == KeyCode.RightAlt) {
			c.key = Key.RightAlt;
		}
		else if (keyCode == KeyCode.Space) {
			c.key = Key.Space;
		}
		else if (keyCode == KeyCode.RightCommand) {
			c.key = Key.RightMenu;
		}
		else if (keyCode == KeyCode.LeftCommand) {
			c.key = Key.LeftWindows;
		}
		else if (keyCode == KeyCode.ScrollLock) {
			c.key = Key.Scroll;
		}
		else if (keyCode == KeyCode.Print) {
			c.key = Key.PrintScreen;
		}
		else if (keyCode == KeyCode.Break || keyCode == KeyCode.Pause) {
			c.key = Key.Pause;
		}
		else if (keyCode == KeyCode.UpArrow) {
			c.key = Key.Up;
		}
		else if (keyCode == KeyCode.DownArrow) {
			c.key = Key.Down;
		}
		else if (keyCode == KeyCode.LeftArrow) {
			c.key = Key.Left;
		}
		else if (keyCode == KeyCode.RightArrow) {
			c.key = Key.Right;
		}
		else if (keyCode == KeyCode.Insert) {
			c.key = Key.Insert;
		}
		else if (keyCode == KeyCode.Home) {
			c.key = Key.Home;
		}
		else if (keyCode == KeyCode.End) {
			c.key = Key.End;
		}
		else if (keyCode == KeyCode.PageUp) {
			c.key = Key.PageUp;
		}
		else if (keyCode == KeyCode.PageDown) {
			c.key = Key.PageDown;
		}
		else if (keyCode == KeyCode.A) {
			c.key = Key.A;
		}
		else if (keyCode == KeyCode.B) {
			c.key = Key.B;
		}
		else if (keyCode == KeyCode.C) {
			c.key = Key.C;
		}
		else if (keyCode == KeyCode.D) {
			c.key = Key.D;
		}
		else if (keyCode == KeyCode.E) {
			c.key = Key.E;
		}
		else if (keyCode == KeyCode.F) {
			c.key = Key.F;
		}
		else if (keyCode == KeyCode.G) {
			c.key = Key.G;
		}
		else if (keyCode == KeyCode.H) {
			c.key = Key.H;
		}
		else if (keyCode == KeyCode.I) {
			c.key = Key.I;
		}
		else if (keyCode == KeyCode.J) {
			c.key = Key.J;
		}
		else if (keyCode == KeyCode.K) {
			c.key = Key.K;
		}
		else if (keyCode == KeyCode.L) {
			c.key = Key.L;
		}
		else if (keyCode == KeyCode.M) {
			c.key = Key.M;
		}
		else if (keyCode == KeyCode.N) {
			c.key = Key.N;
		}
		else if (keyCode == KeyCode.O) {
			c.key = Key.O;
		}
		else if (keyCode == KeyCode.P) {
			c.key = Key.P;
		}
		else if (keyCode == KeyCode.Q) {
			c.key = Key.Q;
		}
		else if (keyCode == KeyCode.R) {
			c.key = Key.R;
		}
		else if (keyCode == KeyCode.S) {
			c.key = Key.S;
		}
		else if (keyCode == KeyCode.T) {
			c.key = Key.T;
		}
		else if (keyCode == KeyCode.U) {
			c.key = Key.U;
		}
		else if (keyCode == KeyCode.V) {
			c.key = Key.V;
		}
		else if (keyCode == KeyCode.W) {
			c.key = Key.W;
		}
		else if (keyCode == KeyCode.X) {
			c.key = Key.X;
		}
		else if (keyCode == KeyCode.Y) {
			c.key = Key.Y;
		}
		else if (keyCode == KeyCode.Z) {
			c.key = Key.Z;
		}
		else {
			Debug.Log("Could not find a match for key : " + e);
		}
	
		return c.key;
	}

	
	/// <summary>
	/// Copies the current color and timing fields into the item, then resolves its key through
	/// ParseKey. The highlight skips zero and Key.Invalid so unmapped keys are never sent to the
	/// keyboard, and the Unity color's alpha is not passed on.
	/// </summary>
	private void AssignKey(ChromaItem c, KeyCode e) {
		if (c != null) {
			c.color = this.color;
			c.delay = this.delay;
			c.sustain = this.sustain;
			c.fadeTime = this.fadeTime;
			this.ParseKey(e, c);
			if (highlightKeyWhenRecording && c.key != 0 && c.key != Key.Invalid) {
				var color = new Corale.Colore.Core.Color(this.color.r, this.color.g, this.color.b);
				Corale.Colore.Core.Chroma.Instance.Keyboard.SetKey(c.key, color, false);
			}
		}
	}
	
	/// <summary>
	/// Same as the KeyCode overload except the key is stored without translation.
	/// </summary>
	private void AssignKey(ChromaItem c, Key e) {
		if (c != null) {
			c.color = this.color;
			c.delay = this.delay;
			c.sustain = this.sustain;
			c.fadeTime = this.fadeTime;
			c.key = e;
			if (highlightKeyWhenRecording && c.key != 0 && c.key != Key.Invalid) {
				var color = new Corale.Colore.Core.Color(this.color.r, this.color.g, this.color.b);
				Corale.Colore.Core.Chroma.Instance.Keyboard.SetKey(c.key, color, false);
			}
		}
	}
	
	/// <summary>
	/// Clear and ChromaControl.UninitializeChromaPlease run only when Chroma is initialised; the
	/// on-screen keys are reset in either case.
	/// </summary>
	public void StopRecording() {
		isRecording = false;
		if (ChromaControl.IsChromaInitialized()) {
			this.Clear();
			Debug.Log("Uninit Chroma");
			ChromaControl.UninitializeChromaPlease();
		}
		this.ClearVirtualKeys();
	}


	
	[NonSerialized]
	private static ChromaEffectControl _instance;
	/// <summary>
	/// Searches the scene with FindObjectOfType when the cache is null; Unity's null check is also
	/// true for a destroyed object, so a destroyed cache triggers a fresh search, and null comes
	/// back when none exists.
	/// </summary>
	public static ChromaEffectControl GetInstance() {
		if(_instance == null)
			_instance = (ChromaEffectControl) FindObjectOfType(typeof(ChromaEffectControl));
      	return _instance;
   }
}
