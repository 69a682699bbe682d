/*
 * Trap effect that, when tripped, shows an explosion, removes the trap object, hands _dmg to
 * reference.TargetHit for the victim and then destroys itself. Start finds the explosion as a
 * child named ExplosiveTrapParticle under trapParticle. TripTheTrap calls Start again if that
 * lookup has not yet filled explosionParticle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EFFECT_ExplosiveTrap : Effect {

	public float _dmg;
	public GameObject trapParticle;
	public GameObject explosionParticle;
	
	private bool isPrimed;
	
	public Ability_ExplosiveTrap reference;
	
	public override void Start ()
	{
		if (trapParticle)
		{
			foreach (Transform t in trapParticle.transform)
				if (t && t.name == "ExplosiveTrapParticle")
				{
					explosionParticle = t.gameObject;
					break;
				}
		}
	}
	
	public override void RemoveEffect () { Destroy (this); }
	
	public IEnumerator TripTheTrap (Character t)
	{
		if (explosionParticle == null) Start();
		// play explosion
		if (trapParticle)
		{
			if (explosionParticle)
			{
				// Unparented so the explosion survives the Destroy(trapParticle) a moment later.
				explosionParticle.transform.parent = null;
				explosionParticle.SetActive (true);
			}
			yield return new WaitForSeconds (0.01f);
			Destroy (trapParticle);
		}
	
		if (t)
		{
			t.SetIgnoreThreat (true);
			if (reference) reference.TargetHit (t, this._dmg);
			t.SetIgnoreThreat (false);
		}
		
		RemoveEffect();
	}
}
