/*
 * On click, points another view-transition button at this component's TargetView.
 */
using System;
using UnityEngine;

[Serializable]
public class UI_Button_SetViewTransitionButtonTarget : MonoBehaviour
{
	public UI_Button_ViewTransition TargetButton;

	public UIView TargetView;

	public virtual void OnClick()
	{
		TargetButton.TargetView = TargetView;
	}
}
