/*
 * An option picks its outcome from deathCounts by the number of cached characters on the current
 * map, clamped to the last entry.
 */
using System;
using UnityEngine;
[System.Serializable()]
public class EventOption_PlayerDeaths : EventOption_Default {
	public Boolean hideIfNoDeaths;
	public EventClass[] deathCounts;
	protected override void DrawChildGizmos () {
		if ((!Application.isEditor)) {
			return;
		}
		if (this.exitOnSelect) {
			Gizmos.color = Color.yellow;
		} else {
			Gizmos.color = Color.grey;
			if ((!this.onSelect)) {
				Gizmos.color = Color.red;
			} else {
				if ((!this.isActive)) {
					Gizmos.color = Color.blue;
				}
			}
		}
		Gizmos.DrawWireCube(this.transform.position, new Vector3((this.trans.rect.width + 20), (this.trans.rect.height + 20), 1));
		if (((this.deathCounts != null) && (this.deathCounts.Length > 0))) {
			for (int index = 0; index < this.deathCounts.Length; index++) {
				var ev = this.deathCounts[index];
				if (ev) {
					this.DrawConnection(ev);
				}
			}
		}

	}

	public override Boolean Validate () {
		base.Validate();
		Map map = Game.GetMap();
		if (map) {
			int value = map.GetCachedCharacters().Count;
			// With hideIfNoDeaths set, an empty cached-character list hides the option; having no
			// map hides it too.
			if ((hideIfNoDeaths && (value < 1))) {
				return false;
			}
			return true;
		} else {
			return false;
		}
	}

	public override void EvaluateChoice (EventClass callingEvent) {
		Map map = Game.GetMap();
		if (map) {
			int count = map.GetCachedCharacters().Count;
			// Counts past the end use the last entry: with three entries and five cached
			// characters, index 2 is chosen.
			if ((count >= this.deathCounts.Length)) {
				count = (this.deathCounts.Length - 1);
			}
			Debug.Log(("Choosing switch based on death count of " + count));
			this.onSelect = deathCounts[count];
		}
		// When no map exists, onSelect is left as it was before the base class evaluates the
		// choice.
		base.EvaluateChoice(callingEvent);
	}
}
