/*
 * Shows a shield for liveTime seconds, then fades its material alpha and optional light at
 * fadeSpeed per second and destroys the object once alpha reaches zero.
 */
using UnityEngine;

[System.Serializable]
public class PlayerShieldController : MonoBehaviour
{
	public GameObject myShield;

	public Material myMaterial;

	public float liveTime;

	public Color baseColor;

	private float timer;

	public float fadeSpeed;

	public Light myLight;

	public PlayerShieldController()
	{
		liveTime = 1f;
		fadeSpeed = 2f;
	}

	public virtual void Start()
	{
		myMaterial = myShield.GetComponent<Renderer>().material;
		baseColor = myMaterial.GetColor("_Color");
	}

	public virtual void Update()
	{
		timer += Time.deltaTime;
		if (!(timer <= liveTime))
		{
			// With alpha 1 and fadeSpeed 2, the fade lasts half a second, starting after the first
			// second.
			baseColor.a -= Time.deltaTime * fadeSpeed;
			if ((bool)myMaterial)
			{
				myMaterial.SetColor("_Color", baseColor);
			}
			if ((bool)myLight)
			{
				myLight.intensity -= Time.deltaTime * fadeSpeed;
			}
			if (!(baseColor.a > 0f))
			{
				Object.Destroy(gameObject);
			}
		}
	}
}
