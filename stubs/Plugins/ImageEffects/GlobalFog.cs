// Stand-in for the GlobalFog image effect (fog over the whole view, standard image-effects package): a camera component holding what is set on it and enabled; renders nothing.
using UnityEngine;

public class GlobalFog : MonoBehaviour
{
	public Color globalFogColor;
	public float globalDensity;
	public float startDistance;
}
