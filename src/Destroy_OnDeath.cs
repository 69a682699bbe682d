using System;
using UnityEngine;

/// <summary>
/// Marks a part of a mob that is removed when the mob dies.
/// </summary>
[Serializable]
public class Destroy_OnDeath : MonoBehaviour
{
}
