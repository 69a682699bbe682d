/*
 * One-shot effect that, on its first update or continued turn, queues amount as junk regeneration
 * on a living target's PASSIVE_EngineerJunk and then destroys itself in every case.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_GiveJunk : Effect
{
	public override float EffectUpdate()
	{
		bool alive = true;
		if (!target)
		{
			target = gameObject.GetComponent<Character>();
		}
		if ((bool)target && target.GetIsAlive() == alive)
		{
			target.gameObject.GetComponent<PASSIVE_EngineerJunk>().RegenJunk((int)amount);
		}
		Destroy(this);
		return 0f;
	}

	public override float ContinueTurn()
	{
		return EffectUpdate();
	}
}
