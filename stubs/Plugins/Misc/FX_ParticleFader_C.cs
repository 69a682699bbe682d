// Stand-in for the effects pack's particle fader (FX_ParticleFader_C): once enabled, lets the effect fade for fadeTime and then destroys its parent object (itself when it has none).
using UnityEngine;

public class FX_ParticleFader_C : MonoBehaviour
{
	public float fadeTime = 1f;

	private float elapsed;

	public void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < fadeTime) return;
		enabled = false;
		Transform parent = transform.parent;
		Destroy(parent ? parent.gameObject : gameObject);
	}
}
