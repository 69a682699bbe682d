/*
 * Drives a top-down map camera and the tiles discovered so far. DiscoveredTile tags each tile with
 * the first level whose bounds contain it. SetLevel then shows only the tiles tagged with the
 * current level. Enable and Disable switch the child camera, placing it 1000 units above the
 * player. MoveCamera pans directly, while the two screen-point methods drop a ping marker and
 * start an eased move. Update advances that move over lerpTime seconds along the curve ac.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MiniMap : MonoBehaviour
{
	[NonSerialized]
	private static MiniMap _instance;

	public GameObject TilePrefab;

	public GameObject WallPrefab;

	public GameObject DoorPrefab;

	public ObjectiveMarker ObjectiveMarkerPrefab;

	public GameObject TileContainer;

	public float CameraSpeed;

	private Camera _camera;

	private minimapSize minimapDisplay;

	private Map map;

	public List<MiniMapMarker> tiles;

	public List<MiniMapLevel> levels;

	public string level;

	public int levelIndex;

	public Button levelUp;

	public Button levelDown;

	private PlayerControl PC;

	public GameObject ping_eye;

	public GameObject ping;

	public AnimationCurve ac;

	private Vector3 lerpFrom;

	private Vector3 lerpTo;

	public float lerpTime;

	private float lerp;

	private bool movingCamera;

	public MiniMap()
	{
		CameraSpeed = 100f;
		tiles = new List<MiniMapMarker>();
		levels = new List<MiniMapLevel>();
		lerpFrom = new Vector3(0f, 0f, 0f);
		lerpTo = new Vector3(0f, 0f, 0f);
		lerpTime = 1f;
	}

	public virtual void Start()
	{
		GetInstance();
		_camera = gameObject.GetComponentInChildren<Camera>();
		Disable();
		minimapDisplay = minimapSize.GetInstance();
	}

	public virtual void AddTile(GameObject g)
	{
		g.transform.SetParent(TileContainer.transform, true);
	}

	/// <summary>
	/// Returns a display suffix such as " [B1]", or an empty string when no level is set.
	/// </summary>
	public virtual string GetLevelName()
	{
		if (level != string.Empty)
		{
			return " [" + level + "]";
		}
		return string.Empty;
	}

	/// <summary>
	/// Matches by name and returns the first match, or -1 when no level has that name.
	/// </summary>
	public virtual int GetIndexOf(string levelName)
	{
		foreach (MiniMapLevel miniMapLevel in levels)
		{
			if (miniMapLevel.levelName == levelName)
			{
				return levels.IndexOf(miniMapLevel);
			}
		}
		return -1;
	}

	public virtual void DiscoveredTile(MiniMapMarker tile)
	{
		MiniMap miniMap = this;
		tiles.Add(tile);
		miniMap.LayerCheck(tile);
	}

	/// <summary>
	/// An empty name is not passed on to the display, but it still becomes the current level, so
	/// only tiles with an empty level name stay visible.
	/// </summary>
	public virtual void SetLevel(string newLevel)
	{
		if (newLevel != string.Empty)
		{
			minimapDisplay.SetLevel(newLevel);
		}
		if (!(level == newLevel))
		{
			level = newLevel;
			OcclusionCheck();
		}
	}

	public virtual void OcclusionCheck()
	{
		foreach (var tile in tiles)
		{
			if (tile.levelName == level)
			{
				tile.gameObject.SetActive(true);
			}
			else
			{
				tile.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The first containing level wins; a tile outside all bounds keeps its existing levelName.
	/// </summary>
	private void LayerCheck(MiniMapMarker tile)
	{
		foreach (var miniMapLevel in levels)
		{
			if (miniMapLevel.bounds.Contains(tile.transform.position))
			{
				tile.levelName = miniMapLevel.levelName;
				break;
			}
		}
	}

	public virtual void Enable()
	{
		if (TileContainer != null)
		{
			TileContainer.SetActive(true);
		}
		if (!(_camera == null))
		{
			_camera.transform.position = PlayerControl.GetInstance().transform.position;
			// The camera takes the player's position and is then raised to the player's height
			// plus 1000.
			float hoverY = _camera.transform.position.y + 1000f;
			Vector3 position = _camera.transform.position;
			position.y = hoverY;
			_camera.transform.position = position;
			_camera.enabled = true;
			MusicPlayer.GetInstance().PlayUiSound("event:/ui/map_activate");
		}
	}

	public virtual void LEVEL_up()
	{
	}

	public virtual void LEVEL_down()
	{
	}

	public virtual void Disable()
	{
		if (!(_camera == null))
		{
			MusicPlayer.GetInstance().PlayUiSound("event:/ui/map_close");
			_camera.enabled = false;
		}
	}

	public virtual void MoveCamera(Vector2 input)
	{
		// Scaling by deltaTime makes the pan speed CameraSpeed units per second at any frame rate,
		// along the camera's own right and up axes.
		_camera.transform.position += input.x * _camera.transform.right * CameraSpeed * Time.deltaTime;
		_camera.transform.position += input.y * _camera.transform.up * CameraSpeed * Time.deltaTime;
	}

	public virtual void aLerpCameraPosition(Vector2 to)
	{
		if ((bool)_camera)
		{
			if ((bool)ping)
			{
				ping.SetActive(false);
				// The Vector2 widens to a Vector3 with z 0, and the ping is then dropped to y 0.
				ping.transform.position = _camera.ScreenToWorldPoint(to);
				int groundY = 0;
				Vector3 position = ping.transform.position;
				position.y = groundY;
				ping.transform.position = position;
				ping.SetActive(true);
			}
			LerpCameraPosition(_camera.ScreenToWorldPoint(to));
		}
	}

	public virtual void LerpCameraPosition(Vector3 to)
	{
		if (!PC)
		{
			PC = PlayerControl.GetInstance();
		}
		if ((bool)PC)
		{
			// Height is reset to the player's height plus 1000, so only x and z of the target
			// matter. Without a PlayerControl no move starts.
			to.y = PC.transform.position.y + 1000f;
			movingCamera = true;
			lerp = 0f;
			// Starting from the current position lets a new request interrupt a move already in
			// progress.
			lerpFrom = _camera.transform.position;
			lerpTo = to;
		}
	}

	public virtual void Update()
	{
		if (!movingCamera)
		{
			return;
		}
		if (lerp >= lerpTime)
		{
			_camera.transform.position = lerpTo;
			lerp = 0f;
			movingCamera = false;
			if ((bool)ping)
			{
				ping.SetActive(false);
			}
		}
		else
		{
			// Example: with lerpTime 1 and lerp 0.5, the camera sits at the curve's value at 0.5
			// between the start and the target. The final frame snaps exactly to lerpTo.
			_camera.transform.position = Vector3.Lerp(lerpFrom, lerpTo, ac.Evaluate(lerp / lerpTime));
			lerp += Time.deltaTime;
		}
	}

	/// <summary>
	/// Same steps as aLerpCameraPosition: ping at ground height, then an eased camera move.
	/// </summary>
	public virtual void SetCameraPos_EyeX(Vector2 p)
	{
		if ((bool)_camera)
		{
			if ((bool)ping)
			{
				ping.SetActive(false);
				ping.transform.position = _camera.ScreenToWorldPoint(p);
				int groundY = 0;
				Vector3 position = ping.transform.position;
				position.y = groundY;
				ping.transform.position = position;
				ping.SetActive(true);
			}
			LerpCameraPosition(_camera.ScreenToWorldPoint(p));
		}
	}

	/// <summary>
	/// Finds the instance lazily and returns null without logging when none exists.
	/// </summary>
	public static MiniMap GetInstance()
	{
		if (_instance == null)
		{
			_instance = (MiniMap)UnityEngine.Object.FindObjectOfType(typeof(MiniMap));
		}
		return _instance;
	}
}
