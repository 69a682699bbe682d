/// <summary>
/// Forwards the event to one of two branches depending on whether the current mission has a target
/// faction. If it has none, the assigning faction can optionally stand in. The chosen branch gets
/// this gate's trigger and popup state and is entered at once.
/// </summary>
public class EventEffect_FactionGate : EventClass
{
	public EventClass ifTargetFaction;
	public EventClass ifNullTargetFaction;
	/// <summary>
	/// When set, a mission with no target faction but with an assigning faction still takes the
	/// `ifTargetFaction` route.
	/// </summary>
	public bool useAssignerAsTargetIfNull;
	
	private EventClass onSelect;
	
	public EventEffect_FactionGate()
	{
	}
	
	public override void SM_Enter_Parent(EventTrigger trig)
	{
		base.SM_Enter_Parent( trig );
		SM_Enter();
	}
	
	public override void SM_Enter()
	{
		onSelect = null;
		var faction = Game.GetMission().TargetFaction;
		// Example: with no target faction, an assigning faction, and the flag set, `faction`
		// becomes the assigner and `ifTargetFaction` is chosen. With the flag off, `faction` stays
		// empty and the null branch is used.
		if( faction ) onSelect = ifTargetFaction;
		else if( useAssignerAsTargetIfNull )
		{
			faction = Game.GetMission().AssigningFaction;
			if( faction ) onSelect = ifTargetFaction;
		}
		// This runs after both faction checks, so the null branch is only chosen when neither
		// faction was found.
		if( !faction && ifNullTargetFaction ) onSelect = ifNullTargetFaction;
		if( onSelect )
		{
			TransferTo( onSelect );
			onSelect.trigger = trigger;
			onSelect.popUp = popUp;
			onSelect.popUpScript = popUpScript;
			// The popup script now addresses the chosen branch, which is entered right after.
			onSelect.popUpScript.@event = onSelect;
			onSelect.SM_Enter();
		}
		else UnityEngine.Debug.LogError( "Could not choose an onSelect for " + this + " using targetFaction definition - is there no null result for the targetFaction?" );
	}
	
	public override void OnDrawGizmos()
	{
		SetLabelText();
		if( drawGizmos )
		{
			if( !trans ) trans = gameObject.GetComponent<UnityEngine.RectTransform>();
			// Unchanged rects skip the box and link drawing.
			if( trans && !trans.hasChanged ) return;
			UnityEngine.Gizmos.color = global::UnityEngine.Color.magenta;
			UnityEngine.Gizmos.DrawWireCube( transform.position, new global::UnityEngine.Vector3( trans.rect.width+20, trans.rect.height+20, 1 ) );
			if( ifTargetFaction ) DrawGizmoConnection( ifTargetFaction );
			if( ifNullTargetFaction ) DrawGizmoConnection( ifNullTargetFaction );
		}
	}
}
