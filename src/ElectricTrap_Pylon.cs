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
		bool flag = true;
		if (deploy == flag && !(transform.localPosition.y >= targetY))
		{
			// Rises by 10% of the remaining distance plus 0.1 each frame, so it reaches the target
			// instead of only getting ever closer.
			float y = transform.localPosition.y + ((targetY - transform.localPosition.y) * 0.1f + 0.1f);
			Vector3 vector = transform.localPosition;
			vector.y = y;
			transform.localPosition = vector;
			if (!(transform.localPosition.y < targetY))
			{
				float y2 = targetY;
				Vector3 vector2 = transform.localPosition;
				vector2.y = y2;
				transform.localPosition = vector2;
				deploy = false;
				return;
			}
		}
		if (redeploy != flag || transform.localPosition.y <= initY)
		{
			return;
		}
		// Lowers by 1% of the distance plus 0.1 each frame, which is much slower than the rise.
		float y3 = transform.localPosition.y + ((initY - transform.localPosition.y) * 0.01f - 0.1f);
		Vector3 vector3 = transform.localPosition;
		vector3.y = y3;
		transform.localPosition = vector3;
		if (!(transform.localPosition.y > initY))
		{
			float y4 = initY;
			Vector3 vector4 = transform.localPosition;
			vector4.y = y4;
			transform.localPosition = vector4;
			redeploy = false;
		}
	}

	/// <summary>
	/// Calling Deploy cancels a lowering in progress, and Redeploy cancels a rise.
	/// </summary>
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
