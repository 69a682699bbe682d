/*
 * Button that asks the shared UIViewTransitioner to switch to TargetView over TransitionDuration;
 * with no target set, it only logs a warning.
 */
using System;
using System.ComponentModel;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UI_Button_ViewTransition : MonoBehaviour
{
	public UIView TargetView;

	public float TransitionDuration;

	public UI_Button_ViewTransition() : base()
	{
	}

	public virtual void OnClick()
	{
		if (TargetView != null)
		{
			UIViewTransitioner.GetInstance().TransitionTo(TargetView, TransitionDuration);
		}
		else
		{
			Debug.LogWarning("Button target view is null!");
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void Main()
	{
	}
}
