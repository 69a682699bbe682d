/*
 * A pressure plate whose TriggerTrap flips it between orange (mode true) and blue, swapping its
 * texture and, when the new colour's message is set, playing a sound and sending that message to
 * each listener of that colour. Spawned traps register as listeners for both colours, and the
 * reset, click, disarm, deactivate and cursor overrides have empty bodies, so the plate does
 * nothing for those calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PressurePlate_Toggle : TrapTrigger_PressurePlate
{
	public Texture2D orangeTexture;

	public Texture2D blueTexture;

	public bool mode;

	public bool SendMessageOnOrange;

	public List<GameObject> orangeListeners;

	public string orangeMessage;

	public bool SendMessageOnBlue;

	public List<GameObject> blueListeners;

	public string blueMessage;

	public string orangeSound;

	public string blueSound;

	public PressurePlate_Toggle()
	{
		mode = true;
		SendMessageOnOrange = true;
		orangeListeners = new List<GameObject>();
		orangeMessage = string.Empty;
		SendMessageOnBlue = true;
		blueListeners = new List<GameObject>();
		blueMessage = string.Empty;
		orangeSound = "event:/env/props/trap/plate_toggle_on";
		blueSound = "event:/env/props/trap/plate_toggle_off";
	}

	public override void Start()
	{
		base.Start();
		if (!(bool)myMaterial)
		{
			// Falls back to the first child MeshRenderer's material when none is assigned; reading
			// .material gives that renderer its own material instance.
			myMaterial = GetComponentInChildren<MeshRenderer>().material;
		}
		if (mode)
		{
			myMaterial.mainTexture = orangeTexture;
		}
		else
		{
			myMaterial.mainTexture = blueTexture;
		}
	}

	public virtual void SM_TrapSpawned(Trap t)
	{
		orangeListeners.Add(t.gameObject);
		blueListeners.Add(t.gameObject);
	}

	public override void TriggerTrap()
	{
		Toggle();
	}

	public virtual void Toggle()
	{
		mode = !mode;
		if (!(bool)myMaterial)
		{
			myMaterial = GetComponentInChildren<MeshRenderer>().material;
		}
		if (mode)
		{
			myMaterial.mainTexture = orangeTexture;
			// The sound and the broadcast both live in On_Orange, so an empty orangeMessage also
			// silences the sound.
			if (SendMessageOnOrange && orangeMessage != string.Empty)
			{
				this.On_Orange();
			}
		}
		else
		{
			myMaterial.mainTexture = blueTexture;
			if (SendMessageOnBlue && blueMessage != string.Empty)
			{
				this.On_Blue();
			}
		}
	}

	private void On_Orange()
	{
		if ((bool)MP)
		{
			MP.PlaySound(orangeSound, gameObject);
		}
		foreach (GameObject item in orangeListeners)
		{
			if ((bool)item)
			{
				// DontRequireReceiver lets listeners without a matching method ignore the message;
				// destroyed listeners are skipped by the bool check.
				item.SendMessage(orangeMessage, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void On_Blue()
	{
		if ((bool)MP)
		{
			MP.PlaySound(blueSound, gameObject);
		}
		foreach (GameObject item in blueListeners)
		{
			if ((bool)item)
			{
				item.SendMessage(blueMessage, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public override void SM_Reset()
	{
	}

	public override void OnMouseUpAsButton()
	{
	}

	public override void SM_Disarmed()
	{
	}

	public override void Deactivate()
	{
	}

	public override void UpdateCursor()
	{
	}
}
