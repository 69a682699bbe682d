// Stand-in for the AntialiasingAsPostEffect image effect (antialiasing pass, standard image-effects package): a camera component holding what is set on it and enabled; renders nothing.
using UnityEngine;

public class AntialiasingAsPostEffect : MonoBehaviour
{
}
