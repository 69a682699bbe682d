/*
 * Drives a thrown grenade. Each bounce spawns a spark effect, and arrival starts a cook timer.
 * Once the timer passes idleTime, Explode spawns the explosion effect under the BattleBox, hands
 * the explosion's particle system to its marker handler, sends SM_Activate and destroys the
 * grenade a frame later. SM_SmokeOff passes a smoke shutdown on to that marker.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Soldier_GrenadeHandler : MonoBehaviour
{
	public GameObject mySparkLoc;
	public GameObject mySparkEffect;
	public GameObject myExplosionEffect;
	private float timer;
	public float idleTime = 1.5f;
	public bool cook;
	public bool doExplosionEffectAfterCook = true;
	public bool destroyOnExplosion = true;
	public bool isHit = true;
	public Vector3 explosionOffset;
	private float derp;
	public virtual void Update ()
	{
		this.derp += Time.deltaTime;
		if (cook == true)
		{
			timer += Time.deltaTime;
			// Cooking ends once timer exceeds idleTime, and cook is cleared so Explode starts at
			// most once per arrival; timer is never reset, so a later GrenadeArrived explodes on
			// the next frame.
			if (!(timer <= idleTime))
			{
				if (doExplosionEffectAfterCook == true)
				{
					StartCoroutine(Explode());
				}
				cook = false;
			}
		}
	}

	public virtual void GrenadeBounce ()
	{
		UnityEngine.Object.Instantiate(mySparkEffect, mySparkLoc.transform.position, Quaternion.identity);
	}

	public virtual void GrenadeArrived ()
	{
		cook = true;
	}

	public virtual void Bomblet_Arrived ()
	{
	}

	public bool DEBUG_printExplodeTime;
	private GameObject explosion;
	public virtual void SM_SmokeOff ()
	{
		if ((bool)explosion)
		{
			Soldier_MarkTargetHandler handler = explosion.gameObject.GetComponent(typeof(Soldier_MarkTargetHandler)) as Soldier_MarkTargetHandler;
			if ((bool)handler)
			{
				handler.shutdown = true;
			}
		}
	}

	public virtual IEnumerator Explode ()
	{
		// With isHit false, the coroutine ends at once: there is no explosion and no SM_Activate,
		// and the grenade is not destroyed.
		if (isHit)
		{
			explosion = UnityEngine.Object.Instantiate(myExplosionEffect, mySparkLoc.transform.position + explosionOffset, Quaternion.identity);
			explosion.transform.parent = GameObject.Find("BattleBox").transform;
			explosion.transform.localEulerAngles = Vector3.zero;
			Soldier_MarkTargetHandler marker = explosion.gameObject.GetComponent(typeof(Soldier_MarkTargetHandler)) as Soldier_MarkTargetHandler;
			if ((bool)marker)
			{
				// The smoke reference goes to the marker on the explosion, which outlives
				// this grenade.
				marker.smoke = explosion.gameObject.GetComponent(typeof(ParticleSystem)) as ParticleSystem;
			}
			base.gameObject.SendMessage("SM_Activate", SendMessageOptions.DontRequireReceiver);
			// Destruction waits one frame after the explosion spawns.
			yield return null;
			if (destroyOnExplosion == true)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}
}
