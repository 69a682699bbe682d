/*
 * Base behaviour for one UI screen. Activating it runs the Init and Refresh hooks, optionally
 * locks player controls while remembering the earlier lock state, then shows the GameObject;
 * deactivating hides it and restores that lock. It also passes open and close calls on to its
 * tween list and keeps a link back to the view it replaced.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Keyboard.Effects;

[Serializable]
public class UIView : MonoBehaviour {
	
	public bool LockPlayerControls = true;
	public List<UI_Tween> Tweens = new List<UI_Tween>();
	public bool IsModal = false;
	
	private UIView _previousView;
	/// <summary>
	/// Captured at activation so that deactivation restores the earlier lock instead of simply
	/// unlocking; it is only used when LockPlayerControls is true.
	/// </summary>
	private bool _previousPlayerControlLock;
	
	private Canvas canvas;
	
	public virtual Canvas GetCanvas(){
		if(!canvas){ canvas = gameObject.GetComponent<Canvas>(); }
		return canvas;
	}
	public virtual void ActivateUIView(){
		if(!canvas){ canvas = gameObject.GetComponent<Canvas>(); }
		Init();
		Refresh();
		if ( LockPlayerControls ) {
			_previousPlayerControlLock = PlayerControl.IsLocked();
			PlayerControl.SetIsLocked(true);
		}
		gameObject.SetActive(true);
	}
	public virtual void ViewEnableCanvas(){
		if(!canvas){ canvas = gameObject.GetComponent<Canvas>(); }
		if(canvas){
			canvas.enabled = true;
		}
	}
	public virtual void ViewDisableCanvas(){
		if(!canvas){ canvas = gameObject.GetComponent<Canvas>(); }
		if(canvas){
			canvas.enabled = false;
		}
	}
	public virtual void DeactivateUIView(){
		gameObject.SetActive(false);
		if ( LockPlayerControls )  PlayerControl.SetIsLocked( _previousPlayerControlLock );
	}
	
	public virtual void OnStartTransitionOut() {
		foreach (UI_Tween tween in Tweens) {
			tween.TweenClosed();
		}
	}
	public virtual void OnEndTransitionIn() {
		foreach (UI_Tween tween in Tweens) {
			tween.TweenOpen();
		}
	}
	
	/// <summary>
	/// Any enabled tween counts as still running, so one tween that stays enabled keeps this true.
	/// </summary>
	public virtual bool IsTweening() {
		bool isTweening = false;
		foreach (UI_Tween tween in Tweens) {
			if ( tween.enabled ) {
				isTweening = true;
				break;
			}
		}
		return isTweening;
	}	

	public virtual void Init() {}
	public virtual void Refresh() {}
	
	public virtual void SetPreviousView( UIView view ) {
		_previousView = view;
	}
	public virtual UIView GetPreviousView() {
		return _previousView;
	}
}
