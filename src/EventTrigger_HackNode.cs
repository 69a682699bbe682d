/*
 * Drives the hacking-screen event for one HackNode. ConnectHackNode binds the node and sets the
 * disable and door options from its trap and door. Trigger refreshes the alarm and control options
 * from live game state before opening the hack popup. GetEventStatus renders terminal-style status
 * text from the node type and the isActive flags on those options, so its output reflects whatever
 * Trigger or ConnectHackNode last set. Nodes that are not Security, Control, Port, Generic, Data
 * or Core get only the closing prompt.
 */
using UnityEngine;

[System.Serializable]
public class EventTrigger_HackNode : EventTrigger {
	/// <summary>
	/// Must be set before any other method runs, since each one reads its NodeType.
	/// </summary>
	public HackNode myNode;
	/// <summary>
	/// When true, Trigger opens the popup straight away and leaves every option flag as it was.
	/// </summary>
	public bool FLAG_alwaysShow;
	public EventOption SEC_Disable;
	public EventOption SEC_Door;
	public EventOption SEC_Alarm;
	public EventOption CON_Enemy;
	public EventOption CON_Objective;
	public EventOption CON_Loot;
	public EventOption_Random DAT_Loot;
	public DataJack POR_DataJack;
	
	public EventTrigger_HackNode() : base() {
	}
	
	/// <summary>
	/// Builds the text in sections separated by blank lines and tab padding; for example, a
	/// Security node with an armed trap and no door or alarm yields the header, an ARMED line and
	/// the prompt.
	/// </summary>
	public virtual string GetEventStatus() {
		bool TRUE = true;
		string str = string.Empty;
		bool anyOptions = false;
		{
			HackNode.HackNodeType switchTemp428 = myNode.NodeType;
			if ((switchTemp428 == HackNode.HackNodeType.Security)) {
				str = "*** LOCAL SECURITY ACCESS GRANTED ***\t\t";
				if (myNode.GetTrap() != null) {
					anyOptions = true;
					if (!myNode.GetTrap().isDisarmed) {
						str = (str + "\n\n> Security System Status : ARMED\t");
					}
					else {
						str = (str + "\n\n> Security System Status : DISARMED\t");
					}
				}
				if (myNode.GetSecurityDoor() != null) {
					anyOptions = true;
					if (!myNode.GetSecurityDoor().isDisarmed) {
						str = (str + "\n\n> Portal Security Lock : ENGAGED\t");
					}
					else {
						str = (str + "\n\n> Portal Security Lock : DISENGAGED\t");
					}
				}
				// Shows LIVE only while the alarm option is active, followed by the external alarm
				// level as CATEGORY n when it is above zero and NULL otherwise; an assigned alarm
				// option counts as an option even when inactive.
				if (SEC_Alarm != null) {
					anyOptions = true;
					if (SEC_Alarm.isActive == TRUE) {
						str = (str + "\n\n> Security Alert Link : LIVE");
						if (AlarmControl.GetInstance()) {
							if (AlarmControl.GetInstance().GetAlarmLevelExternal() > 0) {
								str = (str + ("\n\t> Security Alert Level : CATEGORY " + AlarmControl.GetInstance().GetAlarmLevelExternal().ToString() + "\t"));
							}
							else {
								str = (str + "\n\t> Security Alert Level : NULL\t");
							}
						}
					}
				}
				// Reached only when the node has no trap, no door and no alarm option.
				if (!anyOptions) {
					str = (str + "\n\n> Security Options : NONE\t");
				}
			}
			else {
				if ((switchTemp428 == HackNode.HackNodeType.Control)) {
					str = "*** LOCAL CONTROL ACCESS GRANTED ***\t\t";
					// Each control line reads AVAILABLE only when its option is active and the
					// live check still holds, so a flag set by an earlier Trigger is rechecked
					// here.
					if (CON_Enemy != null) {
						anyOptions = true;
						if (CON_Enemy.isActive == TRUE) {
							if (MobManager.GetInstance().GetMobCount() > 0) {
								str = (str + "\n\t> Personnel Tracking : AVAILABLE\t");
							}
							else {
								str = (str + "\n\t> Personnel Tracking : UNAVAILABLE\t");
							}
						}
						else {
							str = (str + "\n\t> Personnel Tracking : UNAVAILABLE\t");
						}
					}
					if (CON_Objective != null) {
						anyOptions = true;
						if (CON_Objective.isActive == TRUE) {
							if (!Game.GetMission().IsComplete()) {
								str = (str + "\n\t> Secure Inventory Report : AVAILABLE\t");
							}
							else {
								str = (str + "\n\t> Secure Inventory Report : NULL\t");
							}
						}
						else {
							str = (str + "\n\t> Secure Inventory Report : NULL\t");
						}
					}
					if (CON_Loot != null) {
						anyOptions = true;
						if (CON_Loot.isActive == TRUE) {
							if (Game.GetMap().HasValuableItems() == TRUE) {
								str = (str + "\n\t> High Value Inventory Report : AVAILABLE\t");
							}
							else {
								str = (str + "\n\t> High Value Inventory Report : NULL\t");
							}
						}
						else {
							str = (str + "\n\t> High Value Inventory Report : NULL\t");
						}
					}
					if (!anyOptions) {
						str = (str + "\n\n> Control Options : NONE\t");
					}
				}
				else {
					if ((switchTemp428 == HackNode.HackNodeType.Port)) {
						str = "*** LOCAL NETWORK ACCESS GRANTED ***\t\t";
						str = (str + "\nPROCEED TO AUTHORIZED NODES ONLY");
					}
					else {
						if ((switchTemp428 == HackNode.HackNodeType.Generic)) {
							str = "*** ACCESS GRANTED ***";
						}
						else {
							if ((switchTemp428 == HackNode.HackNodeType.Data)) {
								str = "*** LOCAL ACCESS GRANTED ***\t\t";
								str = (str + "\n\t>>> * WARNING * DATA ACCESS REQUIRES IDENTIFICATION");
								str = (str + "\n\t>>> * WARNING * UNAUTHORIZED DATA ACCESS IS A CRIME");
							}
							else {
								if ((switchTemp428 == HackNode.HackNodeType.Core)) {
									str = "*** NETWORK CORE ACCESS GRANTED ***\t\t";
									str = (str + "\n\t>>> - ADMIN LEVEL PRIVILEGE DETECTED -");
									str = (str + "\n\t>>> * WARNING * ADDITIONAL VERIFICATION MAY BE DEMANDED");
									str = (str + "\n\t\tWELCOME TO THE CORE");
								}
							}
						}
					}
				}
			}
		}
		// Every node type ends with the command prompt.
		str = (str + "\n\nC:\\> ");
		return str;
	}
	
