/*
 * Keeps an inspector-assigned list of map prefabs and looks one up by display name or by internal
 * name, taking the first match in list order. In the editor, an assigned override map can replace
 * whatever a lookup returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapList : UnityEngine.MonoBehaviour {

	public bool DEBUG_useMapOverride;
	public Map mapOverride;
	public List<Map> MapPrefabs;


	public MapList () {
		this.MapPrefabs = new List<Map>();
	}

	public virtual Map GetMapPrefabByDisplayName ( string mapName ) {
		Map map = null;
		
		foreach ( Map m in this.MapPrefabs ) {
			if ( m.DisplayName == mapName ) {
				map = m;
				break;
			}
		}
		if ( !map ) Debug.LogWarning( "No map found with name " + mapName + ".  Returning null!" );
		
		// The override applies only in the editor and wins even when no match was found, after the
		// warning above has already been logged.
		return ( Application.isEditor && DEBUG_useMapOverride && mapOverride ) ? mapOverride : map;
	}
	
	public virtual Map GetMapPrefabByInternalName ( string mapName ) {
		Map map = null;
		
		foreach ( Map m in this.MapPrefabs ) {
			if ( m.InternalName == mapName ) {
				map = m;
				break;
			}
		}
		if ( !map ) Debug.LogWarning( "No map found with name " + mapName + ".  Returning null!" );
		
		return ( Application.isEditor && DEBUG_useMapOverride && mapOverride ) ? mapOverride : map;
	}
	
	public virtual List<Map> GetMaps () {
		return this.MapPrefabs;
	}

	public virtual void Main () {
	}
}
