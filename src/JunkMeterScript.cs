/*
 * Drives the junk meter of the engineer-junk passive. Awake hides the meter by setting its alpha
 * to 0 and deactivating its slots. Init binds the passive, shows the meter, pushes the junk count
 * into the "Junk" parameter of anim_junk and starts closed. UpdateJunk, Open, Close and ForceClose
 * each send the current count to that parameter again, so it stays in sync whichever is called.
 * The second animator, anim, plays the "Open" and "Close" states.
 */
using System;
using UnityEngine;

[Serializable]
public class JunkMeterScript : MonoBehaviour
{
	public PASSIVE_EngineerJunk myJunk;

	public int junk;

	public CanvasRenderer canvasRenderer;

	public Animator anim;

	public Animator anim_junk;

	public bool markForRemove;

	public GameObject[] mySlots;

	public GameObject myTooltip;

	[NonSerialized]
	private static JunkMeterScript _instance;

	public virtual void ShowTooltip()
	{
		if ((bool)myTooltip)
		{
			myTooltip.SetActive(value: true);
		}
	}

	public virtual void HideTooltip()
	{
		if ((bool)myTooltip)
		{
			myTooltip.SetActive(value: false);
		}
	}

	public virtual void Awake()
	{
		// Fills the static cache early, so later GetInstance calls skip the scene search.
		GetInstance();
		canvasRenderer.SetAlpha(0f);
		foreach (GameObject gameObject in mySlots)
		{
			gameObject.SetActive(value: false);
		}
	}

	public virtual void Init(PASSIVE_EngineerJunk script)
	{
		myJunk = script;
		// Copies the count once at init; after that, only UpdateJunk changes it.
		junk = myJunk.junk;
		canvasRenderer.SetAlpha(1f);
		foreach (GameObject gameObject in mySlots)
		{
			gameObject.SetActive(value: true);
		}
		anim_junk.SetInteger("Junk", junk);
		// The meter always starts closed, with its tooltip hidden, after Init.
		ForceClose();
	}

	public virtual void UpdateJunk(int count)
	{
		junk = count;
		anim_junk.SetInteger("Junk", junk);
	}

	public virtual void Open()
	{
		anim.Play("Open");
		anim_junk.SetInteger("Junk", junk);
	}

	public virtual void Close()
	{
		anim_junk.SetInteger("Junk", junk);
		ForceClose();
	}

	public virtual void ForceClose()
	{
		HideTooltip();
		anim_junk.SetInteger("Junk", junk);
		anim.Play("Close");
	}

	/// <summary>
	/// Caches the first JunkMeterScript found in the scene and returns it on every later call until
	/// that reference becomes null.
	/// </summary>
	public static JunkMeterScript GetInstance()
	{
		if (_instance == null)
		{
			_instance = (JunkMeterScript)UnityEngine.Object.FindObjectOfType(typeof(JunkMeterScript));
		}
		return _instance;
	}
}
