/*
 * Runs a channelled command that makes allied mobs fire their barrage. While turnCount is below
 * channelTurnCount, Execute announces the channel, attaches the gather particle to the Head bone
 * on the first turn, charges channelCost, counts the turn and ends it. On the following call it
 * announces the release, resets the counter and cost, plays the animation and removes the gather
 * effect. It then sends TakeAction_Instant with each acting ally's MA_Barrage. CheckAvailability
 * passes only if some mob that can act carries MA_Barrage. A stun or death routes to Interrupt,
 * which clears the channel state.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_BarrageCommand : MobAbility_Combat {

	public GameObject myEyeShieldEffect;
	public ParticleSystem myEyeChargeEffect;
	
	public MA_Barrage comboAbility;
	
	public GameObject gatherParticle;
	
	private GameObject gatherBone;
	private GameObject gather;
	
	private int initCost;
	private int channelCost;
	
	private bool init;
	
	public MA_BarrageCommand () {
		initCost = 150;
		channelCost = 150;
	}
	
	override public void SetStats () {
		// The body runs once per instance, so later SetStats calls cannot reset turnCount or
		// _tuCost partway through a channel.
		if (init) return;
		
		init = true;
		_weight = 1000;
		_abilityName = "Command: Barrage";
		_cooldown = 2;
		_animString = "specialA";
		_tuCost = 100;
		_dmgMod = 1.0f;
		isChanneled = true;
		channelTurnCount = 1;
		turnCount = 0;
		
		FindLinks();
	}
	
	override public void Start () {
		// Every channel turn raises _tuCost to channelCost; both unleashing and Interrupt restore
		// initCost.
		_tuCost = initCost;
	}
	
	override public void FindLinks () {
		Component[] uiArr = null;
		uiArr = GetComponentsInChildren(typeof(Transform));
		
		foreach (Transform ui in uiArr) {
			if (ui.name == "Head") {
				gatherBone = ui.gameObject;
			}
		}
	
	}
	
	override public bool CheckAvailability () {
		Character[] battlers = CombatManagerScript.GetMobArray();
		
		foreach (Character mob in battlers) {
			if (mob.CanAct() == true) {
				// This also leaves comboAbility pointing at the first matching mob found.
				comboAbility = mob.gameObject.GetComponent<MA_Barrage>();
				if (comboAbility != null) {
					return true;
				}
			}
		}

		return false;
	}
	
	override public IEnumerator Execute ()
	{
		// With channelTurnCount 1: the first call sees turnCount 0, channels and sets it to 1; the
		// next call skips this block and unleashes. The "charging" branch runs only when
		// channelTurnCount exceeds 1.
		if (turnCount < channelTurnCount) {
			if (turnCount == 0) {
				CreateMobAbilityMessage(_caster.GetName() + " begins to channel " + _abilityName, 1.0f);
				
				_tuCost = channelCost;
				
				if (gatherBone && gatherParticle) {
					gather = Instantiate(gatherParticle, gatherBone.transform.position, Quaternion.identity);
			    	gather.transform.parent = gatherBone.transform;
			    	gather.transform.localPosition = Vector3.zero;
			    	gather.transform.localScale = Vector3.one;
			    	gather.transform.localEulerAngles = Vector3.zero;
				}
			}
			else {
				CreateMobAbilityMessage(_caster.GetName() + " is charging " + _abilityName + "... ", 1.0f);
				_tuCost = channelCost;
			}
			
			yield return new WaitForSeconds(0.4f);
			
			turnCount += 1;
			
			StartCoroutine( Complete(0.1f));
			yield break;
		}
		
		CreateMobAbilityMessage(_caster.GetName() + " unleashes " + _abilityName + "! ", 1.0f);
		yield return new WaitForSeconds(0.4f);
		
		turnCount = 0;
		_tuCost = initCost;
	 	DoAbilityAnimation();
		
		yield return new WaitForSeconds(2.0f);
		
		if (gather)
			Destroy(gather);

		Character[] allies = CombatManagerScript.GetMobArray();
		
		float delay = 0.1f;
		
		// comboAbility ends as the last matching ally. The delay grows from 0.1 to 2.5 seconds
		// only if at least one ally was ordered to fire, which leaves time for their attacks.
		foreach (Character mob in allies) {
			if (mob.CanAct() == true) {
				comboAbility = mob.gameObject.GetComponent<MA_Barrage>();
				if (comboAbility != null) {
					mob.gameObject.SendMessage("TakeAction_Instant", comboAbility, SendMessageOptions.DontRequireReceiver);
					delay = 2.5f;
				}
			}
		}
		
		StartCoroutine( Complete(delay));
	}

	override public void SM_Stunned () {
		Interrupt();
	}
	
	override public void Interrupt () {
		base.Interrupt();
		
		turnCount = 0;
		_tuCost = initCost;
		
		if (gather)
			Destroy(gather);
	}
	
	override public void SM_Died () {
		Interrupt();
	}

	override public void BarrageGather () {
		if (!IsActive) return;
	}

	override public void DoEyeCharge (int numFlag) {
		if (!IsActive) return;
		
		if (!myEyeChargeEffect) FindLinks();
		
		if (myEyeChargeEffect) {
		
			// Flag 1 activates the object and starts emission. Any other value only stops emission
			// without deactivating it, so particles already emitted can play out.
			if (numFlag == 1) {			
				myEyeChargeEffect.gameObject.SetActive(true);
				myEyeChargeEffect.enableEmission = true;
			}
			else {
				myEyeChargeEffect.enableEmission = false;
			}
		}
	}
	
	override public void DoEyeShieldEffect() {
		if (!IsActive) return;
	}
}
