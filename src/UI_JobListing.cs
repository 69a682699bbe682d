/*
 * Fills one job-board row from a Mission and reports clicks back to the board. setMission colours
 * the mission name by its danger rating, or by the party's level gap when no rating is set. It
 * then writes the employer, target, job type and reward texts. Hover handlers change the alpha of
 * rows that are neither selected nor skip-turn entries, using values read from the board.
 */
using UnityEngine;

public class UI_JobListing : MonoBehaviour
{
	public UnityEngine.UI.Text Name;
	public UIJobBoard Board;
	public UnityEngine.UI.Image storyIcon;
	public GameObject special;
	public GameObject targetTitle;
	public UnityEngine.UI.Text targetText;
	public UnityEngine.UI.Text employerTitle;
	public UnityEngine.UI.Text employerFaction;
	public UnityEngine.UI.Text creditText;
	public UnityEngine.UI.Text jobtypeText;
	public UnityEngine.UI.Image frame;
	public Color storyColor;
	private Mission _mission;
	public bool isSkipTurn;
	public CanvasGroup canvasGroup;
	public ActivatableButton ab;
	public bool isSelected;
	public virtual void UI_SOUND(string s)
	{
		MusicPlayer.GetInstance().PlayUiPreset(s);
	}
	public virtual void SetDisplayAlpha(float f)
	{
		canvasGroup.alpha = f;
	}
	public virtual void SetStoryMission()
	{
		if (frame) frame.color = storyColor;
		if (storyIcon) storyIcon.gameObject.SetActive(true);
	}
	public virtual void SetSpecialMission()
	{
		if (frame) frame.color = storyColor;
		if (special) special.SetActive(true);
	}
	public virtual void setMission(Mission mission)
	{
		// Skip-turn rows and a null mission leave the row as it is.
		if (isSkipTurn) return;
		if (!mission) return;
		int partyLevel = Game.GetPlayerInfo().Party.HighestLevel();
		int effectiveDifficulty = mission.EffectiveDifficulty;
		int levelGap = 0;
		// The gap is the difficulty minus the party's highest level. For example, party 7 against
		// difficulty 5 gives -2, and party 3 against difficulty 6 gives 3. The clamp to -2..4
		// turns difficulty 12 against level 4 (gap 8) into 4.
		if (partyLevel >= effectiveDifficulty) levelGap = Mathf.Abs(effectiveDifficulty) - partyLevel;
		if (partyLevel < effectiveDifficulty) levelGap = effectiveDifficulty - partyLevel;
		levelGap = Mathf.Clamp(levelGap, -2, 4);
		// A non-empty danger rating takes precedence over the level gap, and an unknown rating
		// falls through to red.
		if (mission.DangerRating != string.Empty)
		{
			string dangerRating = mission.DangerRating;
			switch (dangerRating)
			{
				case "CAKEWALK":
				Name.text = "<color=grey>";
				break;
				case "EASY":
				Name.text = "<color=white>";
				break;
				case "NORMAL":
				Name.text = "<color=#76ed39>";
				break;
				case "CHALLENGING":
				Name.text = "<color=#feaf35>";
				break;
				case "HARD":
				Name.text = "<color=#d03536>";
				break;
				case "VERY HARD":
				Name.text = "<color=#d03536>";
				break;
				case "EXTREME":
				Name.text = "<color=red>";
				break;
				default:
				Name.text = "<color=red>";
				break;
			}
		}
		else
		{
			// For example, gap -2 (party well above the mission) gives grey, 0 gives green, 1 and
			// 2 give orange, and 4 gives red.
			switch (levelGap)
			{
				case -2:
				Name.text = "<color=grey>";
				break;
				case -1:
				Name.text = "<color=white>";
				break;
				case 0:
				Name.text = "<color=#76ed39>";
				break;
				case 1:
				Name.text = "<color=#feaf35>";
				break;
				case 2:
				Name.text = "<color=#feaf35>";
				break;
				case 3:
				Name.text = "<color=#d03536>";
				break;
				case 4:
				Name.text = "<color=red>";
				break;
				default:
				Name.text = "<color=red>";
				break;
			}
		}
		// The colour tag opened by the switch is closed after the name, giving rich text such as
		// <color=grey>Name</color>.
		Name.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Name.text, Boo.Lang.Runtime.RuntimeServices.op_Addition(mission.Name, "</color>"));
		_mission = mission;
		// Hacking-only missions show the hack faction's name. Other missions show the assigning
		// faction, which is blanked when an item is required; the title line then shows the
		// requirement instead.
		if (employerFaction) if (mission.GetPrimaryObjective().GetObjectiveType() == MissionObjective.PrimaryObjectiveType.HackingOnly) employerFaction.text = _mission.HackAssigningFaction; else
		{
			employerFaction.text = _mission.AssigningFaction.GetDisplayNameShort();
			if (_mission.RequireItemTag != string.Empty)
			{
				employerFaction.text = string.Empty;
				if (employerTitle) employerTitle.text = Boo.Lang.Runtime.RuntimeServices.op_Addition("Requires : ", _mission.RequireItemDisplayName);
			}
		}
		if (targetText)
		{
			targetText.text = string.Empty;
			targetTitle.SetActive(false);
			// Target text appears only when it adds something. That is either a target faction
			// that differs from the employer, optionally followed by the map preview name, or the
			// preview name alone.
			if (_mission.TargetFaction)
			{
				if (_mission.TargetFaction != _mission.AssigningFaction)
				{
					targetTitle.SetActive(true);
					targetText.text = _mission.TargetFaction.GetDisplayNameShort();
					if (_mission.MapPrefab.PreviewName != string.Empty) targetText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(targetText.text, Boo.Lang.Runtime.RuntimeServices.op_Addition(" ", _mission.MapPrefab.PreviewName));
				}
				else if (_mission.MapPrefab.PreviewName != string.Empty)
				{
					targetTitle.SetActive(true);
					targetText.text = _mission.MapPrefab.PreviewName;
				}
			}
			else if (_mission.MapPrefab.PreviewName != string.Empty)
			{
				targetTitle.SetActive(true);
				targetText.text = _mission.MapPrefab.PreviewName;
			}
		}
		if (jobtypeText) jobtypeText.text = TextFormatter.CapitalizeFirst(_mission.PrimaryObjective.TypeWord());
		if (creditText != null) creditText.text = _mission.CalculateRewardsCreds().ToString();
	}
	public virtual Mission GetMission()
	{
		return _mission;
	}
	public virtual void OnClick()
	{
		Board.SetSelectedListing(this);
	}
	public virtual void Select()
	{
		if (ab) ab.enabled = false;
	}
	public virtual void Deselect()
	{
		if (ab) ab.enabled = true;
	}
	public virtual void BTN_OnMouseOut()
	{
		// When the pointer leaves, the row drops to the delisted alpha if the board already has a
		// selected mission. Otherwise it returns to the inspected alpha.
		if (!isSelected && !isSkipTurn) if (Board.SelectedMission()) SetDisplayAlpha(Board.value_delisted); else SetDisplayAlpha(Board.value_inspected);
	}
	public virtual void BTN_OnMouseOver()
	{
		if (!isSelected && !isSkipTurn) SetDisplayAlpha(Board.value_inspected);
	}
}
