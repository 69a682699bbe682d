/*
 * Dissolves a dead mob over time. SM_ApplyTexture, run as a coroutine, starts the particles, stops
 * the UV scrolling and plays a sound. It then steps the material's _Cutoff up and its
 * _ColorStrength down. Once imMelting is set, Update shrinks the object's Y scale.
 * Renderer.material returns a per-renderer copy, which OnDestroy destroys unless the game is
 * quitting.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class MobDeathMelt : MonoBehaviour
{
	public Material mat;

	public float meltAmount;

	public float meltDelay;

	private float melt;

	public string meltFMODevent;

	private MusicPlayer mp;

	public bool doMeltShrink;

	private float initScaleY;

	private bool imMelting;

	private float lerp;

	public float meltShrinkSpeeda;

	public bool DEBUG_TriggerMelt;

	public ParticleSystem particles;

	public ScrollingUv scroll;

	public bool destroyOnMeltComplete;

	public MobDeathMelt()
	{
		meltAmount = 0.01f;
		meltDelay = 1f;
		doMeltShrink = true;
		meltShrinkSpeeda = 0.05f;
	}

	public virtual IEnumerator SM_ApplyTexture()
	{
		if (particles)
		{
			ParticleSystem.EmissionModule emission = particles.emission;
			emission.enabled = true;
		}
		if (scroll)
		{
			scroll.enableScrolling = false;
		}
		imMelting = true;
		mat = gameObject.GetComponentInChildren<Renderer>().material;
		if (doMeltShrink)
		{
			initScaleY = gameObject.transform.localScale.y;
		}
		if (!mat)
		{
			yield break;
		}
		melt = 0.01f;
		if (meltFMODevent == string.Empty)
		{
			meltFMODevent = "event:/enemies/general/makerbot_disintegrate";
		}
		mp = MusicPlayer.GetInstance();
		if (mp)
		{
			mp.PlayUiSound(meltFMODevent, gameObject.GetComponent<Character>(), 5f);
		}
		// With the defaults, melt rises by 0.01 after each one-second wait, so the fade takes
		// about 99 seconds. The object is destroyed at the end only when destroyOnMeltComplete is
		// set.
		while (!(melt >= 1f))
		{
			if (mat)
			{
				if (mat.HasProperty("_Cutoff"))
				{
					mat.SetFloat("_Cutoff", melt);
				}
				if (mat.HasProperty("_ColorStrength"))
				{
					mat.SetFloat("_ColorStrength", 1f - melt);
				}
				melt += meltAmount;
				yield return new WaitForSeconds(meltDelay);
			}
		}
		if (!(melt < 1f) && destroyOnMeltComplete)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public virtual void Update()
	{
		if (doMeltShrink && imMelting)
		{
			// At the default speed of 0.05, lerp reaches 1 after 20 seconds. Past 1 the Y scale is
			// pinned to zero and shrinking stops.
			lerp += Time.deltaTime * meltShrinkSpeeda;
			float y = Mathf.Lerp(initScaleY, 0f, lerp);
			Vector3 localScale = transform.localScale;
			localScale.y = y;
			transform.localScale = localScale;
			if (lerp > 1f)
			{
				doMeltShrink = false;
				Vector3 finalScale = transform.localScale;
				finalScale.y = 0f;
				transform.localScale = finalScale;
			}
		}
		if (DEBUG_TriggerMelt)
		{
			DEBUG_TriggerMelt = false;
			StartCoroutine(SM_ApplyTexture());
		}
	}

	public virtual void OnDestroy()
	{
		if (!Game.IsQuitting)
		{
			StopAllCoroutines();
			if (mat)
			{
				UnityEngine.Object.DestroyImmediate(mat);
			}
		}
	}
}
