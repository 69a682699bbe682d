using System;
using UnityEngine;

/// <summary>
/// Keeps the list of eye-tracking buttons below it; OnEnable gathers them again, which menus call
/// after they rebuild their buttons.
/// </summary>
[Serializable]
public class ActivatableButtonControl : MonoBehaviour
{
	public ActivatableButton[] buttons;

	public virtual void OnEnable()
	{
		buttons = GetComponentsInChildren<ActivatableButton>(true);
	}
}
