using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Root of a battle-room prefab, which CombatManager instantiates for each fight and destroys
/// after it. It holds the mob slots and runs the room's lighting: abilities dim and raise the
/// lights and tint the ambient light for a moment. Rooms with more to do (the void chamber)
/// derive from it and answer the SM_ messages that a plain room ignores.
/// </summary>
[Serializable]
public class BattleRoomScript : MonoBehaviour
{
	public CombatMobSlot[] mobSlots = new CombatMobSlot[0];

	public Light[] roomLights = new Light[0];
	/// <summary>
	/// DimLights brings the lights down to this share of their normal intensity.
	/// </summary>
	public float dimmedIntensity = 0.2f;

	public Animator anim;

	/// <summary>
	/// In a hacking room, the object shown for each HackNodeType, indexed by the enum; entries may
	/// be missing.
	/// </summary>
	public GameObject[] nodeTypeObjects = new GameObject[0];

	private float[] baseIntensity;
	private float lightFactor = 1f;
	private float lightFrom = 1f;
	private float lightTo = 1f;
	private float lightDuration;
	private float lightLerp = 1f;

	private bool ambientCached;
	private Color originalAmbient;
	private Color ambientFrom;
	private Color ambientTo;
	private float ambientDuration;
	private float ambientLerp = 1f;

	public virtual void Awake()
	{
		_instance = this;
		baseIntensity = new float[roomLights.Length];
		for (int i = 0; i < roomLights.Length; i++)
			if (roomLights[i]) baseIntensity[i] = roomLights[i].intensity;
	}

	public virtual void Update()
	{
		Tick();
	}

	private void Tick()
	{
		if (lightLerp < 1f)
		{
			lightLerp = lightDuration > 0 ? Mathf.Clamp01(lightLerp + Time.deltaTime / lightDuration) : 1f;
			lightFactor = Mathf.Lerp(lightFrom, lightTo, lightLerp);
			ApplyLights();
		}
		if (ambientLerp < 1f)
		{
			ambientLerp = ambientDuration > 0 ? Mathf.Clamp01(ambientLerp + Time.deltaTime / ambientDuration) : 1f;
			RenderSettings.ambientLight = Color.Lerp(ambientFrom, ambientTo, ambientLerp);
		}
	}

	private void ApplyLights()
	{
		for (int i = 0; i < roomLights.Length; i++)
			if (roomLights[i] && baseIntensity != null && i < baseIntensity.Length)
				roomLights[i].intensity = baseIntensity[i] * lightFactor;
	}

	private void FadeLights(float target, float duration)
	{
		lightFrom = lightFactor;
		lightTo = target;
		lightDuration = duration;
		lightLerp = 0f;
		// A zero duration lands at once, in this call.
		if (duration <= 0) Tick();
	}

	/// <summary>
	/// Dims the room lights over duration seconds.
	/// </summary>
	public virtual void DimLights(float duration)
	{
		FadeLights(dimmedIntensity, duration);
	}

	/// <summary>
	/// Brings the room lights back to their normal intensity over duration seconds.
	/// </summary>
	public virtual void UpLights(float duration)
	{
		FadeLights(1f, duration);
	}

	public virtual void TurnLightOff(bool off)
	{
		foreach (Light l in roomLights)
			if (l) l.enabled = !off;
	}

	/// <summary>
	/// Blends the ambient light to c over duration seconds. The ambient from before the first
	/// change is kept for ResetAmibent.
	/// </summary>
	public virtual void ChangeAmibent(Color c, float duration)
	{
		if (!ambientCached)
		{
			originalAmbient = RenderSettings.ambientLight;
			ambientCached = true;
		}
		BlendAmbient(c, duration);
	}

	public virtual void ResetAmibent(float duration)
	{
		if (!ambientCached) return;
		ambientCached = false;
		BlendAmbient(originalAmbient, duration);
	}

	private void BlendAmbient(Color c, float duration)
	{
		ambientFrom = RenderSettings.ambientLight;
		ambientTo = c;
		ambientDuration = duration;
		ambientLerp = 0f;
		if (duration <= 0) Tick();
	}

	/// <summary>
	/// Sets up a hacking room for the node being entered: the lights take the node's security
	/// colour and the node type's object is shown.
	/// </summary>
	public virtual void InitHack(Color securityColor, HackNode.HackNodeType nodeType)
	{
		foreach (Light l in roomLights)
			if (l) l.color = securityColor;

		for (int i = 0; i < nodeTypeObjects.Length; i++)
			if (nodeTypeObjects[i]) nodeTypeObjects[i].SetActive(i == (int)nodeType);
	}

	/// <summary>
	/// Plays a state of the room's animator, e.g. "Approach" while flying in to a hacking fight.
	/// </summary>
	public virtual void HackingAnim(string state)
	{
		if (!anim) return;
		anim.enabled = true;
		anim.Play(state);
	}

	// Messages that special rooms answer; a plain room has nothing to swap, spin or wake.
	public virtual void SM_Swap() { }
	public virtual void SM_VoidSpirit() { }
	public virtual void SM_SpinA() { }
	public virtual void SM_SpinB() { }

	public virtual IEnumerator Swap()
	{
		yield break;
	}

	[NonSerialized] private static BattleRoomScript _instance;

	/// <summary>
	/// The room of the current fight; null between fights.
	/// </summary>
	public static BattleRoomScript GetInstance()
	{
		if (_instance == null)
			_instance = (BattleRoomScript)Object.FindObjectOfType(typeof(BattleRoomScript));
		return _instance;
	}
}
