using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MA_Command : MobAbility_Combat {

	public string customUseMessage = string.Empty; //replaces the standard " uses " text placed between the caster name and the ability name
	
	public string abilityNameToCommand; //the internal script name of the ability you'd like to command
	public System.Collections.Generic.List<string> requireAllyTypes = new System.Collections.Generic.List<string>(); //if you want the command ability to find an ally, to use the ability, that is a certain name.

	public int minAllies = 2; //how many required combat allies required to even use the command
	public bool commandOneAlly = false; //send just one mob to use the ability.

	public float allyShoutTime = 0.0f; //if the commanded mob is casting an ability that does a shoutout first, then set a wait for x seconds for ally to spell cast

	//cast time stuffs
	private MobAbility_Combat comboAbility;
	public GameObject channel_particle;
	public string channel_particleBone = string.Empty;
	private GameObject gather;
	private GameObject gatherBone;
	public float castDelay = 0.5f;
	public float executeDelay = 2.0f;
	public float completeDelay = 0.1f;
	
	private float delay = 0.0f;
	public float staggerTime = 0.3f; // wait x seconds between command ally ability execution

	public string emoteString = string.Empty;
	public float emoteDelay = 1.0f;
	
	public string FMOD_startChargeEvent = string.Empty;
	public string FMOD_chargingEvent = string.Empty;
	public string FMOD_endChargeEvent = string.Empty;

	private bool init = false;
	
	/// <summary>
	/// Runs once per instance because of the init flag. It resets the TU cost and turn counter, and
	/// looks up the channel bone only when a bone name is set.
	/// </summary>
	public override void SetStats(){
		if(init)
			return;

		_tuCost = initTuCost;
		
		turnCount = 0;
		
		if(channel_particleBone != string.Empty){
			if(!_caster)
				_caster = gameObject.GetComponent<Character>();

			gatherBone = FindBoneByName(_caster, channel_particleBone);
		}

		init = true;
	}
	
	public override IEnumerator Execute(){
		// Complete at the end waits for ExecuteCommand to finish and reads delay as it left it:
		// executeDelay when an ally was commanded, and 0.1 otherwise.
		delay = completeDelay;
		
		if(isChanneled){
			// The first channelTurnCount turns only charge. With channelTurnCount 2, turns 0 and 1
			// charge and the third use fires the command.
			if(turnCount < channelTurnCount){
				//start cast
				if(turnCount == 0){
					if(_abilityName != string.Empty)
						CreateMobAbilityMessage(_caster.GetName()+" begins to channel "+_abilityName, 1f);
					else
						CreateMobAbilityMessage(_caster.GetName()+" begins to channel an attack...", 1f);
					
					_tuCost = channelTuCost;
					
					if(FMOD_startChargeEvent != string.Empty)
						PlaySound(FMOD_startChargeEvent, _caster);
						
						
					// The gather effect is parented to the bone so it follows the caster while
					// channeling. It is destroyed on completion, death or interrupt.
					if(gatherBone && channel_particle){
					gather = Instantiate(channel_particle, gatherBone.transform.position, Quaternion.identity);
					gather.transform.parent = gatherBone.transform;
					gather.transform.localPosition = Vector3.zero;
					gather.transform.localScale = Vector3.one;
					gather.transform.localEulerAngles = Vector3.zero;
					}
						
						
					
				}else{//channel crap
					if(_abilityName != string.Empty)
						CreateMobAbilityMessage(_caster.GetName()+" is charging "+_abilityName+"... ", 1f);
					else
						CreateMobAbilityMessage(_caster.GetName()+" is charging an attack... ", 1f);
					
					_tuCost = channelTuCost;
					
					if(FMOD_chargingEvent != string.Empty)
						PlaySound(FMOD_chargingEvent, _caster);
				}
				
				yield return new WaitForSeconds(0.4f);
				
				turnCount++;
				StartCoroutine(Complete(0.1f));
				yield break;
				
			}else{//channeling is at a turncount greater than what is set
				//do the ability
				CreateMobAbilityMessage(_caster.GetName()+" completes "+_abilityName+"! ", 1f);
				
				if(gather)
					Destroy(gather);
					
				if(FMOD_endChargeEvent != string.Empty)
					PlaySound(FMOD_endChargeEvent, _caster);
					
				yield return new WaitForSeconds(0.4f);
				
				//animation
				turnCount = 0;
				// Resets the counter and cost so the next use starts a fresh channel.
				_tuCost = initTuCost;
				
				if(emoteString != string.Empty)
					SecBot_Emote(_caster, emoteString, emoteDelay);
				
				DoAbilityAnimation();	
				yield return new WaitForSeconds(2);
				
				yield return StartCoroutine(ExecuteCommand());
			}
			
		}else{ // not channeled
			//cast retard so that allies can begin off their animations etc
			if(customUseMessage != string.Empty)
				CreateMobAbilityMessage(_caster.GetName()+customUseMessage+_abilityName+"! ", 1f);
			else
				CreateMobAbilityMessage(_caster.GetName()+" uses "+_abilityName+"! ", 1f);
			
			if(FMOD_endChargeEvent != string.Empty)
				PlaySound(FMOD_endChargeEvent, _caster);
			
			yield return new WaitForSeconds(0.4f);

			if(emoteString != string.Empty)
				SecBot_Emote(_caster, emoteString, emoteDelay);
			
			DoAbilityAnimation();
			if(doShoutOutOnCast){
				DoShout();
				yield return new WaitForSeconds(shoutOutExecuteDelay);
			}
			
			yield return new WaitForSeconds(2);
			yield return StartCoroutine(ExecuteCommand());
		}
		
		StartCoroutine(Complete(delay));
	}
	

	
	/// <summary>
	/// Orders each able ally to use abilityNameToCommand right away. It stops after the first ally
	/// when commandOneAlly is set.
	/// </summary>
	IEnumerator ExecuteCommand(){
		bool abilityCanBeUsed = true;

		if(gather)
			Destroy(gather);

		List<Character> allies = new List<Character>();
		// With TargetsSelfOnly the mob list is skipped and only the caster is commanded.
		if(!TargetsSelfOnly){
			Character[] all = CombatManagerScript.GetMobArray();
			foreach(Character s in all){
				allies.Add(s);
			}
		}
		
		delay = 0.1f;
		
		//determine who in combat is ready to take action
		if(!IncludeCaster)
			if(allies.Contains(_caster))
				allies.Remove(_caster);
				
		if(TargetsSelfOnly){
			allies = new List<Character>();
			allies.Add(_caster);
		}
			
		foreach(Character s in allies){
			if(s.CanAct() == abilityCanBeUsed){
				// An empty or null requireAllyTypes accepts any ally. Otherwise the ally's
				// internal name must be in the list.
				if(requireAllyTypes != null && requireAllyTypes.Count > 0 && !requireAllyTypes.Contains(s.GetInternalName())){
					//we're requiring certain enemies, and this isn't one of them. Continue
					continue;
				}
				
				// GetComponent by string needs the exact component type name. No match gives null,
				// and that ally is skipped.
				comboAbility = (MobAbility_Combat)s.gameObject.GetComponent(abilityNameToCommand);
				
				if(comboAbility){
					
					
					if(commandOneAlly){
						comboAbility.DoShout();
						yield return new WaitForSeconds(allyShoutTime);
					}
					
					// DontRequireReceiver means an ally without a TakeAction_Instant handler is
					// skipped without error.
					s.gameObject.SendMessage("TakeAction_Instant", comboAbility, SendMessageOptions.DontRequireReceiver);
					
					if(emoteString != string.Empty)
						SecBot_Emote(s, emoteString, emoteDelay);
					
					//send ability, then commit command ability upon their TU cost
					if(staggerTime > 0)
						yield return new WaitForSeconds(staggerTime);

					delay = executeDelay;
					if(commandOneAlly)
						break;
				}
			}
		}
	}
	
	public override void SM_Died(){
		if(gather)
			Destroy(gather);
	}
	
	public override void Interrupt(){
		if(gather)
			Destroy(gather);
			
		base.Interrupt();
	}
	
	/// <summary>
	/// The type check needs only one able ally of a required type. The count below then counts
	/// every able ally that has the ability, whatever its type.
	/// </summary>
	public override bool CheckAvailability(){
		bool abilityCanBeUsed = true;
		
		Character[] allyArray;
		List<Character> allies;

		if(TargetsSelfOnly){
			return true; //we good yo
		}else{
			allyArray = CombatManagerScript.GetMobArray();

			allies = new List<Character>();
			foreach(Character s in allyArray){
				allies.Add(s);
			}
			
			if(!_caster){
				_caster = gameObject.GetComponent<Character>();
			}
			
			if(!IncludeCaster)
				if(allies.Contains(_caster))
					allies.Remove(_caster);
			
			if(TargetsSelfOnly){
				allies = new List<Character>();
				allies.Add(_caster);
				minAllies = 1;
			}
			
			if(requireAllyTypes != null && requireAllyTypes.Count > 0){
				//we're requiring certain enemies, see if there's a match.
				bool foundOne = false;
				foreach(Character s in allies){
					if(s && requireAllyTypes.Contains(s.GetInternalName()) && s.CanAct()){
						//we found one!
						foundOne = true;
						break;
					}
				}
			
				if(!foundOne){
					return false; //since there wasn't even one of the required enemies, this move is NOT usable
				}
			}
			
			//need at least minAllies allies able to use the ability
			int t = 0;
			foreach(Character s in allies){
				if(s && s.CanAct() == abilityCanBeUsed){
					comboAbility = (MobAbility_Combat)s.gameObject.GetComponent(abilityNameToCommand);
					if(comboAbility)
						t++;
				}
			}
			
			// With minAllies 2 and only one able ally holding the ability, the command is
			// unavailable.
			return t < minAllies ? false : true;
		}
	}
}
