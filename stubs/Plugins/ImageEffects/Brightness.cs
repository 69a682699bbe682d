// Stand-in for the Brightness image effect (camera brightness/gamma pass): holds the brightness set on it; renders nothing.
using UnityEngine;

public class Brightness : MonoBehaviour
{
	public float brightness = 1f;

	public void SetBrightness(float value)
	{
		brightness = value;
	}
}
