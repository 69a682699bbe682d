// Stand-in for the Vignetting image effect (vignette, standard image-effects package): a camera component holding what is set on it and enabled; renders nothing.
using UnityEngine;

public class Vignetting : MonoBehaviour
{
}
