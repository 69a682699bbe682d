/// <summary>
/// Forwards the event to `onMatch` when the player's inventory carries the listed tags, or to
/// `fallback` otherwise. Depending on `REQ_NeedAll`, the tag check requires either every tag or a
/// match via `HasTags`. The chosen branch inherits the trigger and popup state and is entered
/// directly.
/// </summary>
public class EventEffect_ItemTagGate : EventClass
{
	public EventClass fallback;
	public global::System.Collections.Generic.List<string> tags;
	public EventClass onMatch;
	/// <summary>
	/// Selects `HasAllTags` when true, and `HasTags` when false.
	/// </summary>
	public bool REQ_NeedAll;

	private EventClass onSelect;
	
	public EventEffect_ItemTagGate()
	{
		tags = new global::System.Collections.Generic.List<string>();
	}
	
	public override void SM_Enter_Parent(EventTrigger trig)
	{
		base.SM_Enter_Parent( trig );
		SM_Enter();
	}
	
	public override void SM_Enter()
	{
		// `fallback` is the default, replaced only on a tag match.
		onSelect = fallback;
		var inventory = Game.GetPlayerInfo().Inventory;
		if( REQ_NeedAll )
		{
			if( inventory.HasAllTags(tags) ) onSelect = onMatch;
		}
		else if( inventory.HasTags(tags) ) onSelect = onMatch;
		// If the selected branch is unassigned, nothing is entered and no error is logged, unlike
		// the other gates.
		if( onSelect )
		{
			TransferTo( onSelect );
			onSelect.trigger = trigger;
			onSelect.popUp = popUp;
			onSelect.popUpScript = popUpScript;
			onSelect.popUpScript.@event = onSelect;
			onSelect.SM_Enter();
		}
	}
	
	public override void OnDrawGizmos()
	{
		// The gizmo drawing shows links to both outcomes so the branch layout is visible in the
		// editor.
		SetLabelText();
		if( drawGizmos )
		{
			if( !trans ) trans = gameObject.GetComponent<UnityEngine.RectTransform>();
			if( trans && !trans.hasChanged ) return;
			UnityEngine.Gizmos.color = global::UnityEngine.Color.magenta;
			UnityEngine.Gizmos.DrawWireCube( transform.position, new global::UnityEngine.Vector3( trans.rect.width+20, trans.rect.height+20, 1 ) );
			if( fallback ) DrawGizmoConnection( fallback );
			if( onMatch ) DrawGizmoConnection( onMatch );
		}
	}
}
