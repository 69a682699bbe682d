using System;
using UnityEngine;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class CameraFader : MonoBehaviour
{
	public Texture2D FadeTexture;
	public float DefaultFadeDuration = 2.0f;
	public float FadeDrawDepth = -1000;
	
	private float _alpha;
	/// <summary>
	/// Starts at -1 (fading in), so an enabled fader with zero alpha reports fade-in completion on
	/// its first GUI pass.
	/// </summary>
	private int _fadeDirection = -1;
	private float _fadeDuration;
	
	private List<CameraListener> _listeners = new List<CameraListener>();
	
	//Singleton instance
	[NonSerialized]
	static private CameraFader _instance;
	
	/// <summary>
	/// Disabled at start so no overlay is drawn until a fade is requested.
	/// </summary>
	public virtual void Awake ()
	{
		var _this = this;
		_this.CheckSingletonStatus();
		_this.enabled = false;
	}
	
	public virtual void OnGUI ()
	{
		var _this = this;
		// Alpha moves by the full range per duration, so a full 0-to-1 fade takes the given
		// duration: with 2 seconds, 1/2 = 0.5 per second, two seconds to go from clear
		// to black.
		_alpha += _fadeDirection*(1f/_fadeDuration)*Time.deltaTime;
		_alpha = Mathf.Clamp01(_alpha);
		
		var temp = _alpha;
		var guiColor = GUI.color;
		guiColor.a = temp;
		GUI.color = guiColor;
		GUI.depth = (int)FadeDrawDepth;
		
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), FadeTexture);
		
		// The exact compares rely on Clamp01 pinning alpha to 0 or 1. A fade-in completion
		// disables the component, but a finished fade-out stays enabled so the black overlay keeps
		// drawing.
		if (_fadeDirection == -1 && _alpha == 0)
			_this.FadeInComplete();
		else if (_fadeDirection == 1 && _alpha == 1)
			_this.FadeOutComplete();
	}
	
	/// <summary>
	/// A listener already waiting is not added twice, so it hears only one callback per fade.
	/// </summary>
	public virtual void AlertOnNextFade (CameraListener newListener)
	{
		var _this = this;
		if (!_listeners.Contains(newListener)) _listeners.Add(newListener);
	}
	
	//instantly fades to black
	public virtual void FadeOutInstant ()
	{
		var _this = this;
		_fadeDirection = 1;
		_alpha = 1;
		_this.enabled = true;
	}
	
	private void FadeInComplete ()
	{
		var _this = this;
		_this.enabled = false;
		// Listeners are copied and the list cleared before calling them, so a listener that
		// registers again during its callback waits for the next fade and is not called twice or
		// while the list is being iterated.
		var tempListeners = new CameraListener[_listeners.Count];
		_listeners.CopyTo(tempListeners);
		_listeners.Clear();
		foreach (var listener in tempListeners)
		{
			listener.OnCameraFadeIn();
		}
	}
	
	private void FadeOutComplete ()
	{
		var _this = this;
		var tempListeners = new CameraListener[_listeners.Count];
		_listeners.CopyTo(tempListeners);
		_listeners.Clear();
		foreach (var listener in tempListeners)
		{
			listener.OnCameraFadeOut();
		}
	}
	
	public virtual void FadeOut ()
	{
		FadeOut(DefaultFadeDuration);
	}
	
	public virtual void FadeOut (float duration)
	{
		var _this = this;
		_fadeDirection = 1;
		_fadeDuration = duration;
		_this.enabled = true;
	}
	
	public virtual void FadeOut (CameraListener newListener)
	{
		var _this = this;
		_this.AlertOnNextFade(newListener);
		FadeOut(DefaultFadeDuration);
	}
	
	public virtual void FadeOut (CameraListener newListener, float duration)
	{
		var _this = this;
		_this.AlertOnNextFade(newListener);
		FadeOut(duration);
	}
	
	public virtual void FadeIn ()
	{
		FadeIn(DefaultFadeDuration);
	}
	
	public virtual void FadeIn (float duration)
	{
		var _this = this;
		_fadeDirection = -1;
		_fadeDuration = duration;
		_this.enabled = true;
	}
	
	public virtual void FadeIn (CameraListener newListener)
	{
		var _this = this;
		_this.AlertOnNextFade(newListener);
		FadeIn(DefaultFadeDuration);
	}
	
	public virtual void FadeIn (CameraListener newListener, float duration)
	{
		var _this = this;
		_this.AlertOnNextFade(newListener);
		FadeIn(duration);
	}
	
	private void CheckSingletonStatus ()
	{
		var _this = this;
		if (_instance == null)
		{
			_instance = _this;
		}
		else if (_instance != _this)
		{
			Debug.LogWarning(RuntimeServices.op_Addition(RuntimeServices.op_Addition("CameraFader.CheckSingletonStatus(): Found multiple instances.  Destroying this one: (", _this), ")."));
			// Destroys only this component, not its game object.
			Destroy(_this);
		}
	}
	
//Returns a reference to the singleton.  PLEASE NOTE that this will fail if the code doesn't exist somewhere in the scene.
//This is unusual in that a singleton is usually constructed if it doesn't exist.  For various reasons I didn't want to do
//this in this case.
	public static CameraFader GetInstance ()
	{
		// The second test uses Unity's overloaded truthiness, which also catches an instance that
		// was destroyed but not yet nulled.
		if (_instance == null && !_instance)
		{
			Debug.LogError("CameraFader.GetInstance(): No CameraFader found!  This is a singleton, but we don't instantiate these at runtime yet.  Make sure there's exactly one in the scene somewhere if it's being used!");
		}
		return _instance;
	}
}
