using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating health bar over a mob in battle: each frame it is placed on the battle canvas where
/// followTransform (raised by yOffset) appears through camera, and it shows the name and the health
/// fraction set on it.
/// </summary>
[Serializable]
public class MobHealthWidget : MonoBehaviour
{
	public Canvas canvas;
	public RectTransform canvasRect;
	public Camera camera;
	public Transform followTransform;
	public float yOffset;
	public Text nameText;
	public Scrollbar healthBar;
	public float health = 1f;

	public virtual void SetName(string n)
	{
		if (nameText) nameText.text = n;
	}

	public virtual void UpdateHealthBar(float f)
	{
		health = Mathf.Clamp01(f);
		if (healthBar) healthBar.size = health;
	}

	public virtual void LateUpdate()
	{
		if (!followTransform || !camera || !canvasRect)
			return;
		Vector3 vp = camera.WorldToViewportPoint(followTransform.position + new Vector3(0, yOffset, 0));
		// Viewport runs 0 to 1 from the bottom-left; the canvas origin is its centre.
		float x = vp.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f;
		float y = vp.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f;
		transform.localPosition = new Vector3(x, y, transform.localPosition.z);
	}
}
