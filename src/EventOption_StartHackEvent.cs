/*
 * An option starts or ends a hacking session. Unless it is a jack-out, it first diverts to the
 * dead, unmasked or crashed outcome, in that order, when the deck state calls for it. Otherwise it
 * applies its effects, resolves the calling event, unlocks the player, and either jacks out or
 * enters hacking at a node.
 */
using System;
using UnityEngine;
[System.Serializable()]
public class EventOption_StartHackEvent : EventOption {
	public GameObject callback;
	public int difficulty;
	public Boolean isHacker;
	public Boolean isAutoCipher;
	public EventClass deadOption;
	public EventClass unmaskedOption;
	public EventClass crashedOption;
	public DataJack myDataJack;
	public HackNode myNode;
	public Boolean isIsolatedHack;
	public Boolean isJackOut;
	public Boolean isTutorialJack;
	public EventOption_StartHackEvent () {
		this.difficulty = 5;
	}

	protected override void DrawChildGizmos () {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(this.transform.position, new Vector3((this.trans.rect.width + 20), (this.trans.rect.height + 20), 1));
		if ((this.deadOption != null)) {
			this.DrawConnection(this.deadOption);
		}
		if ((this.unmaskedOption != null)) {
			this.DrawConnection(this.unmaskedOption);
		}
		if ((this.crashedOption != null)) {
			this.DrawConnection(this.crashedOption);
		}
	}

	public override Boolean Validate () {
		base.Validate();
		return true;
	}

	public override void EvaluateChoice (EventClass callingEvent) {
		// log stays true and serves only as the value compared against below.
		bool log = true;
		base.EvaluateChoice(callingEvent);
		this.onSelect = null;
		if ((!this.isJackOut)) {
			// A tutorial jack restores the deck before any of the deck checks run.
			if ((this.isTutorialJack == log)) {
				HackingControl.RestoreDeck();
			}
			// Each diversion hands this option's trigger and the caller's name and pop-up to the
			// outcome and returns, so hacking is not entered.
			if (((this.deadOption != null) && (!HackingControl.IsDeckAlive()))) {
				this.deadOption.nameCached = callingEvent.nameCached;
				this.deadOption.trigger = this.trigger;
				this.deadOption.popUp = callingEvent.popUp;
				this.deadOption.popUpScript = callingEvent.popUpScript;
				this.deadOption.popUpScript.@event = this.deadOption;
				this.deadOption.SM_Enter();
				return;
			}
			if (((this.unmaskedOption != null) && (!HackingControl.IsDeckMasked()))) {
				this.unmaskedOption.nameCached = callingEvent.nameCached;
				this.unmaskedOption.trigger = this.trigger;
				this.unmaskedOption.popUp = callingEvent.popUp;
				this.unmaskedOption.popUpScript = callingEvent.popUpScript;
				this.unmaskedOption.popUpScript.@event = this.unmaskedOption;
				this.unmaskedOption.SM_Enter();
				return;
			} else {
				if ((this.crashedOption != null)) {
					// The crash check only runs when the deck is masked or no unmasked outcome is
					// set.
					if ((HackingControl.GetMapCrashed() == log)) {
						this.crashedOption.nameCached = callingEvent.nameCached;
						this.crashedOption.trigger = this.trigger;
						this.crashedOption.popUp = callingEvent.popUp;
						this.crashedOption.popUpScript = callingEvent.popUpScript;
						this.crashedOption.popUpScript.@event = this.crashedOption;
						this.crashedOption.SM_Enter();
						return;
					}
				}
			}
		}
		this.ApplyEffects(callingEvent);
		callingEvent.isEnabled = true;
		callingEvent.Resolve();
		// The player is unlocked and the cursor reset before the hacking transition.
		PlayerControl.SetIsLocked(false);
		PlayerControl.GetInstance().ResetContextCursor();
		if (this.isJackOut) {
			HackingControl.GetInstance().JackOut();
		} else {
			// An isolated hack enters at myNode; otherwise the node comes from myDataJack.
			if (this.isIsolatedHack) {
				HackingControl.GetInstance().EnterHacking(this.myNode);
			} else {
				HackingControl.GetInstance().EnterHacking(this.myDataJack.myNode);
			}
		}
	}
}
