using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ability_Roulette : Ability
{

	private int spinCost = 10;
	private float credGrow = 0.2f;
	private float credStack;
	private string _noCoinsErrorText = "Insufficient Credits";
	
	private float _bustDmg;
	
	private int spinCount;

	private float _critBoost = 0.2f;
	
	private GameObject particle;
	
	public GameObject p_roulette;
	public GameObject p_win;
	public GameObject p_hit;
	public GameObject p_fail;
	public GameObject p_bust;

	//if cheats are on
	public bool DEBUG_alwaysBust = false;
	public bool DEBUG_alwaysHit = false;
	public bool DEBUG_alwaysWin = false;
	
	private float heal = 0.05f;
	
	
	public override void Init()
	{
		//base name of this ability - copy case exactly how you want to see it in text.
		_name = "Roulette";
		//time-units before this ability can be used again
		_cooldown = 2;
		//how much the damage scales, suggest anywhere from 0.25f to 2.0f
		_dmgMod = 0.5f;
		//time-unit-cost modifier that is used for scaling this ability's TU cost based on weapon
		//lowering it can greatly lower initiative cost of weapon with this ability, for example
		_tuMod = 0.5f;
		//This ability will wait X seconds AFTER Execute() finishes. Useful for cpu cleanup/optimization.
		//Also moves the combat sequence along while particle effects are still finishing / looping.
		_completeDelay = 7;
		//text to tell the player about any requirements for using the ability
		_useReqMetText = "Requires " + spinCost + " Credits";
		//do stat boosts based on ability level
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		switch(points)
		{
			//understand this level is also when the ability is unlocked, so set any base stats here  
			case 0: case 1: 
				// Ranks 0 and 1 share the base values. Any rank outside 0 to 3 leaves the previous
				// values in place.
				_critBoost = 0.1f;
				_bustDmg = 1f;
				break;
			case 2:
				_critBoost = 0.13f;
				_bustDmg = 0.75f;
				break;
			case 3:
				_critBoost = 0.15f;
				_bustDmg = 0.5f;
				break;
		}
	}
	
	public override string GetDescriptiveText()
	{
		//this is the main text that will be read in the boxes that pop up, so please make it descriptive and engaging.
		//You can leave spaces for it to dynamically add extra text based on PointsInvested()

		string theText = string.Empty;
		theText += "Pay " + spinCost + " "+ credsWord +" to spin the wheel... \n";
		theText += "You could damage a random target for " + lC + "100%" + lCe + ",\n " + lC + "300%" + lCe + " or even " + lC + "500%" + lCe +" weapon damage!\n";
		theText += "Or you could Bust and take "+ lC + Mathf.Round (_bustDmg * 100) + "%" + lCe +" weapon damage.\n\n";
		
		theText += "Each use boosts ";
		if (PointsInvested() >= 3)
			theText += "damage " + lC + (Mathf.Round(_dmgMod * 100)) + "%" + lCe + ", ";
		theText += "crit chance " + lC + (Mathf.Round(_critBoost * 100)) + "%" + lCe;
		if (PointsInvested() >= 3)
			theText += ", ";
		theText += " and credit cost " + lC + (Mathf.Round(credGrow * 100)) + "%" + lCe + " for the rest of combat or until you Bust. ";
		if (PointsInvested() >= 2)
			theText += _name + " heals "+ lC + Mathf.Round(heal * 100) + "%" + lCe +" of damage.";


		return theText;
	}
	
	public override string GetMenuText()
	{
		//This text is displayed in the Ability menu above the preview text - every upgradable ability gets this
		//free text at no charge to you, the developer, so abuse/use it as you see fit!
		//It should be below 8 lines of text. Currently colors are overriden in this menu, so try and only use <b><i><bi></b></i></bi> tags
		//Copy-paste the code below to quickly make a new line: "\n" + _rankTwoTextPreview + lG + lCe
		//lG stands for Light Grey, lCe is End Color.
		
		string theText = GetDescriptiveText();
			if (PointsInvested() < 1)
				theText += "\n" + _rankTwoTextPreview + lG + _name + " heals you for " + Mathf.Round (heal * 100) + "% of damage dealt." + lCe;
			if (PointsInvested() < 2)
				theText += "\n" + _rankThreeTextPreview + lG + "Damage also increases " + Mathf.Round (_dmgMod * 100) + "% with each use." +  lCe;
				
		return theText;
		
	}
	
	public override string GetMenuText_NextLevel()
	{
		//This text is displayed in the Ability menu ONLY when the next level is displayed, and all previous info is hidden
		//this is used to show only what is beneficial for the player to have right now
		//This is also purely optional, so leave it as string.Empty if you wish.
		string theText = string.Empty;

			theText += "Critical chance increases "+ lC + Mathf.Round (_critBoost * 100) + "%" + lCe +" with each use. ";
			if (PointsInvested() >= 2)
			theText += "Heal "+ lC + Mathf.Round (heal * 100) + "%" + lCe +" of damage dealt. ";
			theText += "Bust deals "+ lC + Mathf.Round (_bustDmg * 100) + "%" + lCe +" weapon damage to you.";

			if (PointsInvested() == 1)
			theText += "\n" + _rankTwoText + lC + _name + " heals you for " + Mathf.Round (heal * 100) + "% of damage dealt." + lCe;
			if (PointsInvested() == 2)
			theText += "\n" + _rankThreeText + lC + "Damage also increases " + Mathf.Round (_dmgMod * 100) + "% with each use." + lCe;
			
		return theText;
		
	}

	//This is called by CombatManager to get the TU value of a particular ability.
	//You can edit the calcuations here, or if you need to calculate something for
	//all abilities you can alter the base.GetTuCost() to get a base TU cost and add to it here.
	//POSSIBLE NULL-REFERENCE ERROR if the TUCost is still in the individual abilities - keep the
	//stat public function in the Ability script.
	public override int GetTuCost()
	{
			//TU Cost of an ability is based on a rounded-to-5 percentage of the TU cost of the weapon, put together with
			//bonuses and penalties from 
			int tu = (int)((Mathf.Round((_casterWeapon.TUCost/5) * _tuMod)*5) + _casterTuMod);
			//sets a floor
			if (tu < 5)
			tu = 5;
			return tu;
	}

	private int GetCost()
		{
			// credStack grows by credGrow per spin, so the cost is spinCost times (1 + credStack),
			// truncated to int. With spinCost 10 and three spins since the last reset, 10 + 10*0.6
			// = 16 credits.
			return (int)(spinCost + (spinCost * credStack));
		}
	//This function sets up what is seen on the tooltip. You can mostly copy-paste here
	//with whatever stat them
	//You can also check for requirements to be met and display whatever in the tooltip here
	//NOTE: This pops up when a tile is highlighted, all lists in the preview are temporary, don't worry about changing damages
	//or adding things to the caster that will hang around, it won't actually do it, It's just telling the player what to expect if they use
	//this ability, but you can't alter the combat in any real way from here.
 	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		//sets the static damage range, which will later be calulated by DoDefaultAttack() or DoWeaponAttack()
		//you can also alter caster AP/Damage ranges here if you wish
		//You can cap the show mins/maxes by using the floor GetWeaponStat_Min() and ceiling GetWeaponStat_Max() to sample
		
		//NEW: Now you need to check PassiveEffectCheck() to account for any passive multipliers!
		int tuCost = GetTuCost();
		
		//only assign minDmg once - otherwise you'll change the overall damage range, this uses the static 'minDmg' and 'maxDmg' to
		//assemble the damage range from the caster's weapon. alter the unseem _casterWeapon.DamageMax in this function as needed for above stuff
		dmgMax = _casterWeapon.DamageMax;
		// The tooltip maximum assumes the 5x win. The rank-3 streak bonus and then the caster mod
		// stack on top of it.
		dmgMax *= 5;
		if (PointsInvested() >= 3)
			dmgMax += dmgMax * (_dmgMod * spinCount);
		dmgMax += dmgMax * _casterDmgMod;
		_critChanceMod = spinCount * _critBoost;
		
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		//Display DOES NOT include caster to hit modifiers, just your base weapon range.
		tooltip.text_damage.text = "0 - " + Mathf.Round(dmgMax);
		
		//add a custom message to show what is special about this ability.
		tooltip.text_special.text = "Deal 1x - 5x damage to a random target";
		if (PointsInvested() >= 2)
			tooltip.text_special.text += " and heal for " + Mathf.Round (heal * 100) + "% of damage! ";
		else
			tooltip.text_special.text += "! ";
		
		tooltip.text_special.text += "If you Bust, you take damage.\n";
		
		tooltip.text_special.text += "Each use raises cost";
		if (PointsInvested() >= 3)
			tooltip.text_special.text += ", damage dealt,";
		tooltip.text_special.text += " and crit chance";
		if (PointsInvested() >= 3)
			tooltip.text_special.text += ",";
		tooltip.text_special.text += " until you Bust.";

		//Active Abilities must show the AP and TU cost
		tooltip.ShowCoinCost(spinCost);
		tooltipCreated = tooltip;
		
		//OPTIONAL REQUIREMENTS CHECK:
		//Any requirement should have BOTH a bool check in RequirementsAreMet()
		//ALSO a text explanation of what is required. This displays if an ability is 'greyed-out' on preview.
		//heavy possibilitu of sync errors between the two if they are not both in place...
		int hasCoinPoints = Storyteller.GetPlayerCredits();
		// The preview checks GetCost(), the real charge including the grown credStack.
		if (hasCoinPoints < GetCost())
		AbilityFail(_useReqMetText);
		else
		{
			ShowRandomTargeting(false);
			TargetAllMobs(true);
		}
		

		//whatever you return here gets added to the GetTuCost() return number to 'authorize' this ability's TU cost during preview
		//you should return any modifiers from a passive ability that are involved in this calculation.
		return tuCost;
	}
	
	//OPTIONAL check of requirements, only used if true/false matter. Similar to effect - ends up obsolete after combat ends
	//uses both the caster and target for passive effect checks from both sides, like to-hit chances.
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		int hasCoinPoints = Storyteller.GetPlayerCredits();

		//FAILSAFE to keep error-checking as (N)ative as possible.
		//basically just uses the machine-passing info, not a player-passed target/character if one isn't found
		if (!_owner)
			_owner = caster;

		int yeah; 
		// The same GetCost() check is made as in the tooltip, so the preview and the
		// requirement agree.
		if (hasCoinPoints < GetCost())
			yeah = 0;
		else
			yeah = 1;
			
		return yeah != 0;
	}

	//OPTIONAL callback function used by CombatManagerScript to ensure proper orininal values.
	//always called on the first turn, any other changes made during execute() will be reverted on the next combat turn.
	//You can usually just copy-paste
	//NEW: remember to check PassiveEffectCheck()
	public override void CombatStart()
	{
		// Both counters reset at combat start, so the streak and the cost increase never carry
		// over between fights.
		spinCount = 0;
		credStack = 0;
	}
	
	// always hook up to Ability.cs so GUI callbacks work
	// This is the main body of the ability, where you 'do' things and 'call' others.
	public override IEnumerator Execute()
	{
		PlaySound("event:/abilities/smuggler/roulette_spin");
		
		//This just plays the default Battle Cam animation set for the hacker class
		Game.PlayBattleCamAnim("BattleCam_Hacker_ExMachina");
		
		// GetCost() is read here before DoResult adds credGrow, so this spin is charged at the old
		// stack. The next spin then pays the raised price.
		Storyteller.AlterPlayerCredits(GetCost());
		
		PASSIVE_AnteUp passiveExMachina = _caster.gameObject.GetComponent<PASSIVE_AnteUp>();
		if (passiveExMachina)
		{
			// The same pre-increment cost is passed to the passive, so it sees exactly what this
			// spin was charged.
			passiveExMachina.AnteUp(GetCost());
		}
		
		StartCoroutine(DoRoulette());
		// This fixed 7-second wait mirrors _completeDelay. DoRoulette runs on its own and its
		// result arrives later through DoResult, so Complete must not fire before the wheel
		// finishes.
		yield return new WaitForSeconds(7);
		
		Complete(0.1f);
	}
	

	//A method to init the chance logic for the roulette - this is usually where you want to do combat stat calculations,
	IEnumerator DoRoulette()
	{
		
		//destroy old one in case cast-spam
		if (particle)
		{
			Destroy(particle);
			// Waiting one frame lets the old effect's Destroy take effect before the new wheel is
			// spawned.
			yield return null;
		}
		
		//create a new HACK! lol
		particle = Instantiate(p_roulette, Vector3.zero, Quaternion.identity);
		
		//pass a refernece of 'this' and init the roulette effect
		RouletteController controller = particle.GetComponent<RouletteController>();
		// The controller calls back into DoResult through this reference, so it must be set before
		// trigger is raised.
		controller.reference = this;
		
		//a short wait for sync with particle while they load, so it's predicatable
		yield return new WaitForSeconds(1f);
		
		//pew
		controller.trigger = true;
		
	}
	
	//Roulette will randomly decide a numerical outcome - here is where you take that and put game logic on it
	public virtual void DoResult(int result)
	{

		// The debug overrides only apply inside the editor. When several are ticked, the last one
		// wins: Win beats Hit, and Hit beats Bust.
		if (Application.isEditor)
		{
			if (DEBUG_alwaysBust)
				result = 8;
			if (DEBUG_alwaysHit)
				result = 3;
			if (DEBUG_alwaysWin)
				result = 5;
		}
		
		
		// The crit bonus uses the spin count from before this result, since spinCount only changes
		// further down.
		_critChanceMod = spinCount * _critBoost;
		
		//the basic weapon stat stuff needs to be re-gathered before calling DoDefaultAttack() or DoWeaponAttack()
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		//store min/max values, actual damage will be randomized between
		float finalDmg = Random.Range(dmgMin, dmgMax);
		
		//randomly select a mob, not player.
		_target = CombatManagerScript.GetRandomMob();
		
		// Looked up again rather than cached, so a passive added or removed between spins is
		// honoured.
		PASSIVE_AnteUp passiveExMachina = _caster.gameObject.GetComponent<PASSIVE_AnteUp>();
		
		//increase cost
		credStack += credGrow;

		//now get result, convert to number. It's completely predetermined very fast by the particle logic before coroutine fires
		//then this is fired at the particle call.
		switch (result)
		{
			
			// A zero result returns early. It resets the streak but keeps the raised credit cost,
			// and it skips the damage, heal and shake below.
			case 0:
			PlaySound("event:/abilities/smuggler/roulette_0");
				if (passiveExMachina)
				{
					passiveExMachina.DoublingDown(false);
				}
			
			DoParticle(p_fail);
			spinCount = 0;
			return;
			
			// Bust sets _target to the caster. The caster != target check below then skips the
			// heal and the hit on the random mob.
			case 8:
			PlaySound("event:/abilities/smuggler/roulette_skull");
				if (passiveExMachina)
				{
					passiveExMachina.DoublingDown(false);
				}
			
			if (PointsInvested() >= 3)
				finalDmg *= (_bustDmg + _dmgMod * spinCount);
			else
				finalDmg *= _bustDmg;		

			_caster.TakeDamage_Instant(finalDmg, 0);
			_target = _caster;
			DoParticle(p_bust);
			spinCount = 0;
				//do screen shake
				DoScreenShake(0.1f, 2f);
			
			// Only a Bust resets the credit stack. Together with spinCount it returns the ability
			// to its combat-start state.
			credStack = 0;
			break;
			
			case 1:
				PlaySound("event:/abilities/smuggler/roulette_0");
				if (passiveExMachina)
				{
					// Every hit, 1x, 3x or 5x, counts as doubling down for the passive. Every miss
					// counts as not doubling down.
					passiveExMachina.DoublingDown(true);
				}
			if (PointsInvested() >= 3)
				finalDmg += finalDmg * (_dmgMod * spinCount);
				DoParticle(p_hit);
				DoChromaEffect();
				spinCount++;
			break;
			
			case 3:
				PlaySound("event:/abilities/smuggler/roulette_0");
				if (passiveExMachina)
				{
					passiveExMachina.DoublingDown(true);
				}
			if (PointsInvested() >= 3)
				finalDmg *= 3 + (_dmgMod * spinCount);
			else
				finalDmg *= 3;
				DoParticle(p_hit);
				DoChromaEffect();
				spinCount++;
			break;
			
			case 5:
				PlaySound("event:/abilities/smuggler/roulette_win");
				if (passiveExMachina)
				{
					passiveExMachina.DoublingDown(true);
				}
				if (PointsInvested() >= 3)
				finalDmg *= 5 + (_dmgMod * spinCount);
				else
				finalDmg *= 5;
				DoParticle(p_win);
				DoChromaEffect();
				DoShout();
				spinCount++;
				//do screen shake
				DoScreenShake(0.1f, 2f);
			break;
			
		}
		

			//make sure caster has target, and target has caster
		if (_caster && _target && _caster != _target)
		{
			//add caster mod
			finalDmg += finalDmg *  _casterDmgMod;
			//only heal and shake camera and do 'laser' things if the target isn't player and the roll didn't bust.
			if (PointsInvested() >= 2)
				_caster.RestoreHealth((int)Mathf.Ceil(finalDmg * heal), _name);
			//do screen shake
			DoScreenShake(0.1f, 2f);
			//fire off the result, defaultAttack() gets you caster-target hit% and damage resolution
			InflictDamage(_target, _caster, finalDmg, true, true, true);
			//resolve shields and armoring
			ApplyShieldDamage(_target);
			
		}
		

	}
	
	void DoParticle(GameObject result)
	{
		
		//normal offset
		Vector3 pos = new Vector3(0, 0, 0);

					//position if target is caster
					if (result && _target && _caster)
					{
						// When the caster is hit, the position is pulled toward the camera. A mob
						// target overrides it with its hit-effect anchor.
						if (_target == _caster)
						{
							//move broken glass closer to 
							pos = new Vector3(0, .5f, 1f);
						}
							
					
					//position if target is mob
					if (_target.GetIsMob())
						{
							//account for accuracy flyout.
							//FYI: mobs always have a 'myHitFx' which is the holdspot for the sprite
							pos = _target.myHitFx.transform.position + new Vector3(0,0,-0.1f);
						}
						
						// Nothing spawns when the prefab, target or caster is missing.
						Instantiate(result, pos, Quaternion.identity);
					}
	}
}
