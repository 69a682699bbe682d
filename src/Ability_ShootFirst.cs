using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Ability_Shootfirst.cs is a custom ability script created for the Gunslinger - please do not implement other abilities using this script
// it is the first 'ability' as a passive, and you can use this as a starter script for a new ability.

//implement as a passive ability
[System.Serializable]
    public class Ability_ShootFirst : Ability {
    
	//the actual passive effect code is stored in 'PASSIVEEFFECT_ShootFirst.cs'
	private PASSIVE_ShootFirst _passiveEffect;
	
    private int _chance;
    private float _initMod;
    private float _dmgBoost = 0.1f;
    private float _dmgNerf = 0.5f;
    private float _critBoost = 0.2f;
    
    public float shootDmg; //temp var that is ony used for setting HUD display / execute() shoot damage, gets recalculated
    						//from the shooter weapon private stats

    public override void Init()
    {
    	//base name of this ability - copy case exactly how you want to see it in text.
        _name = "Shoot First";
      	//text to tell the player about any requirements for using the ability
		_useReqMetText = "Requires Pistol";
		//set to true if you want this ability to show a gunslinger-class trait icon indicator
		_isGunslingerAbility = true;
        //IsPassive = true means this ability will not actually add itself to the combat turn, but just hook into
        //the systems that require it
        IsPassive = true;
        //works
        _useCasterWeapon = true;

        //base stat setup, recalled at every level-up
        SetLeveledStats(PointsInvested());
    }

    public override void SetLeveledStats(int points)
    {
        switch (points)
        {
            //understand this level is also when the ability is unlocked, so set any base stats here           
            case 0: case 1:
                //30% chance to attack first in an exchange.
                _chance = 30;
                //-25% reduction to initiative.
                _initMod = .25f;
                //-20% damage penalty when initiating an attack.
                _dmgNerf = .8f;
                break;

            case 2:
                _chance = 40;
                _initMod = .5f;
                _dmgNerf = .9f;
                break;

            case 3:
                _chance = 50;
                _initMod = .75f;
                _dmgNerf = 1f;
                break;
        }
        UpdatePassive();
    }

    public override void UpdatePassive()
	{			
		// When the owner is missing, only an error is logged. The assignments below still run,
		// against any previously cached effect.
		if (_owner == null)
			Debug.LogError("Owner is null!");
		else if (_passiveEffect == null)
		{	//sometimes the checks are funny, be safe!
			// The existing component is reused before a new one is added, so repeated level-ups
			// never stack duplicate passives.
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_ShootFirst>();
			if (_passiveEffect == null)
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_ShootFirst>();
		}
		if (_passiveEffect == null)
			return;
		//update passive effect values
		_passiveEffect.abilityLevel = PointsInvested();
		// _chance is a whole percentage, 30 to 50, not a 0-1 fraction.
		_passiveEffect._chance = _chance;
		//make this minus b/c it will be added to other bonus init by Character.cs
		_passiveEffect.InitMod = -_initMod;
		_passiveEffect._dmgBoost = _dmgBoost;
		// _dmgNerf is a damage multiplier, 0.8 to 1.0 by rank, not a penalty amount. At rank 3 it
		// is full weapon damage.
		_passiveEffect.dmgMod = _dmgNerf;
		_passiveEffect.reference = this;
		// ignoreThreat is only ever set to true here. Lowering the rank later does not clear it.
		if (PointsInvested() >= 2)
			_passiveEffect.ignoreThreat = true;
	}

    public override string GetDescriptiveText()
    {
    //This is the main text that will be read in the boxes that pop up, and on the ability unlock menu.
        //please make it in a way that is less text so it doesn't overrun the next/previous menu boxes
        //fluff and readilibility is more important here than full technical description
        return GetMenuText();
    }

	//This is what shows in the larger preview, please try and be as descriptive as possible but less fluff text
    public override string GetMenuText()
    {
    
    
    	//This text is displayed in the Ability menu above the preview text - every upgradable ability gets this
		//free text at no charge to you, the developer, so abuse/use it as you see fit!
		//It should be below 8 lines of text. Currently colors are overriden in this menu, so try and only use <b><i><bi></b></i></bi> tags
		//Copy-paste the code below to quickly make a new line: "\n" + _rankTwoTextPreview + lG + lCe
		//lG stands for Light Grey, lCe is End Color.
		
		
		string theText = string.Empty;
		
		
		theText += "Combat initiative is boosted " + lC + Mathf.Round (_initMod * 100) + "%" + lCe + " and ";
		theText += "when an enemy acts there is a " + lC + Mathf.Round (_chance) + "%" + lCe + " chance you will shoot first ";
		if (PointsInvested() >= 3)
			theText += "with " + lC + "+" + Mathf.Round (_critBoost * 100) + "%" + lCe + " crit ";
		theText += "to deal " + lC + Mathf.Round (_dmgNerf * 100) + "%" + lCe + " weapon damage.";

		theText += "\n\nShoot First can trigger once per turn";
		if (PointsInvested() >= 2)
			theText += " and generates no " + threatWord;
		theText += ".";
		
		if (PointsInvested() < 1)
			theText += "\n" + _rankTwoTextPreview + lG + "Shoot First generates no threat." + lCe;
		if (PointsInvested() < 2)
			theText += "\n" + _rankThreeTextPreview + lG + "The crit chance of Shoot First is boosted " + Mathf.Round (_critBoost * 100) + "%." +  lCe;
				
		return theText;
    }
    
    public override string GetMenuText_NextLevel()
    {
    	//This text is displayed in the Ability menu ONLY when the next level is displayed, and all previous info is hidden
		//this is used to show only what is beneficial for the player to have right now
		//This is also purely optional, so leave it as string.Empty if you wish.
		//Copy-paste the code below to quickly make a new line: "\n" + _rankTwoText + lC + lCe
		//lC stands for Light Cyan, lCe is End Color
    
    
    	string theText = string.Empty;

		theText += lC + Mathf.Round (_chance) + "%" + lCe + " chance to shoot first and ";
		theText += lC + Mathf.Round (_initMod * 100) + "%" + lCe + " bonus initiative.";
		if (PointsInvested() == 1)
			theText += "\n" + _rankTwoText + lC + "Shoot First generates no threat." + lCe;
		if (PointsInvested() == 2)
			theText += "\n" + _rankThreeText + lC + "The crit chance of Shoot First is boosted " + Mathf.Round (_critBoost * 100) + "%. " +  lCe;
			
		return theText;
    	
    }

    // always hook up to Ability.cs so GUI callbacks work
	// This is the main body of the ability, where you 'do' things and 'call' others.
	//instead of doing combat logic like other abilities, this is the 'shoot' part of the passive
	//all combat logic is done in the PASSIVE.ShootFirst.cs
	public override IEnumerator Execute()
	{
		// _critChanceMod is set every call, so a lower rank clears a bonus left from an earlier
		// shot.
		if (PointsInvested() >= 3)
			_critChanceMod = _critBoost;
		else
			_critChanceMod = 0;
		// shootDmg has to be set by the passive before Execute runs. It is not recalculated here.
		DoWeaponAttack(shootDmg, true);
		// The attack resolves synchronously, so an already-finished enumerator is returned instead
		// of yielding.
		return new object[0].GetEnumerator();
	}
}
