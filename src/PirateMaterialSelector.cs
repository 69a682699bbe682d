using System;
using UnityEngine;

/// <summary>
/// Gives a mob one of several looks: rando picks a material from materials, which is put on every
/// renderer in targets. A mob not given a choice by Apply picks one at random in Start.
/// </summary>
[Serializable]
public class PirateMaterialSelector : MonoBehaviour
{
	public Material[] materials;
	public Renderer[] targets;
	public int rando = -1;
	private bool applied;

	public virtual void Start()
	{
		if (!applied && materials != null && materials.Length > 0)
			Apply(UnityEngine.Random.Range(0, materials.Length));
	}

	public virtual void Apply(int r)
	{
		rando = r;
		applied = true;
		if (materials == null || r < 0 || r >= materials.Length)
			return;
		if (targets == null || targets.Length == 0)
			targets = GetComponentsInChildren<Renderer>(true);
		foreach (Renderer rend in targets)
			if (rend) rend.material = materials[r];
	}
}
