/*
 * Drives the tint of a terminal's display and keyboard. Start picks a display mesh and takes
 * per-renderer material copies. Update then animates the tint alpha, either as a back-and-forth
 * pulse or as a clamped random flicker. Refresh pushes displayColor into both materials, and
 * OnDestroy frees the copies unless the mission is ending.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Console : MonoBehaviour
{
	public Color displayColor;

	public Mesh useThisDisplayMesh;

	public Mesh[] displayMeshes;

	public MeshFilter displayMesh;

	public MeshFilter keyboardMesh;

	public Material myDisplayMaterial;

	public Material myKeyboardMaterial;

	public Light myLight;

	public float minIntensity;

	public float maxIntensity;

	/// <summary>
	/// Current sweep endpoints for the pulse: x is where a sweep starts and y where it ends, and
	/// they swap at the end of each sweep.
	/// </summary>
	private Vector2 targetIntensity;

	private float tempIntensity;

	public bool doPulse;

	public float pulseSpeedMod;

	private float slerpTimer;

	private float temp;

	public bool doFlicker;

	public float flickerSpeedMod;

	private float flicker;

	private float flick;

	public Console()
	{
		minIntensity = 5f;
		maxIntensity = 8f;
		targetIntensity = new Vector2(0f, 0f);
		pulseSpeedMod = 2f;
		flickerSpeedMod = 2f;
	}

	public virtual void InteractionCheck(PlayerMain player)
	{
		if (!enabled)
		{
			return;
		}
		// Passes this console to every component on the same GameObject, with receivers optional,
		// then puts the pulse endpoints back in min-to-max order.
		transform.gameObject.SendMessage("SM_TerminalActivated", this, SendMessageOptions.DontRequireReceiver);
		DoManualUpdate();
	}

	public virtual void Start()
	{
		targetIntensity.x = minIntensity;
		targetIntensity.y = maxIntensity;
		RandomDisplayMesh();
	}

	public virtual void DoManualUpdate()
	{
		targetIntensity.x = minIntensity;
		targetIntensity.y = maxIntensity;
	}

	public virtual void Refresh()
	{
		myDisplayMaterial.SetColor("_TintColor", displayColor);
		myKeyboardMaterial.SetColor("_TintColor", displayColor);
	}

	public virtual void Update()
	{
		if (doPulse)
		{
			// Pulse and flicker exclude each other; if both are set, pulse runs first and clears
			// doFlicker, so pulse wins.
			doFlicker = false;
			// With pulseSpeedMod 2 one sweep takes half a second; once the timer passes 1 the
			// endpoints swap so the next sweep runs back.
			slerpTimer += Time.deltaTime * pulseSpeedMod;
			tempIntensity = Mathf.Lerp(targetIntensity.x, targetIntensity.y, slerpTimer);
			if (slerpTimer > 1f)
			{
				slerpTimer = 0f;
				temp = targetIntensity.x;
				targetIntensity.x = targetIntensity.y;
				targetIntensity.y = temp;
			}
			displayColor.a = tempIntensity;
			Refresh();
		}
		if (!doFlicker)
		{
			return;
		}
		doPulse = false;
		// Each frame the intensity moves up or down by deltaTime*flickerSpeedMod with even odds, a
		// random walk clamped to min..max.
		flick = Time.deltaTime * flickerSpeedMod;
		if (UnityEngine.Random.Range(0, 100) < 50)
		{
			flick = 0f - flick;
		}
		tempIntensity += flick;
		if (tempIntensity > maxIntensity)
		{
			tempIntensity = maxIntensity;
		}
		else if (tempIntensity < minIntensity)
		{
			tempIntensity = minIntensity;
		}
		if (flicker > 100f)
		{
			flicker = 0f;
		}
		// Alpha is scaled by the maximum: with 5 and 8 it stays between 0.625 and 1.
		displayColor.a = tempIntensity / maxIntensity;
		Refresh();
	}

	public virtual void RandomDisplayMesh()
	{
		if (useThisDisplayMesh == null)
		{
			displayMesh.mesh = displayMeshes[UnityEngine.Random.Range(0, displayMeshes.Length)];
		}
		else
		{
			displayMesh.mesh = useThisDisplayMesh;
		}
		// Reading Renderer.material makes a per-renderer copy, so tint changes affect only this
		// console; OnDestroy destroys these copies.
		myDisplayMaterial = displayMesh.gameObject.GetComponent<Renderer>().material;
		myKeyboardMaterial = keyboardMesh.gameObject.GetComponent<Renderer>().material;
		myDisplayMaterial.SetColor("_TintColor", displayColor);
		myKeyboardMaterial.SetColor("_TintColor", displayColor);
	}

	public virtual void OnDestroy()
	{
		// Material cleanup is skipped while leaving a mission or quitting.
		if ((object)GetType() != null && (Game.IsLeavingMission || Game.IsQuitting))
		{
			return;
		}
		if ((bool)myDisplayMaterial)
		{
			UnityEngine.Object.DestroyImmediate(myDisplayMaterial);
		}
		if ((bool)myKeyboardMaterial)
		{
			UnityEngine.Object.DestroyImmediate(myKeyboardMaterial);
		}
	}

	public virtual void Main()
	{
	}
}
