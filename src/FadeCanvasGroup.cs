/*
 * Fades a CanvasGroup's alpha in or out at canvasLerpSpeed per second. It can toggle raycast
 * blocking and deactivate the object when a fade-out ends. Start holds off the fade for
 * startDelay, and FadeOut or FadeIn starts a fade at once whether or not that delay has passed.
 */
using UnityEngine;
using System.Collections;
using UnityScript;
using Boo;

[System.Serializable]
public class FadeCanvasGroup : MonoBehaviour {
	
	public CanvasGroup canvasGroup;
	public bool canvasAlphaUp = false;
	public bool canvasAlphaDown = false;
	private float canvasLerp;
	public float canvasLerpSpeed = 1.0f;
	
	public bool disableRaycast = false;
	public bool enableRaycast = false;
	public bool disableAfterAlphaDown = false;
	private bool doUpdate = false;
	public float startDelay = 0.0f;
	private bool lerpSet = false;
	
	/// <summary>
	/// Update does nothing until doUpdate is true, so fades preset in the inspector wait out the
	/// delay.
	/// </summary>
	IEnumerator Start (){
		if(startDelay > 0)
			yield return new WaitForSeconds(startDelay);
		doUpdate = true;
	}
	
	/// <summary>
	/// SetAlpha stops any fade in progress. Clearing lerpSet makes the next fade begin again from
	/// its own end value.
	/// </summary>
	public void SetAlpha( float f) {
		if(canvasGroup){
			canvasAlphaUp = false;
			canvasAlphaDown = false;
			if(f > 0) canvasLerp = 0;
			else canvasLerp = 1;
			lerpSet = false;
			canvasGroup.alpha = f;
		}
	}
	
	public void  FadeOut (){
		doUpdate = true;
		canvasAlphaDown = true;
		canvasAlphaUp = false;
	}
	void  FadeIn (){
		doUpdate = true;
		canvasAlphaDown = false;
		canvasAlphaUp = true;
	}
	void Update (){
		if(doUpdate){
			if(canvasAlphaUp){
				// init?
				if(!lerpSet){
					lerpSet = true;
					canvasLerp = 0.0f;
				}
				// update
				canvasLerp += (Time.deltaTime * canvasLerpSpeed);
				canvasGroup.alpha = canvasLerp;
				// completion?
				if(canvasGroup.alpha >= 1){
					canvasGroup.alpha = 1.0f;
					canvasAlphaUp = false;
					canvasLerp = 1.0f;
					// raycast
					if(enableRaycast) 
						canvasGroup.blocksRaycasts = true;
					// reset
					lerpSet = false;
				}
			}
			if(canvasAlphaDown){
				// raycast
				if(disableRaycast) 
					canvasGroup.blocksRaycasts = false;
				// init?
				if(!lerpSet){
					lerpSet = true;
					canvasLerp = 1.0f;
				}
				// update
				canvasLerp -= (Time.deltaTime * canvasLerpSpeed);
				canvasGroup.alpha = canvasLerp;
				// completion?
				if(canvasGroup.alpha <= 0){
					canvasGroup.alpha = 0;
					canvasAlphaDown = false;
					canvasLerp = 0.0f;
					if(disableAfterAlphaDown)
						gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Snaps an active fade to its end alpha and zeroes canvasLerp. Unlike the finished-fade path,
	/// it leaves lerpSet as it is.
	/// </summary>
	void Complete( ) {
		if(canvasAlphaUp){
			canvasGroup.alpha = 1;
			canvasAlphaUp = false;
		}
		if(canvasAlphaDown){
			canvasGroup.alpha = 0;
			canvasAlphaDown = false;
		}
		canvasLerp = 0.0f;
	}
}
