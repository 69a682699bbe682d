/*
 * Marks a rectangular minimap region with a name. In the editor, it draws that region as a green
 * wire box centred on the object's local position.
 */
using System;
using UnityEngine;

[Serializable]
public class MiniMapLevel : MonoBehaviour
{
	public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 1f));

	public string levelName;

	public virtual void OnDrawGizmos()
	{
		// The centre is overwritten on each gizmo draw, so only the size set in the inspector
		// persists.
		bounds.center = base.gameObject.transform.localPosition;
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(bounds.center, bounds.size);
	}

	public virtual void Start()
	{
	}
}
