/*
 * Fades a smoke particle system once shutdown is set. Each frame lowers the emission rate by twice
 * the frame time, so a rate of 10 takes five seconds to run out. Once the rate reaches zero, the
 * smoke and this object are destroyed after one more second.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
public class Soldier_MarkTargetHandler : MonoBehaviour
{
	
	public ParticleSystem smoke;
	public bool shutdown;
	public virtual void SM_SmokeOff ()
	{
		if ((bool)smoke)
		{
			this.shutdown = true;
		}
	}

	public virtual void Update ()
	{
		if (shutdown == true)
		{
			if ((bool)smoke)
			{
				StartCoroutine(UpdateSmoke());
			}
		}
	}

	private IEnumerator UpdateSmoke ()
	{
		smoke.emissionRate -= Time.deltaTime * 2;
		if (!(smoke.emissionRate > 0))
		{
			yield return new WaitForSeconds(1);
			if ((bool)smoke.gameObject)
			{
				UnityEngine.Object.Destroy(smoke.gameObject);
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
