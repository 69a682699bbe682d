using UnityEngine;

[System.Serializable]
public class Ability_RapidReload : Ability
{
   PASSIVE_RapidReload _passiveEffect; //  We add a component to the owner player ref for a passive effect
    
	public override void Init()
	{
		_name = "Rapid Reload";
		IsPassive = true; // IMPORTANT: Passive Ability		

		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		// Points 0 and 1 share stats, and bonus damage only starts at 3. Other values keep the
		// previous stats but still push them to the passive.
		switch(points)
		{
			
			case 0: // DEFAULT STATS
				_tuMod = 0.1f;		// per weapon tooltip
				_dmgMod = 0;		
				break;
			case 1:
				_tuMod = 0.1f;		// per weapon tooltip
				_dmgMod = 0;		
				break;
			case 2:
				_tuMod = 0.3f;		// per weapon tooltip
				_dmgMod = 0;		
			  break;
			case 3:
				_tuMod = 0.5f;		// per weapon tooltip
				_dmgMod = .15f;		
			  break;			
		default:
			break;
		}

		UpdatePassive();
	}


	// Update the passive components value so the UI can show the correct number to the player
    public override void UpdatePassive()
    {
		if(_owner == null) {
			Debug.LogError("Owner is null!");
			return;
		}		

		// Reuses an existing component before adding one, so repeated level changes never stack
		// duplicate passives on the owner.
		if(_passiveEffect==null) {

			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_RapidReload>();

			if(_passiveEffect==null) // if it doesn't exist, create it
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_RapidReload>();
		}
			
		_passiveEffect.abilityLevel = PointsInvested();
		
		if(this._passiveEffect._tuMod != _tuMod)
		_passiveEffect._tuMod = _tuMod;

		if(this._passiveEffect._dmgMod != _dmgMod)
		_passiveEffect._dmgMod = _dmgMod;

		// update reference to this ability for info like rankingup text
		if(_passiveEffect.reference != this){		
		
			_passiveEffect.reference = this;

		}

    }	
	
	// A text blurb for the player to read about this ability on the combat menu
	public override string GetDescriptiveText()
	{
		string promptText = string.Empty;

		// update descriptive text (combat menu)
		promptText += "After scoring a critical hit the Time Unit cost of your next action is reduced by " + Mathf.Round(_tuMod*100) + "% of your weapon Time Unit cost. ";


		if (PointsInvested()>=3)
		promptText += "The first attack made after a Rapid Reload inflicts " +  Mathf.Round(_dmgMod*100) + "% bonus damage. ";
		

		return promptText;
	}	
	
	// A text blurb for the player to read about this ability on the main menus
	public override string GetMenuText()
	{
		string promptText = string.Empty;
		
		// update descriptive text (main menus)
		promptText += "After scoring a critical hit the Time Unit cost of your next action is reduced by " + Mathf.Round(_tuMod*100) + "% of your weapon Time Unit cost. ";


		if (PointsInvested()>=3)
			promptText += "The first attack made after a Rapid Reload inflicts " +  Mathf.Round(_dmgMod*100) + "% bonus damage. \n";
		else promptText += "\n";

		
		return promptText;
	}
	
	// A text blurb for the player to read about this ability on the main menus
	public override string GetMenuText_NextLevel()
	{
		string promptText = string.Empty;
		
		// update descriptive text (main menus)
		promptText += "The Time Unit cost of your next action is reduced by " + lC + Mathf.Round(_tuMod*100) + "%" + lCe + " of your weapon Time Unit cost. ";

		// Only at rank 2 does the next-level text preview the rank three damage bonus, and it uses
		// the current _dmgMod for the figure.
		if (PointsInvested()==2)
			promptText += _rankThreeText + lC +
				"The first attack made after a Rapid Reload inflicts " + lC +  Mathf.Round(_dmgMod*100) + "%" + lCe + " bonus damage. " + lCe;
		

		
		return promptText;
	}
}
