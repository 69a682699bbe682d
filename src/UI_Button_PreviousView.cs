/*
 * Button that asks the shared UIViewTransitioner to return to the previous view over
 * TransitionDuration.
 */
using System;
using System.ComponentModel;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UI_Button_PreviousView : MonoBehaviour
{
	public float TransitionDuration;

	public UI_Button_PreviousView() : base()
	{
	}

	public virtual void OnClick()
	{
		UIViewTransitioner.GetInstance().TransitionBack(TransitionDuration);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void Main()
	{
	}
}
