// Stand-in for the ColorCorrectionCurves image effect (colour correction (saturation), standard image-effects package): a camera component holding what is set on it and enabled; renders nothing.
using UnityEngine;

public class ColorCorrectionCurves : MonoBehaviour
{
}
