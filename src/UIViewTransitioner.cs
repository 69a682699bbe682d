/*
 * Changes between UI views through a camera fade, as a scene singleton. TransitionTo only records
 * the target, starts the current view's close tweens and locks further transitions. Update then
 * waits until the current view stops tweening and fades out. The fade-out callback swaps the views
 * and fades back in, and the fade-in callback runs the new view's open tweens and releases the
 * lock. A zero custom duration skips both fades.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Keyboard.Effects;

[Serializable]
public class UIViewTransitioner : MonoBehaviour, CameraListener {	
	public UIView InitialUIView;
	
	/// <summary>
	/// _targetView is non-null only between TransitionTo and SwitchViews; Update treats it as the
	/// sign that a transition is pending.
	/// </summary>
	UIView _currentView;
	UIView _targetView;
	
	bool _useCustomDuration;
	/// <summary>
	/// Half of the duration passed to TransitionTo, because the total is split between fade out and
	/// fade in; e.g. 1.0 gives 0.5 each.
	/// </summary>
	float _customFadeDuration;
	
	[NonSerialized]
	static UIViewTransitioner _instance;
	[NonSerialized]
	static bool _transitionsLocked;
	
	public ParticleSystem[] CombatParticles;
	public Canvas combatView;
	public Canvas exploreView;

	public virtual void Awake() {
		CheckSingletonStatus();
		if ( InitialUIView != null ) _currentView = InitialUIView;
		else Debug.LogWarning( "UIViewTransitioner.Awake(): The UIViewTransitioner's InitialUIView is not set.  This means you will probably have issues with UI elemnts that don't go away when they should, because the UIViewTransitioner won't know to get rid of them when the view changes.  Set an initial UIView in the inspector to fix this." );
    }
	
	public virtual void SetInitialView( UIView view ) {
		if ( _currentView != null ) Debug.LogWarning( "UIViewTransitioner.SetInitialView(): Replacing an existing view as current.  This should really only be used if the initial view cannot be set in the inspector.  Use TransitionTo() instead to change between views at runtime!" );
		_currentView = view;
    }
	
	/// <summary>
	/// This goes through TransitionTo, so it is ignored while a transition is locked.
	/// </summary>
	public virtual UIView TransitionBack() {
		// The current view must be set. A null previous view is ignored.
		TransitionTo( _currentView.GetPreviousView() );
		return null;
	}
	public virtual UIView TransitionBack( float duration ) {
		TransitionTo( _currentView.GetPreviousView(), duration );
		return null;
	}
	
    public virtual void TransitionTo( UIView nextView ) {
		if ( _transitionsLocked ) return;
		if ( nextView == null || nextView == _currentView ) return; //nothing to do
		if ( _currentView != null ) _currentView.OnStartTransitionOut();
		_targetView = nextView;
		_transitionsLocked = true;
	}
    public virtual void TransitionTo( UIView nextView, float duration ) {
		if ( _transitionsLocked ) return;
		if ( nextView == null || nextView == _currentView ) return; //nothing to do
		// A negative duration only logs an error and falls through to the default fade timing.
		if ( duration > 0 ) { _customFadeDuration = duration/2; _useCustomDuration = true; }
		else if ( duration == 0 ) { _customFadeDuration = 0; _useCustomDuration = true; }
		else Debug.LogError( "UIViewTransitioner.TransitionTo(): Passed duration (" + duration + ") was invalid!" );
		TransitionTo( nextView );
	}
	
	public virtual UIView CurrentView() {
		return _currentView;
	}

	// Performs transition checks in the game loop
	public virtual void Update() {
		// The fade-out starts only after the current view's close tweens finish; with no current
		// view, the pending target is not applied here.
		if ( _targetView != null && _currentView != null && _targetView != _currentView && !_currentView.IsTweening() ) StartFadeOut();

		//Turn on combat UI for presentations
		if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Z) && CombatManager.GetInstance()){
			if(CombatManager.GetInstance().GetIsInCombat()){
				if(combatView){
					combatView.enabled = !combatView.enabled;
					Cursor.visible = combatView.enabled;

					for(var i=0; i<CombatParticles.Length; i++){
						if(CombatParticles[i]){
							ParticleSystem.EmissionModule emission = CombatParticles[i].emission;
							emission.enabled = combatView.enabled;
						}
					}
				}
			}else{
				if(exploreView){
					exploreView.enabled = !exploreView.enabled;
				}
			}
		}
	}

	void StartFadeOut() {
		// A zero custom duration swaps at once with no fade; otherwise the fader calls
		// OnCameraFadeOut when it is done.
		if ( _useCustomDuration ) { if ( _customFadeDuration == 0 ) SwitchViews(); else CameraFader.GetInstance().FadeOut( this, _customFadeDuration ); }
		else CameraFader.GetInstance().FadeOut( this );
    }
    public virtual void OnCameraFadeOut() {
        SwitchViews();
	}
	void SwitchViews() {
		if ( _currentView != null ) _currentView.DeactivateUIView();
		_targetView.ActivateUIView();
		// The outgoing view becomes the back target only if it is not modal, so TransitionBack
		// from the new view does not return to a modal view.
		if (!_currentView.IsModal) _targetView.SetPreviousView( _currentView );
		_currentView = _targetView;

		_targetView = null;
		// The custom flag is cleared here, so the next plain TransitionTo uses the fader's default
		// timing.
		if ( _useCustomDuration ) { if ( _customFadeDuration == 0 ) EndTransition(); else CameraFader.GetInstance().FadeIn( this, _customFadeDuration ); _useCustomDuration = false; }
		else CameraFader.GetInstance().FadeIn( this );

		CursorManager.Reset();
	}
	public virtual void OnCameraFadeIn() {
		EndTransition();
	}
	void EndTransition() {
		_currentView.OnEndTransitionIn();
		_transitionsLocked = false;
	}
	
	void CheckSingletonStatus() {
		if ( _instance == null ) _instance = this;
		else if ( _instance != this ) {
			Debug.LogWarning( "UIViewTransitioner.CheckSingletonStatus(): Found multiple instances.  Destroying this one: (" + this + ")." );
			// Destroy(this) removes only this component, not its GameObject.
			Destroy( this );
		}
	}
	
	public static UIViewTransitioner GetInstance() {
		if ( _instance == null ) Debug.LogError( "UIViewTransitioner.GetInstance(): No UIViewTransitioner found!  This is a singleton, but we don't instantiate these at runtime yet.  Make sure there's exactly one in the scene somewhere if it's being used!" );
		return _instance;
	}
}
