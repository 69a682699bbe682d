/*
 * Builds and manages the mission listings on a job board and tracks which one is selected.
 * SetListings clears the old rows through ClearListings, then creates one row per mission that
 * fits the board kind, plus an optional skip-turn row, and dims them. SetSelectedListing moves a
 * highlight bar to the chosen row, fills the description panel and brightens the choice. Update
 * keeps the bar at that row's height. SelectedMission returns the chosen row's mission, or null
 * when none is selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang.Runtime;

[Serializable]
public class UIJobBoard : MonoBehaviour
{
	public	GameObject	ListingGrid;
	public UI_JobListing ListingPrefab;
	public	GameObject	SelectionHightlight;
	public	UI_MissionDesc descPanel;
	private	List<UI_JobListing>	_listings;
	/// <summary>
	/// Row alphas: dimmed beside a selection, plain listed row, and selected or skip-turn row.
	/// </summary>
	public	float					value_delisted;
	public	float					value_inspected;
	public	float					value_selected;
	private	UI_JobListing			_selectedListing;
	public Scrollbar scrollbar;

	public UI_JobListing skipTurnPrefab;
	public Button acceptButton;
	private PlayerInfo pi;

	public bool isHackshop;

	/// <summary>
	/// Defaults set at construction; values serialized on the component replace them when it loads.
	/// </summary>
	public	UIJobBoard()
	{
		_listings		= new List<UI_JobListing>();
		value_delisted	= .3f;
		value_inspected = .6f;
		value_selected	= 1.0f;
	}

	public virtual void SetListings(List<Mission> smissions, List<Mission> missions)
	{
		// Never changed, so the first filter test below reduces to isHackshop: the hackshop keeps
		// only hacking-only missions, and any other board drops them.
		bool isHacksiteOnly = true;

		ClearListings();

		if(!pi)
			pi = Game.GetPlayerInfo();

		UI_JobListing	listing = null;

		// A row whose mission has a non-empty RequireItemTag moves to the top and is marked
		// special, and the rest are marked story. Each special row goes first when it is added, so
		// the last special processed ends up topmost.
		foreach(Mission m in smissions)
		{
			if(m)
			{
				//this handles putting just hackjobs(hacksites) on the hackshop and nothing else
				if ((isHackshop == isHacksiteOnly) && m.GetPrimaryObjective().GetObjectiveType() != MissionObjective.PrimaryObjectiveType.HackingOnly)
					continue;

				else if(!isHackshop && m.GetPrimaryObjective().GetObjectiveType() == MissionObjective.PrimaryObjectiveType.HackingOnly)
					continue;

				listing	=	Instantiate(ListingPrefab);
				listing.setMission(m);

				listing.transform.SetParent(ListingGrid.transform, false);
				listing.Board = this;
				_listings.Add(listing);

				if(m.RequireItemTag != string.Empty)
				{
					listing.transform.SetAsFirstSibling();
					listing.SetSpecialMission();
				}

				else
					listing.SetStoryMission();
			}
		}

		// These rows are appended in order, with no special or story marking.
		foreach(Mission m in missions)
		{
			if(m)
			{
				//this handles putting just hackjobs(hacksites) on the hackshop and nothing else
				if ((isHackshop == isHacksiteOnly) && m.GetPrimaryObjective().GetObjectiveType() != MissionObjective.PrimaryObjectiveType.HackingOnly)
					continue;

				else if(!isHackshop && m.GetPrimaryObjective().GetObjectiveType() == MissionObjective.PrimaryObjectiveType.HackingOnly)
					continue;

				listing = Instantiate(ListingPrefab);
				listing.setMission(m);
				listing.transform.SetParent(ListingGrid.transform, false);
				listing.Board = this;
				_listings.Add(listing);
			}
		}

		// The skip-turn row appears only on a non-hackshop board once progression reaches 4 and a
		// prefab is set.
		if (!isHackshop && pi && pi.ProgressionIndex >= 4 && skipTurnPrefab)
		{
			listing = Instantiate(skipTurnPrefab);
			listing.setMission(null);
			listing.transform.SetParent(ListingGrid.transform, false);
			listing.Board = this;

			//calculate skip cost
			float cost = 0;
			// The cost sums, over each living character, the retail cost at that character's level
			// times skipTurnMulti. For example, costs of 100 and 150 with a multiplier of 0.5 give
			// 125.
			ItemGenerator itemGen = ItemGenerator.GetInstance();

			foreach (PlayerCharacter pc in pi.Party.GetAllCharacters_Living())
			{
				if (pc)
				{
					cost += itemGen.GetRetailCostForItem(pc.GetLevel()) * descPanel.skipTurnMulti;
				}
			}

			// cost * 10 / 10f equals cost, so this rounds to a whole number: 125.4 becomes 125.
			cost = Mathf.Round(cost * 10 / 10f);
			listing.creditText.text = cost.ToString();

			// Added last but placed as first sibling, so it sits above even the special missions.
			listing.transform.SetAsFirstSibling();
			_listings.Add(listing);
		}

		SelectionHightlight.gameObject.SetActive(false);

		// Every row starts at the plain listed alpha, and the skip-turn row at full.
		foreach(UI_JobListing jl in _listings)
		{
			if(jl)
			{
				jl.SetDisplayAlpha(value_inspected);
				if(jl.isSkipTurn)
				{
					jl.SetDisplayAlpha(value_selected);
				}
			}
		}

		scrollbar.value = 1.0f;
	}

	/// <summary>
	/// A null selection still hides the accept button, dims every row and shows the description
	/// panel.
	/// </summary>
	public virtual void SetSelectedListing(UI_JobListing jobListing)
	{
		_selectedListing = jobListing;

		if(acceptButton)
			acceptButton.gameObject.SetActive(false);

		if(_selectedListing != null)
		{
			if(!_selectedListing.isSkipTurn)
			{
				SelectionHightlight.gameObject.SetActive(false);

				float yPos = _selectedListing.transform.position.y;
				Vector3 hightPos = SelectionHightlight.transform.position;
				hightPos.y = yPos;

				SelectionHightlight.transform.position = hightPos;
				SelectionHightlight.gameObject.SetActive(true);

				descPanel.setMission(_selectedListing.GetMission());

				if(acceptButton)
					acceptButton.gameObject.SetActive(true);
			}
			else
			{
				// The skip-turn path shows its own description and leaves the accept button
				// hidden.
				SelectionHightlight.gameObject.SetActive(false);

				float yPos = _selectedListing.transform.position.y;
				Vector3 hightPos = SelectionHightlight.transform.position;
				hightPos.y = yPos;

				SelectionHightlight.transform.position = hightPos;
				SelectionHightlight.gameObject.SetActive(true);

				descPanel.ShowSkipTurn();
			}
		}

		if(descPanel)
			descPanel.gameObject.SetActive(true);

		// Resets every row to dimmed and deselected, keeping skip-turn at full, then restores the
		// chosen row below.
		foreach(UI_JobListing jl in _listings)
		{
			if(jl)
			{
				jl.SetDisplayAlpha(value_delisted);
				jl.isSelected = false;
				jl.Deselect();

				if(jl.isSkipTurn)
				{
					jl.SetDisplayAlpha(value_selected);
				}
			}
		}

		if(_selectedListing)
		{
			_selectedListing.SetDisplayAlpha(value_selected);
			_selectedListing.Select();
			_selectedListing.isSelected = true;
		}
	}

	public virtual void Update()
	{
		// Re-aligns the bar every frame so it stays level with the selected row if the row moves.
		if(_selectedListing)
		{
			float yPos = _selectedListing.transform.position.y;
			Vector3 hightPos = SelectionHightlight.transform.position;
			hightPos.y = yPos;

			SelectionHightlight.transform.position = hightPos;
		}
	}

	public virtual void OnDisable()
	{
		// Hidden on disable so the accept button stays off until a new selection turns it on.
		if(acceptButton)
			acceptButton.gameObject.SetActive(false);
	}

	public virtual void DeselectListing()
	{
		_selectedListing = null;

		SelectionHightlight.gameObject.SetActive(false);

		if(acceptButton)
			acceptButton.gameObject.SetActive(false);

		if(descPanel)
			descPanel.gameObject.SetActive(false);
	}

	public virtual Mission SelectedMission()
	{
		Mission m = null;
		if(_selectedListing != null)
			m = _selectedListing.GetMission();

		return m;
	}

	public virtual void ClearListings()
	{
		// Also called at the start of SetListings, so rebuilding the list drops the selection and
		// hides the highlight, accept button and description panel.
		foreach(UI_JobListing jl in _listings)
			if(jl)
				Destroy(jl.gameObject);

		_selectedListing = null;
		_listings.Clear();
		SelectionHightlight.gameObject.SetActive(false);

		if(acceptButton)
			acceptButton.gameObject.SetActive(false);

		if(descPanel)
			descPanel.gameObject.SetActive(false);
	}
}
