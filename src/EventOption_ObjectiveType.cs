/*
 * An option is offered only when the mission's primary objective has the required type and
 * subtype. It can steer a hacking node's dialogue by whether this node is the mission's hack
 * target. Validate caches the hack trigger's node and, for a hacking-only objective, the target
 * node. EvaluateChoice reads those cached fields, so it relies on Validate having run first.
 */
using System;
using UnityEngine;
[System.Serializable()]
public class EventOption_ObjectiveType : EventOption_Default {
	public MissionObjective.PrimaryObjectiveType REQ_Objective;
	public String REQ_SubObjective;
	public EventClass targetNodeEvent;
	public EventTrigger_HackNode hackTrigger;
	private HackNode HACKING_TargetNode;
	private HackNode myNode;
	public EventOption_ObjectiveType () {
		// Defaults require the hacking-only objective type together with the subtype string below.
		this.REQ_Objective = MissionObjective.PrimaryObjectiveType.HackingOnly;
		this.REQ_SubObjective = "UPLOAD";
	}

	public override Boolean Validate () {
		if ((this.hackTrigger != null)) {
			this.myNode = this.hackTrigger.myNode;
		}
		// Both the type and the subtype must match; a missing mission hides the option.
		if ((((Game.GetMission() != null) && (Game.GetMission().GetPrimaryObjective().GetObjectiveType() == this.REQ_Objective)) && (Game.GetMission().GetPrimaryObjective().GetObjectiveSubtype() == this.REQ_SubObjective))) {
			if (((Game.GetMission().GetPrimaryObjective() as Objective_HackingOnly) != null)) {
				this.HACKING_TargetNode = (Game.GetMission().GetPrimaryObjective() as Objective_HackingOnly).GetTargetHackNode();
				Debug.Log((("Hacking Target Node is : " + (this.HACKING_TargetNode != null ? this.HACKING_TargetNode.gameObject : null)) + " and this node is " + (this.myNode != null ? this.myNode.gameObject : null)), (this.HACKING_TargetNode != null ? this.HACKING_TargetNode.gameObject : null));
			}
			return true;
		} else {
			return false;
		}
	}

	protected override void DrawChildGizmos () {
		Gizmos.DrawWireCube(this.transform.position, new Vector3((this.trans.rect.width + 20), (this.trans.rect.height + 20), 1));
		this.DrawGizmoConnection(this.onSelect);
		this.DrawGizmoConnection(this.targetNodeEvent);
	}

	public override void EvaluateChoice (EventClass callingEvent) {
		callingEvent.isEnabled = true;
		// With a hack trigger, onSelect is used only when a target node is known and differs from
		// this node. If this node is the target, or no target was cached, targetNodeEvent is
		// entered instead.
		if ((this.hackTrigger != null)) {
			if ((this.HACKING_TargetNode != null)) {
				if ((this.HACKING_TargetNode != this.myNode)) {
					callingEvent.TransferTo(this.onSelect);
					this.onSelect.trigger = this.trigger;
					this.onSelect.popUp = callingEvent.popUp;
					this.onSelect.popUpScript = callingEvent.popUpScript;
					this.onSelect.popUpScript.@event = this.onSelect;
					this.onSelect.SM_Enter();
					return;
				}
			}
			callingEvent.TransferTo(this.targetNodeEvent);
			this.targetNodeEvent.trigger = this.trigger;
			this.targetNodeEvent.popUp = callingEvent.popUp;
			this.targetNodeEvent.popUpScript = callingEvent.popUpScript;
			this.targetNodeEvent.popUpScript.@event = this.targetNodeEvent;
			this.targetNodeEvent.SM_Enter();
			return;
		}
		// Without a hack trigger the option goes to onSelect, handing over this option's trigger
		// and the caller's pop-up as in the other branches.
		callingEvent.TransferTo(this.onSelect);
		this.onSelect.trigger = this.trigger;
		this.onSelect.popUp = callingEvent.popUp;
		this.onSelect.popUpScript = callingEvent.popUpScript;
		this.onSelect.popUpScript.@event = this.onSelect;
		this.onSelect.SM_Enter();
	}
}
