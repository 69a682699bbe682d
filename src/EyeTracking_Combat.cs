using System;
using UnityEngine;

/// <summary>
/// Eye-tracking targeting hook of the combat screen: Activate and Deactivate switch it and the
/// objects shown while it is active.
/// </summary>
[Serializable]
public class EyeTracking_Combat : MonoBehaviour
{
	public bool isActive;
	public GameObject[] showWhileActive;

	public virtual void Activate()
	{
		SetActive(true);
	}

	public virtual void Deactivate()
	{
		SetActive(false);
	}

	private void SetActive(bool f)
	{
		isActive = f;
		if (showWhileActive != null)
			foreach (GameObject g in showWhileActive)
				if (g) g.SetActive(f);
	}
}
