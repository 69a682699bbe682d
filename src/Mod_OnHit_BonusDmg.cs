using UnityEngine;

[System.Serializable]
public class Mod_OnHit_BonusDmg : Mod_OnHit
{
	public string dmgSource;
	public bool dmgPrimary;
	public bool dmgAdjacent;
	public ElementType dmgType;
	public float dmgMod;
	public bool randomTarget;
	public bool canHitOrigin;
	public int dmgDuration;
	public bool effectStacks;
	public bool effectIsPersistent;
	public GameObject effectParticle;

	private Character target_right;
	private Character target_left;

	private CombatManager cm;

	public Mod_OnHit_BonusDmg()
	{
		dmgSource = "Shredder";
		dmgPrimary = true;
		dmgType = ElementType.Physical;
		dmgMod = 0.1f;
	}

	public override void Event_OnHit(InventoryItem item, Character target, float damage)
	{
		if(RollCheck(item, Chance))
		{
			// With randomTarget set, the target can become null when the pick lands on the
			// original and canHitOrigin is off, and then nothing is dealt.
			if(randomTarget){
				target = GetRandomTarget(target);
			}
			if(target)
			{
				float dmg = damage * dmgMod;
				if(dmg < 1){
					dmg = 1;
				}

				//damage
				if(dmgDuration <= 0)
				{
					if(dmgPrimary)
					{
						DamageTarget(target, dmg, item);
					}
					if(dmgAdjacent)
					{
						// Slots 3 and 4 have only a right-hand neighbour, so the left target
						// is cleared for them.
						SetAdjacentTargets(target);
						DamageTarget(target_right, dmg, item);
						DamageTarget(target_left, dmg, item);
					}
				}
				else
				{
					if(dmgPrimary)
					{
						DotTarget(target, dmg, item);
					}
					if(dmgAdjacent)
					{
						SetAdjacentTargets(target);
						DotTarget(target_right, dmg, item);
						DotTarget(target_left, dmg, item);
					}
				}
				//damage

			}
		}
	}

	public virtual Character GetRandomTarget(Character target)
	{
		if(!target){return null;}

		if(!cm){cm = CombatManager.GetInstance();}

		Character target_empty = target;
		target_empty = cm.GetRandomMob(target);

		if(target_empty == target)
		{
			if(!canHitOrigin)
			{
				return null;
			}
		}

		return target_empty;
	}
	void SetAdjacentTargets(Character t)
	{
		if(!t){return;}
		if(!t.GetIsMob()){return;}

		int ti = t.GetSlotId();

		if(!cm){cm = CombatManager.GetInstance();}

		// Slot layout: 0 sits between 1 and 2, 1 and 3 lie on one side, 2 and 4 on the other.
		switch (ti)
		{
			case 0:
				target_right = cm.GetMobInSlot(1); //right
				target_left = cm.GetMobInSlot(2); //left
			break;
			case 1:
				target_right = cm.GetMobInSlot(3); //right
				target_left = cm.GetMobInSlot(0); //left
			break;
			case 2:
				target_right = cm.GetMobInSlot(0); //right
				target_left = cm.GetMobInSlot(4); //left
			break;
			case 3:
				target_right = cm.GetMobInSlot(1); //right
				target_left = null;
			break;
			case 4:
				target_right = cm.GetMobInSlot(2); //right
				target_left = null;
			break;
		}
	}

	void DamageTarget(Character t, float dmg, InventoryItem item)
	{
		if(!t){return;}
		if(!t.GetIsAlive()){return;}

		t.SetDamageSource(dmgSource);
		t.TakeDamage(item.GetOwnerCombatClone(), dmg, dmgType);
	}
	void DotTarget(Character t, float dmg, InventoryItem item)
	{
		if(!t){return;}
		if(!t.GetIsAlive()){return;}

		//check for a preexisting dot of this type on the target
		//if other dots are found with the same internal name, then the current damage they deal can be added to the new total
		float totalDamage = dmg;
		var dotComponentsOnTarget = t.gameObject.GetComponents<EFFECT_Generic_DoT>();
		foreach (EFFECT_Generic_DoT eff in dotComponentsOnTarget)
		{
			if(eff)
			{
				// The owner's name plus the source identifies this mod's DoT. Any match is
				// removed, and with effectStacks on its remaining amount is added to the new
				// total.
				if(eff.internal_name == item.GetOwnerCombatClone().GetName()+"_"+dmgSource)
				{
					if(effectStacks){
						totalDamage += eff.amount;
					}
					eff.RemoveEffect();
				}
			}
		}
		//create the effect
		EFFECT_Generic_DoT effect = t.gameObject.AddComponent<EFFECT_Generic_DoT>();
		effect.internal_name = item.GetOwnerCombatClone().GetName()+"_"+dmgSource; //name should be unique - this is how preexisting effects are detected
		effect.display_name = dmgSource;
		effect.elementType = dmgType;
		effect.myParticle = effectParticle;
		effect.isPersistent = effectIsPersistent;
		//create the effect ^

		if(!effectIsPersistent)
		{
			// dmg is split across turns here, but Init is given totalDamage, so the split value
			// does not reach the effect.
			dmg /= dmgDuration;
			if(dmg < 1)
			{
				dmg = 1;
			}
		}
		effect.Init(t, item.GetOwnerCombatClone(), totalDamage, dmgDuration);
	}
}
