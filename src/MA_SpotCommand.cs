using UnityEngine;
using System.Collections;

[System.Serializable]


public class MA_SpotCommand : MobAbility_Combat 
{

	
	
	public override void Start()
	{
		//**** Inform Combat Log ***
		_abilityName = "Command Spot";
		_animString = "specialA";
	}
	
	
	public override IEnumerator Execute()
	{		
		//Create warning message in the combat display
		CreateMobAbilityMessage(_caster.GetName() + " commands Spot to seek!", 1);
		
		//Adjust wait time for animation
		yield return new WaitForSeconds(.4f);
		DoAbilityAnimation();
		
		//Wait until I send the command
		yield return new WaitForSeconds(2);
		
		//Find Spot
		Character[] mobs =	CombatManagerScript.GetMobArray();
		// Only the first living "Spot" that has an Enemy_AI_Battle receives the command; if none
		// is found the ability still completes.
		foreach (Character mob in mobs)
		{
			if(mob)
			{
				if(mob.InternalName == "Spot")
				{
					//get the mobs ai module
					Enemy_AI_Battle ai = mob.gameObject.GetComponent<Enemy_AI_Battle>();
					if(ai)
					{
						//send command 
						ai.CommandUseAbility_Instant("Seek");
						break;
					}
					
				}
			}
		}
		
		
		StartCoroutine(Complete(.3f));
	}
	
	public override void SM_SpotDied()
	{
		// Once Spot has died this command can no longer be picked.
		NotSelectable = true;
		Debug.Log("Spot died - setting MA_SpotCommand to NotSelectable: " + NotSelectable);
	}
	
	public override void DoCastEffect()
	{
		if (!IsActive)
            return;
        
        if(_caster.SpeechBubble) _caster.SpeechBubble.ShowIcon("Exclamation", 1);
	}
}
