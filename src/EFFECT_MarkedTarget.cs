/*
 * Flare debuff. SM_Init lowers the target's crit resistance by crit and its dodge by dodge,
 * HitCheckOn reports acc for hit checks, and RemoveEffect reverses both changes and signals the
 * flare with SM_SmokeOff.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_MarkedTarget : Effect 
{
	public int acc;
	public float crit;
	public int dodge;
	
	public GameObject flareEffect;
	
	public Ability_MarkTarget reference;

	public override void Start ()
	{
		isDebuff = true;
		display_name = "Flare";
		Refresh();
		base.Start();
	}

	void Refresh ()
	{
		display_description = "Chance to be hit increased by " + acc + "%.\n";
		display_description += "Chance to be critically hit increased by " + Mathf.Round(crit*100) + "%.\n";
		// Abs shows the dodge figure as a magnitude, whatever its sign.
		display_description += "Chance to dodge decreased by " + Mathf.Abs(dodge) + "%." ;
		display_description += "\n" + duration + " turn duration. ";
	}

	public override void RemoveEffect ()
	{
		target.UpdateCritResistanceMod(crit);
		target.UpdateDodgeMod(dodge);
		if (flareEffect)
			flareEffect.SendMessage("SM_SmokeOff", this, SendMessageOptions.DontRequireReceiver);
		Destroy(this);
	}
	
	public override int HitCheckOn (Character t, Character c)
	{
		return acc;
	}

	public override void SM_Init ()
	{
		target.UpdateCritResistanceMod(-crit);
		target.UpdateDodgeMod(-dodge);
	}
	
	public override float EffectUpdate ()
	{
		// One turn passes per update; at zero the effect removes itself after the description has
		// been refreshed.
		duration--;
		Refresh();
		if (duration <= 0)
			RemoveEffect();
		return 0;
	}
}
