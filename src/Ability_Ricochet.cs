/*
 * Implements a move that acts on whichever living character comes next in the timeline, other than
 * the caster. It pushes that character's time units back (the daze). If that character is a
 * non-NPC mob, it also rolls a hit and deals weapon damage scaled by the caster's combo points on
 * it. GetTooltip picks nextCharacter and sets isAlly, and Execute then reads both, so the tooltip
 * must be built before the move runs. SetLeveledStats sets the per-rank values: rank 2 adds splash
 * on critical hits against Shocked targets, and rank 3 adds NinjaSetup.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Ricochet : Ability {
    /// <summary>
    /// Fraction of the weapon's Time Unit cost turned into daze; set only by SetLeveledStats.
    /// </summary>
    float _dazeMod;
    bool isAlly;
    Character nextCharacter;
    bool _isHit;
    /// <summary>
    /// Mirrors the attack particle when true; Execute flips it after each enemy cast, so
    /// consecutive casts alternate sides.
    /// </summary>
    bool direc;
	public GameObject particleMale;
	public GameObject particleFemale;
	public GameObject kickimpact;
    /// <summary>
    /// Fraction of weapon damage passed to adjacent targets; SetLeveledStats replaces the
    /// constructor's 0.5 for ranks 0 to 3.
    /// </summary>
    float shocker;
	// Use this for initialization
	public Ability_Ricochet () {
		direc = true;
		shocker = 0.5f;
	}
	public override void Init(){
        _name = "Ricochet";
        _cooldown = 5;
        _dmgMod = 1f;
        _tuMod = 1f;
	    _critChanceMod = 0;
        // Leveled stats overwrite the base mods just set; for a point count above 3, the base
        // values stay and _dazeMod is not set here.
        SetLeveledStats(PointsInvested());
	}
	public override void SetLeveledStats(int points){
		if (points == 0 || points == 1){
			_dmgMod = 0.5f;
	        _dazeMod = 0.3f;
	        _tuMod = 0.5f;
	      shocker = 0.15f;
		}
		else if (points == 2){
			 _dmgMod = 0.65f;
	        _dazeMod = 0.5f;
	        _tuMod = 0.25f;
	          shocker = 0.15f;
		}
		else if (points == 3){
			 _dmgMod = 0.75f;
	        _dazeMod = 1.0f;
	        _tuMod = 0.0f;
	         shocker = 0.30f;
		}
		
	}
    public override string GetDescriptiveText(){
        string returnString = string.Empty;
        returnString += "Bounce off the next target in the timeline to " + dazeWord + " for " + lC + Mathf.Round(_dazeMod * 100) + "%" + lCe + " of the Time Unit value of your weapon and deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage for each Combo Point.";
		if (PointsInvested() >= 2) 	returnString+= "\n\nCrticial hits against enemies afflicted by " + shockWord + " deal " + lC + Mathf.Round(shocker * 100) + "%"  + lCe + " weapon damage to adjacent targets.";
        returnString += "\n\n" + _name + " does not consume Combo Points.";
		if (PointsInvested() >= 3) returnString += "\n\n" + setupText;
		return returnString;

    }

    public override string GetMenuText(){
        string returnString = GetDescriptiveText();
        if (PointsInvested() < 1) returnString += "\n" + _rankTwoTextPreview + lG + "Crticial hits against enemies afflicted by Shock deal " + Mathf.Round(shocker * 100) + "% weapon damage to adjacent enemies." + lCe; 
        if (PointsInvested() < 2) returnString += "\n" + _rankThreeTextPreview + lG +setupTextPreview + lCe;
		return returnString;
	}
	/// <summary>
	/// Same formula as GetTuCost but reads the owner's equipped weapon, so the menu can show a cost
	/// with no caster weapon assigned.
	/// </summary>
	int MenuTuCost(){
		// The cost is scaled in steps of 5: TUCost 40 with _tuMod 0.25 gives 40/5 = 8, times 0.25
		// = 2, times 5 = 10, plus the caster modifier; results below 5 are raised to 5.
		int tuCost = (int)(Mathf.Round(_owner.Inventory.GetWeapon().TUCost / 5 * _tuMod) * 5 + _casterTuMod) ;
        if (tuCost < 5) tuCost = 5;
        return tuCost;
	}

 

 public override string GetMenuText_NextLevel() {
	     Ability_Ricochet tempObject = this;
        string returnString = string.Empty;
        returnString += dazeWord +" for " + lC + Mathf.Round(_dazeMod * 100)+ "%" + lCe + " of the Time Unit value of your weapon ";
        returnString += "and each Combo Point deals " + lC + Mathf.Round(_dmgMod * 100)  + "%" + lCe +  " weapon damage. ";
		returnString += _name +" costs " + lC + tempObject.MenuTuCost()  + lCe + " Time Units. ";
	  if (PointsInvested() == 1) returnString += "\n" + _rankTwoText + lC +"Crticial hits against enemies afflicted by Shock deal " + Mathf.Round(shocker * 100) + "% weapon damage to adjacent enemies." + lCe; 
		if (PointsInvested() == 2) returnString += "\n" +_rankThreeText + lC + setupText + lCe;
		
		return returnString;
		
		
    }

	
	 public override int GetTuCost(){
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost/5 * _tuMod) * 5 + _casterTuMod) ;
        if (tuCost < 5) tuCost = 5;
        return tuCost;
	}
     public override int GetDazeAmount(){
	    // Example: TUCost 40 with _dazeMod 0.3 gives 8 × 0.3 = 2.4, which rounds to 2, so the daze
	    // is 10; it is never below 5.
	    int dazeAmount = (int)(Mathf.Round(_casterWeapon.TUCost/5 * _dazeMod) * 5);
        if (dazeAmount < 5) dazeAmount = 5;
		    return dazeAmount;	
	}

	public override int GetTooltip(FloatingTooltipController tooltip){
	bool boolTrue = true;
		 int tuCost = 5;
		  tuCost = GetTuCost();
		  nextCharacter = null;
		  // Only the first icon whose character is the caster is removed, so the caster is never
		  // chosen as the next character.
		  UnityScript.Lang.Array charList  = new UnityScript.Lang.Array(CombatManagerScript.BI_GetBattleIcons_Living());
		  for(int i = 0; i < charList.length; i ++){
			  BattleIcon currentIcon = (charList[i] as BattleIcon);
			  Character currentChar = currentIcon.character;
			  if (currentChar == _caster){
				  charList.RemoveAt(i);
				  break;
			  }
		  }
		 
		  BattleIcon[] charArray = (charList.ToBuiltin(typeof(BattleIcon)) as BattleIcon[]);
		  BattleIcon[] newCharArray = CombatManagerScript.BI_Sort(charArray);
		  // After BI_Sort, the first entry is taken as the character who acts next.
		  nextCharacter = newCharArray[0].character;
		  int points = 0;
		  string  hitString = null;
		        if (nextCharacter){
					// Damage preview: weapon damage × _dmgMod × points, then plus the caster
					// bonus. DamageMin 10, _dmgMod 0.5, 3 points gives 15; a 0.2 caster bonus
					// makes it 18.
					if (( !nextCharacter.isNpc ) && (nextCharacter.isMob == boolTrue)){
					points = GetComboPointsOnTarget(nextCharacter, _caster);
                    isAlly = false;
					dmgMin = _casterWeapon.DamageMin;
					dmgMax = _casterWeapon.DamageMax;
					dmgMin *= (_dmgMod * points);
					dmgMax *= (_dmgMod * points);
					dmgMin += dmgMin * _casterDmgMod;
					dmgMax += dmgMax * _casterDmgMod;
			        hC = GetHitChance();
		            hitString = GetHitString(hC);
					}
				else 
					{
                      // Any NPC or non-mob counts as an ally: it is dazed but neither damaged nor
                      // hit-checked.
                      isAlly = true;
					}
		       }   
	    tooltip.text_TU.text = tuCost.ToString() + " Time Units";
        tooltip.text_title.text = _name;
		 if(!isAlly){
            tooltip.text_special.text = "Daze the next enemy for " + GetDazeAmount() + " Time Units";
		    // With zero combo points, no damage range is written and the text only mentions the
		    // daze.
		    if (points > 0){
				tooltip.text_damage.text =  Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
				tooltip.SetDamageHeader("DAMAGE (" + points + " COMBO POINTS)");
				 tooltip.text_special.text += " and inflict damage per Combo Point. ";
            }
			else{
				 tooltip.text_special.text += ". ";
		     }
			tooltip.text_hit.text = hitString;
        }
        else {
	        tooltip.text_special.text = "Daze " + nextCharacter.GetName() + " for " + GetDazeAmount() + " Time Units. ";
        }
		if (PointsInvested() >= 2) 	tooltip.text_special.text += "\nCritical hits on a Shocked target damages adjacent enemies.";
		tooltipCreated = tooltip;
		if (nextCharacter){
			// Only mob targets get the targeting ellipse.
			if (nextCharacter.GetIsMob() == boolTrue) CombatTargetingScript.CreateElipse(nextCharacter, true);
		}
		return tuCost;
	}
	public override void DoAttackParticle(bool direc){
		GameObject myPartical = null;
		if (casterGender == "Male") myPartical = Instantiate(particleMale, (_target.myHitFx.transform.position + new Vector3(0,0, -0.1f)) , Quaternion.identity);
		else myPartical = Instantiate(particleFemale, (_target.myHitFx.transform.position + new Vector3(0,0, -0.1f)) , Quaternion.identity);
		FollowTransform follow = myPartical.gameObject.GetComponent<FollowTransform>();
		follow.targetTransform = _target.myHitFx.transform;
		if (direc){
			Vector3 newScale;
			newScale = myPartical.transform.localScale;
			newScale.x = -1;
			myPartical.transform.localScale = newScale;
			}
		}

    /// <summary>
    /// Relies on nextCharacter and isAlly left by GetTooltip; _target is set only on the enemy
    /// path.
    /// </summary>
    public override IEnumerator Execute() {

		 if (!isAlly){
			 _target = nextCharacter;
			_isHit = CombatManagerScript.HitCheck(_caster, _target, 0);
	        DoAttackParticle(direc);
	        direc = !direc;
	    if (_isHit)  PlaySound("event:/abilities/cyber_ninja/ricochet", "hit", 1);
		else PlaySound("event:/abilities/cyber_ninja/ricochet", "hit", 0);
        }
		else PlaySound("event:/abilities/cyber_ninja/ricochet", "hit", 1);
	    // Combo points are read before the half-second wait, so the count from cast time is used.
	    int points = GetComboPointsOnTarget(nextCharacter, _caster);   
        DoChromaEffect();  
	    yield return new WaitForSeconds(0.5f);
        float delay = 0;
	    if (!isAlly){
		    float damage = 0;   

            if (_isHit) {
	            _target.DoFlinch();
					DoScreenShake(0.03f, 0.5f);
					GameObject impact = Instantiate(kickimpact, (_target.myHitFx.transform.position + new Vector3(0,0, -0.1f)) , Quaternion.identity);
	            // Enemies are dazed only on a hit, while allies are always dazed in the else
	            // branch below.
	            TuPushFast(nextCharacter, GetDazeAmount(), true); 
				delay = 1f;
				if (points > 0){
					dmgMin = _casterWeapon.DamageMin;
					dmgMax = _casterWeapon.DamageMax;
					damage = Random.Range(dmgMin, dmgMax);
					damage *= (_dmgMod * points);
					damage += damage * _casterDmgMod;
					 // A true result is treated as a critical hit, and only then can Shock spread
					 // to adjacent targets at rank 2 or above.
					 if (InflictDamage(_target, _caster, damage, true, true, true)){
					    // Critical hit
					 if (PointsInvested() >= 2){
					     if (HasShock(_target)) AdjacentShock(_target, shocker);
					 }
					 }
				}
				// Setup applies on any hit at rank 3, even when no combo points dealt damage.
				if (PointsInvested() >= 3) NinjaSetup(_target);
	            ApplyShieldDamage(_target);
	        }
		    else {
				// damage is still 0 here, because it is only computed on a hit.
				DoAbility_Miss(_target, (int)(damage));
			}
	    }
		else {
			DoScreenShake(0.03f, 0.5f);
	            TuPushFast(nextCharacter, GetDazeAmount(), true); 
				delay = 1f;
		}
		// Completion waits 1.1 seconds after a hit or an ally daze, and 0.1 seconds after a miss.
		Complete(0.1f + delay);
    }
}
