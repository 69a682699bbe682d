using System;
using UnityEngine;

/// <summary>
/// Mob icon of the debug encounter panel; mobPrefab is the mob it stands for.
/// </summary>
[Serializable]
public class DragMe : MonoBehaviour
{
	public GameObject mobPrefab;
}
