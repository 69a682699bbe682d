using System;
using UnityEngine;

/// <summary>
/// Root of the hub's lexicon panel, which the hub switches on.
/// </summary>
[Serializable]
public class Lexicon : MonoBehaviour
{
}
