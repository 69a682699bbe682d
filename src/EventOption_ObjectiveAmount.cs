/*
 * An event option shows only while the current mission meets objective conditions. Once chosen, it
 * routes the dialogue by comparing a mission objective's amount with x. Validate decides
 * visibility and, as a side effect, switches off the options listed in ifValidated_turnOff.
 * EvaluateChoice picks one of the four EventClass branches as onSelect, hands the caller's pop-up
 * to it and enters it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[System.Serializable()]
public class EventOption_ObjectiveAmount : EventOption {
	/// <summary>
	/// Objective key looked up on the current mission; an empty key makes Validate log an error and
	/// hide the option.
	/// </summary>
	public String key;
	public Boolean hideIfKeyIsNull;
	public int x;
	public EventClass ifKeyIsNull;
	public EventClass ifEqualsX;
	public EventClass ifLessThanX;
	public EventClass ifGreaterThanX;
	private PlayerInfo playerInfo;
	public int hideIfNotEqualTo;
	public List<EventOption> ifValidated_turnOff;
	public EventOption_ObjectiveAmount () {
		this.key = String.Empty;
		this.hideIfKeyIsNull = true;
		// 9999 marks this filter as off; any other value hides the option unless the objective
		// exists and its amount equals it.
		this.hideIfNotEqualTo = 9999;
		this.ifValidated_turnOff = new List<EventOption>();
	}

	public override Boolean Validate () {
		Mission mission = Game.GetMission();
		if ((!mission)) {
			return false;
		} else {
			if (this.key == String.Empty) {
				Debug.LogError(((this + " on ") + this.gameObject) + " has no key defined", this.gameObject);
				return false;
			}
		}
		if ((this.hideIfKeyIsNull && (!mission.HasObjective(key)))) {
			return false;
		}
		if ((this.hideIfNotEqualTo != 9999)) {
			if ((!mission.HasObjective(key)) || mission.GetObjective(key).GetObjectiveAmount() != this.hideIfNotEqualTo) {
				return false;
			}
		}
		// Only reached once every visibility check has passed, so the listed options are
		// deactivated just when this one is shown.
		if (ifValidated_turnOff.Count > 0) {
			var enumerator = ifValidated_turnOff.GetEnumerator();
			while (enumerator.MoveNext()) {
				var ev = enumerator.Current;
				if (ev) {
					ev.SetIsActive(false);
				}
			}
		}
		return true;
	}

	protected override void DrawChildGizmos () {
		if ((!this.drawGizmos)) {
			return;
		} else {
			if ((!this.trans)) {
				this.trans = this.gameObject.GetComponent<RectTransform>();
			}
		}
		// With a cached RectTransform that has not changed, nothing is redrawn.
		if ((this.trans && (!this.trans.hasChanged))) {
			return;
		}
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(this.transform.position, new Vector3((this.trans.rect.width + 20), (this.trans.rect.height + 20), 1));
		if (ifKeyIsNull) {
			this.DrawGizmoConnection(ifKeyIsNull);
		}
		if (ifEqualsX) {
			this.DrawGizmoConnection(ifEqualsX);
		}
		if (ifLessThanX) {
			this.DrawGizmoConnection(ifLessThanX);
		}
		if (ifGreaterThanX) {
			this.DrawGizmoConnection(ifGreaterThanX);
		}
	}

	public override void EvaluateChoice (EventClass callingEvent) {
		base.EvaluateChoice(callingEvent);
		callingEvent.isEnabled = true;
		Mission mission = Game.GetMission();
		if (mission.HasObjective(key)) {
			int value = mission.GetObjective(key).GetObjectiveAmount();
			// The three comparisons are separate ifs, but only one can hold: for x = 3 and an
			// amount of 5, only the greater-than branch sets onSelect.
			if (value == this.x) {
				if (ifEqualsX) {
					this.onSelect = ifEqualsX;
				} else {
					Debug.LogError((((("key in " + this) + " = ") + this.x) + " but ifEqualsX is undefined"), this.gameObject);
				}
			}
			if ((value < this.x)) {
				if (ifLessThanX) {
					this.onSelect = ifLessThanX;
				} else {
					Debug.LogError((((("key in " + this) + " = ") + this.x) + " but ifLessThanX is undefined"), this.gameObject);
				}
			}
			if ((value > this.x)) {
				if (ifGreaterThanX) {
					this.onSelect = ifGreaterThanX;
				} else {
					Debug.LogError((((("key in " + this) + " = ") + this.x) + " but ifGreaterThanX is undefined"), this.gameObject);
				}
			}
		} else {
			// Without the objective, ifKeyIsNull is used if assigned; otherwise onSelect keeps
			// whatever it already held.
			if ((ifKeyIsNull != null)) {
				if (ifKeyIsNull) {
					this.onSelect = ifKeyIsNull;
				} else {
					Debug.LogError((("but ifKeyIsNull in " + this) + " is undefined"), this.gameObject);
				}
			}
		}
		if (this.onSelect) {
			// The chosen event takes this option's trigger and the caller's pop-up, and the pop-up
			// script is repointed to it before SM_Enter runs.
			callingEvent.TransferTo(this.onSelect);
			this.onSelect.trigger = this.trigger;
			this.onSelect.popUp = callingEvent.popUp;
			this.onSelect.popUpScript = callingEvent.popUpScript;
			this.onSelect.popUpScript.@event = this.onSelect;
			this.onSelect.SM_Enter();
			if (this.disableWhenSelected) {
				this.SetIsActive(false);
			}
		} else {
			Debug.LogError((((("could not choose an onSelect for " + this) + " with key of ") + this.key) + " value: ") + this.x, this.gameObject);
		}
	}
}
