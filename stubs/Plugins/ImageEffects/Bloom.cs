// Stand-in for the Bloom image effect (bloom glow, standard image-effects package): a camera component holding what is set on it and enabled; renders nothing.
using UnityEngine;

public class Bloom : MonoBehaviour
{
}
