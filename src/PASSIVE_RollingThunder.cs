using UnityEngine;

[System.Serializable]
public class PASSIVE_RollingThunder : MonoBehaviour {
	public Character character;

	public float _dmgMod_boost;
	public float critBoost;
	public float critBoostMax = 1;

	public int abilityLevel;
	public Ability_RollingThunder reference;

	/// <summary>
	/// Kept as a field only, never read.
	/// </summary>
	private bool stealthChecked=false;	// no longer used
	public bool inStealth;				// set to true when in stealth

	GameObject particleThunder;
	EFFECT_ModCrit thunderEffect;// crit boost effect on this character
	
	public float critBonusDmg;
	int critCounter=0;

	public void SM_Init()
	{
	
    	character = gameObject.GetComponent<Character>();
    	
    	// instantiate the ParticleContainer
    	if(particleThunder == null)
	        particleThunder = Resources.Load("Prefabs/EFX/Effects/Abilities/Ninja/RollingThunder/RollingThunder_Tab_Particle", typeof(GameObject)) as GameObject;
        	

        
    }
    public virtual void SM_EndTurn()
    {
    	_dmgMod_boost = 0;
    }

    //keep track if in stealth
    public virtual float EffectUpdate()
    {
    	inStealth = character.GetIsVanish();
    	return 0;
    }
    /// <summary>
    /// The crit effect is removed every late update and rebuilt by the next damaging hit with the
    /// accumulated boost.
    /// </summary>
    public virtual void SM_EffectLateUpdate()
    {
    	if(thunderEffect)
    		thunderEffect.RemoveEffect();
	}
	
	public virtual void RemoveEffect()
    {
    	
    }

    /// <summary>
    /// Zzzap starts at level 3; level 4 and above also fires ThirdRail on every third crit when
    /// critBonusDmg is positive.
    /// </summary>
    public virtual void SM_CriticalDamage(Character t)
	{
		if(abilityLevel <= 2)
			return;
		// Apply effect that makes their next attack an AOE 
		if(reference)
			reference.Zzzap(t, character);
		//skip rest of function if level 3
		if(abilityLevel <= 3)
			return;

		//Check if effect
		if(critBonusDmg > 0)
		{
			critCounter ++;
			
			if(critCounter >= 3)
			{
				critCounter = 0;
				if(reference)
				{
					Debug.Log ("3rd crit damage!");
					reference.ThirdRail(t, character);
				}
				
			}
		}
	}
	
	
	/// <summary>
	/// Only counts hits made during this character's own active turn; other damage, such as
	/// counters, is ignored.
	/// </summary>
	public virtual void SM_DamagedTarget(Character target)
	{
		
		if(abilityLevel <= 0)
			return;
		
		if(character)
		{
			if(!character.GetIsAlive())
				return;
			
			if(CombatManager.GetInstance().GetActiveCharacter() != character)
				return;
		}
		
		//remove the current version of the passive
		var _effects = character.gameObject.GetComponents<EFFECT_ModCrit>();
		foreach(var item in _effects)
		{
			if(item && item.internal_name == "CyberninjaRollingThunder")
			{
				item.RemoveEffect();
				break;
			}		
		}

		// add critboost up to max
		_dmgMod_boost += critBoost;
		if(_dmgMod_boost >= critBoostMax)
			_dmgMod_boost = critBoostMax;
		
		//play particle and sound
		if(reference)
		{
			StartCoroutine(reference.CreateParticleOnTab(particleThunder, character));
		    reference.PlaySound("event:/abilities/cyber_ninja/rolling_thunder");
		}
        //The damage mods should be permanent, since if the character moves away
        // and comes back with rolling thunder then the dmg mods should stack
        // but it should be an infinite duration and removed at the end of combat
        thunderEffect = character.gameObject.AddComponent<EFFECT_ModCrit>();
        // assign it an internal name. This will allow us to find it and remove it if it's modded
        thunderEffect.internal_name = "CyberninjaRollingThunder";
        thunderEffect.display_name = "Rolling Thunder";
        thunderEffect.isPersistent = true;
        thunderEffect.Init(character, character, _dmgMod_boost, 1);
	}	
	
	public virtual void Main(){}
}
