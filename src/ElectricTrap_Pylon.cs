/*
 * Slides a pylon along its local Y each frame: Deploy raises it toward a target height and
 * Redeploy lowers it back to initY, each call cancelling the other motion.
 */
using UnityEngine;

[System.Serializable]
public class ElectricTrap_Pylon : MonoBehaviour
{
	public float initY;

	private float targetY;

	private bool deploy;

	private bool redeploy;

	public ElectricTrap_Pylon()
	{
		initY = -49f;
		targetY = 50f;
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if (deploy && !(transform.localPosition.y >= targetY))
		{
			// Steps 10% of the remaining distance plus 0.1 per frame, so from -49 toward 50 the
			// first step is 10, reaching -39; the fixed 0.1 keeps it moving until it arrives.
			float raisedY = transform.localPosition.y + ((targetY - transform.localPosition.y) * 0.1f + 0.1f);
			Vector3 raised = transform.localPosition;
			raised.y = raisedY;
			transform.localPosition = raised;
			if (!(transform.localPosition.y < targetY))
			{
				Vector3 top = transform.localPosition;
				top.y = targetY;
				transform.localPosition = top;
				deploy = false;
				return;
			}
		}
		if (!redeploy || transform.localPosition.y <= initY)
		{
			return;
		}
		// Lowers more slowly, by 1% of the distance plus 0.1, so from 50 toward -49 the first step
		// is 1.09, reaching 48.91.
		float loweredY = transform.localPosition.y + ((initY - transform.localPosition.y) * 0.01f - 0.1f);
		Vector3 lowered = transform.localPosition;
		lowered.y = loweredY;
		transform.localPosition = lowered;
		if (!(transform.localPosition.y > initY))
		{
			Vector3 bottom = transform.localPosition;
			bottom.y = initY;
			transform.localPosition = bottom;
			redeploy = false;
		}
	}

	public virtual void Deploy(float tar)
	{
		targetY = tar;
		deploy = true;
		redeploy = false;
	}

	public virtual void Redeploy()
	{
		deploy = false;
		redeploy = true;
	}
}
