using System;

/// <summary>
/// Whether the player is busy with an event, for props and hotspots that must not react then. It
/// covers events shown by the event popup anywhere (also in the hub, where there is no
/// PlayerControl) and, on a mission, whatever PlayerControl counts as an event (a remote camera
/// view as well).
/// </summary>
public static class PlayerStatus
{
	public static bool IsInEvent()
	{
		if (Game.GetEventStatus())
			return true;
		PlayerControl pc = PlayerControl.GetInstance();
		return pc && pc.GetInEvent();
	}
}
