/*
 * Deals damage over time. Init records the target, the caster, and any positive damage and
 * duration, and sets a 0.5 delay. Start rounds damage to at least 1, marks the effect a debuff,
 * names it Poison by default and builds the description. Each update lowers duration, applies one
 * tick and removes the effect at zero, returning the delay. The rename in Start reads target,
 * while ticks use _target, which falls back to the host Character.
 */
using UnityEngine;

[System.Serializable]
public class MA_EFFECT_DoT : Effect {
	
	#region Modifier Variables

	public Character _caster = null;
	public Character _target = null;	
	public float damage = -1;
	public bool hitsShields = false;
	public bool hitsArmor = false;
	public bool hitsHealth = true;
	public bool canCrit = false;
	public int critChance = 0;
	public string attachBone;

	#endregion
	
	int stackCount = 0;
	
	public override void Start ()
	{
		// Rounding happens before the floor of 1, so 2.4 becomes 2 and 0.3 becomes 0 and then 1.
		damage = Mathf.Round(damage);
		if (damage < 1) {damage = 1;}
		
		isDebuff = true;
		
		if(display_name == string.Empty){display_name = "Poison";}
		// For Prototype or Riggo player classes, or a non-player named Bolty, Bleed reads as Leak
		// and Bleeding as Leaking.
		if (display_name == "Bleed" || display_name == "Bleeding")
		{
			if (target)
			{
				if (target as PlayerCharacter)
				{
					if ((target as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.Prototype || (target as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.Riggo)
					{	if (display_name == "Bleed") {display_name = "Leak";} else {display_name = "Leaking";}	}
				}
				else if (target.GetName() == "Bolty")
				{	if (display_name == "Bleed") {display_name = "Leak";} else {display_name = "Leaking";}	}
			}
		}
		
		Refresh();
		
		base.Start();
	}
	
	void Refresh()
	{
		display_description = "Deals "+damage+" "+elementType+" damage each turn";
		
		// Persistent or zero-duration effects leave out the turn count; with duration 1 the text
		// ends in "for 1 turn.", without the plural s.
		if (!isPersistent && duration > 0)
		{
			display_description += " for "+duration+" turn";
			if (duration > 1){display_description += "s";}
		}
		
		display_description += ".";
	}

	public override void Init(Character tar, Character cas)
	{
		// Zero damage and duration mean the configured values are kept.
		Init(tar, cas, 0, 0);
	}

	public override void Init(Character tar, Character cas, int d, int dur)
	{
		Init (tar,cas, d*1.0f, dur);
	}

	public override void Init(Character tar, Character cas, float d, int dur)
	{
		_target = tar;
		_caster = cas;
		
		if (!_target) {_target = gameObject.GetComponent<Character>();}
		
		if (d > 0) {damage = d;}
		
		if (dur > 0) {duration = dur;}
		
		_effectDelay= 0.5f;
	}
	
	public override float EffectUpdate ()
	{
		if (!_target) {_target = gameObject.GetComponent<Character>();}
		// Duration drops before each tick, so a duration of 3 gives three ticks, the last followed
		// by removal.
		duration--;
		
		ApplyEffectDamage();
		
		if (duration <= 0)
		{
			RemoveEffect();
			return _effectDelay;
		}
		
		Refresh();
		return _effectDelay;
	}
	
	void ApplyEffectDamage()
	{
		
	if (_target == null)
	{
		RemoveEffect();
		return;
	}
	
	if (_target.GetIsAlive() == false)
	{
		RemoveEffect();
		return;
	}
	
	bool isCrit = false;
	
		if (canCrit == true)
		{
			// The integer roll covers 1 to 99 and the target's crit resistance is added to it.
			// With critChance 20 and resistance 5, only rolls of 1 to 15 crit.
			int Check = (int)(Random.Range(1,100) + _target.GetCritResistance());
			
			if (Check <= critChance)
			{
				isCrit = true;
			}
		}
	
	
		// Attributes the tick to this effect's display name, such as Poison.
		_target.SetDamageSource(display_name);
		
		_target.TakeDamage_OverTime( _caster, damage, isCrit, hitsShields, hitsArmor, elementType);
	}

	public override void RemoveEffect ()
	{
		Destroy(this);
	}
}
