/*
 * Animates a message label: its y scale grows quickly toward targetScalar, snaps to displayScalar,
 * then the scalar drains back to 1 before an alpha countdown destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

[Serializable]
public class FloatingCombatText : MonoBehaviour {
	private int amount;
	
	private bool isDeploying;
	public float scalar;
	public float targetScalar;
	public float displayScalar;
	
	private bool isFadingOut;
	private float alpha;
	
	private float ySpeedMod;
	private float ySpeedModIncrease;
	
	private float timer;
	
	public FloatingCombatText() {
		amount = -1;
		
		isDeploying = true;
		targetScalar = 1.3f;
		displayScalar = 1.2f;
		
		alpha = 1.0f;
		
		ySpeedMod = 50;
		ySpeedModIncrease = 8;
	}
		
	private float stickTimer = 0.2f;

	public virtual IEnumerator InitText( string text) {
			text.ToUpper();
			yield return new WaitForSeconds(stickTimer);
	}
	
	public virtual void Update () {
		bool statement1 = true;
		timer = Time.deltaTime;
		
		if (isDeploying == statement1) {
			// At 60 fps the scalar rises about 0.22 per frame, so starting from 0 it reaches 1.3
			// in about six frames.
			scalar += timer * 13;
			Vector3 scale = gameObject.transform.localScale;
			if (scalar >= targetScalar) {
				isDeploying = false;
				scale.y = displayScalar;
				gameObject.transform.localScale = scale;
				return;
			}
			else {
				scale.y = scalar;
				gameObject.transform.localScale = scale;
			}
		}
		else if (!isDeploying && scalar > 1) {
			// Draining from 1.3 to 1 at 1.5 per second takes about 0.2 seconds, with the scale
			// held at displayScalar throughout.
			scalar -= timer * 1.5f;
			Vector3 scale = gameObject.transform.localScale;
			
			if (scalar <= 1) {
				scalar = 1;
				scale.y = displayScalar;
				gameObject.transform.localScale = scale;
				isFadingOut = true;
				return;
			}
			else {
				scale.y = displayScalar;
				gameObject.transform.localScale = scale;
			}
		}
		
		if (isFadingOut == statement1) {
			// Alpha is only counted down here; the object is destroyed about two thirds of a
			// second after fading begins.
			alpha -= timer * 1.5f;
			if (alpha <= 0) {
				isFadingOut = false;
				alpha = 0;
				Destroy(gameObject);
			}  
		}
	}
		
	public virtual void SM_CombatComplete() {
		Destroy(gameObject);
	}
}
