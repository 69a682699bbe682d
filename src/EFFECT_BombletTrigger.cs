/*
 * Hidden effect on each target that keeps BombletControl.BombUpdate ticking while the control has
 * live or queued bombs. RemoveEffect only sets isDestroyed, which stops further ticks.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_BombletTrigger : Effect 
{
	public float bombUpdateDelay = 0.1f;
	
	public BombletControl reference;
	
	public bool isDestroyed;

	public override void Start ()
	{
		isHidden = true;
		base.Start();
	}

	public override float EffectUpdate ()
	{
		if (isDestroyed)
			return 0;
		if (reference && reference.HasBombs())
		{
			reference.BombUpdate(1);
			return bombUpdateDelay;
		}
		return 0;
	}

	public override void RemoveEffect ()
	{
		if (isDestroyed == false)
			isDestroyed = true;
	}
}
