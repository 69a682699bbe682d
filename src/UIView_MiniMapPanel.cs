/*
 * Shows the minimap while this UI view is active and lets the player drag its camera.
 */
using System;
using UnityEngine;

[Serializable]
public class UIView_MiniMapPanel : UIView
{
	private MiniMap _miniMap;

	public override void ActivateUIView()
	{
		_miniMap = Game.GetMiniMap();
		// The map is enabled before the base activation and disabled after the base deactivation,
		// so it is never off while the view is up.
		_miniMap.Enable();
		base.ActivateUIView();
	}

	public override void DeactivateUIView()
	{
		base.DeactivateUIView();
		_miniMap.Disable();
	}

	public override void Refresh()
	{
	}

	public virtual void Update()
	{
		if (Input.GetMouseButton(0))
		{
			// Both axes are negated, so the camera moves opposite to the mouse while the left
			// button is held.
			_miniMap.MoveCamera(new Vector2(-1f * Input.GetAxisRaw("Mouse X"), -1f * Input.GetAxisRaw("Mouse Y")));
		}
	}
}
