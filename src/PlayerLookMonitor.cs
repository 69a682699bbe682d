/*
 * Tracks listener components and keeps itself enabled only while at least one is registered.
 * Adding a listener also looks up PlayerControl.PlayerCam if no camera is assigned; removing the
 * last listener disables it. The layer mask defaults to -1, meaning all layers.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class PlayerLookMonitor : MonoBehaviour
{
	public Camera PlayerCamera;
	
	private List<MonoBehaviour> _listeners = new List<MonoBehaviour>();
	private int _layerMask = -1;
	
	public virtual void AddListener (Component listener)
	{
		var _this = this;
		if (!_listeners.Contains((MonoBehaviour)listener)) _listeners.Add((MonoBehaviour)listener);
		if (_listeners.Count > 0)
		{
			_this.enabled = true;
			if (PlayerCamera == null) PlayerCamera = _this.FindCamera();
		}
	}
	
	public virtual void RemoveListener (Component listener)
	{
		if (_listeners.Contains((MonoBehaviour)listener)) _listeners.Remove((MonoBehaviour)listener);
		if (_listeners.Count == 0) enabled = false;
	}
	
	public virtual void SetLayerMask (int mask)
	{
		_layerMask = mask;
	}
	
	private Camera FindCamera ()
	{
		return PlayerControl.PlayerCam;
	}
}
