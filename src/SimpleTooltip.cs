using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The shared plain tooltip: a title and a line of text shown at a world position over the
/// hovered icon. Only its panel is switched, so the component stays findable while hidden.
/// </summary>
[Serializable]
public class SimpleTooltip : MonoBehaviour
{
	public GameObject panel;
	public Text titleText;
	public Text bodyText;

	public virtual void Awake()
	{
		_instance = this;
		SetShown(false);
	}

	private void SetShown(bool shown)
	{
		if (panel) panel.SetActive(shown);
	}

	public virtual void ShowTip(string title, string text, Vector3 position)
	{
		if (titleText) titleText.text = title;
		if (bodyText) bodyText.text = (text ?? string.Empty).Replace("<BRK>", "\n");
		if (panel) panel.transform.position = position;
		SetShown(true);
	}

	public virtual void HideTip()
	{
		if (titleText) titleText.text = string.Empty;
		if (bodyText) bodyText.text = string.Empty;
		SetShown(false);
	}

	/// <summary>
	/// Does nothing where no tooltip exists.
	/// </summary>
	public static void Show(string title, string text, Vector3 position)
	{
		SimpleTooltip tip = GetInstance();
		if (tip) tip.ShowTip(title, text, position);
	}

	public static void Hide()
	{
		SimpleTooltip tip = GetInstance();
		if (tip) tip.HideTip();
	}

	[NonSerialized] private static SimpleTooltip _instance;

	/// <summary>
	/// Found by scene search and cached; null where the scene has none.
	/// </summary>
	public static SimpleTooltip GetInstance()
	{
		if (_instance == null)
			_instance = (SimpleTooltip)Object.FindObjectOfType(typeof(SimpleTooltip));
		return _instance;
	}
}
