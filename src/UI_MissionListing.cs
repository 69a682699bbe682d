/*
 * One clickable mission row on a job board. It holds its mission and, when clicked with a mission
 * set, reports itself to its board as the selection.
 */
using System;
using UnityEngine;

[Serializable]
public class UI_MissionListing : MonoBehaviour
{
	public UI_JobBoard Board;

	public Color NormalColor;

	public Color HighlightColor;

	private Mission _mission;

	public UI_MissionListing()
	{
		NormalColor = Color.white;
		// The highlight is an orange tone; NormalColor is white.
		HighlightColor = new Color(1f, 0.69f, 0.21f);
	}

	public virtual void SetMission(Mission mission)
	{
		_mission = mission;
	}

	public virtual Mission GetMission()
	{
		return _mission;
	}

	public virtual void OnClick()
	{
		// Rows without a mission ignore clicks and never become the selection.
		if (_mission != null)
		{
			Board.SetSelectedListing(this);
		}
	}

	public virtual void Select()
	{
	}

	public virtual void Deselect()
	{
	}

	public virtual void UpdateCollider()
	{
	}
}
