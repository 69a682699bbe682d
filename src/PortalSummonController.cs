/*
 * Shrinks a portal to nothing and then releases a mover. Start makes the portal's y scale equal
 * its x scale and hands the mover its spawn point and target, with go held false. While doSummon
 * is set, Update scales x and y from the start width down to zero over 1/closeSpeedMod seconds. It
 * then clears the flag and starts DoSummonDelay, which enables the mover, waits idleTime, sets go,
 * waits one more second and destroys this object.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PortalSummonController : MonoBehaviour
{
	public GameObject portal;
	public VoidPsyker_VoidEnergyGain_Controller moveControl;
	public GameObject target;
	public bool doSummon = true;
	float derp;
	public float closeSpeedMod = 1.0f;
	float startXScalar = 4.0f;
	public float idleTime = 1.0f;
	float debugTimer;

	public void  Start ()
	{
		startXScalar = portal.transform.localScale.x;
		float scaleX = startXScalar;
		Vector3 localScale = portal.transform.localScale;
		float newY = scaleX;
		localScale.y = newY;
		var newScale = localScale;
		portal.transform.localScale = newScale;

		moveControl.spawn = this.gameObject;
		moveControl.target = target;
		moveControl.go = false;
	}
	
	public void Update ()
	{
		debugTimer += Time.deltaTime;
		if (doSummon)
		{
			// go is held false on every shrinking frame so the mover cannot start early.
			moveControl.go = false;
			// Progress from 0 to 1. With closeSpeedMod 2 the shrink takes 0.5 s.
			derp += Time.deltaTime * closeSpeedMod;
			Vector3 localScale = portal.transform.localScale;
			float lerpedX = Mathf.Lerp (startXScalar, 0, derp);
			float newX = lerpedX;
			localScale.x = newX;
			var newScale = localScale;
			portal.transform.localScale = newScale;
			
			// y is copied from the new x so the portal stays square while it shrinks.
			float currentX = portal.transform.localScale.x;
			Vector3 localScale1 = portal.transform.localScale;
			float newY = currentX;
			localScale1.y = newY;
			var newScale1 = localScale1;
			portal.transform.localScale = newScale1;
			
			if (derp >= 1.0f)
			{
				int zeroX = 0;
				Vector3 localScale1a = portal.transform.localScale;
				float newXa = zeroX;
				localScale1a.x = newXa;
				var newScaleA = localScale1a;
				portal.transform.localScale = newScaleA;
				
				int zeroY = 0;
				Vector3 localScale1b = portal.transform.localScale;
				float newYb = zeroY;
				localScale1b.y = newYb;
				var newScaleB = localScale1b;
				portal.transform.localScale = newScaleB;

				// Resetting progress and clearing doSummon makes this branch run once, so only one
				// delay coroutine starts.
				derp = 0;
				doSummon = false;
				
				StartCoroutine (DoSummonDelay ());
			}
		}
	}
	
	IEnumerator DoSummonDelay ()
	{
		moveControl.enabled = true;
		yield return new WaitForSeconds(idleTime);
		moveControl.go = true;
		yield return new WaitForSeconds(1.0f);
		Destroy(this.gameObject);	
	}
}
