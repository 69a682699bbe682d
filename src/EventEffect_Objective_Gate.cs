/// <summary>
/// Forwards the event based on the type of the current mission's primary objective. The `Links`
/// list is scanned in order and the first entry with a matching objective type supplies the next
/// event, with `fallback` used when none matches. The chosen event takes over the trigger and popup
/// state and is entered immediately.
/// </summary>
public class EventEffect_Objective_Gate : EventClass
{
	public EventClass ifTargetFaction;
	public EventClass ifNullTargetFaction;
	public bool useAssignerAsTargetIfNull;
	[UnityEngine.SerializeField]
	private global::System.Collections.Generic.List<ObjectiveGate> Links;
	
	private EventClass onSelect;
	public EventClass fallback;
	
	public EventEffect_Objective_Gate()
	{
		Links = new global::System.Collections.Generic.List<ObjectiveGate>();
	}
	
	public override void SM_Enter_Parent(EventTrigger trig)
	{
		base.SM_Enter_Parent( trig );
		SM_Enter();
	}
	
	public override void SM_Enter()
	{
		var objective = Game.GetMission().GetPrimaryObjective();
		// Without a primary objective nothing is selected and nothing is logged.
		if( objective )
		{
			onSelect = null;
			foreach( ObjectiveGate item in Links )
			{
				// Null entries are skipped rather than ending the scan.
				if( item!=null && objective.GetObjectiveType() == item.objective )
				{
					onSelect = item.link;
					break;
				}
			}
			// If no entry matches, the fallback is used; without one the event stops and logs an error.
			if( !onSelect ) onSelect = fallback;
			if( onSelect )
			{
				TransferTo( onSelect );
				onSelect.trigger = trigger;
				onSelect.popUp = popUp;
				onSelect.popUpScript = popUpScript;
				onSelect.popUpScript.@event = onSelect;
				onSelect.SM_Enter();
			}
			else UnityEngine.Debug.LogError( "Could not choose an onSelect for " + this + " using objective " + objective + " - but no objective match was found" );
		}
	}
	
	public override void OnDrawGizmos()
	{
		SetLabelText();
		if( drawGizmos )
		{
			if( !trans ) trans = gameObject.GetComponent<UnityEngine.RectTransform>();
			if( trans && !trans.hasChanged ) return;
			UnityEngine.Gizmos.color = global::UnityEngine.Color.magenta;
			UnityEngine.Gizmos.DrawWireCube( transform.position, new global::UnityEngine.Vector3( trans.rect.width+20, trans.rect.height+20, 1 ) );
			foreach( ObjectiveGate item in Links )
			{
				if( item!=null ) DrawGizmoConnection( item.link );
			}
			// The fallback link is drawn in red to set it apart from the per-objective links.
			if( fallback ) DrawGizmoConnection( fallback, global::UnityEngine.Color.red );
		}
	}
	/// <summary>
	/// Pairs an objective type with the event to enter when the primary objective has that type.
	/// </summary>
	[System.Serializable]
	private class ObjectiveGate
	{
		public MissionObjective.PrimaryObjectiveType objective;
		public EventClass link;
	}
}
