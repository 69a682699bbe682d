using System;
using UnityEngine;

/// <summary>
/// Scrolls content up and down with the mouse wheel while enabled, speed canvas units per wheel
/// step.
/// </summary>
[Serializable]
public class ScrollMe : MonoBehaviour
{
	public RectTransform content;
	public float speed = 50f;

	public virtual void Update()
	{
		if (!content)
			return;
		float wheel = Input.GetAxis("Mouse ScrollWheel");
		if (wheel != 0)
			content.anchoredPosition = content.anchoredPosition + new Vector2(0, -wheel * speed);
	}
}
