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
		var flag = (bool)smoke;
		if (flag)
		{
			this.shutdown = true;
		}
	}

	/// <summary>
	/// Each frame while shutdown, a new fade step runs, so the rate falls by two per second.
	/// </summary>
	public virtual void Update ()
	{
		bool arg = true;
		Soldier_MarkTargetHandler current = this;
		var flag = shutdown == arg;
		if (flag)
		{
			var flag2 = (bool)smoke;
			if (flag2)
			{
				StartCoroutine(current.UpdateSmoke());
			}
		}
	}

	/// <summary>
	/// Runs only until its first yield, lowering the rate once; after reaching zero it waits a
	/// second, then removes the smoke and this object.
	/// </summary>
	private IEnumerator UpdateSmoke ()
	{
		smoke.emissionRate -= Time.deltaTime * 2;
		var flag = !(smoke.emissionRate > 0);
		if (flag)
		{
			yield return new WaitForSeconds(1);
			var flag2 = (bool)smoke.gameObject;
			if (flag2)
			{
				UnityEngine.Object.Destroy(smoke.gameObject);
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
