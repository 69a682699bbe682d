using System;
using UnityEngine;

/// <summary>
/// Holds a value that an animation drives, for scripts to read (the gas overlay reads x as alpha).
/// </summary>
[Serializable]
public class RefValue : MonoBehaviour
{
	public Vector3 refValue = new Vector3(0, 0, 0);
}
