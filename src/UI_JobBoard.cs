/*
 * Lists missions as selectable rows. SetListings clears the old rows and adds one row per non-null
 * mission, stacked downward. Each row reports a click through SetSelectedListing, which deselects
 * the previous row, stores the new one and refreshes the parent view. SelectedMission reads the
 * stored row's mission.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UI_JobBoard : MonoBehaviour
{
	public GameObject ListingContainer;

	public GameObject ListingPrefab;

	public UIView ParentUI;

	private List<UI_MissionListing> _listings;

	private UI_MissionListing _selectedListing;

	public UI_JobBoard()
	{
		_listings = new List<UI_MissionListing>();
	}

	public virtual void SetListings(List<Mission> missions)
	{
		ClearListings();
		foreach (Mission mission in missions)
		{
			if ((bool)mission)
			{
				UI_MissionListing listing = NewListing(mission);
				_listings.Add(listing);
				// Each row is placed 30 units below the one before it. The third row is moved by
				// -60 from the prefab's y.
				float y = listing.transform.localPosition.y + (_listings.Count - 1) * -30f;
				Vector3 localPosition = listing.transform.localPosition;
				localPosition.y = y;
				listing.transform.localPosition = localPosition;
				listing.UpdateCollider();
			}
		}
	}

	public virtual void SetSelectedListing(UI_MissionListing missionListing)
	{
		if (_selectedListing != null)
		{
			_selectedListing.Deselect();
		}
		// The new row is stored without calling its Select method.
		_selectedListing = missionListing;
		ParentUI.Refresh();
	}

	public virtual Mission SelectedMission()
	{
		Mission result = null;
		if (_selectedListing != null)
		{
			result = _selectedListing.GetMission();
		}
		return result;
	}

	public virtual void ClearListings()
	{
		foreach (UI_MissionListing listing in _listings)
		{
			UnityEngine.Object.Destroy(listing.gameObject);
		}
		_listings = new List<UI_MissionListing>();
		// Clearing also drops the selection, so SelectedMission returns null until a new row is
		// clicked.
		_selectedListing = null;
	}

	private UI_MissionListing NewListing(Mission mission)
	{
		return null;
	}
}
