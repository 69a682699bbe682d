/*
 * Branches an event dialogue on an integer progression key stored in the player's info. Validate
 * decides whether the option is offered. It fails when no key is set, when player info cannot be
 * found, or when the key's presence or value trips one of the hide checks, and on success it
 * switches off the listed sibling options. When the option is chosen, EvaluateChoice either
 * resolves the calling event outright or compares the key's value against x to pick one of four
 * target events. It then hands the calling event's popup to that target and enters it. Both
 * methods look up the player info lazily and share it through one cached field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
[Serializable]
public class EventOption_StoryKey : EventOption
{
	public bool exitOnSelect;
	public string key;
	public bool hideIfKeyIsNull;
	public bool hideIfKeyIsNotNull;
	public int x;
	public EventClass ifKeyIsNull;
	public EventClass ifEqualsX;
	public EventClass ifLessThanX;
	public EventClass ifGreaterThanX;
	/// <summary>
	/// Cached on first use by Validate or EvaluateChoice; looked up again on each call while it is
	/// still missing.
	/// </summary>
	private PlayerInfo playerInfo;
	/// <summary>
	/// The value 9999 turns off the exact-value check in Validate; any other value hides the option
	/// unless the key's stored value equals it.
	/// </summary>
	public int hideIfNotEqualTo;
	/// <summary>
	/// Options switched off each time this option passes validation; null or destroyed entries are
	/// skipped.
	/// </summary>
	public List<EventOption> ifValidated_turnOff;
	public bool DEBUG_PrintLogic;
	public EventOption_StoryKey()
	{
		key = string.Empty;
		// By default the option stays hidden until the key exists, and the exact-value check is
		// off.
		hideIfKeyIsNull = true;
		hideIfNotEqualTo = 9999;
		ifValidated_turnOff = new List<EventOption>();
	}
	public override bool Validate()
	{
		int result;
		// An unset key is logged as an error, and the option is never offered.
		if (key == string.Empty)
		{
			Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this ,  " on "), gameObject) ,  " has no key defined"), gameObject);
			result = 0;
		}
		else
		{
			if (!playerInfo)
			{
				playerInfo = Game.GetPlayerInfo();
			}
			if (!playerInfo)
			{
				result = 0;
			}
			else if (hideIfKeyIsNull && !playerInfo.Progression.HasKey(key))
			{
				result = 0;
			}
			else if (hideIfKeyIsNotNull && playerInfo.Progression.HasKey(key))
			{
				result = 0;
			}
			else if (hideIfNotEqualTo != 9999 && playerInfo.Progression.GetKey(key) != hideIfNotEqualTo)
			{
				result = 0;
			}
			else
			{
				// Reached only after every hide check has passed, so switching other options off
				// is a side effect of this option being offered.
				if (ifValidated_turnOff.Count > 0)
				{
					IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(ifValidated_turnOff);
					while (enumerator.MoveNext())
					{
						object item = enumerator.Current;
						EventOption eventOption = (EventOption)(((!(item is EventOption)) ? RuntimeServices.Coerce(item, typeof(EventOption)) : item));
						if ((bool)eventOption)
						{
							eventOption.SetIsActive(false);
							UnityRuntimeServices.Update(enumerator, eventOption);
						}
					}
				}
				result = 1;
			}
		}
		return result != 0;
	}
	protected override void DrawChildGizmos()
	{
		if (!drawGizmos)
		{
			return;
		}
		if (!trans)
		{
			trans = gameObject.GetComponent<RectTransform>();
		}
		// The outline is magenta, or red when choosing this option ends the event, and is drawn 20
		// units wider and taller than the rect.
		if (!(bool)trans || trans.hasChanged)
		{
			Gizmos.color = Color.magenta;
			if (exitOnSelect)
			{
				Gizmos.color = Color.red;
			}
			Gizmos.DrawWireCube(transform.position, new Vector3(trans.rect.width + 20, trans.rect.height + 20, 1f));
			// A connection is drawn only to each branch target that is assigned.
			if ((bool)ifKeyIsNull)
			{
				this.DrawGizmoConnection(ifKeyIsNull);
			}
			if ((bool)ifEqualsX)
			{
				this.DrawGizmoConnection(ifEqualsX);
			}
			if ((bool)ifLessThanX)
			{
				this.DrawGizmoConnection(ifLessThanX);
			}
			if ((bool)ifGreaterThanX)
			{
				this.DrawGizmoConnection(ifGreaterThanX);
			}
		}
	}
	public override void EvaluateChoice(EventClass callingEvent)
	{
		bool shouldExit = true;
		base.EvaluateChoice(callingEvent);
		callingEvent.isEnabled = true;
		if (!playerInfo)
		{
			playerInfo = Game.GetPlayerInfo();
		}
		// With exitOnSelect set, the key comparison is bypassed: the calling event is resolved,
		// and the context cursor is reset if a PlayerControl instance exists.
		if (exitOnSelect == shouldExit)
		{
			callingEvent.Resolve();
			if ((bool)PlayerControl.GetInstance())
			{
				PlayerControl.GetInstance().ResetContextCursor();
			}
		}
		else
		{
			if (playerInfo.Progression.HasKey(key))
			{
				// This local shadows the field: this.key is the key name and key is its stored
				// value.
				int key = playerInfo.Progression.GetKey(this.key);
				if (DEBUG_PrintLogic)
				{
					Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Key: ", this.key), " = "), key), " and is being compared to "), x), gameObject);
				}
				// Example: with x at 5, a stored value of 3 selects ifLessThanX, 5 selects
				// ifEqualsX and 7 selects ifGreaterThanX. If the chosen target is unassigned, an
				// error is logged and onSelect keeps whatever value it already held.
				if (key == x)
				{
					if ((bool)ifEqualsX)
					{
						onSelect = ifEqualsX;
						if (DEBUG_PrintLogic)
						{
							Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Keyvalue = ", x), " : setting onSelect to "), ifEqualsX.gameObject), gameObject);
						}
					}
					else
					{
						Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("key in ", this), " = "), x), " but ifEqualsX is undefined"), gameObject);
					}
				}
				else if (key < x)
				{
					if ((bool)ifLessThanX)
					{
						onSelect = ifLessThanX;
						if (DEBUG_PrintLogic)
						{
							Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Keyvalue < ", x), " : setting onSelect to "), ifLessThanX.gameObject), gameObject);
						}
					}
					else
					{
						Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("key in ", this), " = "), x), " but ifLessThanX is undefined"), gameObject);
					}
				}
				else if (key > x)
				{
					if ((bool)ifGreaterThanX)
					{
						onSelect = ifGreaterThanX;
						if (DEBUG_PrintLogic)
						{
							Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Keyvalue > ", x), " : setting onSelect to "), ifGreaterThanX.gameObject), gameObject);
						}
					}
					else
					{
						Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("key in ", this), " = "), x), " but ifGreaterThanX is undefined"), gameObject);
					}
				}
			}
			else if (ifKeyIsNull != null)
			{
				if ((bool)ifKeyIsNull)
				{
					onSelect = ifKeyIsNull;
					if (DEBUG_PrintLogic)
					{
						Debug.Log(RuntimeServices.op_Addition("Key is null : setting onSelect to " ,  ifKeyIsNull.gameObject) ,  gameObject);
					}
				}
				else
				{
					Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition("but ifKeyIsNull in " ,  this) ,  " is undefined") , gameObject);
				}
			}
			// The chosen target inherits the trigger and the calling event's popup, and the popup
			// script is pointed at it before it is entered, so the new event reuses the popup.
			if ((bool)onSelect)
			{
				callingEvent.TransferTo(onSelect);
				onSelect.trigger = trigger;
				onSelect.popUp = callingEvent.popUp;
				onSelect.popUpScript = callingEvent.popUpScript;
				onSelect.popUpScript.@event = onSelect;
				onSelect.SM_Enter();
				if (disableWhenSelected)
				{
					this.SetIsActive(false);
				}
			}
			else
			{
				Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("could not choose an onSelect for ", this), " with key of "), key), " value: "), x), gameObject);
			}
		}
	}
}
