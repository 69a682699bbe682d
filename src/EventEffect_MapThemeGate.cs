/// <summary>
/// Forwards the event based on the current map's theme. The `outcomes` list is scanned in order,
/// and the first entry whose theme list contains the map theme supplies the next event. With no
/// theme or no match, `fallback` is used. The chosen event takes over the trigger and popup state
/// and is entered immediately.
/// </summary>
public class EventEffect_MapThemeGate : EventClass
{
	[UnityEngine.SerializeField]
	private global::System.Collections.Generic.List<MapThemeGate> outcomes;
	public EventClass fallback;
	
	private EventClass onSelect;
	
	public EventEffect_MapThemeGate()
	{
		outcomes = new global::System.Collections.Generic.List<MapThemeGate>();
	}
	
	public override void SM_Enter_Parent(EventTrigger trig)
	{
		base.SM_Enter_Parent( trig );
		SM_Enter();
	}
	
	public override void SM_Enter()
	{
		onSelect = fallback;
		var theme = Game.GetMap().GetMapTheme();
		// A map without a theme skips the scan and keeps `fallback`.
		if( theme )
		{
			onSelect = fallback;
			foreach( MapThemeGate item in outcomes )
			{
				if( item!=null && item.themes.Contains(theme) )
				{
					// A matching entry's `onSelect` replaces the fallback even if it is
					// unassigned. In that case the error below is logged.
					onSelect = item.onSelect;
					break;
				}
			}
		}
		if( onSelect )
		{
			TransferTo( onSelect );
			onSelect.trigger = trigger;
			onSelect.popUp = popUp;
			onSelect.popUpScript = popUpScript;
			onSelect.popUpScript.@event = onSelect;
			onSelect.SM_Enter();
		}
		else UnityEngine.Debug.LogError( "Could not choose an onSelect for " + this + " using mapTheme - is there no null result for the mapTheme?" );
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
			if( fallback ) DrawGizmoConnection( fallback );
			// Draws a link for every non-null entry, in list order.
			foreach( MapThemeGate item in outcomes )
			{
				if( item!=null ) DrawGizmoConnection( item.onSelect );
			}
		}
	}
	/// <summary>
	/// One outcome: the map themes that select it, and the event it leads to. `note` is not read by
	/// the code here.
	/// </summary>
	[System.Serializable]
	private class MapThemeGate
	{
		public string note;
		public global::System.Collections.Generic.List<MapTheme> themes;
		public EventClass onSelect;
		
		public MapThemeGate()
		{
			note = string.Empty;
			themes = new global::System.Collections.Generic.List<MapTheme>();
		}
	}
}
