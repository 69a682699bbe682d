using System;
using UnityEngine;

/// <summary>
/// Ninja punch effect with several pose objects: shows one of them (a random one, or a chosen
/// special pose) and hides the rest, then removes itself after lifeTime.
/// </summary>
[Serializable]
public class NinjaFlurryController : MonoBehaviour
{
	public GameObject[] poses;
	public GameObject[] specialPoses;
	public float lifeTime = 1f;

	public virtual void Start()
	{
		Destroy(gameObject, lifeTime);
	}

	public virtual void DoRandomPose()
	{
		if (poses == null || poses.Length == 0)
			return;
		ShowOnly(poses[UnityEngine.Random.Range(0, poses.Length)]);
	}

	public virtual void DoSpecialPose(int i)
	{
		if (specialPoses == null || i < 0 || i >= specialPoses.Length)
			return;
		ShowOnly(specialPoses[i]);
	}

	private void ShowOnly(GameObject pose)
	{
		if (poses != null)
			foreach (GameObject p in poses)
				if (p) p.SetActive(false);
		if (specialPoses != null)
			foreach (GameObject p in specialPoses)
				if (p) p.SetActive(false);
		if (pose) pose.SetActive(true);
	}
}
