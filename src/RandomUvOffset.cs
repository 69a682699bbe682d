/*
 * On Start, gives this object's material copy a random texture offset on one axis, applied to both
 * _MainTex and _BumpMap. It acts only when exactly one of randomU and randomV is set; with both or
 * neither set it does nothing.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class RandomUvOffset : MonoBehaviour
{
	public bool randomU;
	public bool randomV;

	public virtual void Start()
	{
		bool yes = true;

		float u = 0;
		float v = 0;

		if(randomU == yes && randomV == false)
		{
			// U is drawn from -1..1, while V below is drawn from 0..1.
			u = Random.Range(-1f, 1f);
			gameObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(u, 0));
			gameObject.GetComponent<Renderer>().material.SetTextureOffset("_BumpMap", new Vector2(u, 0));
		}
		else
			if(randomU == false && randomV == yes)
		{
			v = Random.Range(0f, 1f);
			gameObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(u, v));
			gameObject.GetComponent<Renderer>().material.SetTextureOffset("_BumpMap", new Vector2(u, v));
		}
	}
}
