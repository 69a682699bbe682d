/*
 * A map tile that registers with the MiniMap on Start, optionally reparenting under the tile
 * container. OnEnter switches the map to this tile's level. Its child marker is shown only once
 * the tile is discovered.
 */
using System;
using UnityEngine;

[Serializable]
public class MiniMapMarker : MonoBehaviour
{
	public string levelName;

	public GameObject marker;

	private MiniMap minimap;

	public bool discovered;

	public bool attachToMiniMapOnStart;

	public MiniMapMarker()
	{
	}

	public virtual void Start()
	{
		minimap = MiniMap.GetInstance();
		if ((bool)minimap)
		{
			if (attachToMiniMapOnStart)
			{
				minimap.AddTile(gameObject);
			}
			minimap.DiscoveredTile(this);
		}
	}

	public virtual void DestroyAnim()
	{
	}

	public virtual void OnEnter()
	{
		// Tiles with no level name leave the current level unchanged.
		if (levelName != string.Empty)
		{
			minimap.SetLevel(levelName);
		}
	}

	public virtual void MiniMapMarker_Show()
	{
		if ((bool)marker && discovered)
		{
			marker.SetActive(true);
		}
	}

	public virtual void MiniMapMarker_Hide()
	{
		if ((bool)marker)
		{
			marker.SetActive(false);
		}
	}

	public virtual void Main()
	{
	}
}
