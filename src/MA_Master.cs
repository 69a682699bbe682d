/*
 * Tracks through death messages which of the four dogbots are still up. Once all four are gone, it
 * unlocks the grenade launcher on the same object and shouts. When the master dies, it tells every
 * mob their master died and then removes this component.
 */
using System;
using UnityEngine;

[Serializable]
public class MA_Master : MobAbility_Combat {
	private bool evie = true;
	private bool fido = true;
	private bool zero = true;
	private bool spot = true;
	public Sprite sprite;
	
	public override void Start () {
		NotSelectable = true;
		evie = true;
		fido = true;
		zero = true;
		spot = true;
		// The caster is cached here because PetsCheck reads its speech bubble.
		_caster = gameObject.GetComponent<Character>();
	}
	
	public override void SM_EvieFaint () {
		evie = false;
		PetsCheck();
	}
	
	public override void SM_FidoDied () {
		fido = false;
		PetsCheck();
	}
	
	public override void SM_SpotDied () {
		spot = false;
		PetsCheck();
	}
	
	public override void SM_ZeroDied () {
		zero = false;
		PetsCheck();
	}
	
	public virtual void PetsCheck () {
		if(!evie && !fido && !spot && !zero) {
			gameObject.SendMessage("SM_ActivateGrenadeLauncher", SendMessageOptions.DontRequireReceiver);
			if(_caster.SpeechBubble) _caster.SpeechBubble.ShowIcon("Emote_Profanity", 1);
			ShoutOut.GetInstance().CreateShout("My dogbots! Now I'm REALLY ANGRY!!", sprite, false, 0f);
		}
	}
	
	public override void SM_Died () {
		foreach(Character mob in CombatManagerScript.mobArray) {
			// If all four pets are already gone, the method returns here, so no message is sent
			// and the component is not destroyed.
			if(evie == true || spot == true || zero == true || fido == true) CreateMobAbilityMessage("Their master defeated, the DogBots are enraged!", 3);
			else return;
			if(mob != null) {
				mob.SendMessage("SM_MasterDied", SendMessageOptions.DontRequireReceiver);
				if(mob.SpeechBubble) mob.SpeechBubble.ShowIcon("Heart_Broken", 1);
			}
		}
		
		DestroyThis();
	}
	
	private void DestroyThis() {
		Destroy(this);
	}
}
