/*
 * Plays a one-shot holo effect: Trigger only sets a flag, Update starts the coroutine on the next
 * frame, and the coroutine activates both holograms and the sparkles, stops their emission after
 * displayTime, then destroys the object after dieTime.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class HoloTrapController : MonoBehaviour
{
	public ParticleSystem holoA;

	public ParticleSystem holoB;

	public ParticleSystem sparkles;

	public float displayTime;

	public float dieTime;

	private bool doActivation;

	public HoloTrapController()
	{
		displayTime = 1f;
		dieTime = 1f;
	}

	public virtual void Update()
	{
		HoloTrapController holoTrapController = this;
		if (doActivation)
		{
			// Clearing the flag first starts the coroutine once per Trigger call.
			doActivation = false;
			StartCoroutine(holoTrapController.TriggerTheTrap());
		}
	}

	public virtual void Trigger()
	{
		doActivation = true;
	}

	private IEnumerator TriggerTheTrap()
	{
		holoA.gameObject.SetActive(true);
		holoB.gameObject.SetActive(true);
		sparkles.gameObject.SetActive(true);
		yield return new WaitForSeconds(displayTime);
		holoA.enableEmission = false;
		holoB.enableEmission = false;
		sparkles.enableEmission = false;
		yield return new WaitForSeconds(dieTime);
		Object.Destroy(gameObject);
	}
}
