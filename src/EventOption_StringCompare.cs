/*
 * Offers an event option that succeeds only when the code passed to SM_SetOptionCode matches the
 * one passed to SM_SetUnlockCode. Choosing it enters onSelect on a match and onFail otherwise, and
 * the calling event's popup is handed to whichever target is entered. Validate always reports the
 * option as available. The editor gizmos draw connection lines to both targets.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
[Serializable]
public class EventOption_StringCompare : EventOption
{
	public EventClass onFail;
	public string optionCode;
	public bool useOptionCodeAsText;
	public string unlockCode;
	public EventOption_StringCompare()
	{
		useOptionCodeAsText = true;
	}
	/// <summary>
	/// This empty override means any Start logic in EventOption does not run for this option.
	/// </summary>
	public override void Start()
	{
	}
	public virtual void Update()
	{
	}
	protected override void DrawChildGizmos()
	{
		Gizmos.DrawWireCube(transform.position, new Vector3(transform.localScale.x * 21f, 64f, 1f));
		Vector3 from = default(Vector3);
		Vector3 to = default(Vector3);
		// The half extents include 10 units of padding on each side; for example, a rect 100 wide
		// gives halfWidth 60.
		float halfHeight = (trans.rect.height + 20) * 0.5f;
		float halfWidth = (trans.rect.width + 20) * 0.5f;
		from = transform.position;
		float targetHalfWidth = default(float);
		float targetHalfHeight = default(float);
		if (onSelect != null)
		{
			to = onSelect.transform.position;
			targetHalfWidth = (onSelect.GetTrans().rect.width + 20) * 0.5f;
			targetHalfHeight = (onSelect.GetTrans().rect.height + 20) * 0.5f;
			// Picks the side to connect. If the target's center lies right of this box's right
			// edge, the line runs from that edge to the target's left edge; otherwise left, above
			// and below are tried in turn. If the target's center overlaps the box on both axes,
			// the line runs between the two centers.
			if (!(onSelect.transform.position.x <= transform.position.x + halfWidth))
			{
				from.x = transform.position.x + halfWidth;
				to.x = onSelect.transform.position.x - targetHalfWidth;
			}
			else if (!(onSelect.transform.position.x >= transform.position.x - halfWidth))
			{
				from.x = transform.position.x - halfWidth;
				to.x = onSelect.transform.position.x + targetHalfWidth;
			}
			else if (!(onSelect.transform.position.y <= transform.position.y + halfHeight))
			{
				from.y = transform.position.y + halfHeight;
				to.y = onSelect.transform.position.y - targetHalfHeight;
			}
			else if (!(onSelect.transform.position.y >= transform.position.y - halfHeight))
			{
				from.y = transform.position.y - halfHeight;
				to.y = onSelect.transform.position.y + targetHalfHeight;
			}
			this.DrawGizmoLine(from, to, LineType.Default);
		}
		// The failure target is connected with the same edge selection.
		if (onFail != null)
		{
			to = onFail.transform.position;
			targetHalfWidth = (onFail.GetTrans().rect.width + 20) * 0.5f;
			targetHalfHeight = (onFail.GetTrans().rect.height + 20) * 0.5f;
			if (!(onFail.transform.position.x <= transform.position.x + halfWidth))
			{
				from.x = transform.position.x + halfWidth;
				to.x = onFail.transform.position.x - targetHalfWidth;
			}
			else if (!(onFail.transform.position.x >= transform.position.x - halfWidth))
			{
				from.x = transform.position.x - halfWidth;
				to.x = onFail.transform.position.x + targetHalfWidth;
			}
			else if (!(onFail.transform.position.y <= transform.position.y + halfHeight))
			{
				from.y = transform.position.y + halfHeight;
				to.y = onFail.transform.position.y - targetHalfHeight;
			}
			else if (!(onFail.transform.position.y >= transform.position.y - halfHeight))
			{
				from.y = transform.position.y - halfHeight;
				to.y = onFail.transform.position.y + targetHalfHeight;
			}
			this.DrawGizmoLine(from, to, LineType.Default);
		}
	}
	public override bool Validate()
	{
		// The base result is discarded, so this option is always reported as valid.
		base.Validate();
		return true;
	}
	public override void EvaluateChoice(EventClass callingEvent)
	{
		base.EvaluateChoice(callingEvent);
		callingEvent.isEnabled = true;
		// Plain string equality is case-sensitive, and two null codes count as a match.
		if (optionCode == unlockCode)
		{
			// The target takes over the calling event's popup, and the popup script is pointed at
			// it before it is entered.
			onSelect.trigger = trigger;
			onSelect.popUp = callingEvent.popUp;
			onSelect.popUpScript = callingEvent.popUpScript;
			onSelect.popUpScript.@event = onSelect;
			onSelect.SM_Enter();
		}
		else
		{
			onFail.trigger = trigger;
			onFail.popUp = callingEvent.popUp;
			onFail.popUpScript = callingEvent.popUpScript;
			onFail.popUpScript.@event = onFail;
			onFail.SM_Enter();
		}
	}
	public override void SM_SetOptionCode(string code)
	{
		bool showCode = true;
		optionCode = code;
		// When enabled, the displayed text is rebuilt from the code each time the code is set,
		// wrapped as Enter '...'.
		if (useOptionCodeAsText == showCode)
		{
			mainText = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Enter '" ,  TextFormatter.CapitalizeFirst(optionCode)) ,  "'.");
		}
	}
	public override void SM_SetUnlockCode(string code)
	{
		// The code is only stored here; it is compared against optionCode when the option is
		// chosen.
		unlockCode = code;
	}
}
