/*
 * A shot whose hit deals damage only if attackDealsDamage is set, and then rolls to apply a named
 * syndrome to the hit character.
 */
using UnityEngine;

[System.Serializable]
public class MA_SyndromeAttack : MA_Shoot_Generic 
{
	public bool attackDealsDamage = true;
	public string syndromeInternalName = string.Empty;
	public int applyChance = 100;

	protected override void HitTarget(Character t, Character c)
	{
		if(attackDealsDamage)
			base.HitTarget(t, c);

		// Random.Range(1, 101) yields 1 to 100, so applyChance 100 always applies and 0 never
		// does.
		if(Random.Range(1, 101) <= applyChance)
			ApplySyndrome(syndromeInternalName, c);
	}
	
	public override void CastEvent ()
	{
		if(!IsActive) {
			return;
		}
		
		DoAttackParticle();
	}
}
