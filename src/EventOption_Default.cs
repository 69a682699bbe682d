/*
 * Makes a dialogue option that either ends the calling event or hands the caller's popup, trigger
 * and cached name to a linked event and enters it. In the editor it draws a colored box around the
 * option and a connector to the linked event.
 */
using UnityEngine;

[System.Serializable]
public class EventOption_Default : EventOption
{
	/// <summary>
	/// When true, choosing the option resolves the caller instead of forwarding; EvaluateChoice
	/// also sets it whenever onSelect is missing.
	/// </summary>
	public bool exitOnSelect;
	public bool disableOnSelect;

	public EventOption_Default()
	{
	}

	/// <summary>
	/// Box color: yellow when the option exits, red when no target is linked, blue when linked but
	/// inactive, grey otherwise; each box is padded 20 units past the rect.
	/// </summary>
	override protected void DrawChildGizmos()
	{
		if(!Application.isEditor)
			return;

		if(exitOnSelect)
			Gizmos.color = Color.yellow;
		else
		{
			Gizmos.color = Color.grey;
			if(!onSelect)
				Gizmos.color = Color.red;
			else if(!isActive)
				Gizmos.color = Color.blue;
		}
		Gizmos.DrawWireCube(transform.position, new Vector3(trans.rect.width+20, trans.rect.height+20 , 1));


		Vector3 P0 = Vector3.zero;
		Vector3 P1 = Vector3.zero;
		float h;//height sizes
		float w;//width sizes
		float hF;//height sizes of target
		float wF;//width sizes of target
		if(onSelect && onSelect.GetTrans())
		{
			P0 = transform.position;
			h = (trans.rect.height+20)*.5f;
			w = (trans.rect.width+20)*.5f;
			P1 = onSelect.transform.position;
			wF = (onSelect.GetTrans().rect.width+20)*.5f;
			hF = (onSelect.GetTrans().rect.height+20)*.5f;
			// A target clear to the right gets an elbow: own width 100 gives w = 60, so at x 0 a
			// target at x 200 routes out to 60, across to 110, vertically to its y, then to its
			// left edge. Left, above and below use one edge-to-edge segment; overlapping boxes
			// join centers.
			if(onSelect.transform.position.x > transform.position.x + w)
			{
				P0.x = transform.position.x + w;
				P1.x = P0.x + 50;
				P1.y = P0.y;
				DrawGizmoLine(P0, P1);
				
				P0.x = P1.x;
				P0.y = P1.y;
				P1.y = onSelect.transform.position.y;
				P1.x = P0.x;
				DrawGizmoLine(P0, P1);
				
				P0.x = P1.x;
				P0.y = P1.y;
				P1.x = onSelect.transform.position.x - wF;
			}
			else if(onSelect.transform.position.x < transform.position.x-w)
			{
				P0.x = transform.position.x - w;
				P1.x = onSelect.transform.position.x + wF;
			}
			else if(onSelect.transform.position.y > transform.position.y + h)
			{
				P0.y = transform.position.y + h;
				P1.y = onSelect.transform.position.y - hF;
			}
			else if(onSelect.transform.position.y < transform.position.y - h)
			{
				P0.y = transform.position.y - h;
				P1.y = onSelect.transform.position.y + hF;
			}
			DrawGizmoLine(P0, P1);
		}
	}

	public override bool Validate()
	{
		// The base result is discarded, so this option always reports itself valid.
		base.Validate();
		return true;
	}

	public override void EvaluateChoice(EventClass callingEvent)
	{
		const bool TRUE = true;
		// Without a target, an option carrying a win-game effect stops here, before the base logic
		// runs and without resolving the caller.
		if(!onSelect && gameObject.GetComponent<EventEffect_WinGame>()!=null)
		{//win game obj
			Debug.Log("EXIT WIN GAME DETECTED");
			return;
		}

		base.EvaluateChoice(callingEvent);
		// A missing target turns exitOnSelect on for good on this option.
		if(!onSelect)
			exitOnSelect = true;

		if(exitOnSelect == TRUE)
		{
			callingEvent.Resolve();
			if(PlayerControl.GetInstance())
				PlayerControl.GetInstance().ResetContextCursor();
			return;
		}

		onSelect.nameCached = callingEvent.nameCached;
		onSelect.trigger = trigger;
		onSelect.popUp = callingEvent.popUp;
		onSelect.popUpScript = callingEvent.popUpScript;
		// Must follow the popUpScript copy, since it writes through the reference just assigned.
		onSelect.popUpScript.@event = onSelect;
		
		onSelect.SM_Enter();

		if(disableOnSelect)
		{
			SetIsActive(false);
		}
	}
}
