using UnityEngine;

// Passive that prepares the ninja to dodge, hit critically, and when using certain AoE first quickstrike
[System.Serializable]
public class PASSIVE_DeadlyStrikes : Effect
{	
	public int _chance;
	public int abilityLevel;
    
	public float _critDmg; // crit bonus to add
	public float dmgBoost;
    
	public int lightMod;
	private bool doPairedMiss;
	public int pairedMod;
	private int stackMod;
	public float heavyMod;
	private float heavyCrit;
	private bool critApplied;

	public Item_Weapon casterWeapon; // reference to caster's weapon
	
	// temporary effects that get destroyed by the next quickstrike
	public EFFECT_ModDodge dodge;
	public EFFECT_ModDamageCaused booster;



	public PASSIVE_DeadlyStrikes()
	{
	}

    // set up the weapon based modifiers of the caster
    public override void SM_Init()
    {
    	if(abilityLevel == 0)
			return;

		// Destory existing effects in case they equip a new weapon
		if(dodge)
			dodge.RemoveEffect();

		if(caster == null)
			caster = gameObject.GetComponent<Character>();
		
		if(!caster.GetIsAlive())
			return;
		
		casterWeapon = caster.Inventory.GetWeapon();
		stackMod = 0;
		//reset for gear changes
		if(heavyCrit > 0)
			caster.UpdateCritMod(-heavyCrit, 0);
		heavyCrit = 0;
		doPairedMiss= false;
		//set critical amount at level 3
		if(critApplied)
			caster.UpdateCritMod(0, -_critDmg);
		critApplied = abilityLevel >= 3;
		if(critApplied)
			caster.UpdateCritMod(0, _critDmg);

		if(casterWeapon == null)
			casterWeapon = caster.Inventory.GetWeapon();

		// Check for weapon type and set up mods accordingly
		if(casterWeapon.SubType == Item_Weapon.SubTypeCategory.Multishot)
			doPairedMiss = true; //special paired shots stuff
				
		if(casterWeapon.SubType == Item_Weapon.SubTypeCategory.Heavy)
		{
			// add the heavy weapon crit amount once at the start of combat
			heavyCrit = heavyMod;
			caster.UpdateCritMod(heavyCrit, 0);
		}
    }

    // Special triggers to be used with paired shots
    public override void SM_Missed(Character tar)
	{
		if(doPairedMiss)
		{
			if(stackMod > 0)
				caster.UpdateHitChanceMod(-stackMod);
		
			stackMod += pairedMod;
			caster.UpdateHitChanceMod(stackMod);
		}
	}

	public override float EffectUpdate()
	{
		return 0;	
	}

	// At the end of the turn, remove the bonus from paired misses
	public override void SM_EffectLateUpdate()
    {
        if(stackMod > 0)
		{	
			caster.UpdateHitChanceMod(-stackMod);
			stackMod = 0;
		}
    }

	/// <summary>
	/// Crits add one combo point to the target; basic weapons grant one evasion effect if none
	/// exists, and Deadly Focus replaces any earlier copy.
	/// </summary>
	public override void SM_CriticalDamage(Character target)
	{
		if(abilityLevel <= 0)
			return; // do nothing at level 0
		
		// Make target vulnerable by adding a combo point
		if(target && target.GetIsAlive())
			AddComboPoint(target, caster, 1);
		
		// Add effects to the caster if they're healthy
		if(caster && caster.GetIsAlive())
		{
			//evasion if "light" (category of weapon)
			if(casterWeapon.SubType == Item_Weapon.SubTypeCategory.Basic)
			{
				if(!dodge) //evasion doesn't exist
				{
					dodge = caster.gameObject.AddComponent<EFFECT_ModDodge>();
					dodge.display_name = "Evasion";
					dodge.Init(caster, caster, lightMod, 1);
				}
			}
		
			if(dmgBoost > 0)
			{
				if(booster) //Deadly Focus already exists
					booster.RemoveEffect();
			
				booster = caster.gameObject.AddComponent<EFFECT_ModDamageCaused>();
				booster.display_name = "Deadly Focus";
				booster.Init(caster, caster, dmgBoost, 2);
			}
		}
	}
	
	/// <summary>
	/// At level 0 SM_Init added nothing, so there is nothing to undo.
	/// </summary>
	public override void RemoveEffect()
	{
		if(abilityLevel == 0)
			return;
		
		if(caster)
		{
			if(critApplied)
				caster.UpdateCritMod(0, -_critDmg);
		
			if(heavyCrit > 0)
				caster.UpdateCritMod(-heavyCrit, 0 );
		
			if(stackMod > 0)
			{
				caster.UpdateHitChanceMod(-stackMod);
				stackMod = 0;
			}
		}
		
		stackMod = 0;
		heavyCrit = 0;
		critApplied = false;
		doPairedMiss= false;
	}

	// add the caster's combo point
	private int AddComboPoint(Character target, Character caster, int amount)
    {
    	var _comboFx = ComboCheck(target, caster);
        _comboFx.AddComboPoint(amount);
        return _comboFx.GetComboPointsOnTarget(target, caster);
    }
    //searches for a comboeffect
    private EFFECT_ComboPoint ComboCheck(Character target, Character caster)
    {
        EFFECT_ComboPoint _comboFx=null;
        
            _comboFx = target.gameObject.GetComponent<EFFECT_ComboPoint>();
            if(_comboFx == null)
            {
                _comboFx = target.gameObject.AddComponent<EFFECT_ComboPoint>();
                _comboFx.Init(caster);
            }
            
        return _comboFx;
    }
}
