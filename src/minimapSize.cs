/*
 * Holds the minimap camera's orthographic zoom and persists it in PlayerPrefs. OnEnable loads it,
 * and zoomin and zoomout step it by step within zoomMin to zoomMax. SetPlayer points the child
 * followPlayer at a target.
 */
using System;
using UnityEngine;

[Serializable]
public class minimapSize : MonoBehaviour
{
	[NonSerialized]
	private static minimapSize _instance;

	public int zoomLevel;

	public int step;

	public int zoomMax;

	public int zoomMin;

	private int camSize;

	public Camera myCamera;

	public string levelName;

	public followPlayer follow;

	public minimapSize()
	{
		zoomLevel = 300;
		step = 100;
		zoomMax = 800;
		zoomMin = 300;
	}

	public virtual void SetLevel(string newLevel)
	{
	}

	public virtual void SetPlayer(GameObject p)
	{
		if (!follow)
		{
			follow = gameObject.GetComponentInChildren<followPlayer>();
		}
		if ((bool)follow)
		{
			follow.parentObject = p;
		}
	}

	public virtual void OnEnable()
	{
		zoomLevel = PlayerPrefs.GetInt("PREF_minimap_zoom_level");
		// A missing key reads as 0, which is treated as unset: zoom falls back to zoomMax and is
		// saved.
		if (zoomLevel == 0)
		{
			zoomLevel = zoomMax;
			PlayerPrefs.SetInt("PREF_minimap_zoom_level", zoomLevel);
		}
		myCamera.orthographicSize = zoomLevel;
	}

	public virtual void zoomout()
	{
		minimapSize minimapSize = this;
		minimapSize.AdjustZoom(step);
	}

	public virtual void zoomin()
	{
		minimapSize minimapSize = this;
		minimapSize.AdjustZoom(-step);
	}

	/// <summary>
	/// Example with the defaults: zooming out from 800 gives 900, clamped to 800; zooming in from
	/// 300 gives 200, clamped to 300.
	/// </summary>
	private void AdjustZoom(int amount)
	{
		zoomLevel += amount;
		if (zoomLevel < zoomMin)
		{
			zoomLevel = zoomMin;
		}
		else if (zoomLevel > zoomMax)
		{
			zoomLevel = zoomMax;
		}
		myCamera.orthographicSize = zoomLevel;
		PlayerPrefs.SetInt("PREF_minimap_zoom_level", zoomLevel);
		PlayerPrefs.Save();
	}

	public static minimapSize GetInstance()
	{
		if (_instance == null)
		{
			_instance = (minimapSize)UnityEngine.Object.FindObjectOfType(typeof(minimapSize));
		}
		// Unlike MiniMap, this logs an error on every call while no instance exists.
		if (_instance == null)
		{
			Debug.LogError("minimapSize.GetInstance(): No minimapSize component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
		}
		return _instance;
	}
}
