/*
 * Sets up a targeted ability that throws a tar projectile at the target and, on a hit, attaches a
 * tar-pit effect that raises the target's TU costs each time they use an ability. Init fixes the
 * base stats and then calls SetLeveledStats, which derives the penalty fraction and duration from
 * the points invested. GetTUTarPenalty turns that fraction into a TU amount based on the caster's
 * weapon. The tooltip text and ApplySlow both read that amount. Execute plays the projectile,
 * waits, rolls the hit and then calls Complete.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class Ability_TarPit : Ability{

	/// <summary>
	/// Fraction of the equipped weapon's TU cost that becomes the penalty. With nothing else
	/// assigning the base, 3 points gives 0 + 0.33*3 = 0.99.
	/// </summary>
	private float _casterTuAmount;

	private float _casterTuAmount_base;
	private float _casterTuAmount_perPoint=0.33f;
	
	private int _duration_base=2;
	private int _duration_perPoint=1;

	
	public override void Init(){
		_name = "Tar Pit";
		_id = 108;
		_icon = "TarPit";
		_tuMod = 0.6f;
		_cooldown = 1;
		_duration = 2;
		_dmgMod = 0;
		
		// Leveled values override the flat _duration set just above.
		SetLeveledStats(PointsInvested());
	}
	
	
	
	public override void SetLeveledStats( int points ){
		// Zero points is scaled as one point, so the tooltip still shows a working value: 0.33 and
		// 2+1 = 3 turns. Any count outside 0 to 5 only logs, and the previous values stay.
		switch(points){
			case 0:
				_casterTuAmount = _casterTuAmount_base+(_casterTuAmount_perPoint*1);
				_duration = (int)Mathf.Round(_duration_base+(_duration_perPoint*1));
			break;
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				_casterTuAmount = _casterTuAmount_base+(_casterTuAmount_perPoint*points);
				_duration = (int)Mathf.Round(_duration_base+(_duration_perPoint*points));
			break;
			default:
				Debug.Log("ERROR: Could not find a case for PointsInvested() = "+points);
			break;
		}
	}
		
	
	
	
	public override string GetDescriptiveText(){
		string returnText = string.Empty;
		// Gives the flat TU amount, while the menu texts below give it as a percentage of the
		// weapon's cost.
		returnText+="Infect the enemy with a "+_name+" Virus. Whenever the afflicted target uses an ability, the TU cost of all their actions will increase by "+GetTUTarPenalty();
		
		//NUMBER OF LINES THAT CAN FIT IN THE EXPANDED ACTION INFO SLIDE
		_descriptionLineCount = 4;
		return returnText;
	}
	
	public override string GetMenuText(){
		string returnText = string.Empty;
		returnText+="Infect the enemy with a "+_name+" Virus. ";
		returnText+="Whenever the afflicted target uses an ability, the TU cost of all their actions will increase by "+Mathf.Round(_casterTuAmount*100)+"% of the TU cost of your equipped weapon. \n";
		return returnText;
	}
	public override string GetMenuText_NextLevel(){
		string returnText = string.Empty;
		returnText+="Infect the enemy with a "+_name+" Virus. ";
		returnText+="Whenever the afflicted target uses an ability, the TU cost of all their actions will increase by "+lC+ Mathf.Round(_casterTuAmount*100)+"%"+lCe+" of the TU cost of your equipped weapon. ";
		return returnText;
	}

	
	
	public override int GetTuCost(){
		// Rounds to a multiple of 5. A weapon cost of 50 with _tuMod 0.6 gives 50/5 = 10, times
		// 0.6 = 6, times 5 = 30, plus _casterTuMod.
		int tustring = (int)(Mathf.Round(_casterWeapon.TUCost /5 * _tuMod) * 5 + _casterTuMod);
  		if(tustring < 5) tustring = 5;
		return tustring;
	}
	
	
	
	
	
	
	
	
	private int GetTUTarPenalty(){
		// Same rounding as GetTuCost. A weapon cost of 50 at 0.99 gives 10*0.99 = 9.9, which
		// rounds to 10, times 5 = 50.
		int costString = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _casterTuAmount) * 5);
  		if(costString < 5) costString = 5; //cost cannot be less than 5
		return costString;
	}
	public override int GetTooltip(FloatingTooltipController tooltip){
		int tu = -1;
    	tu = GetTuCost();
     	
        // Stores the hit chance in the shared field before it is formatted.
        hC = GetHitChance();
        string hs = GetHitString(hC);
        tooltip.text_TU.text = tu+" Time Units";
        tooltip.text_title.text = _name;
        tooltip.text_hit.text = hs;
        tooltip.text_special.text = "Increase TU costs by "+GetTUTarPenalty()+" on action ";
        
        tooltipCreated = tooltip;
        
        
        // Draws the targeting ellipse under the current target while the tooltip is shown.
        CombatTargetingScript.CreateElipse(_target, true);
        
        return tu;
	}
	
	
	
	public override IEnumerator Execute(){
		bool hit = true;
		
		DoAttackParticle();
		
		// Holds the result until the tar projectile has had time to play.
		yield return new WaitForSeconds(2);
		
		
		
		if(CombatManagerScript.HitCheck(_caster, _target, 0) == hit){
			ApplySlow();
		}else{
			CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
			
		}
		// Runs on hit and on miss alike, so the turn always finishes.
		Complete(0.1f);
		
	}
	

	
	public override void DoAttackParticle(){
		GameObject temp= (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Hacker/Tarpit/Hacker_Tarball"), _target.transform.position, Quaternion.identity);
		temp.transform.position = _target.transform.position + new Vector3(0, 0.8f, 0);
		
		StartCoroutine( temp.GetComponent<TarballController>().Init() );
	}
	
	
	
	
	
	public virtual void ApplySlow(){
		int _amountMod = GetTUTarPenalty();
		
		
		// Removes any existing tar pit first, so its accumulated TU increase is undone and only
		// one instance stays on the target.
		EFFECT_HackerTarPit tarP = _target.GetComponent<EFFECT_HackerTarPit>();
		if(tarP != null){
			MonoBehaviour.print("found exsisting tarpit on target - removing");
			tarP.RemoveEffect();
		}
		
		EFFECT_HackerTarPit tarPito = _target.gameObject.AddComponent<EFFECT_HackerTarPit>();
		// The new effect gets the penalty computed now and the leveled duration.
		tarPito.Init( _target, _caster, _amountMod, _duration);
		
		
		
	}
	
	
	
	
	
	
	
}
