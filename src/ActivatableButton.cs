using System;
using UnityEngine;

/// <summary>
/// Marks a button that eye tracking may activate; enabled says whether it may be activated now.
/// </summary>
[Serializable]
public class ActivatableButton : MonoBehaviour
{
}