	/// <summary>
	/// Opens the hack interaction and popup tinted with the node icon's colour, then defers to the
	/// base trigger for its result.
	/// </summary>
	public override bool Trigger() {
		bool TRUE = true;
		if (FLAG_alwaysShow == TRUE) {
			HackingControl._instance.ShowInteraction(myNode.myIcon.color);
			EventPopup.GetInstance().ShowHack(myNode.myIcon.color, myNode.GetEventTitle(), myNode.myIcon.sprite);
			return base.Trigger();
		}
		else {
			bool willTakeEffect = true;
			{
				// Each branch turns an option on only while it has something to act on: the alarm
				// when its level is above zero, enemy tracking while mobs remain, the objective
				// report while the mission is incomplete, and the loot report when the map holds
				// valuables. A Data node always enables DAT_Loot.
				HackNode.HackNodeType switchTemp429 = myNode.NodeType;
				if ((switchTemp429 == HackNode.HackNodeType.Security)) {
					if ((myNode.GetTrap() != null) && !myNode.GetTrap().isDisarmed) {
						willTakeEffect = true;
					}
					if ((myNode.GetSecurityDoor() != null) && !myNode.GetSecurityDoor().isDisarmed) {
						willTakeEffect = true;
					}
					if (SEC_Alarm != null) {
						SEC_Alarm.isActive = false;
						if (AlarmControl.GetInstance() && AlarmControl.GetInstance().GetAlarmLevelExternal() > 0) {
							SEC_Alarm.isActive = true;
							willTakeEffect = true;
						}
					}
				}
				else {
					if ((switchTemp429 == HackNode.HackNodeType.Control)) {
						if ((CON_Enemy != null)) {
							CON_Enemy.isActive = false;
							if (MobManager.GetInstance().GetMobCount() > 0) {
								CON_Enemy.isActive = true;
								willTakeEffect = true;
							}
						}
						if ((CON_Objective != null)) {
							CON_Objective.isActive = false;
							if (!Game.GetMission().IsComplete()) {
								CON_Objective.isActive = true;
								willTakeEffect = true;
							}
						}
						if ((CON_Loot != null)) {
							CON_Loot.isActive = false;
							if (Game.GetMap().HasValuableItems() == TRUE) {
								CON_Loot.isActive = true;
								willTakeEffect = true;
							}
						}
					}
					else {
						if ((switchTemp429 == HackNode.HackNodeType.Data)) {
							if ((DAT_Loot != null)) {
								DAT_Loot.isActive = true;
								willTakeEffect = true;
							}
						}
						else {
							if ((switchTemp429 == HackNode.HackNodeType.Port)) {
								willTakeEffect = true;
							}
						}
					}
				}
			}
			if (!willTakeEffect) {
				return false;
			}
			else {
				HackingControl._instance.ShowInteraction(myNode.myIcon.color);
				EventPopup.GetInstance().ShowHack(myNode.myIcon.color, myNode.GetEventTitle(), myNode.myIcon.sprite);
				return base.Trigger();
			}
		}
	}

	/// <summary>
	/// Stores the node and, for a Security node, enables SEC_Disable only for an armed trap and
	/// SEC_Door only for an engaged security door.
	/// </summary>
	public virtual void ConnectHackNode(HackNode n) {
		this.myNode = n;
		{
			HackNode.HackNodeType switchTemp430 = myNode.NodeType;
			if ((switchTemp430 == HackNode.HackNodeType.Security)) {
				if ((SEC_Disable != null)) {
					SEC_Disable.isActive = false;
					if (myNode.GetTrap() != null && !myNode.GetTrap().isDisarmed) {
						SEC_Disable.isActive = true;
					}
				}
				if ((SEC_Door != null)) {
					SEC_Door.isActive = false;
					if (myNode.GetSecurityDoor() != null && !myNode.GetSecurityDoor().isDisarmed) {
						SEC_Door.isActive = true;
					}
				}
			}
		}
	}
}
