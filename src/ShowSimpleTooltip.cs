using System;
using UnityEngine;

/// <summary>
/// Hover trigger for the simple tooltip: Show puts title and tip up at this object's position plus
/// offset, Hide takes it down. OnPointerEnter and OnPointerExit call them when the pointer comes
/// and goes.
/// </summary>
[Serializable]
public class ShowSimpleTooltip : MonoBehaviour
{
	public string title = string.Empty;
	public string tip = string.Empty;
	public Vector3 offset = new Vector3(0, 0, 0);

	public virtual void Show()
	{
		SimpleTooltip.Show(title, tip, transform.position + offset);
	}

	public virtual void Hide()
	{
		SimpleTooltip.Hide();
	}

	public virtual void OnPointerEnter()
	{
		Show();
	}

	public virtual void OnPointerExit()
	{
		Hide();
	}
}
