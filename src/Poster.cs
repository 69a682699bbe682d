/*
 * Makes its material's _Color go back and forth between two colors. Each cycle blends A toward B
 * over 1/transitionSpeed seconds, then swaps A and B so the next cycle runs the other way. The
 * per-object material copy is destroyed in OnDestroy unless the game is quitting.
 */
using System;
using UnityEngine;

[Serializable]
public class Poster : MonoBehaviour
{
	public Material myMaterial;
	public Color myColorA;
	public bool transitionAtoB;
	public Color myColorB;
	public float transitionSpeed;
	Color tempColor;
	float lerp;

	public virtual void Start()
	{
		myMaterial = transform.gameObject.GetComponent<Renderer>().material;

		if(myMaterial)
		{
			myMaterial.SetColor("_Color", myColorA);
			tempColor = myColorA;
		}
	}

	public virtual void Update()
	{
		bool yes = true;

		if(transitionAtoB == yes)
		{
			lerp += Time.deltaTime * transitionSpeed;
			tempColor = Color.Lerp(myColorA, myColorB, lerp);
			if(myMaterial)
			myMaterial.SetColor("_Color", tempColor);

			// Color.Lerp clamps t, so an overshoot past 1 still shows B; tempColor then serves as
			// the swap temporary.
			if(lerp > 1)
			{
				lerp = 0;
				tempColor = myColorA;
				myColorA = myColorB;
				myColorB = tempColor;
			}
		}
	}

	public virtual void OnDestroy()
	{
		if(Game.IsQuitting) return;

		if(myMaterial)
			DestroyImmediate(myMaterial);
	}
}
