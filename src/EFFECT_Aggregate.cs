/*
 * Groups child effects under one visible, timed effect. Init hides each child and makes it
 * persistent, so only this wrapper shows and counts down; children must be added with AddEffect
 * before Init for this to apply. When duration reaches zero in SM_EffectLateUpdate, each non-null
 * child is removed, then the wrapper.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EFFECT_Aggregate : Effect{

	List<Effect> childEffects = new List<Effect>();
	string originalDescription = string.Empty;
	public override void Start() {
		base.Start();
		originalDescription = display_description;
		RefreshDescription();
	}

	public override void Init(Character tar, Character cas, int dur ) {
		duration = dur;
		target = tar;
		caster = cas;

		foreach (Effect t in childEffects)
		{
			if (t)
			{
				t.isPersistent = true;
				t.isHidden = true;
				t.isBuff = false;
				t.isDebuff = false;
				t.display_name = string.Empty;
				t.display_description = string.Empty;
			}
		}
	}
	
	public virtual void AddEffect( Effect e ) {
		childEffects.Add( e );
	}
	
	public override void SM_EffectLateUpdate() {
		if( isPersistent )
			return;
		if( !isPersistent ) {
			duration--;
			if( duration <= 0) {
				RemoveEffect();
			}
			else
				RefreshDescription();
		}
	}
	
	public override float EffectUpdate() {
		return 0;
	}
	
	public override void RemoveEffect() {
		foreach (Effect t in childEffects)
		{
			if (t)
			{
				t.RemoveEffect();
			}
		}
		// Children are removed first, so none of them outlives the wrapper.
		Destroy( this );
	}
}
