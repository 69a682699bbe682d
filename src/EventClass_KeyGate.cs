/// <summary>
/// Routes the event to one of four `EventClass` branches based on a stored progression value. The
/// value is found under `key` and compared with `x`. `SM_Enter` picks the branch into `onSelect`,
/// hands over the trigger and popup state, repoints the popup script at the branch and enters it.
/// `OnDrawGizmos` draws the node box and its links to each assigned branch.
/// </summary>
public class EventClass_KeyGate : EventClass
{
	public string key;
	public int x;
	/// <summary>
	/// Used when progression has no entry for `key` at all.
	/// </summary>
	public EventClass ifKeyIsNull;
	public EventClass ifEqualsX;
	public EventClass ifLessThanX;
	public EventClass ifGreaterThanX;
	
	/// <summary>
	/// The branch chosen on the latest enter. It is reset at the start of every `SM_Enter`.
	/// </summary>
	private EventClass onSelect;
	
	public EventClass_KeyGate()
	{
		key = string.Empty;
	}
	
	public override void SM_Enter_Parent(EventTrigger trig)
	{
		base.SM_Enter_Parent( trig );
		// This gate shows nothing of its own, so after the base parent-enter it immediately
		// resolves and forwards to a branch.
		SM_Enter();
	}
	
	public override void SM_Enter()
	{
		onSelect = null;
		// A blank key selects no branch. Only the error is logged.
		if( key == string.Empty ) UnityEngine.Debug.LogError( "key in "+this+" is blank - fix this:! ", gameObject );
		else
		{
			if( Game.GetPlayerInfo().Progression.HasKey( key ) )
			{
				var storedValue = Game.GetPlayerInfo().Progression.GetKey( key );
				// Example: with a stored value of 3 and x = 5, the second test matches and
				// `ifLessThanX` is chosen. With a stored value of 5, `ifEqualsX` is chosen.
				if( storedValue==x )
				{
					if( ifEqualsX ) onSelect = ifEqualsX;
					else UnityEngine.Debug.LogError( "key in " + this + " = " + x + " but ifEqualsX is undefined", gameObject );
				}
				else if( storedValue<x )
				{
					if( ifLessThanX ) onSelect = ifLessThanX;
					else UnityEngine.Debug.LogError( "key in " + this + " = " + x + " but ifLessThanX is undefined", gameObject );
				}
				else if( storedValue>x )
				{
					if( ifGreaterThanX ) onSelect = ifGreaterThanX;
					else UnityEngine.Debug.LogError( "key in " + this + " = " + x + " but ifGreaterThanX is undefined", gameObject );
				}
			}
			else if( ifKeyIsNull != null )
			{
				// The `null` check and Unity's bool conversion differ for a destroyed object. In
				// that case this logs the error instead of selecting it.
				if( ifKeyIsNull ) onSelect = ifKeyIsNull;
				else UnityEngine.Debug.LogError( "but ifKeyIsNull in "+this+" is undefined", gameObject );
			}
			if( onSelect )
			{
				TransferTo( onSelect );
				onSelect.trigger = trigger;
				onSelect.popUp = popUp;
				onSelect.popUpScript = popUpScript;
				// Points the shared popup script at the branch so that later popup interaction
				// reaches it rather than this gate.
				onSelect.popUpScript.@event = onSelect;
				onSelect.SM_Enter();
			}
			else UnityEngine.Debug.LogError( "could not choose an onSelect for " + this + " with key of " + key + " value: " + x, gameObject );
		}
	}
	
	public override void OnDrawGizmos()
	{
		// The label is refreshed before the early return below, so it updates even when the box is
		// not redrawn.
		SetLabelText();
		if( drawGizmos )
		{
			if( !trans ) trans = gameObject.GetComponent<UnityEngine.RectTransform>();
			// Skips redrawing while the RectTransform reports no change.
			if( trans && !trans.hasChanged ) return;
			UnityEngine.Gizmos.color = global::UnityEngine.Color.magenta;
			// The box is 20 units wider and taller than the rect so it surrounds the node.
			UnityEngine.Gizmos.DrawWireCube( transform.position, new global::UnityEngine.Vector3( trans.rect.width+20, trans.rect.height+20, 1 ) );
			if( ifKeyIsNull ) DrawGizmoConnection( ifKeyIsNull );
			if( ifEqualsX ) DrawGizmoConnection( ifEqualsX );
			if( ifLessThanX ) DrawGizmoConnection( ifLessThanX );
			if( ifGreaterThanX ) DrawGizmoConnection( ifGreaterThanX );
		}
	}
}
