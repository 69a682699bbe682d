/*
 * Moves this object along a curved path from the spawn object's position to the target's position
 * plus targetOffset, then either loops or plays a sound and destroys itself. Start reads both
 * endpoints once, optionally randomizes arc and speed, waits delay seconds, then sets go. Update
 * does nothing until go is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VoidPsyker_VoidEnergyGain_Controller : MonoBehaviour {
	
	public GameObject spawn;
	public GameObject target;
	public Vector3 targetOffset;
	Vector3 bounceStart;
	Vector3 bounceEnd;
	float bounceLerp;
	public float bounceSpeed;
	
	public float speedMin;
	public float speedMax;
	public bool useRandomSpeed;
	public float arc;
	public float arcMin;
	public float arcMax;
	public bool useRandomArc;
	
	public float delay;
	public bool go;

	public MusicPlayer MP;
	
	public bool DEBUG_Loop;

	public VoidPsyker_VoidEnergyGain_Controller()
	{
		this.bounceStart = new Vector3(0f, 0f, 0f);
		this.bounceEnd = new Vector3(0f, 0f, 0f);
		this.bounceSpeed = 2f;
		this.speedMin = 1.0f;
		this.speedMax = 2.0f;
		this.useRandomSpeed = true;
		this.arc = 0.1f;
		this.arcMin = -3f;
		this.arcMax = 3f;
		this.useRandomArc = true;
		this.DEBUG_Loop = true;
	}

	public IEnumerator Start () {
		bounceStart = spawn.transform.position;
		bounceEnd = target.transform.position + targetOffset;
		
		if (useRandomArc) {
			arc = UnityEngine.Random.Range(arcMin, arcMax);
			// The integer Range excludes 100, so it yields 1 to 99, and the sign flips for 49 of
			// those 99 values.
			if (UnityEngine.Random.Range(1, 100) < 50)
				arc = -arc;
		}
		
		if (useRandomSpeed)
			bounceSpeed = UnityEngine.Random.Range(speedMin, speedMax);
		yield return (new WaitForSeconds(delay));
		go = true;
	}
	
	public void Update () {
		if (go) {
			
			Vector3 centre = (bounceStart + bounceEnd) * 0.5f;
			var tempName = new Vector3(0, arc, 0);
			// Lowering the centre by arc makes a positive arc bulge upward and a negative one
			// bulge downward.
			centre -= tempName;
			var riseRelCentre = bounceStart - centre;
			var setRelCentre = bounceEnd - centre;
			// The path takes 1 / bounceSpeed seconds, so a speed of 2 finishes in 0.5 seconds.
			bounceLerp += Time.deltaTime * bounceSpeed;
			transform.position = Vector3.Slerp(riseRelCentre, setRelCentre, bounceLerp);
			transform.position += centre;
			if (bounceLerp >= 1f) {
				transform.position = bounceEnd;
				
				bounceLerp = 0;
				// Loop mode restarts from the same bounceStart and bounceEnd, with only arc and
				// speed re-rolled.
				if (DEBUG_Loop) {
					bounceLerp = 0;
					
					if (useRandomArc) {
						arc = UnityEngine.Random.Range(arcMin, arcMax);
						if (UnityEngine.Random.Range(1, 100) < 50)
							arc = -arc;
					}
					
					if (useRandomSpeed)
						bounceSpeed = UnityEngine.Random.Range(speedMin, speedMax);
				}
				else {
					if (MP)
						MP.PlaySound("event:/combat/player/void_gained");
					go = false;
					Destroy(this.gameObject);
				}
				
			}
		}
	}
}
