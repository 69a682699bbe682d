using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts a line into a Text each time it is enabled: the override when one is set, otherwise
/// defaultText (taken from the Text itself when left empty).
/// </summary>
[Serializable]
public class OnEnable_SetText : MonoBehaviour
{
	public Text text;
	public string defaultText = string.Empty;
	public string overrideText = string.Empty;

	public virtual void OnEnable()
	{
		if (!text)
			text = GetComponent<Text>();
		if (!text)
			return;
		if (defaultText == string.Empty)
			defaultText = text.text;
		text.text = (overrideText != null && overrideText != string.Empty) ? overrideText : defaultText;
	}

	public virtual void SetOverride(string s)
	{
		overrideText = s;
		if (gameObject.activeInHierarchy)
			OnEnable();
	}
}
