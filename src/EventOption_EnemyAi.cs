/*
 * Routes an option chosen inside an encounter-AI event. When the caller has an encounter AI, the
 * popup, random name, trigger and the AI itself go to onSelect, then TransferTo and SM_Enter run.
 * Without an AI, altSelect gets the same hand-off, or, if it is unset, the caller resolves and the
 * cursor resets. Editor gizmos draw the option box plus connectors to both targets, using the same
 * routing as the parent. The parent's EvaluateChoice is never called, so its win-game check does
 * not apply here.
 */
using UnityEngine;
//---------------------------------------------------------------------
//HACKING
//DUPE of EventOption_Default but used with EncouterAI items
//---------------------------------------------------------------------
[System.Serializable]
public class EventOption_EnemyAi : EventOption_Default
{
	/// <summary>
	/// Event entered when the calling event has no encounter AI; leaving it unset makes the caller
	/// resolve instead.
	/// </summary>
	public EventClass altSelect;

	public EventOption_EnemyAi()
	{
	}

	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	override protected void DrawChildGizmos()
	{
		// No Application.isEditor check guards this version, unlike the parent's.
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
		float h=0;//height sizes
		float w=0;//width sizes
		float hF=0;//height sizes of target
		float wF=0;//width sizes of target
		if(onSelect && onSelect.GetTrans())
		{
			P0 = transform.position;
			h = (trans.rect.height+20)*.5f;
			w = (trans.rect.width+20)*.5f;
			P1 = onSelect.transform.position;
			wF = (onSelect.GetTrans().rect.width+20)*.5f;
			hF = (onSelect.GetTrans().rect.height+20)*.5f;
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
		
		// Second connector for altSelect; every size local is recomputed, so values from the
		// onSelect connector do not carry over.
		if(altSelect && altSelect.GetTrans())
		{
			P0 = transform.position;
			h = (trans.rect.height+20)*.5f;
			w = (trans.rect.width+20)*.5f;
			P1 = altSelect.transform.position;
			wF = (altSelect.GetTrans().rect.width+20)*.5f;
			hF = (altSelect.GetTrans().rect.height+20)*.5f;
			if(altSelect.transform.position.x > transform.position.x + w)
			{
				P0.x = transform.position.x + w;
				P1.x = P0.x + 50;
				P1.y = P0.y;
				DrawGizmoLine(P0, P1);
				
				P0.x = P1.x;
				P0.y = P1.y;
				P1.y = altSelect.transform.position.y;
				P1.x = P0.x;
				DrawGizmoLine(P0, P1);
				
				P0.x = P1.x;
				P0.y = P1.y;
				P1.x = altSelect.transform.position.x - wF;
			}
			else if(altSelect.transform.position.x < transform.position.x-w)
			{
				P0.x = transform.position.x - w;
				P1.x = altSelect.transform.position.x + wF;
			}
			else if(altSelect.transform.position.y > transform.position.y + h)
			{
				P0.y = transform.position.y + h;
				P1.y = altSelect.transform.position.y - hF;
			}
			else if(altSelect.transform.position.y < transform.position.y - h)
			{
				P0.y = transform.position.y - h;
				P1.y = altSelect.transform.position.y + hF;
			}
			DrawGizmoLine(P0, P1);
		}
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	public override bool Validate()
	{
		// The base result is discarded, so this option always reports itself valid.
		base.Validate();
		return true;
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	public override void EvaluateChoice(EventClass callingEvent)
	{
		const bool TRUE = true;
		// Re-enables the caller before any branch, including the exit paths.
		callingEvent.isEnabled = TRUE;
		// A missing onSelect forces an exit even when altSelect is set, so the alt branch is only
		// reached while onSelect is linked.
		if(!onSelect)
			exitOnSelect = true;

		if(exitOnSelect == TRUE)
		{
			callingEvent.Resolve();
			if(PlayerControl.GetInstance())
				PlayerControl.GetInstance().ResetContextCursor();
			return;
		}

		// popUpScript is copied before its @event is repointed, and TransferTo runs before
		// SM_Enter, so the target is entered only after the hand-off.
		if(callingEvent.GetEncounterAI())
		{
			onSelect.popUp = callingEvent.popUp;
			onSelect.popUpScript = callingEvent.popUpScript;
			onSelect.popUpScript.@event = onSelect;
			onSelect.nameRandom_cached = callingEvent.nameRandom_cached;
			
			onSelect.trigger = trigger;

			onSelect.SetEncounterAI(callingEvent.GetEncounterAI());
			callingEvent.TransferTo(onSelect);
			onSelect.SM_Enter();
		}
		else if(!altSelect)
		{
			callingEvent.Resolve();
			if(PlayerControl.GetInstance())
				PlayerControl.GetInstance().ResetContextCursor();
			return;
		}
		else
		{//alt
			// Same hand-off as the encounter-AI branch but into altSelect; the caller's
			// GetEncounterAI result, falsy on this path, is passed on as it is.
			altSelect.popUp = callingEvent.popUp;
			altSelect.popUpScript = callingEvent.popUpScript;
			altSelect.popUpScript.@event = altSelect;
			altSelect.nameRandom_cached = callingEvent.nameRandom_cached;

			altSelect.trigger = trigger;

			altSelect.SetEncounterAI(callingEvent.GetEncounterAI());
			callingEvent.TransferTo(altSelect);
			altSelect.SM_Enter();
		}

		// Only reached after forwarding into onSelect or altSelect, because both exit paths return
		// first.
		if(disableOnSelect)
		{
			SetIsActive(false);
		}
	}
}
