/*
 * Event choice that appears only when the player's current room holds no mob, hiding the listed
 * options when it shows.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EventOption_DangerClose : EventOption_Default
{
	#region Variables
	public EventOption enableIfDangerClose;
	public List<EventOption> ifValidated_turnOff = new List<EventOption>();
	#endregion


	#region Main functions
	public override bool Validate()
	{
		Map map = Game.GetMap();

		// With a mob in the room, the alternative option is enabled instead.
		if (map && PlayerControl.GetInstance().GetRoom().ContainsMob())
		{
			if (enableIfDangerClose)
				enableIfDangerClose.SetIsActive(true);

			return false;
		}
		else
		{
			if (ifValidated_turnOff.Count > 0)
			{
				foreach (EventOption eo in ifValidated_turnOff)
				{
					if (eo)
						eo.SetIsActive(false);
				}
			}

			return true;
		}
	}
	#endregion
}
