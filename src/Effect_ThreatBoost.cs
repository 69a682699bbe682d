/*
 * Holds a threat multiplier, threatMod, and builds a percent description from it. The int Init
 * converts to float and forwards; EffectUpdate counts a non-persistent duration down and removes
 * the effect at zero.
 */
using UnityEngine;
using Random=UnityEngine.Random;

[System.Serializable]
public class EFFECT_ThreatBoost : Effect
{
	public float threatMod;
	public EFFECT_ThreatBoost() {}
	
	override public void Start()
	{
		if(!isHidden)
		{
			RefreshDescription ();
			// When all four flags start false, only the first check fires, so the effect is shown
			// as a buff by default.
			if(!isDebuff && !showAsDebuff && !isBuff) 	showAsBuff = true;
			if(!isDebuff && !showAsDebuff && !showAsBuff) isBuff = true;
			if(!isBuff && !showAsDebuff && !showAsBuff) isDebuff = true;
			if(!isBuff && !isDebuff && !showAsBuff) showAsDebuff = true;
		}
		base.Start();
	}	
	override public void Init(Character c, Character t, int a, int dur)
	{
		Init (c, t, (float)a, dur);
	}
	override public void Init(Character c, Character t, float a, int dur)
	{
		caster = c;
		target = t;
		threatMod = a;
		if(!isHidden && display_description == string.Empty)
		{
			// threatMod 0.25 reads "increased by 25%", and -0.1 reads "decreased by 10%"; zero
			// falls into the decreased branch.
			if(threatMod > 0)
				display_description = "Threat increased by " + Mathf.Round(Mathf.Abs(threatMod)*100) + "%. ";
			else
				display_description = "Threat decreased by " + Mathf.Round(Mathf.Abs(threatMod)*100) + "%. ";
		}
		// Records the built text, or the one given beforehand, as origDescription.
		origDescription = display_description;
	}
	override public float EffectUpdate()
	{
		if(!isPersistent)
		{
			duration --;
			if(duration <= 0)
				RemoveEffect();
		}
		return 0;
	}
	override public void RemoveEffect()
	{
		Destroy(this);
	}
}
