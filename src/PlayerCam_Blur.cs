/*
 * Eases a Blur image effect in and out on the object named Player. enableBlur switches it on at
 * blurMinSize, and Update then raises it toward blurMaxSize; disableBlur switches it off. The
 * Player object and its Blur are looked up once and cached.
 */
using UnityEngine;

public class PlayerCam_Blur : MonoBehaviour
{
	private GameObject playerCam;
	private Blur blur;
	private float blurMinSize;
	private float blurMaxSize;
	private bool isBlurry;
	private float duration;
	private float derp;
	private bool updateBlur;
	private float blurSize;
	public PlayerCam_Blur()
	{
		blurMaxSize = 2f;
		duration = 1f;
	}
	public virtual void enableBlur()
	{
		if (!isBlurry)
		{
			isBlurry = true;
			if (!playerCam) playerCam = GameObject.Find("Player");
			if (!blur && playerCam) blur = playerCam.GetComponentInChildren<Blur>();
			if ((bool) blur)
			{
				blur.enabled = true;
				blur.blurSize = blurMinSize;
				blurSize = 0;
				updateBlur = true;
			}
		}
	}
	public virtual void disableBlur()
	{
		if (!playerCam) playerCam = GameObject.Find("Player");
		if (!blur && playerCam) blur = playerCam.GetComponentInChildren<Blur>();
		if ((bool) blur)
		{
			blur.enabled = false;
			isBlurry = false;
			updateBlur = false;
		}
	}
	public virtual void Update()
	{
		if (updateBlur && !(derp >= 1))
		{
			derp += Time.deltaTime;
			// derp is the elapsed seconds, used as the lerp factor. With min 0 and max 2, half a
			// second gives a size of 1.
			blurSize = Mathf.Lerp(blurMinSize, blurMaxSize, derp);
			blur.blurSize = blurSize;
			if (!(derp < 1))
			{
				blurSize = blurMaxSize;
				derp = 0;
				updateBlur = false;
			}
		}
	}
}
