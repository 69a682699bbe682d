/*
 * Changes a character's hit chance by a signed amount for a number of turns and shows it as a
 * Blind debuff or an Accuracy buff. Init pushes the amount to the target at once, each late update
 * counts the duration down, and RemoveEffect pushes the negated amount back.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class EFFECT_ModHitChance : Effect {

	public EFFECT_ModHitChance ()
	{
	}
	
	override
	public void Start ()
	{
		EFFECT_ModHitChance[] mods;
		bool helper;
		if ( !isHidden )
		{
			// A negative amount is a Blind debuff. Unless the effect is already marked to show as
			// a debuff, it is flagged as one and its type is set to Blind.
			if (amount < 0) 
			{
				if ( !showAsDebuff )
				{
					isDebuff = true;
					effectType = EffectType.Blind;
				}

				if ( display_name == string.Empty)
					display_name = "Blind";
				if ( display_description == string.Empty)
					display_description = "Hit chance decreased " + Mathf.Abs(amount) + "%. ";
				
				// The blind particle is spawned only when no other Blind hit-chance effect sits on
				// the target and the target is not a mob, so stacked blinds share one icon.
				if ( !spawnedParticle && target )
				{
					mods = target.gameObject.GetComponents<EFFECT_ModHitChance>();
					helper = false;
					foreach ( EFFECT_ModHitChance t in mods ) 
					{
						if ( t &&  t != this && t.effectType == EffectType.Blind )
						{	
							helper = true;
							break;
						}
					}
					if ( !helper && !target.GetIsMob())
					    StartCoroutine ( SpawnParticle ( Resources.Load ("Prefabs/EFX/Effects/Other/Generic_BlindEffectParticle_BattleIcon") as GameObject, target._battleIconScript ));
				}	
			}
			else
			{
				if ( !showAsBuff)
					isBuff = true;

				if ( display_name == string.Empty)
					display_name = "Accuracy";
				if ( display_description == string.Empty)
					display_description = "Hit chance boosted " + Mathf.Abs(amount) + "%. ";
			}
		}
		
		origDescription = display_description;
		base.Start();
	}
	
	override
	public void Init ( Character tar, Character cas, int amo, int dur )
	{
		Init( tar, cas, amo*1f, dur );
	}

	override	
	public void Init ( Character tar, Character cas, float amo, int dur )
	{
		duration = dur;
		amount = amo;
		target = tar;
		caster = cas;
		// The target is changed here, not in Start, so RemoveEffect must subtract exactly this
		// amount.
		target.UpdateHitChanceMod ( amount );
	}
	
	override
	public void SM_EffectLateUpdate () {
		if (isPersistent)
			return;
		
		// Duration 2 is refreshed after the first call and removed on the second.
		duration --;
		
		if ( duration <= 0)
		{
			RemoveEffect ();
		}
		else
		{
			RefreshDescription ();
		}
	}
	
	override
	public float EffectUpdate () {
		return 0;
	}

	override
	public void RemoveEffect () {
		// The removed flag keeps a second call from subtracting the amount twice.
		if (!removed)
		{
			removed = true;
			if ( target != null )
			{
				target.UpdateHitChanceMod ( -amount );
				Destroy ( this );
			}
		}
	}
}
