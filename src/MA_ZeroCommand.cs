using UnityEngine;
using System.Collections;

[System.Serializable]


public class MA_ZeroCommand : MobAbility_Combat 
{

	
	
	public override void Start()
	{
		//**** Inform Combat Log ***
		_abilityName = "Command Zero";
		_animString = "specialA";
	}
	
	
	public override IEnumerator Execute()
	{		
		//Create warning message in the combat display
		CreateMobAbilityMessage(_caster.GetName() + " commands Zero to speak!", 1);
		
		//Adjust wait time for animation
		yield return new WaitForSeconds(.4f);
		DoAbilityAnimation();
		
		//Wait until I send the command
		yield return new WaitForSeconds(2);
		
		//Find Zero
		Character[] mobs =	CombatManagerScript.GetMobArray();
		// Only the first living "Zero" with an Enemy_AI_Battle is ordered to use "Frenzied
		// Barking"; with no match nothing is sent but the turn still completes.
		foreach (Character mob in mobs)
		{
			if(mob)
			{
				if(mob.InternalName == "Zero")
				{
					//get the mobs ai module
					Enemy_AI_Battle ai = mob.gameObject.GetComponent<Enemy_AI_Battle>();
					if(ai)
					{
						//send command 
						ai.CommandUseAbility_Instant("Frenzied Barking");
						break;
					}
					
				}
			}
		}
		
		
		StartCoroutine(Complete(.3f));
	}
	
	public override void SM_ZeroDied()
	{
		// Once Zero has died this command can no longer be picked.
		NotSelectable = true;
		Debug.Log("Zero died - setting MA_ZeroCommand to NotSelectable: " + NotSelectable);
	}
	
	public override void DoCastEffect()
	{
		if (!IsActive)
            return;
        
        if(_caster.SpeechBubble) _caster.SpeechBubble.ShowIcon("Exclamation", 1);
	}
}
