/// <summary>
/// Only stores public fields; RemoveEffect is overridden empty, so removal neither destroys this
/// component nor undoes anything.
/// </summary>
[System.Serializable]
public class PASSIVE_BuiltRealGood : Effect
{
	public int level;

	public Character master;

	public float healthMin;

	public float heal;

	public float _dmgMod;

	public float dmgShield;

	public float berserk;

	public Ability_BuiltRealGood reference;

	public float regen;

	public PASSIVE_BuiltRealGood()
	{
	}

	public override void RemoveEffect()
	{
	}
}
