/// <summary>
/// Forwards the event to `ifComplete` or `ifNotComplete` according to whether the current mission's
/// primary objective is complete. The chosen branch takes over the trigger and popup state and is
/// entered right away.
/// </summary>
public class EventEffect_ObjectiveComplete_Gate : EventClass
{
	public EventClass ifComplete;
	public EventClass ifNotComplete;
	
	private EventClass onSelect;
	
	public EventEffect_ObjectiveComplete_Gate()
	{
	}
	
	public override void SM_Enter_Parent(EventTrigger trig)
	{
		base.SM_Enter_Parent( trig );
		SM_Enter();
	}
	
	public override void SM_Enter()
	{
		var objective = Game.GetMission().GetPrimaryObjective();
		// Without a primary objective the method returns silently. `onSelect` keeps its previous
		// value, and no branch is entered.
		if( objective )
		{
			onSelect = null;
			if( objective.IsComplete() ) onSelect = ifComplete;
			else onSelect = ifNotComplete;
			// A branch left unassigned for the objective's current state leads to the error log
			// below.
			if( onSelect )
			{
				TransferTo( onSelect );
				onSelect.trigger = trigger;
				onSelect.popUp = popUp;
				onSelect.popUpScript = popUpScript;
				onSelect.popUpScript.@event = onSelect;
				onSelect.SM_Enter();
			}
			else UnityEngine.Debug.LogError( "Could not choose an onSelect for " + this + " using objective complete status for " + objective + " - no match was found" );
		}
	}
	
	public override void OnDrawGizmos()
	{
		// Outside the editor the method returns before refreshing the label or drawing anything.
		if( !UnityEngine.Application.isEditor ) return;
		SetLabelText();
		if( drawGizmos )
		{
			if( !trans ) trans = gameObject.GetComponent<UnityEngine.RectTransform>();
			if( trans && !trans.hasChanged ) return;
			UnityEngine.Gizmos.color = global::UnityEngine.Color.magenta;
			UnityEngine.Gizmos.DrawWireCube( transform.position, new global::UnityEngine.Vector3( trans.rect.width+20, trans.rect.height+20, 1 ) );
			if( ifComplete ) DrawGizmoConnection( ifComplete );
			if( ifNotComplete ) DrawGizmoConnection( ifNotComplete );
		}
	}
}
