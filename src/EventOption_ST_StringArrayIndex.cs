/*
 * An option takes its text from one entry of the storyteller's string array and picks its outcome
 * by weighted random roll. Validate hides the option when Index is out of range or the entry is
 * empty; otherwise it replaces mainText with that entry. EvaluateChoice rolls over outcomes and
 * enters the result with the caller's name and pop-up.
 */
using System;
using System.Linq;
using UnityEngine;
[System.Serializable()]
public partial class EventOption_ST_StringArrayIndex : EventOption {
	public int Index;
	private String cacheText;
	[System.Serializable()]
	private class Option {
		public EventClass Result;
		public int Weight;
		public Option () {
			this.Weight = 1;
		}
	}

	[SerializeField]
	private Option[] outcomes;

	public override void Awake () {
		// The designer-set text is stored before Validate overwrites mainText.
		this.cacheText = this.mainText;
	}

	protected override void DrawChildGizmos () {
		Vector3 pos = Vector3.zero;
		Vector3 pos2 = Vector3.zero;
		Gizmos.color = Color.cyan;
		// Box width is 21 times the x scale, so 10.5 times the scale below reaches its right edge,
		// and lines run to the target's left edge.
		Gizmos.DrawWireCube(this.transform.position, new Vector3((this.transform.localScale.x * 21), 64, 1));
		if ((this.onSelect != null)) {
			pos = this.transform.position;
			pos.x = (this.transform.position.x + (this.transform.localScale.x * 10.5f));
			pos2 = this.onSelect.transform.position;
			pos2.x = (this.onSelect.transform.position.x - (this.onSelect.transform.localScale.x * 10.5f));
			this.DrawGizmoLine(pos, pos2, EventOption.LineType.OnSelect);
		}
		if (((outcomes != null) && (outcomes.Length > 0))) {
			foreach (var ev in this.outcomes) {
				if ((ev.Result != null)) {
					pos = this.transform.position;
					pos.x = (this.transform.position.x + (this.transform.localScale.x * 10.5f));
					pos2 = ev.Result.transform.position;
					pos2.x = (ev.Result.transform.position.x - (ev.Result.transform.localScale.x * 10.5f));
					this.DrawGizmoLine(pos, pos2, EventOption.LineType.OnSelect);
				}
			}
		}
	}

	public override Boolean Validate () {
		base.Validate();
		var sti = Storyteller.GetInstance();
		// An empty array, or an index outside 0 to length minus one, hides the option.
		if (((this.Index >= sti.EVENT_StringArray.length) || (sti.EVENT_StringArray.length == 0)) || (this.Index < 0)) {
			return false;
		}
		var tex = (sti.EVENT_StringArray[Index] as String);
		if (String.IsNullOrEmpty(tex)) {
			return false;
		}

		this.mainText = tex;
		return true;
	}

	public override void EvaluateChoice (EventClass callingEvent) {
		base.EvaluateChoice(callingEvent);
		callingEvent.isEnabled = true;
		int totalWeight = 0;
		foreach (var uaa in this.outcomes) {
			if ((uaa != null)) {
				totalWeight += uaa.Weight;
			}
		}
		// rnd runs from 1 to totalWeight; with the default weight of 1 on three outcomes, rolls 1,
		// 2 and 3 pick the first, second and third in turn.
		int rnd = UnityEngine.Random.Range(1, totalWeight + 1);
		int previousValue = 0;
		EventClass res = null;
		foreach (var uaa in this.outcomes) {
			if ((uaa != null)) {
				int w = uaa.Weight;
				if ((((rnd >= previousValue) && (rnd <= (previousValue + w))))) {
					res = uaa.Result;
					break;
				}
				previousValue += w;
			}
		}

		if ((res == null)) {
			Debug.Log((((this + "ERROR! Went to select result (") + rnd) + ") but found null!"));
		}
		this.onSelect = res;
		// The result takes this option's trigger and the caller's cached name and pop-up, and the
		// pop-up script is repointed to it before SM_Enter.
		this.onSelect.trigger = this.trigger;
		this.onSelect.nameCached = callingEvent.nameCached;
		this.onSelect.popUp = callingEvent.popUp;
		this.onSelect.popUpScript = callingEvent.popUpScript;
		this.onSelect.popUpScript.@event = this.onSelect;
		this.onSelect.SM_Enter();
	}
}
