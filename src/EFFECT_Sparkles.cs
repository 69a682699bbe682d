/*
 * Shows a sparkle particle on the target's battle icon, counts its duration down on each
 * EffectUpdate, and destroys itself when the count reaches zero.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class EFFECT_Sparkles : Effect {
	
	public EFFECT_Sparkles () {
	}

	override
	public void Start () {
		base.Start ();
		// The particle is spawned after base.Start, and target must already be set.
		StartCoroutine ( SpawnParticle ( Resources.Load ("Prefabs/Maps/Tutorial/SudsySparklesParticle") as GameObject, target._battleIconScript ));
	}

	virtual
	public void ShowTutorial () {
		// This creates a tutorial prefab, but the instance is not kept.
		GameObject	tut = Instantiate ( Resources.Load ("Prefabs/Maps/Tutorial/Tutorial_5_Combat_02_Effect") as GameObject );
	}

	override
	public float EffectUpdate () {
		duration --;

		// A duration of 1 expires on the first update.
		if ( duration <= 0 )
			RemoveEffect();

		return 0;
	}

	// Ends the effect
	override
	public void RemoveEffect () {
		Destroy ( this );
	}	
}
