using System;
using UnityEngine;

/// <summary>
/// Combat menu panel that tells whether the pointer is over it, so clicks there do not reach the
/// battle behind; OnPointerEnter and OnPointerExit keep pointerInMenu up to date.
/// </summary>
[Serializable]
public class ResizePanel : MonoBehaviour
{
	public bool pointerInMenu;

	public virtual void OnPointerEnter()
	{
		pointerInMenu = true;
	}

	public virtual void OnPointerExit()
	{
		pointerInMenu = false;
	}

	public virtual void OnDisable()
	{
		pointerInMenu = false;
	}
}
