/*
 * Forces each living character in targets to aim single-target attacks at the caster. Init first
 * offers the taunt to every other Effect on this GameObject through TargetedForTaunt and removes
 * itself if any returns false. Otherwise it sets the threat tracker of each living target to the
 * caster and shows a taunt icon. Start builds the description, logs the taunt and queues a delayed
 * particle for each living target, then passes this taunt to the other taunt effects on the
 * target's GameObject. RemoveEffect ends the taunt in each living target's threat tracker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random=UnityEngine.Random;

[System.Serializable]
public class EFFECT_Taunt : Effect
{
	public List<Character> targets = new List<Character>(); //list of targets of the taunt
	public bool unbreakable = false;
	
	override public void Start()
	{
		bool  		one = true;
		
		if(!isHidden)
		{
			showAsDebuff = true;
			if(display_name == string.Empty) display_name = "Taunted";
			if(display_description == string.Empty)
			{
				// The caster must be set before Start whenever the description is empty.
				display_description = "Forced to target " + caster.GetName() + " when using single-target attacks";
				if(!isPersistent)
				{
					if(duration >0)
					{
						if(duration == 1)
							display_description += " for " + duration + " turn. ";
						else
							display_description += " for " + duration + " turns. ";
					}
					else display_description += ". ";
				}
				else display_description += ". ";
			}
			
			if(targets.Count > 0)
			{		
				foreach(Character t in targets)
				{
					if(t && t.GetIsAlive() == one)
					{
						if(t && caster && t != caster)
						{
							ShowCombatLog(t, "was taunted to attack " + GetCharacterCombatLogString(caster) + "!");
						}
						StartCoroutine(TauntParticleDelay(t));
						if(t._battleIconScript)
						{
							t._battleIconScript.UpdateEffects();
						}
					}
				}
			}
		}
		if(targets.Count > 0)
		{
			foreach(Character c in targets)
			{
				if(c && c.GetIsAlive() == one)
				{	
					//pass this taunt to the other taunt effects
					EFFECT_Taunt[] taunts = target.gameObject.GetComponents<EFFECT_Taunt>();
					// This inner loop runs once for each living target, so with two living targets
					// every other taunt receives IncomingTaunt twice.
					foreach(EFFECT_Taunt ui in taunts)
						if(ui && ui != this)
							ui.IncomingTaunt(this);
				}
			}
		}
		base.Start();
	}
	IEnumerator TauntParticleDelay(Character t)
	{
		bool		one = true;
		yield return new WaitForSeconds(0.2f);
		// The effect may have been removed during the 0.2 second wait, so it checks that it still
		// exists.
		if (this && t && t.GetIsAlive() == one)
		{
			SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Other/Generic_Taunt_Particle"), t);
			FollowTransform ft = spawnedParticle.GetComponent<FollowTransform>();
			ft.offset.y = t.comboPointOffset + 0.1f;
			PlaySound("event:/combat/enemy/taunted", t);
		}
	}
	override public void Init()
	{
		bool  		one = true;
		//check for other taunt effects and this will feed into that event instead
		Effect[] taunts = gameObject.GetComponents<Effect>();
		foreach(Effect ui in taunts)
		{
			if(ui && ui != this && !ui.TargetedForTaunt( this ))
			{
				RemoveEffect ();
				return;
			}
		}
		if(targets.Count > 0)
		{			
			foreach(Character t in targets)
			{
				if(t && t.GetIsAlive() == one)
				{
					// With several living targets, target ends up as the last one in the list.
					target = t;
					//display icon above mob head
					if(t.SpeechBubble)
					{
						t.SpeechBubble.ShowIcon ("Taunt", 1.0f);
					}
					t.mobBattleAi.GetThreatTracker().SetTauntTarget(caster);
				}
			}
		}
	}
	override public float EffectUpdate()
	{
		return 0;
	}
	override public void SM_EffectLateUpdate()
	{
		// A persistent taunt never expires by time; duration 1 is removed on the first late
		// update.
		if(!isPersistent)
		{
			duration --;
			if(duration <= 0)
				RemoveEffect();
		}
	}
	override public void RemoveEffect()
	{
        bool      one = true;
		if(!removed)
		{
			removed = true;
			if(targets.Count > 0)
			{		
				foreach(Character t in targets)
				{
					if(t && t.GetIsAlive() == one)
					{
						t.mobBattleAi.GetThreatTracker().TauntTargetEnded(caster);
					}
				}
			}
			Destroy(this);
		}
	}
}
