/*
 * Configures a passive Gunslinger ability by rank and copies its numbers onto a
 * PASSIVE_FanTheHammers component on the owner's GameObject. That component is created on first
 * use and reused after that. Init sets the fixed properties and calls SetLeveledStats, which picks
 * the TU and damage values for the rank and then pushes everything to the component through
 * UpdatePassive. The owner must therefore be set before Init runs, or nothing is pushed. The text
 * methods build tooltip strings from the same fields.
 */
using UnityEngine;


[System.Serializable]
public class Ability_FanTheHammers : Ability{

	private PASSIVE_FanTheHammers _passiveEffect;
	
	private int tuMod;
	
	private int stackMax;
	private float crit;
	private int dodge;
	
	/// <summary>
	/// Starting values. Ranks 0 to 3 in SetLeveledStats replace tuMod, while stackMax, crit and
	/// dodge keep the values set here.
	/// </summary>
	public Ability_FanTheHammers(){
		tuMod = 5;
		stackMax = 5;
		crit = 0.05f;
		dodge = 5;
	}
	
	public override void Init()
	{
		_name = "Fan the Hammers";
		IsPassive = true;

		_useReqMetText = "Requires Pistol";
				
		SetLeveledStats( PointsInvested() );
		
		_isGunslingerAbility = true;
	}
	
	public override void SetLeveledStats( int points )
	{
		switch( points ){
			
			// Rank 0 shares the rank 1 values, so an unranked ability still describes and passes
			// on first-rank numbers.
			case(0): 
			case(1):
				
				tuMod = 25;
				_dmgMod = 0.01f;
				
				break;
			
			case(2):
			
				tuMod = 35;	
				_dmgMod = 0.02f;
				
				break;
			case(3):
			
				tuMod = 50;	
				_dmgMod = 0.03f;
				
				break;
				
			// Any other rank keeps the previous values and still falls through to UpdatePassive.
			default:
					
				Debug.Log( "ERROR: " + this + " Could not find a case for PointsInvested() = " + points );
				
				break;
			
		}
		
		UpdatePassive();
	}
	
	public override void UpdatePassive()
	{
		if( _owner == null ){
			Debug.LogError( "Owner is null!" );
			
			return;
		}
		
		// Looks up an existing component first, so repeated calls reuse one passive instead of
		// adding more.
		if( _passiveEffect == null ){
			
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_FanTheHammers>();
			
			if( _passiveEffect == null	 )
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_FanTheHammers>();
			
		}
		
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect.reference = this;
		_passiveEffect.tuMod = tuMod;
		_passiveEffect._dmgMod = _dmgMod;
		_passiveEffect.stackMax = stackMax;
		
		// Crit and dodge are written only at ranks 2 and 3. Below that, the component keeps
		// whatever crit and dodge values it already holds.
		if( PointsInvested() >= 2 )
			_passiveEffect.crit = crit;
			
		if( PointsInvested() >= 3 )
			_passiveEffect.dodge = dodge;
	}
	
	
	public override string GetDescriptiveText(){
		
		string str = string.Empty;
		
		str += "When you use a Gunslinger ability, ";
		
		// Rank 2 adds crit text, and rank 3 or more adds crit and dodge text, each shown as
		// round(crit * 100), so 0.05 reads 5%.
		if( PointsInvested() == 2 )
			str += "your crit chance increases " + lC + Mathf.Round( crit * 100 ) + "%" + lCe + ", and ";
		
		if( PointsInvested() >= 3 )
			str += "your crit and dodge chance increase " + lC + Mathf.Round( crit * 100 ) + "%" + lCe + ", and ";
		
		
		str += "damage you deal increases " + lC + Mathf.Round( _dmgMod * 100 ) + "%" + lCe + ". Stacks up to " + stackMax + " times.\n\n";
		
		
		str += "Every 3rd Gunslinger ability used reduces the cost of your next action by " + lC + tuMod + lCe + " Time Units.\n\n";
		
		str += "Theses effects are lost if you are incapacitated or do not use a Gunslinger ability. ";
		
		return str;
		
	}
	
	
	
	public override string GetMenuText(){
	
		string str = GetDescriptiveText();
		
		if( PointsInvested() < 1 )
			str += "\n" + _rankTwoTextPreview + lG + "Your crit chance also increases " + Mathf.Round( crit * 100 ) + "%." + lCe;
		
		if( PointsInvested() < 2 )
			str += "\n" + _rankThreeTextPreview + lG + "Your dodge chance also increases " + dodge + "%." + lCe;
		
		
		return str;
		
	}
	
	public override string GetMenuText_NextLevel(){
			
		string str = string.Empty;
		
		
		str += "Damage dealt increases " + lC + Mathf.Round( _dmgMod * 100 ) + "%" + lCe + " and ";
		
		
		str += "every 3rd action reduces the Time Unit cost of the next by " + lC + tuMod + lCe + ".";
		
		if( PointsInvested() == 1 )
			str += "\n" + _rankTwoText + lC + "Your crit chance also increases " + Mathf.Round( crit * 100 ) + "%." + lCe;
		
		if( PointsInvested() == 2 )
			str += "\n" + _rankThreeText + lC + "Your dodge chance also increases " + dodge + "%." + lCe;
		
		
			
		return str;
		
	}
}
