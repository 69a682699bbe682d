/// <summary>
/// Reveals rooms on the minimap: every room, or else a chosen room and/or the server room. It can
/// also highlight ship terminals.
/// </summary>
public class EventEffect_RevealMapRooms : global::EventEffect
{
	public Room revealThisRoom;
	public bool revealServerRoom;
	public bool revealAllRooms;
	public bool highlightShipTerminals;
	
	public EventEffect_RevealMapRooms()
	{
	}
	
	public override void TriggerEffect( EventClass caller )
	{
		var map = Game.GetMap();
		if( highlightShipTerminals && map ) map.RevealShipTerminals();
		// `revealAllRooms` takes precedence, and the single-room options are then ignored.
		if( revealAllRooms )
		{
			if( map )
			{
				foreach (Room item in map.GetRooms())
				{
					if( item ) item.DisplayMiniMapTiles();
				}
			}
		}
		else
		{
			if( revealThisRoom ) revealThisRoom.DisplayMiniMapTiles();
			// The server room is fetched twice, once to check it exists and once to reveal it.
			if( revealServerRoom && map && map.GetServerRoom() ) map.GetServerRoom().DisplayMiniMapTiles();
		}
	}
}
