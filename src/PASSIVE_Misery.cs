/// <summary>
/// Hidden passive that, on a critical hit against a living target while the caster lives, passes
/// both to the linked Ability_Misery; it does nothing below level 1.
/// </summary>
[System.Serializable]
public class PASSIVE_Misery : Effect
{
	public int abilityLevel;

	public float _dmgMod;

	public Ability_Misery reference;

	public PASSIVE_Misery()
	{
	}

	public override void Start()
	{
		this.isHidden = true;
		base.Start();
	}

	public override void SM_Init()
	{
		this.caster = this.gameObject.GetComponent<Character>();
	}

	public override void SM_CriticalDamage(Character t)
	{
		if (this.abilityLevel <= 0)
		{
			return;
		}
		if (this.reference !=null && this.caster != null && t != null && t.GetIsAlive() == true && this.caster.GetIsAlive() == true)
		{
			this.reference.SM_MiseryCrit(t, this.caster);
		}
	}

	public override void RemoveEffect()
	{
	}
}
