/*
 * Shows an error message in one panel placed at the mouse cursor and plays the "invalid" UI sound.
 * Start registers the scene instance and hides it. GetInstance falls back to a scene search, so
 * ShowError also works before Start has run, as long as an ErrorPanel exists in the scene.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[Serializable]
public class ErrorPanel : MonoBehaviour
{
	public Text Text;

	public RectTransform ErrorPanelRect;

	[NonSerialized]
	private static ErrorPanel _instance;

	public Canvas canvas;

	public virtual void Start()
	{
		ErrorPanel._instance = this;
		gameObject.SetActive(false);
	}

	public static void ShowError(string message)
	{
		// Turning the object off and on again re-enables it even when it is already showing.
		ErrorPanel.GetInstance().gameObject.SetActive(false);
		ErrorPanel.GetInstance().gameObject.SetActive(true);
		// If no Text is assigned, it falls back to a Text component on the panel's own object.
		if (!ErrorPanel.GetInstance().Text)
		{
			ErrorPanel.GetInstance().Text = ErrorPanel.GetInstance().gameObject.GetComponent<Text>();
		}
		ErrorPanel.GetInstance().Text.text = message;
		ErrorPanel.GetInstance().canvas = ErrorPanel.GetInstance().gameObject.GetComponentInParent<Canvas>();
		Vector2 localPoint = new Vector2(0f, 0f);
		// A screen-space-camera canvas needs its camera to map the mouse point; every other render
		// mode passes null.
		if (ErrorPanel.GetInstance().canvas.renderMode == RenderMode.ScreenSpaceCamera)
		{
			RectTransformUtility.ScreenPointToLocalPointInRectangle(ErrorPanel.GetInstance().canvas.transform as RectTransform, Input.mousePosition, ErrorPanel.GetInstance().canvas.worldCamera, out localPoint);
		}
		else
		{
			RectTransformUtility.ScreenPointToLocalPointInRectangle(ErrorPanel.GetInstance().canvas.transform as RectTransform, Input.mousePosition, null, out localPoint);
		}
		ErrorPanel.GetInstance().transform.position = ErrorPanel.GetInstance().canvas.transform.TransformPoint(localPoint);
		Vector3 localPosition = ErrorPanel.GetInstance().transform.localPosition;
		// Zeroing local z keeps the panel on the canvas plane after the world-space conversion.
		localPosition.z = 0f;
		ErrorPanel.GetInstance().transform.localPosition = localPosition;
		MusicPlayer.GetInstance().PlayUiPreset("invalid");
	}

	public static ErrorPanel GetInstance()
	{
		if (ErrorPanel._instance == null)
		{
			ErrorPanel._instance = (ErrorPanel)UnityEngine.Object.FindObjectOfType(typeof(ErrorPanel));
			if (ErrorPanel._instance == null)
			{
				// Callers get null here when no panel exists in the scene.
				Debug.LogError("ErrorPanel.GetInstance(): No ErrorPanel component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
			}
		}
		return ErrorPanel._instance;
	}
}
