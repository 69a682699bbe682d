/*
 * Marks a character as summoned and hides the effect unless HideSummon is cleared. Calling
 * RemoveEffect does nothing.
 */
using UnityEngine;
using Random=UnityEngine.Random;

[System.Serializable]
public class EFFECT_Summoned : Effect
{
	public bool HideSummon;
	
	public EFFECT_Summoned() {HideSummon = true;}
		
	override public void Start()
	{
		if(display_name == string.Empty) display_name = "Summoned";
		if(HideSummon) isHidden = true;
		base.Start();
	}
	override public void RemoveEffect()
	{
		
	}
}
