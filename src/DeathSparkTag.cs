using System;
using UnityEngine;

/// <summary>
/// Marks a point on a mob where a spark may be spawned when it dies.
/// </summary>
[Serializable]
public class DeathSparkTag : MonoBehaviour
{
}
