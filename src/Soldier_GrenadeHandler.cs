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
	/// <summary>
	/// After GrenadeArrived, cooking waits idleTime seconds before exploding; cook is cleared so
	/// Explode starts once.
	/// </summary>
	public virtual void Update ()
	{
		bool arg = true;
		this.derp += Time.deltaTime;
		var flag = cook == arg;
		if (flag)
		{
			timer += Time.deltaTime;
			var flag2 = !(timer <= idleTime);
			if (flag2)
			{
				var flag3 = doExplosionEffectAfterCook == arg;
				if (flag3)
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
	/// <summary>
	/// Fades only the smoke from this grenade's latest explosion.
	/// </summary>
	public virtual void SM_SmokeOff ()
	{
		var flag = (bool)explosion;
		if (flag)
		{
			Soldier_MarkTargetHandler handler = explosion.gameObject.GetComponent(typeof(Soldier_MarkTargetHandler)) as Soldier_MarkTargetHandler;
			var flag2 = (bool)handler;
			if (flag2)
			{
				handler.shutdown = true;
			}
		}
	}

	/// <summary>
	/// The one-frame wait lets SM_Activate receivers run before the grenade is destroyed; a miss
	/// spawns nothing.
	/// </summary>
	public virtual IEnumerator Explode ()
	{
		bool arg = true;
		var flag = isHit;
		if (flag)
		{
			explosion = UnityEngine.Object.Instantiate(myExplosionEffect, mySparkLoc.transform.position + explosionOffset, Quaternion.identity);
			explosion.transform.parent = GameObject.Find("BattleBox").transform;
			explosion.transform.localEulerAngles = Vector3.zero;
			Soldier_MarkTargetHandler marker = explosion.gameObject.GetComponent(typeof(Soldier_MarkTargetHandler)) as Soldier_MarkTargetHandler;
			var flag2 = (bool)marker;
			if (flag2)
			{
				// The smoke reference goes to the marker on the explosion, which outlives
				// this grenade.
				marker.smoke = explosion.gameObject.GetComponent(typeof(ParticleSystem)) as ParticleSystem;
			}
			base.gameObject.SendMessage("SM_Activate", SendMessageOptions.DontRequireReceiver);
			yield return null;
			var flag4 = destroyOnExplosion == arg;
			if (flag4)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}
}
