/*
 * When doPush is set, this pushes the effect's target, defaulting to the Character on this object,
 * by pushAmount through CombatManager's push coroutine. The coroutine runs on this component, and
 * the push is logged.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_DEBUG_PUSH : Effect
{
	public int pushAmount = 50;
	public bool doPush = false;

	private CombatManager cm;
	
	// Update is called once per frame
	public override void Update ()
	{
		if (doPush)
		{
			// The flag clears before any check, so a request with no target or no CombatManager is
			// dropped rather than retried.
			doPush = false;
			if (!target)
			{
                target = this.gameObject.GetComponent<Character>();
                if (!target) return;
			}

            if (!cm) cm = CombatManager.GetInstance();

			if (cm)
			{
				// Push target
				StartCoroutine(cm.BI_Push(target, pushAmount, false));
				Debug.Log("Pushing " + target + " for " + pushAmount + " TU");
			}
		}
	}
}
