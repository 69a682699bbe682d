using System;
using UnityEngine;
using Boo.Lang;

/// <summary>
/// EFFECT modify health : Health mod buff or debuff
/// </summary>
[Serializable]
public class EFFECT_ModHealth : Effect {
	public float healthBoost;
	public bool useHpMax;
	public bool DEBUG_Log;
	[HideInInspector]
	public Character Target;
	
	public EFFECT_ModHealth () {
	}
	
	// OVERRIDE
	// called before startup so that we don't have to attach health mod twice
	override
	public void Init ( Character c, Character ch, float h, int dur ) {
		Target = c;
		healthBoost = h;
		ActivateHealthMod();
	}

	// Method: applies the health mod to the target
	virtual
	public void ActivateHealthMod() {
		isHidden = true;					// IMPORTANT: Hide from UI boxes
		if (!Target)
			Target = this.gameObject.GetComponent<Character>();

		// Caps the boost at -90% so max health keeps at least a tenth of its base; e.g. -1.5
		// becomes -0.9.
		if ( healthBoost < -0.9f )			// handle health mod which would result in < -90%
		{
			Debug.Log ( "Alert! HealthMod was activated on " + this.gameObject + " and would result in < -90% health : capping at -90%");
			healthBoost = -0.9f;
		}

		// round normally during calculation to get proper %
		if (!useHpMax)
		{
			// Scales from hP_base, so stacked mods add linearly: base 100 with 0.2 adds 20 each
			// time.
			Target.hP_max += (int)Mathf.Round ( Target.hP_base * healthBoost);
			Target.hP_current += (int)Mathf.Round ( Target.hP_base * healthBoost);
		}
		else
		{
			// Both gain the boost of the max before it is raised: max 100 at 0.5 gives max and
			// current +50.
			Target.hP_current += (int)Mathf.Round ( Target.hP_max * healthBoost);
			Target.hP_max += (int)Mathf.Round ( Target.hP_max * healthBoost);
		}

		// Keeps both values at least 1 so a large debuff never leaves the target at zero health.
		if ( Target.hP_max < 1 )
			Target.hP_max = 1;
		if ( Target.hP_current < 1 )
			Target.SetHealth(1);
		
		// update healthbar for affected character
		if (Target)
			Target.UpdateTabImmediate();
		
		if (DEBUG_Log)
			Debug.Log ( "max health of " + Target + " changed by " + Mathf.Round(healthBoost*100) + "% to " + Target.hP_max, this.gameObject);
	}
		
	
	// OVERRIDE: Start
	// Modify Start to prevent UI alerts getting added if isHidden flag is used
	override
	public void Start() {
		// Hidden health mods skip base.Start so they add no UI alert.
		if (!isHidden)
			base.Start ();
	}
}
