using System;
using UnityEngine;

/// <summary>
/// Marks a scorch effect in the battle box so the final boss fight can clear them all.
/// </summary>
[Serializable]
public class ScorchParticle : MonoBehaviour
{
}
