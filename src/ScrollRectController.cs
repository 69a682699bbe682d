using System;
using UnityEngine;

/// <summary>
/// Scrolled list (the battle's turn-order queue): Reset puts its content back at the position it
/// had when the list started.
/// </summary>
[Serializable]
public class ScrollRectController : MonoBehaviour
{
	public RectTransform content;
	private Vector2 startPosition;
	private bool started;

	public virtual void Start()
	{
		if (content && !started)
		{
			startPosition = content.anchoredPosition;
			started = true;
		}
	}

	public virtual void Reset()
	{
		Start();
		if (content)
			content.anchoredPosition = startPosition;
	}
}
