/*
 * Applies the configured crit effects to a living target after RollCheck passes with Chance, in a
 * fixed order: stun, slow, daze, then deathblow, each only when its field is set. Slow replaces
 * earlier slows from the same item and can optionally add to them. Daze calls the combat manager's
 * BI_Push and shows a particle and sound. Deathblow instantly kills ordinary mobs that pass a
 * series of exclusions. The combat manager and music player are fetched lazily and cached.
 */
using UnityEngine;

///This is a primary effect.
///This means we get a variable to see what we do
[System.Serializable]
public class Mod_OnCrit_Effect : Mod_OnCrit
{
	public int Stun;
	public int Slow;
	public bool SlowStacks;
	public string SlowEffectName;
	public int SlowDuration;
	public int Daze;
	public string dazeSound;
	private GameObject dazeParticle;
	
	/// <summary>
	/// Both singletons are filled on the first triggered crit and reused afterwards.
	/// </summary>
	private CombatManager cm;
	private MusicPlayer mp;
	public bool DealsDeathblow;
	public bool DeathblowReqNoArmor;
	public bool DeathblowReqNoShield;
	
	public Mod_OnCrit_Effect()
	{
		dazeSound = "event:/combat/general/timeline_pushback";
		SlowEffectName = "Crippling Shot";
		SlowDuration = 1;
	}
	public override void Event_OnCrit(InventoryItem item, Character target, float damage)
	{
		if(target)
		if( target.GetIsAlive() )
			if( RollCheck(item, Chance) )
			{
				// mp must be set here, because DoDazeParticle plays its sound through it without
				// fetching it again.
				if(!cm)	cm 	= CombatManager.GetInstance();
				if(!mp)	mp 	= MusicPlayer.GetInstance();
				
				if( Stun > 0 ) 	DoStun(target, item);
				if( Slow > 0 ) 	DoSlow(target, item);
				if( Daze > 0 ) 	DoDaze(target);
				
				// Deathblow runs last, after stun, slow and daze have been applied to the still
				// living target.
				if( DealsDeathblow) DoDeathblow(target, item);
			}	
	}
	private void DoStun(Character t, InventoryItem ite)
	{
		EFFECT_Stun newStun = t.gameObject.AddComponent<EFFECT_Stun>();
		newStun.Init(t, ite.GetOwnerCombatClone(), Stun);
	}
	private void DoSlow(Character t, InventoryItem ite)
	{
		int TURes = Slow;
		EFFECT_ModTuCosts[] tucomps = t.gameObject.GetComponents<EFFECT_ModTuCosts>();
		foreach (EFFECT_ModTuCosts ui in tucomps) 
		{
			if (ui)
			{
				// The tag includes the item's display name, so slows from items with different
				// names stay separate.
				if (ui.internal_name == "OnCrit_Slow_" + ite.GetDisplayName())
				{
					// For example, Slow 2 with an earlier matching effect of amount 3 gives 5 when
					// SlowStacks is set and 2 when it is not. The old effect is removed either
					// way, so only one remains.
					if (SlowStacks)
						TURes = (int)(TURes + ui.amount);
					ui.RemoveEffect();
				}			
			}
		}
		EFFECT_ModTuCosts newTuCost = t.gameObject.AddComponent<EFFECT_ModTuCosts>();
			newTuCost.display_name = SlowEffectName;
			newTuCost.internal_name = "OnCrit_Slow_" + ite.GetDisplayName();
			newTuCost.Init(t, ite.GetOwnerCombatClone(), TURes, SlowDuration);		
	}
	private void DoDeathblow(Character t, InventoryItem ite)
	{
			if(!t)						return;
			if(!t.GetIsAlive())			return;//no deathblow dead guys
			if(!t.GetIsMob())			return;//only for normal enemies
			if(t.GetIsBoss())			return;//no boss deathblows
			var isElite = t.gameObject.GetComponent<EFFECT_Elite>();
			if(isElite)					return;//no elite deathblows
			var isRare  = t.gameObject.GetComponent<EFFECT_Rare>();
			if(isRare)					return;//no rare deathblows
			Character myAttacker = ite.GetOwnerCombatClone();
			if (!myAttacker)			return;//Only while I'm still here
			if (DeathblowReqNoShield)
				if(t.GetIsShielded()) 	return;//Require this to affect shields
			if (DeathblowReqNoArmor)
				if(t.GetIsArmored())	return;//Require this to affect armor
			
			// The combat clone is recorded as the target's last attacker before DoDeath is called.
			t.lastAttacker = myAttacker;
			t.DoDeath();
	}
	private void DoDaze(Character t)
	{
			if(!t)						return;
			if(!t.GetIsAlive())			return;
			if(!cm)	cm 	= CombatManager.GetInstance();
			if(!cm)						return;//I need the combat in order to do this, if there's no combat, forget it!
			cm.BI_Push(t, Daze);
		
			// An empty dazeSound still shows the particle but plays no sound.
			if (dazeSound != string.Empty)
				DoDazeParticle(t, false);
			else
				DoDazeParticle(t, true);
	}	
	private void DoDazeParticle(Character t, bool isSilent)
	{		
		bool idToCheck = true;
		// The prefab is loaded only once and then kept in dazeParticle.
		if(!dazeParticle)
		{
			dazeParticle = Resources.Load("Prefabs/EFX/Effects/Abilities/Engineer/WrenchSmack_Particle") as GameObject;
		}
		// Because idToCheck is always true, only mob targets get the particle.
		if ((t) && (t.GetIsMob()==idToCheck ))
		{
			Object.Instantiate(dazeParticle, t.myHitFx.transform.position, Quaternion.identity);
		}	
		if(!isSilent)
			mp.PlayUiSound(dazeSound, t);	
	}
}
