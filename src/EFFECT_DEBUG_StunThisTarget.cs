using UnityEngine;

/// <summary>
/// Inspector-driven stun: ticking trigger adds a fresh EFFECT_Stun to the target each time.
/// </summary>
[System.Serializable]
public class EFFECT_DEBUG_StunThisTarget : Effect {

	public bool trigger = false;

	// Update is called once per frame
	public override void Update () {

		if (trigger)
		{
			// Cleared first so the stun fires once per tick, even when no target is found.
			trigger = false;

			if (!target)
			{
				target = this.gameObject.GetComponent<Character>();

				if (!target)
				{
					Debug.Log("DEBUG STUN not triggered: no Character component found ");
					return;
				}
			}

			// Default stun amount
			if (amount <= 0)
			{
				// A zero or negative amount falls back to 250.
				amount = 250;
			}

			// Target is the caster of this debug stun effect
			caster = target;

			// A new component is added per trigger; repeated triggers stack separate stun effects.
			EFFECT_Stun scriptStun = target.gameObject.AddComponent<EFFECT_Stun>();
			scriptStun.Init(target, caster, (int)amount);
		}
	}
}
