/*
 * Routes a chosen event by comparing a stored number with the mission's remaining attempts,
 * continuing into onGreater, onEqual or onLesser. EvaluateChoice runs the base hand-off first.
 * UseLink then moves the calling event, its trigger and its pop-up to the chosen branch and enters
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class EventOption_Attempts_Gate : EventOption
{
	public EventClass onGreater;
	public EventClass onEqual;
	public EventClass onLesser;
	public int optionInt;
	public int compareInt;

	protected override void DrawChildGizmos()
	{
		// The box is 21 units times the x scale wide, and lines run from its right edge (half of
		// 21 is 10.5) to the left edge of each target.
		Gizmos.DrawWireCube(transform.position, 
			new Vector3(transform.localScale.x * 21f, 64, 1));

		Vector3 lineStart;
		Vector3 lineEnd;
		if(onGreater != null)
		{
			lineStart = transform.position;
			lineStart.x = transform.position.x + transform.localScale.x * 10.5f;
			lineEnd = onGreater.transform.position;
			lineEnd.x = onGreater.transform.position.x - onGreater.transform.localScale.x * 10.5f;
			DrawGizmoLine(lineStart, lineEnd, LineType.Default);
		}

		if(onEqual != null)
		{
			lineStart = transform.position;
			lineStart.x = transform.position.x + transform.localScale.x * 10.5f;
			lineEnd = onEqual.transform.position;
			lineEnd.x = onEqual.transform.position.x - onEqual.transform.localScale.x * 10.5f;
			DrawGizmoLine(lineStart, lineEnd, LineType.Default);
		}

		if(onLesser != null)
		{
			lineStart = transform.position;
			lineStart.x = transform.position.x + transform.localScale.x * 10.5f;
			lineEnd = onLesser.transform.position;
			lineEnd.x = onLesser.transform.position.x - onLesser.transform.localScale.x * 10.5f;
			DrawGizmoLine(lineStart, lineEnd, LineType.Default);
		}
	}

	public override bool Validate()
	{
		// The base result is discarded, so this option always reports as valid.
		base.Validate();
		return true;
	}

	public override void EvaluateChoice(EventClass callingEvent)
	{
		base.EvaluateChoice(callingEvent);
		// Reads the remaining attempts here, replacing any value set through SM_SetCompareInt.
		compareInt = Game.GetMission().AttemptsRemaining;
		callingEvent.isEnabled = true;

		// Exactly one branch runs: with optionInt 2 and 3 attempts remaining, 2 < 3 selects
		// onLesser.
		if(optionInt == compareInt)
			UseLink(onEqual, callingEvent);
		if(optionInt > compareInt)
			UseLink(onGreater, callingEvent);
		if(optionInt < compareInt)
			UseLink(onLesser, callingEvent);
	}

	private void UseLink(EventClass link, EventClass callingEvent)
	{
		callingEvent.TransferTo(link);
		link.trigger = trigger;
		link.popUp = callingEvent.popUp;
		link.popUpScript = callingEvent.popUpScript;
		// The shared pop-up script is re-pointed at the branch before SM_Enter, so the pop-up
		// follows the new event.
		link.popUpScript.@event = link;
		link.SM_Enter();
	}

	public virtual void SM_SetCompareInt(int amount)
	{
		compareInt = amount;
	}

	public virtual void SM_SetOptionInt(int amount)
	{
		optionInt = amount;
	}
}
