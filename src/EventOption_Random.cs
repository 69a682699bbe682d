/*
 * An option picks its outcome by weighted random roll over randomEventResults and enters it with
 * the caller's pop-up. A roll can be made once in Start and reused, or stored on the first
 * EvaluateChoice when lockChoice is set. Each evaluation also applies the weight changes in
 * onSelectModResults, so the odds of later rolls shift.
 */
using System;
using UnityEngine;
[System.Serializable()]
public partial class EventOption_Random : EventOption {
	public Boolean lockChoice;
	private EventClass lockedChoice;
	public Boolean rollOnAwake;
	public Boolean onPreRollTriggerObjectives;
	public EventClass DEBUG_PickThis;
	[System.Serializable()]
	public class Option {
		public EventClass Result;
		public int Weight;
		public Option () {
			this.Weight = 10;
		}
	}

	public Option[] randomEventResults;

	[System.Serializable()]
	private class OptionMod {
		public int Result;
		public int ModBy;
		public OptionMod () {
			this.ModBy = 1;
		}
	}

	[SerializeField]
	private OptionMod[] onSelectModResults;

	public override void Start () {
		base.Start();
		foreach (var uaa in this.randomEventResults) {
			// Weights of zero or below are reset to the default of 10, so no entry starts without
			// a chance.
			if ((uaa.Weight <= 0)) {
				uaa.Weight = 10;
			}
		}

		if (this.rollOnAwake) {
			this.lockedChoice = this.GetResult();
			// When pre-rolling, the new-static-objective effects on the rolled event fire right
			// away, before the option is ever chosen.
			if (this.onPreRollTriggerObjectives) {
				var es = this.lockedChoice.gameObject.GetComponents<EventEffect_NewStaticObjective>();
				foreach (var e in es) {
					if (e) {
						e.TriggerEffect(null);
						e.LogTrigger();
					}
				}
			}
		}
	}

	protected override void DrawChildGizmos () {
		var pos = Vector3.zero;
		var pos2 = Vector3.zero;
		float halfHeight;
		float halfWidth;
		float halfHeight2;
		float halfWidth2;
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireCube(this.transform.position, new Vector3((this.trans.rect.width + 20), (this.trans.rect.height + 20), 1));
		if (((randomEventResults != null) && (randomEventResults.Length > 0))) {
			foreach (var uaa in randomEventResults) {
				if (uaa.Result) {
					pos = this.transform.position;
					halfHeight = ((this.trans.rect.height + 20) * 0.5f);
					halfWidth = ((this.trans.rect.width + 20) * 0.5f);
					pos2 = uaa.Result.transform.position;
					halfHeight2 = ((uaa.Result.GetTrans().rect.height + 20) * 0.5f);
					halfWidth2 = ((uaa.Result.GetTrans().rect.width + 20) * 0.5f);
					// Lines leave from the side facing the target: horizontally when the target
					// lies beyond the box's left or right edge, otherwise vertically from the top
					// or bottom edge.
					if ((uaa.Result.transform.position.x > (this.transform.position.x + halfWidth))) {
						pos.x = (this.transform.position.x + halfWidth);
						pos2.x = (uaa.Result.transform.position.x - halfWidth2);
					} else {
						if ((uaa.Result.transform.position.x < (this.transform.position.x - halfWidth))) {
							pos.x = (this.transform.position.x - halfWidth);
							pos2.x = (uaa.Result.transform.position.x + halfWidth2);
						} else {
							if ((uaa.Result.transform.position.y > (this.transform.position.y + halfHeight))) {
								pos.y = (this.transform.position.y + halfHeight);
								pos2.y = (uaa.Result.transform.position.y - halfHeight2);
							} else {
								if ((uaa.Result.transform.position.y < (this.transform.position.y - halfHeight))) {
									pos.y = (this.transform.position.y - halfHeight);
									pos2.y = (uaa.Result.transform.position.y + halfHeight2);
								}
							}
						}
					}
					this.DrawGizmoLine(pos, pos2, EventOption.LineType.Default);
				}
			}

		}
	}

	public override Boolean Validate () {
		base.Validate();
		return true;
	}

	private EventClass GetResult () {
		EventClass retVal = null;
		int totalWeight = 0;
		foreach (var uaa in this.randomEventResults) {
			if ((uaa != null)) {
				totalWeight += uaa.Weight;
			}
		}

		// Unity's integer Random.Range excludes the maximum, so rnd runs from 1 to totalWeight.
		// With weights 10 and 30, rolls 1–10 pick the first entry and 11–40 the second.
		int rnd = UnityEngine.Random.Range(1, totalWeight + 1);
		int previousValue = 0;
		foreach (var uaa in this.randomEventResults) {
			if ((uaa != null)) {
				if ((((rnd > previousValue) && (rnd <= (previousValue + uaa.Weight))))) {
					retVal = uaa.Result;
					break;
				}
				previousValue += uaa.Weight;
			}
		}

		if (this.lockChoice) {
			this.lockedChoice = retVal;
		}
		return retVal;
	}

	public override void EvaluateChoice (EventClass callingEvent) {
		EventClass resultQ;
		base.EvaluateChoice(callingEvent);
		callingEvent.isEnabled = true;
		if ((!this.lockedChoice)) {
			resultQ = this.GetResult();
		} else {
			resultQ = this.lockedChoice;
		}
		// In the editor, DEBUG_PickThis overrides both a fresh roll and a locked choice.
		if ((this.DEBUG_PickThis && Application.isEditor)) {
			resultQ = this.DEBUG_PickThis;
		}
		// Adjustments apply after every choice, whatever was picked, clamped to a minimum of 1: an
		// entry of weight 10 with ModBy -15 becomes 1.
		foreach (var uaa in this.onSelectModResults) {
			if ((uaa != null)) {
				if ((this.randomEventResults[uaa.Result] != null)) {
					this.randomEventResults[uaa.Result].Weight += uaa.ModBy;
					if ((this.randomEventResults[uaa.Result].Weight < 1)) {
						this.randomEventResults[uaa.Result].Weight = 1;
					}
				}
			}
		}

		this.onSelect = resultQ;
		callingEvent.TransferTo(this.onSelect);
		this.onSelect.trigger = this.trigger;
		this.onSelect.popUp = callingEvent.popUp;
		this.onSelect.popUpScript = callingEvent.popUpScript;
		this.onSelect.popUpScript.@event = this.onSelect;
		this.onSelect.SM_Enter();
	}
}
