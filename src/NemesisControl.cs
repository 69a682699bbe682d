/*
 * Picks nemesis entries for a mission. GenerateNemesis turns the mission's difficulty into a level
 * from 1 to 30, filters nemesisList by map theme and level range, and returns the matches, or null
 * if none fit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NemesisControl : MonoBehaviour
{
	[System.NonSerialized]
	static NemesisControl _instance;

	public List<NemesisObject> nemesisList = new List<NemesisObject>();
	PlayerInfo pi;

	public virtual List<NemesisObject> GenerateNemesis( Mission m, MapTheme theme )
	{
		if ( nemesisList != null && nemesisList.Count > 0 )
		{
			// adjust level for difficulty
			int effectiveLvl = m.GetEffectiveDifficulty();
			effectiveLvl = Mathf.Clamp( effectiveLvl, 1, 100 );

			if ( !pi )
				pi = Game.GetPlayerInfo();

			// adjust level for later playthroughs
			if ( pi )
			{
				if ( pi.GetPlaythroughIndex() == 2 )
					effectiveLvl -= 30;
				else if ( pi.GetPlaythroughIndex() >= 3 )
					effectiveLvl -= 60;
			}

			effectiveLvl = Mathf.Clamp( effectiveLvl, 1, 30 );

			List<NemesisObject> available = new List<NemesisObject>();
			var themeRequired = false;
			foreach ( NemesisObject nemy in nemesisList )
			{
				if ( nemy != null )
				{
					if ( nemy.themes != null )
					{
						if ( nemy.themes.Count > 0 )
						{
							if ( !nemy.themes.Contains( theme ) )
								continue;
							// Once a themed entry matches, later entries without themes are
							// skipped, but entries without themes that came before it in the list
							// stay in the result.
							themeRequired = true;
						}
						else if ( themeRequired )
							continue;
					}
					else if ( themeRequired )
						continue;

					if ( effectiveLvl >= nemy.lvlMin && effectiveLvl <= nemy.lvlMax )
					{
						// found a good match
						available.Add( nemy );
					}
				}
			}

			if ( available.Count > 0 )
				return available;
		}
		return null;
	}

	public static NemesisControl GetInstance()
	{
		if ( _instance == null )
		{
			_instance = (NemesisControl)FindObjectOfType( typeof( NemesisControl ) );
		}
		return _instance;
	}
}
