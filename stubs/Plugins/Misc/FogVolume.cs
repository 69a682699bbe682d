// Stand-in for the Fog Volume asset's component (FogVolume): a volumetric fog box holding its colour, visibility and size; renders nothing.
using UnityEngine;

public class FogVolume : MonoBehaviour
{
	public Color FogColor;
	public float Visibility;
	public Vector3 fogVolumeScale;
}
