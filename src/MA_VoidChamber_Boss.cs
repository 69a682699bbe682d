/*
 * Multi-phase boss ability with two modes chosen by isVoidChamber. In normal mode each Execute
 * shouts the message for the current phase and triggers battle-room effects. SM_ShoutComplete then
 * advances phase from 1 to 3, changing the caster's sprite and name at phase 2 and starting the
 * combat manager's FleeSuccess at phase 3. In void-chamber mode phase 0 leads into a loop between
 * phases 1 and 2. Each completion swaps the room, kills every other mob and summons weighted
 * replacements, while a Void Barrier is added on entering phase 2 and removed on leaving it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class MA_VoidChamber_Boss : MobAbility_Combat {
	/// <summary>
	/// tuMin is the floor for _tuCost as tuMod is subtracted on each void-chamber move into phase
	/// 2.
	/// </summary>
	public int tuMin = 100;
	public int tuMod = 50;
	public int phase = 1;
	/// <summary>
	/// Indexed by phase: entries 0 to 3 must exist, since the phase shouts and the death shout read
	/// up to index 3.
	/// </summary>
	public List<Shout> messages = new List<Shout>();
	
	ShoutOut shout;
	CombatManager CM;
	public GameObject disablePhaseThree;
	
	public Sprite altSprite;
	public bool isVoidChamber = false;
	EFFECT_Invulnerable invulnerable;
	
	public int summon_tuRange_min = 10;
	public int summon_tuRange_max = 100;
	public List<SummonMob> UT_Mobs = new List<SummonMob>();
	public List<SummonMob> UD_Mobs = new List<SummonMob>();
	
	
	public override void SetStats () {
		_abilityName = "Powering Up!";
		shout = ShoutOut.GetInstance();
		CM = CombatManager.GetInstance();
	}

	
	IEnumerator BossShout(int id){

		if(phase <= 3){
			switch (id) {
				case 0:
					CM.GetBattleRoom().gameObject.SendMessage("SM_SpinA", SendMessageOptions.DontRequireReceiver);
					shout.AddListener(gameObject);
					shout.CreateShout(messages[id]);
					break;
				case 1:
					CM.GetBattleRoom().gameObject.SendMessage("SM_SpinB", SendMessageOptions.DontRequireReceiver);
					shout.AddListener(gameObject);
					shout.CreateShout(messages[id]);
					break;
				case 2:
					CM.GetBattleRoom().gameObject.SendMessage("SM_Swap", SendMessageOptions.DontRequireReceiver);
					yield return new WaitForSeconds(0.9f);
					
					if(disablePhaseThree)
						disablePhaseThree.SetActive(false);
					
					CM.GetBattleRoom().gameObject.SendMessage("SM_VoidSpirit", SendMessageOptions.DontRequireReceiver);
					shout.AddListener(gameObject);
					shout.CreateShout(messages[id]);
					break;
				case 3:
					shout.AddListener(gameObject);
					shout.CreateShout(messages[id]);
					break;
				default:
					break;
			}
		}
	}

	public override IEnumerator Execute () {
		if(!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
		if(!shout) shout = ShoutOut.GetInstance();
		if(!CM) CM = CombatManager.GetInstance();
		
		if(!isVoidChamber){
			StartCoroutine(BossShout(phase));
		}else{//This else statement goes up to the last if statement of this execute function
			if(phase == 0){
				shout.AddListener(gameObject);
				shout.CreateShout(messages[0]);
			}
			if(phase == 1){
				shout.AddListener(gameObject);
				shout.CreateShout(messages[1]);
			}
			if(phase == 2){
				shout.AddListener(gameObject);
				shout.CreateShout(messages[2]);
			}
		}
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	
	/// <summary>
	/// In void-chamber mode the death also plays messages[3] and swaps the room; in either mode
	/// every other mob in the array is then killed.
	/// </summary>
	public override void SM_Died(){
		if(isVoidChamber){
			shout.CreateShout(messages[3]);
			CM.GetBattleRoom().gameObject.SendMessage("SM_Swap", SendMessageOptions.DontRequireReceiver);
		}
		
		for (int i = 0; i < CombatManagerScript.GetMobArray().Length; i++) {
			if(CombatManagerScript.GetMobArray()[i] && CombatManagerScript.GetMobArray()[i] != _caster)
				CombatManagerScript.GetMobArray()[i].DoDeath();
		}
	}
	
	public override IEnumerator SM_ShoutComplete(){
		// completed limits each call to one void-chamber branch; the phase 0 and 1 branches set
		// the next phase, so without it the following block would also run in the same call.
		bool completed = false;
		if(!isVoidChamber){
			if(phase == 2){
				_caster.GetBattleIcon().SetBattleSprite(altSprite);
				_caster.SetName("?!?!");
				_caster.GetBattleIcon().LockInteraction();
				_caster.UpdateTab();
			}
			
			if(phase == 3){
				yield return new WaitForSeconds(1.0f);
				
				StartCoroutine(CM.FleeSuccess());
			}else{
				yield return new WaitForSeconds(1.0f);
				phase++;
				StartCoroutine(Complete(0.1f));
			}
		}else if(isVoidChamber){
			if((phase == 0) && !completed){
				phase = 1;
				completed = true;
				_tuCost = 500;
				StartCoroutine(Complete(0.1f));
			}
			
			if((phase == 1) && !completed){
				completed = true;
				CM.GetBattleRoom().gameObject.SendMessage("SM_Swap", SendMessageOptions.DontRequireReceiver);
				yield return new WaitForSeconds(0.9f);
				if(invulnerable) invulnerable.RemoveEffect();
				
				// A fresh barrier is added each time phase 1 resolves; any previous one is removed
				// first, and the phase-2 branch removes it again.
				invulnerable = _caster.gameObject.AddComponent<EFFECT_Invulnerable>();
				invulnerable.display_name = "Void Barrier";
				for (int j = 0; j < CombatManagerScript.GetMobArray().Length; j++) {
					if(CombatManagerScript.GetMobArray()[j] && CombatManagerScript.GetMobArray()[j] != _caster)
						CombatManagerScript.GetMobArray()[j].DoDeath();
				}
				
				yield return null;
				SummonMobs();
				CombatManagerScript.GetMobArray();
				yield return new WaitForSeconds(0.1f);
				
				phase = 2;
				// Example: 500 minus tuMod 50 gives 450, then 400 on later loops, down to tuMin
				// 100.
				_tuCost -= tuMod;
				if(_tuCost < tuMin) _tuCost = tuMin; //set to minimum if tu Mod takes it below the threshold
				StartCoroutine(Complete(0.1f));
			}
			
			if((phase == 2) && !completed){
				completed = true;
				CM.GetBattleRoom().gameObject.SendMessage("SM_Swap", SendMessageOptions.DontRequireReceiver);
				yield return new WaitForSeconds(0.9f);
				if(invulnerable) invulnerable.RemoveEffect();
				
				for (int j = 0; j < CombatManagerScript.GetMobArray().Length; j++) {
					if(CombatManagerScript.GetMobArray()[j] && CombatManagerScript.GetMobArray()[j] != _caster)
						CombatManagerScript.GetMobArray()[j].DoDeath();
				}
				
				yield return null;
				SummonMobs();
				CombatManagerScript.GetMobArray();
				yield return new WaitForSeconds(0.1f);
				
				phase = 1;
				StartCoroutine(Complete(0.1f));
			}
		}
	}
	
	void SummonMobs(){
		Character mob = null;
		int summonSize = 4;	
		// The array is taken to include the caster, so up to four other mobs fit: three listed
		// mobs leave 4 - 2 = 2 slots, and five or more leave none.
		int remainingMobSlots = 4 - (CombatManagerScript.GetMobArray().Length - 1);
		if(summonSize > remainingMobSlots) summonSize = remainingMobSlots;
		
		while(summonSize > 0){
			summonSize--;
			// A null pick from an empty or zero-weight pool still uses up one summon.
			GameObject mobType = ChooseSummonMob();
			
			if(mobType != null){
				// Integer Random.Range excludes the maximum, so the defaults 10 and 100 give TU
				// values from 50 to 495 in steps of 5.
				int tu = Random.Range(summon_tuRange_min, summon_tuRange_max) * 5; //tu should be mulitples of 5
				int level = _caster.GetLevel();
				
				mob = CombatManagerScript.AddMob(mobType, tu, -1, level);
				if(mob) mob.gameObject.AddComponent<EFFECT_Summoned>();
			}
			
		}
	}
	
	GameObject ChooseSummonMob(){
		List <GameObject> selector = new List<GameObject>();
		List <SummonMob> selection = new List<SummonMob>();
		
		if(phase == 1)
			selection = UT_Mobs;
		else
			selection = UD_Mobs;
		
		// Each mob is listed weight times, so weights 3 and 1 give chances of 3 in 4 and 1 in 4,
		// and a weight of 0 or less leaves that mob out.
		foreach (var sMob in selection) {
			for (int i = 0; i < sMob.weight; i++) {
				selector.Add(sMob.mob);
			}
		}
		
		return (selector.Count > 0) ? selector[Random.Range(0, selector.Count)] : null;
	}
}
