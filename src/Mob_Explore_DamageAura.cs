/*
 * Hurts the player's party while the player stands near this object. Update fires DealDamage every
 * dmgTime seconds. DealDamage calls DamageParty when the player can fight and is within dmgRange;
 * otherwise it fades out the aura sound. DamageParty takes a fixed fraction of each living
 * selected character's max health, shakes the camera and runs the party wipe check. With no living
 * characters left, it plays the death-laugh shake once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Mob_Explore_DamageAura : MonoBehaviour
{
	public float healthDamagePercent;

	public float dmgTime;

	public string dmgSound;

	private float timer;

	private PlayerControl pc;

	public float dmgRange;

	public ElementType dmgElement;

	private PlayerParty pp;

	private PlayerMain pm;

	private float amount;

	private List<PlayerCharacter> chars;

	public string deathLaugh;

	private bool laughed;

	private FMOD.Studio.EventInstance FMODevent;

	private MusicPlayer MP;

	public Mob_Explore_DamageAura()
	{
		healthDamagePercent = 0.01f;
		dmgTime = 1f;
		dmgSound = string.Empty;
		dmgRange = 150f;
		dmgElement = ElementType.Meta;
		chars = new List<PlayerCharacter>();
		deathLaugh = string.Empty;
	}

	public virtual void Update()
	{
		timer += Time.deltaTime;
		// Fires once timer exceeds dmgTime and then restarts from zero, so the default deals
		// damage about once a second.
		if (!(timer <= dmgTime))
		{
			DealDamage();
			timer = 0f;
		}
	}

	private void OnDestroy()
	{
		if (FMODevent != null)
		{
			FMODevent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			FMODevent.release();
			FMODevent = null;
		}
	}

	private void DealDamage()
	{
		if (!pc)
		{
			pc = PlayerControl.GetInstance();
		}
		if (pc && pc.CanFight())
		{
			if (!(Vector3.Distance(transform.position, pc.transform.position) > dmgRange))
			{
				DamageParty();
				return;
			}
			if (FMODevent != null)
			{
				FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
				FMODevent.release();
				FMODevent = null;
			}
		}
	}

	public virtual void DamageParty()
	{
		if (!pp)
		{
			pp = Game.GetPlayerInfo().Party;
		}
		if (!pm)
		{
			pm = PlayerMain.GetInstance();
		}
		if (!pp || !pm)
		{
			return;
		}
		chars = pp.GetSelectedCharacters_Living();
		if (chars.Count > 0)
		{
			UI_CamEffectsController.TakeDamage();
			UI_CamEffectsController.CamShakeStatic(2f, 1f, string.Empty);
			if (!MP)
			{
				MP = MusicPlayer.GetInstance();
			}
			if (FMODevent == null && MP != null)
			{
				// The sound instance is created once and reused across ticks. Its volume and
				// position are refreshed on every tick until DealDamage or OnDestroy releases it.
				FMODevent = FMODUnity.RuntimeManager.CreateInstance(dmgSound);
				FMODevent.start();
			}
			if (FMODevent != null)
			{
				FMODevent.setVolume(MP.GetEffectVolume());
				FMODevent.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject.transform));
			}
			foreach (PlayerCharacter playerCharacter in chars)
			{
				if (playerCharacter)
				{
					// Example: max health 250 at 0.01 gives 2.5, dealt as 2; any amount at or
					// below 1 becomes 1.
					amount = playerCharacter.GetMaxHealth() * healthDamagePercent;
					if (!(amount > 1f))
					{
						amount = 1f;
					}
					playerCharacter.EVENT_DamageHealth((int)amount, dmgElement);
				}
			}
			pm.PartyWipeCheck();
		}
		else if (!laughed)
		{
			laughed = true;
			UI_CamEffectsController.CamShakeStatic(2f, 1f, deathLaugh);
		}
	}
}
