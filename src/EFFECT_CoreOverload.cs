/*
 * A hidden effect that, only if picked as a rare mod, gives its owner a one-time persistent
 * damage-caused buff once health would fall to a fraction of max, then removes itself.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_CoreOverload : Effect 
{
	public float activateAt = 0.9f;
	private bool activated;
	public float dmgBoost = 0.25f;
	public GameObject dmgParticle;
	public float screenShake = 0.02f;
	public int shakeDuration = 0;
	public string buffName = string.Empty;
	
	private bool selected;
	
	
	public override void RareSelected(EnemyMod e)
	{
		selected = true;
		isHidden = false;
	}
	
	
	public override void Start()
	{
		if(!selected)isHidden = true;
		base.Start();
	}
		
	
	public override void SM_TookDamage(int amount)
	{
		if(!selected)return;
		if(activated)return;
		
		if(target==null)target = gameObject.GetComponent<Character>();
		// Tests health minus this hit against the threshold: with activateAt 0.9 and max 100, 100
		// - 15 = 85 <= 90, so it fires.
		if(target.GetHealth() - amount <= target.GetMaxHealth()*activateAt)
		{
			activated = true;
			isHidden = false;
			isBuff = true;
			var ef = target.gameObject.AddComponent<EFFECT_ModDamageCaused>();
			ef.display_name = buffName;
			ef.Init(target, target, dmgBoost, 1);
			ef.isPersistent = true;
			if(dmgParticle != null)ef.SpawnParticle(dmgParticle, target);
			if(display_name!=string.Empty)CombatManager.GetInstance().CreateMessage(target.GetName()+" gains "+buffName+"!", 2f);
			RemoveEffect();
		}
	}
}
