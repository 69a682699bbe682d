using System;
using UnityEngine;

/// <summary>
/// Environment marker a nav node may hold; nothing reads it.
/// </summary>
[Serializable]
public class ambientChange : MonoBehaviour
{
}
