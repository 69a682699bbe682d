using System;
using UnityEngine;

/// <summary>
/// Scrolls the main and illumination textures of the renderer's material while enableScrolling is
/// set. Start takes the material again, so calling it after a material swap scrolls the new one.
/// </summary>
[Serializable]
public class ScrollingUv : MonoBehaviour
{
	public float scrollU = 0.5f;
	public float scrollV = 0.5f;
	public bool enableScrolling = true;
	public Renderer r;
	private Material matInstance;

	public virtual void Start()
	{
		if (!r)
			r = GetComponent<Renderer>();
		if (r)
			matInstance = r.material;
	}

	public virtual void Update()
	{
		// Offsets wrap into [0,1).
		float x = Time.time * scrollU % 1f;
		float y = Time.time * scrollV % 1f;
		if (enableScrolling && matInstance)
		{
			matInstance.SetTextureOffset("_MainTex", new Vector2(x, y));
			matInstance.SetTextureOffset("_Illum", new Vector2(x, y));
		}
	}
}
