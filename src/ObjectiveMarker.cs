/*
 * Marks an objective half a unit above its NavNode, with a material chosen by its state. Each Set
 * method records the state, swaps the material and repositions the marker. Awake finds the
 * renderer and starts the marker as Hidden. SetAchieved destroys the object when DestroyOnAchieved
 * is set.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectiveMarker : MonoBehaviour
{
	[Serializable]
	public enum State
	{
		Disabled,
		Hidden,
		Located,
		Alerted,
		Achieved
	}

	public Material HiddenMat;

	public Material LocatedMat;

	public Material AlertedMat;

	public Material AchievedMat;

	private MeshRenderer _renderer;

	private NavNode _node;

	private State _state;

	public bool DestroyOnAchieved;

	public ObjectiveMarker()
	{
		_state = State.Hidden;
		DestroyOnAchieved = true;
	}

	public virtual void SetNode(NavNode node)
	{
		_node = node;
		UpdatePosition();
	}

	public virtual void UpdatePosition()
	{
		if (_node != null)
		{
			transform.position = _node.transform.position + new Vector3(0f, 0.5f, 0f);
			transform.rotation = Quaternion.identity;
		}
	}

	public virtual NavNode GetNode()
	{
		return _node;
	}

	/// <summary>
	/// Needs a node from SetNode first, since it reads _node directly.
	/// </summary>
	public virtual Room GetRoom()
	{
		return _node.GetRoom();
	}

	public virtual State GetState()
	{
		return _state;
	}

	public virtual void SetDisabled()
	{
		ObjectiveMarker objectiveMarker = this;
		_state = State.Disabled;
		// A null material hides the renderer instead of assigning one.
		objectiveMarker.SetMaterial(null);
		UpdatePosition();
	}

	public virtual void SetHidden()
	{
		ObjectiveMarker objectiveMarker = this;
		_state = State.Hidden;
		objectiveMarker.SetMaterial(HiddenMat);
		UpdatePosition();
	}

	public virtual void SetLocated()
	{
		ObjectiveMarker objectiveMarker = this;
		_state = State.Located;
		objectiveMarker.SetMaterial(LocatedMat);
		UpdatePosition();
	}

	public virtual void SetAlerted()
	{
		ObjectiveMarker objectiveMarker = this;
		_state = State.Alerted;
		objectiveMarker.SetMaterial(AlertedMat);
		UpdatePosition();
	}

	public virtual void SetAchieved()
	{
		ObjectiveMarker objectiveMarker = this;
		_state = State.Achieved;
		objectiveMarker.SetMaterial(AchievedMat);
		UpdatePosition();
		if (DestroyOnAchieved)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public virtual void Awake()
	{
		if (_renderer == null)
		{
			_renderer = gameObject.GetComponentInChildren<MeshRenderer>();
		}
		// Awake runs before any external Set call, so every marker starts Hidden with its renderer
		// found.
		SetHidden();
	}

	public virtual void OnDestroy()
	{
		bool b = true;
		ObjectiveMarker objectiveMarker = this;
		// Material cleanup is skipped while leaving a mission or quitting.
		if (typeof(Game) != null && (Game.IsLeavingMission == b || Game.IsQuitting == b))
		{
			return;
		}
		objectiveMarker.CleanupMaterial();
	}

	private void SetMaterial(Material mat)
	{
		ObjectiveMarker objectiveMarker = this;
		if (_renderer != null)
		{
			// The current material is destroyed before each swap, so repeated state changes do not
			// accumulate material objects.
			objectiveMarker.CleanupMaterial();
			if (mat == null)
			{
				_renderer.enabled = false;
				return;
			}
			_renderer.material = mat;
			_renderer.enabled = true;
		}
	}

	private void CleanupMaterial()
	{
		if (_renderer != null && _renderer.material != null)
		{
			UnityEngine.Object.DestroyImmediate(_renderer.material);
		}
	}
}
