using System;
using UnityEngine;

/// <summary>
/// Status particle over a mob's head (root hack, fear, stun, blind...): stays on myFollowBone each
/// frame; SM_DestroyParticle stops its particles and removes it after fadeTime.
/// </summary>
[Serializable]
public class RootHackEffectController : MonoBehaviour
{
	public GameObject myFollowBone;
	public Vector3 offset = new Vector3(0, 0, 0);
	public float fadeTime = 1f;
	private bool dying;

	public virtual void LateUpdate()
	{
		if (myFollowBone && !dying)
			transform.position = myFollowBone.transform.position + offset;
	}

	public virtual void SM_DestroyParticle()
	{
		if (dying)
			return;
		dying = true;
		foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
			if (p) p.enableEmission = false;
		Destroy(gameObject, fadeTime);
	}
}
