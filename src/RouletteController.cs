/*
 * Spins a wheel on space or when trigger is set: SpinIt adds a random speed and after two seconds
 * starts slowing, then Update decays the speed to zero, maps the stopped angle to a snap angle and
 * result, eases the wheel onto it over one second, and DoResult reports the result to reference
 * before destroying the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class RouletteController : MonoBehaviour
{
	public Image wheelImage;

	public DemoSpinner spinner;

	private float zSpin;

	public float minSpin;

	public float maxSpin;

	public bool trigger;

	private bool slow;

	private bool settle;

	private float settleRotation;

	private float derp;

	private float targetZ;

	public Animator anim;

	public Ability_Roulette reference;

	private int result;

	private float timer;

	public RouletteController()
	{
		minSpin = 150f;
		maxSpin = 300f;
	}

	public virtual void Update()
	{
		timer += Time.deltaTime;
		if (Input.GetKeyDown("space"))
		{
			trigger = true;
		}
		if (trigger)
		{
			// result is reset to 0 for each spin, while SpinIt adds to zSpin rather than replacing
			// it.
			trigger = false;
			result = 0;
			StartCoroutine(SpinIt());
		}
		if (slow && !(zSpin <= 0f))
		{
			// Decays by 10% per frame with a floor of 1, so 300 drops to 270, and below 10 it
			// falls by exactly 1 each frame.
			float step = zSpin * 0.1f;
			if (!(step >= 1f))
			{
				step = 1f;
			}
			zSpin -= step;
			if (!(zSpin > 0f))
			{
				derp = 0f;
				zSpin = 0f;
				settleRotation = wheelImage.transform.localEulerAngles.z;
				this.CalculateTargetZ();
				slow = false;
				settle = true;
			}
			spinner.SpinSpeed.z = zSpin;
		}
		if (settle)
		{
			derp += Time.deltaTime;
			float z = Mathf.Lerp(settleRotation, targetZ, derp);
			Vector3 vector = wheelImage.transform.localEulerAngles;
			vector.z = z;
			wheelImage.transform.localEulerAngles = vector;
			if (!(derp < 1f))
			{
				Vector3 settledAngles = wheelImage.transform.localEulerAngles;
				settledAngles.z = targetZ;
				wheelImage.transform.localEulerAngles = settledAngles;
				settle = false;
				StartCoroutine(this.DoResult());
			}
		}
	}

	private IEnumerator DoResult()
	{
		anim.SetTrigger("doVanish");
		reference.DoResult(result);
		yield return new WaitForSeconds(2f);
		Object.Destroy(gameObject);
	}

	private void CalculateTargetZ()
	{
		// Sectors centred near multiples of 45 degrees map to results 0, 1, 3, 5, 8, 5, 3, 1 going
		// round from 0; for example an angle of 100 snaps to 90 with result 3, and 350 snaps to
		// 360 with result 0.
		if (!(settleRotation < 340f))
		{
			targetZ = 360f;
			result = 0;
		}
		else if (!(settleRotation > 0f) && !(settleRotation >= 20f))
		{
			targetZ = 0f;
			result = 0;
		}
		else if (!(settleRotation < 20f) && !(settleRotation >= 70f))
		{
			targetZ = 45f;
			result = 1;
		}
		else if (!(settleRotation < 70f) && !(settleRotation >= 115f))
		{
			targetZ = 90f;
			result = 3;
		}
		else if (!(settleRotation < 115f) && !(settleRotation >= 160f))
		{
			targetZ = 135f;
			result = 5;
		}
		else if (!(settleRotation < 160f) && !(settleRotation >= 205f))
		{
			targetZ = 180f;
			result = 8;
		}
		else if (!(settleRotation < 205f) && !(settleRotation >= 245f))
		{
			targetZ = 225f;
			result = 5;
		}
		else if (!(settleRotation < 245f) && !(settleRotation >= 295f))
		{
			targetZ = 270f;
			result = 3;
		}
		else if (!(settleRotation < 295f) && !(settleRotation >= 340f))
		{
			targetZ = 315f;
			result = 1;
		}
	}

	public virtual IEnumerator SpinIt()
	{
		// Speed gains 150 to 300 times 1 to 1.3, so between 150 and 390 per spin.
		zSpin += Random.Range(minSpin, maxSpin) * Random.Range(1f, 1.3f);
		spinner.SpinSpeed.z = zSpin;
		yield return new WaitForSeconds(2f);
		slow = true;
	}
}
