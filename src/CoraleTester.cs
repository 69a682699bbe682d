/*
 * Empty component that only imports the Razer keyboard namespaces.
 */
using Corale.Colore.Razer;
using Corale.Colore.Razer.Keyboard;
using UnityEngine;

public class CoraleTester : MonoBehaviour {
}
