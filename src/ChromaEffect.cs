/*
 * Plays a sequence of keyboard lighting steps from the serialized items list, with one coroutine
 * run at a time. A trigger call starts the coroutine only if no run is in progress. The color
 * overload swaps in a temporary override color and saves the previous override settings, so the
 * end of the run or OnDisable can restore them. The coroutine finds the parent ChromaEffectControl
 * and picks each item's key and color. It lights the key through ChromaControl, registers lit keys
 * with the control, and waits each item's delay scaled by speedMod. Validate only logs whether the
 * items hold usable keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Corale.Colore.Razer.Keyboard;

[Serializable]
public class ChromaEffect : MonoBehaviour
{
	public ChromaEffectControl control;
	public string effectName = "MUST BE UNIQUE!";
	public List<ChromaItem> items = new List<ChromaItem>();
	public bool useColorOverride = false;
	public Color colorOverride = Color.white;

	private Color cachedColor = Color.white;
	private bool cachedUsedOverride = false;
	private bool isOverriding = false;
	/// <summary>
	/// Guards against overlapping runs: either trigger sets it, and it is cleared when the
	/// coroutine finishes, when no control is found, or in OnDisable.
	/// </summary>
	private bool triggering = false;

	public virtual void TriggerChromaEffect(float speedMod)
	{
		if (!triggering)
		{
			triggering = true;
			StopAllCoroutines();
			StartCoroutine(Start_TriggerChromaEffect(speedMod));
		}
	}

	public virtual void TriggerChromaEffect(Color c, float speedMod)
	{
		if (!triggering)
		{
			StopAllCoroutines();
			triggering = true;
			// The previous override settings are saved before being replaced, so they can be put
			// back once this run ends.
			cachedColor = colorOverride;
			cachedUsedOverride = useColorOverride;
			colorOverride = c;
			useColorOverride = true;
			isOverriding = true;
			StartCoroutine(Start_TriggerChromaEffect(speedMod));
		}
	}

	public virtual void Validate()
	{
		int index = 0;
		bool validated = true;

		foreach (ChromaItem value in items)
		{
			if (value != null)
			{
				if (value.key != default(Key))
				{
					if (value.key == Key.Invalid)
					{
						Debug.Log("Null entry found on " + value + " for key at position : " + index);
						validated = false;
					}

					index++;
				}
				else
				{
					Debug.Log("Null entry found on " + value + " at position : " + index);
					validated = false;
				}
			}
			else
			{
				Debug.Log("Invalid entry found on " + value + " at position : " + index);
				validated = false;
			}
		}

		if (validated)
			Debug.Log(this.gameObject + " passed validation");
		else
			Debug.Log(this.gameObject + " FAILED validation");
	}

	private IEnumerator Start_TriggerChromaEffect(float speedMod)
	{
		if (!(bool)control)
			control = this.gameObject.GetComponentInParent<ChromaEffectControl>();

		if ((bool)control)
		{
			int index = 0;
			Key key;
			Color color;

			foreach (ChromaItem item in items)
			{
				if (item != null)
				{
					key = item.key;
					color = item.color;
					if (item.useRandomKey)
					{
						key = control.ParseKey(control.GetRandomKey(), null);
						if (key == default(Key)) // Invalid key, revert to key set in editor
							key = item.key;
					}
					
					// Random.Range with ints excludes the upper bound, so any element of the array
					// can be chosen; a null or empty array keeps the item's own color.
					if (item.randomColor != null && item.randomColor.Length > 0)
						color = item.randomColor[UnityEngine.Random.Range(0, item.randomColor.Length)];

					if (item.useAllKeys)
					{
						ChromaControl.AllColorToBlack(color, item.fadeTime, item.sustain);
					}
					else if (key != Key.Invalid)
					{
						if (control.IsKeyAvailable(key))
						{
							if (useColorOverride)
							{
								if (ChromaControl.KeyColorToBlack(key, colorOverride, item.fadeTime, item.sustain))
									control.AddActiveKey(key);
							}
							else
							{
								if (ChromaControl.KeyColorToBlack(key, color, item.fadeTime, item.sustain))
									control.AddActiveKey(key);
							}

							// Only items whose key was available wait; for example, a delay of 0.5
							// with speedMod 2 waits 1 second, and a negative speedMod becomes 0,
							// giving no wait.
							if (item.delay > 0)
							{
								if (speedMod <= 0)
									speedMod = 0;

								yield return new WaitForSeconds(item.delay * speedMod);
							}
						}
					}
					else
						Debug.Log("Invalid key entry found at position : " + index);

					index++;
				}
			}

			if (isOverriding)
			{
				isOverriding = false;
				colorOverride = cachedColor;
				useColorOverride = cachedUsedOverride;
			}

			triggering = false;
		}
		else
		{
			triggering = false;
			Debug.LogError("No control found for this ", this.gameObject);
		}
	}

	private void OnDisable()
	{
		// A disabled object loses its running sequence, so put back the saved override and
		// allow the next trigger.
		if (isOverriding)
		{
			isOverriding = false;
			colorOverride = cachedColor;
			useColorOverride = cachedUsedOverride;
		}

		triggering = false;
	}

	public virtual void OnDestroy()
	{
		// During mission exit or quitting, the running coroutines are not stopped here.
		if (Game.IsLeavingMission == true || Game.IsQuitting == true)
			return;
		
		this.StopAllCoroutines();
	}
}
