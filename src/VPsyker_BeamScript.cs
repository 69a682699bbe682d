using System;
using UnityEngine;

/// <summary>
/// Beam from this object to its endpoint child myTarget. Once fail is set (or lifeTime has
/// passed) the beam is removed fadeTime later.
/// </summary>
[Serializable]
public class VPsyker_BeamScript : MonoBehaviour
{
	public GameObject myTarget;
	public LineRenderer beam;
	public bool fail;
	public float fadeTime = 0.5f;
	public float lifeTime = 3f;
	private float timer;
	private float fade;

	public virtual void Awake()
	{
		// Callers move the endpoint onto the target; a beam without one gets an empty child.
		if (!myTarget)
		{
			myTarget = new GameObject("Target");
			myTarget.transform.SetParent(transform);
		}
	}

	public virtual void Update()
	{
		if (beam && myTarget)
		{
			beam.SetPosition(0, transform.position);
			beam.SetPosition(1, myTarget.transform.position);
		}
		timer += Time.deltaTime;
		// A beam that is never failed still ends after lifeTime.
		if (timer >= lifeTime)
			fail = true;
		if (fail)
		{
			fade += Time.deltaTime;
			if (fade >= fadeTime)
				Destroy(gameObject);
		}
	}
}
