// Stand-in for the Blur image effect (full-screen blur, standard image-effects package): a camera component holding what is set on it and enabled; renders nothing.
using UnityEngine;

public class Blur : MonoBehaviour
{
	public float blurSize;
}
