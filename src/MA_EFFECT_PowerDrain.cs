/*
 * Drains shield pips from the player side into the host. When isRare is set, the effect stays
 * hidden and does nothing unless RareSelected runs before Start; otherwise it is shown as a buff
 * and always acts. Each active update first checks whether any player has shield capacity. If one
 * does, it spawns the optional particle, removes a random amount from each player, capped by that
 * player's capacity, and restores the total to the host when restoreShields is set.
 */
using UnityEngine;

[System.Serializable]
public class MA_EFFECT_PowerDrain : Effect 
{
	public int drainMin = 1;
	public int drainMax = 1;
	public bool restoreShields = true;
	public GameObject dmgParticle;
	public float screenShake = 0.01f;
	public int shakeDuration = (int)0.2f;
	private Random Rando = new Random();
	
	public bool isRare = true;
	
	public GameObject particleBone;
	
	bool selected = false;

	public override void RareSelected(EnemyMod e)
	{
		selected = true;
		isHidden = false;
	}

	public override void Start ()
	{
		if (isRare)
		{
			if (!selected){isHidden = true;}else {isBuff = true;}
		}
		else
		{
			isBuff = true;
			selected = true;
			isHidden = false;
		}
		base.Start ();
	}

	public override float EffectUpdate ()
	{
		if (!selected)
		{}
		else
		{		
			if (!target) {target = gameObject.GetComponent<Character>();}
			
			Character[] par = CombatManager.GetInstance().GetPlayerArray();
			bool hasShield = false;
			foreach (Character p in par)
			{
				if (p && p.GetShieldCapacity() > 0)
				{
					hasShield = true;			
					break;
				}
			}
			
			if (hasShield)
			{
				if (dmgParticle)
				{
					// The particle goes on the host unless particleBone is set.
					if (!particleBone){SpawnParticle(dmgParticle, target);}
					else {SpawnParticle(dmgParticle, particleBone.transform);}
				}
				
				int c = 0;
				foreach (Character p in par)
				{
					if (p)
					{
						// The integer range excludes drainMax, so 1 and 3 give 1 or 2, and equal
						// bounds always give that value.
						int amt = Random.Range (drainMin,drainMax);
						if (amt > p.GetShieldCapacity()) {amt = (int)p.GetShieldCapacity();}
						if (amt > 0)
						{
							p.RemoveShieldPips(amt);
							p.UpdateTab();
							Random.seed += 1;
							c += amt;
						}
					}
				}
				
				if (restoreShields && c > 0) {target.RestoreShields(c, false);}
				
				// Returns 1 when shields were present to drain, and 0 otherwise.
				return 1;
			}
			return 0;
		}
		return 0;
	}
}
