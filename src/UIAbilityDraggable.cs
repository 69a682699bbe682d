/*
 * Lets an ability slot be dragged out of the menu as a floating copy. When a drag starts on a slot
 * holding an ability, it empties dragContainer, spawns DraggablePrefab there and shows the same
 * ability on it. It then moves that copy to the mouse on each drag event and destroys it when the
 * drag ends. OnDrag and OnEndDrag act only after OnBeginDrag has created _dragIcon.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Boo.Lang.Runtime;

[Serializable]
public class UIAbilityDraggable : UIAbility, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public bool IsDraggable;
	public UIAbility DraggablePrefab;
	public GameObject dragContainer;

	private UIAbility _dragIcon;
	private Canvas canvas; // canvas of these UIs

	public UIAbilityDraggable() => IsDraggable = true;

	public override void DragBegin_Check()
	{
		if ((_ability != null))
		{
			MusicPlayer.GetInstance().PlayUiPreset("subHud");
		}
	}

	public virtual void OnBeginDrag(PointerEventData eventData)
	{
		if (IsDraggable && (DraggablePrefab != null) && (_ability != null))
		{
			// The result includes dragContainer's own transform, so the check below keeps the
			// container while removing leftovers from earlier drags.
			Transform[] components = dragContainer.GetComponentsInChildren<Transform>(true);/*get all child, including INACTIVE children*/
			int i = 0; int len = components.Length;
			for (; i < len; i++)
				if ((bool)components[i] && components[i].gameObject != dragContainer) // destroy everything except the container itself
					Destroy(components[i].gameObject);

			this._dragIcon = Instantiate(DraggablePrefab);
			this._dragIcon.gameObject.transform.SetParent(dragContainer.transform, false);
			this._dragIcon.SetAbility(this._ability);
		}
	}

	public virtual void OnDrag(PointerEventData eventData)
	{
		if (this._dragIcon != null)
		{
			if (!canvas) canvas = this.gameObject.GetComponentInParent<Canvas>();
			Vector2 pos = new Vector2(0, 0);
			// A camera-space canvas needs its world camera to map the screen point, while other
			// modes pass no camera.
			if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
				RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out pos);
			else RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, null, out pos);
			// The point is local to the canvas rect, so it is turned back into world space to
			// place the icon under the mouse.
			_dragIcon.transform.position = canvas.transform.TransformPoint(pos);
		}
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
		if (this._dragIcon != null)
			Destroy(this._dragIcon.gameObject);
	}
}
