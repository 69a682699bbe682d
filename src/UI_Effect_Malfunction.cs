/*
 * Sizes a malfunction entry to its text on each enable. It waits one frame so the text rect has
 * its laid-out height, then sets the layout's minimum height to that height plus 23.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.UI;

[Serializable]
public class UI_Effect_Malfunction : MonoBehaviour
{
	public Text malfunctionName;
	public Text description;
	public RectTransform textRect;
	public LayoutElement layout;

	public virtual void OnEnable ()
	{
		StartCoroutine(DoSizeDelay());
	}

	private IEnumerator DoSizeDelay ()
	{
		yield return null;
		if (textRect && layout)
		{
			layout.minHeight = 23 + textRect.rect.height;
		}
	}
}
