/*
 * Ties the host's life to another mob found by internal name. FindLink takes the first living mob,
 * other than the host, whose internal name matches; if none is found, the host is killed and the
 * effect removed. Each update kills the host once the linked mob is dead, or once its health drops
 * to a positive activateAtHealth or below.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_Lifelink : Effect {

	#region Modifier Variables
	
	public string internalNameToLinkTo;	
	public int activateAtHealth;
	#endregion
	
	#region Unity Functions

	public override void SM_Init()
	{
		FindLink();
	}
	
	public virtual void FindLink ()
	{
		// A link that is still alive is kept, so the calls from both SM_Init and Start don't
		// rescan the mob list.
		if (target && target.GetIsAlive()) {return;}
		if (!caster) {caster = gameObject.GetComponent<Character>();}
		if (!caster){return;}
		
		foreach (Character c in CombatManager.GetInstance().GetMobArray())
		{
			if (c && c != caster && c.GetInternalName() == internalNameToLinkTo && c.GetIsAlive())
			{
				target = c;
				break;
			}
		}
		
		if (!target)
		{
			LifelinkDied();
		}
	}
	
	void LifelinkDied()
	{
		if (caster && caster.GetIsAlive())
		{
			caster.SetHealth(0);
			caster.DoDeath();
		}
		RemoveEffect();
	}
	
	public override void Start ()
	{
		FindLink();
		if (isHidden) { return; }
		base.Start();
	}
	
	public override float EffectUpdate ()
	{	
		if (target && target.GetIsAlive())
		{
			if (activateAtHealth > 0 && target.GetHealth() <= activateAtHealth)
			{
				LifelinkDied();
				return 1;
			}
			// Returns 0.1 while the link holds and 1 after the host has been killed.
			return 0.1f;
		}
		else
		{
			LifelinkDied();
			return 1;
		}
	}
	
	

	#endregion
}
