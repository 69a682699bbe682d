/*
 * Drives one shield pip in the UI by swapping its image between an on sprite and an off sprite,
 * and reports the image's rect size for layout.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class ShieldPipIcon : MonoBehaviour
{
	public Image Icon;

	public Sprite Sprite_On;

	public Sprite Sprite_Off;

	public GameObject myParticle;

	public GameObject destroy_particle;

	public GameObject recharge_particle;

	private bool on;

	public ShieldPipIcon() : base()
	{
	}

	public virtual void Awake()
	{
		// Setting local z to 0 and forcing unit scale keeps the pip in the canvas plane at its
		// authored size, whatever parent it sits under.
		Vector3 position = transform.localPosition;
		position.z = 0;
		transform.localPosition = position;
		transform.localScale = Vector3.one;
	}

	public virtual void SetOn(bool isOn)
	{
		if (isOn)
		{
			Icon.sprite = Sprite_On;
		}
		else
		{
			Icon.sprite = Sprite_Off;
		}
		on = isOn;
	}

	public virtual float GetLocalWidth()
	{
		// Width and height are read from the rect itself, so they ignore any scale on the
		// transform.
		return Icon.rectTransform.rect.width;
	}

	public virtual float GetLocalHeight()
	{
		return Icon.rectTransform.rect.height;
	}

	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
	public virtual void Main()
	{
	}
}
