/*
 * Temporary stun resistance whose percent is clamped to 0–100 on every Start. IncomingStun feeds
 * that percent into EFFECT_Stun's resistance sum, and EffectUpdate counts duration down and
 * destroys the component at zero.
 */
using UnityEngine;
using Random=UnityEngine.Random;

[System.Serializable]
public class EFFECT_StunResistPerm : Effect //stunresist
{
	public int resist;
	
	override public void Start()
	{
		resist = Mathf.Clamp (resist, 0 , 100);
		if(display_name == string.Empty) display_name = "Stun Resist";
		display_description = "Resistance to Stun effects increased " + resist + "%.";
		showAsBuff = true;
		base.Start();
	}
	override public int IncomingStun(EFFECT_Stun e)
	{
		return resist;
	}
	override public float EffectUpdate()
	{
		if(duration > -1)
		{
			duration --;
			if(duration <= 0) Destroy(this);
		}
		return 0;
	}
}
