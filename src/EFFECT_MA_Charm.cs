/*
 * Charms a character by setting it very confused from Init until the effect ends. Unless hidden,
 * Start marks the effect a debuff, fills in default text, announces the charm and spawns an icon
 * particle. Each late update lowers duration and refreshes the text. At zero, RemoveEffect lifts
 * the confusion and, if the target lives, announces the end and clears any other charm effects on
 * the same object. ClearEffect only lifts confusion and destroys this instance.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_MA_Charm : Effect {
	
	bool cleared = false;
	
	CombatManager cms;

	public EFFECT_MA_Charm ()
	{	
	}

	public override void Init(Character tar, Character cas, float a, int dur)
	{
		target = tar;
		caster = cas;
		duration = dur;
		
		// Init must be given a non-null tar, since the confusion flag is set on it directly; cms
		// is also set here for Start and RemoveEffect.
		target.SetIsVeryConfused(true);
		
		cms = CombatManager.GetInstance();
	}
	
	public override void Start()
	{
		if (!isHidden)
		{
			isDebuff = true;
			if (display_name==string.Empty){display_name = "Charmed";}
			if (display_description==string.Empty){display_description = "Attacking allies and ignorning enemies. "+ duration+ " turn duration. ";}
			if (cms && target && target.GetIsAlive()){cms.CreateMessage( target.GetName() + " is charmed!", 1.0f);}
			
			if (target)
			{
				StartCoroutine(SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Other/Generic_CharmEffectParticle_BattleIcon"), target._battleIconScript));
			}
		}
		
		base.Start();
		
	}
	
	void Refresh()
	{
		display_description = "Randomly attacking allies and enemies. "+ duration+ " turn duration. ";
	}
	
	
	void ClearCharm()
	{
		if (target)
		{
			EFFECT_MA_Charm[] charms = target.gameObject.GetComponents<EFFECT_MA_Charm>();
			foreach (EFFECT_MA_Charm c in charms)
			{
				// Other charms get ClearEffect rather than RemoveEffect, so they don't announce
				// again or start another pass of this loop.
				if (c && c != this) {c.ClearEffect();}
			}
		}
	}
	
	public override void SM_EffectLateUpdate ()
	{
		// The countdown lives in the late update; EffectUpdate does nothing and returns 0.
		duration--;
		if (duration <= 0)
		{
			RemoveEffect();
		}
		else
		{			
			Refresh();
		}
	}
	
	public override float EffectUpdate()
	{
		return 0;
	}
	
	public override void ClearEffect ()
	{
		if (target){	target.SetIsVeryConfused(false);}
		Destroy(this);
	}	
	
	public override void RemoveEffect ()
	{
		if (target)
		{
			target.SetIsVeryConfused(false);
			
			if (target.GetIsAlive())
			{
				if (cms){cms.CreateMessage( target.GetName() + " is no longer charmed.", 1.0f);}			
	
				ClearCharm();
			}
		}
		
		Destroy(this);
	}
}
