/*
 * Rebuilds the on-screen objective list for the current mission. Start gets the music player and,
 * if no mission is set, begins Game's mission. BeginMission and UpdateObjectiveDisplay register
 * this panel with the mission. Each UpdateObjectiveDisplay destroys the old rows and makes one row
 * per active objective. Failed objectives are shown in red, and BONUS or ALT prefixes are added. A
 * final Mission Complete or Failed row is appended when the mission ends. For hacking-only
 * missions the text is also sent to HackingControl.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class MissionProgressPanel : MonoBehaviour
{
	public Text ProgressText;

	public Text MissionTitle;

	public Transform ObjectiveContainer;

	/// <summary>
	/// Holds the rows from the last rebuild so the next rebuild can destroy them.
	/// </summary>
	public List<ObjectiveItema> Objectives;

	public ObjectiveItema ObjectiveItemPrefab;

	public Sprite spriteProgress;

	public Sprite spriteComplete;

	public Sprite spriteFailed;

	private Mission mission;

	private bool doUpdate;

	private MusicPlayer mp;

	[NonSerialized]
	private static MissionProgressPanel _instance;

	public MissionProgressPanel()
	{
		Objectives = new List<ObjectiveItema>();
	}

	public virtual void Start()
	{
		if (!(bool)mp)
		{
			mp = MusicPlayer.GetInstance();
		}
		if (!mission)
		{
			BeginMission(Game.GetMission());
		}
	}

	public virtual void BeginMission(Mission m)
	{
		mission = m;
		m.SetPanel(this);
		UpdateObjectiveDisplay();
	}

	public virtual void UpdateObjectiveDisplay()
	{
		// Always true; objectives are matched against it to decide whether to add the BONUS or ALT
		// prefix.
		bool marked = true;
		if (!mission)
		{
			mission = Game.GetMission();
		}
		mission.SetPanel(this);
		// The hacking objective display is hidden unless the primary objective is hacking-only.
		if (mission != null && mission.GetPrimaryObjective().GetObjectiveType() != MissionObjective.PrimaryObjectiveType.HackingOnly)
		{
			HackingControl.GetInstance().HideObjectiveDisplay();
		}
		MissionTitle.text = mission.Name;
		// Objectives are read from the stored mission, which is also used for the title and
		// completion state.
		List<MissionObjective> objectives = mission.GetObjectives();
		foreach (ObjectiveItema oldItem in Objectives)
		{
			if ((bool)oldItem)
			{
				UnityEngine.Object.Destroy(oldItem.gameObject);
			}
		}
		Objectives = new List<ObjectiveItema>();
		foreach (MissionObjective objective in objectives)
		{
			// Null and inactive objectives get no row.
			if (!objective || !objective.isActive)
			{
				continue;
			}
			ObjectiveItema item = UnityEngine.Object.Instantiate(ObjectiveItemPrefab);
			item.gameObject.transform.SetParent(ObjectiveContainer);
			item.objectiveText.text = string.Empty;
			string suffix = string.Empty;
			if (objective.IsComplete())
			{
				item.checkbox.sprite = spriteComplete;
			}
			else if (objective.IsFailed())
			{
				item.checkbox.sprite = spriteFailed;
				// The red colour tag opens before any prefix and is closed by the suffix below, so
				// the whole row is red.
				item.objectiveText.text = RuntimeServices.op_Addition(item.objectiveText.text, "<color=#EE3636>").ToString();
				suffix = "</color>";
			}
			else
			{
				item.checkbox.sprite = spriteProgress;
			}
			// BONUS is tested before ALT, so an objective with both flags shows only BONUS. Failed
			// objectives get neither prefix.
			if (objective.isBonus == marked && !objective.IsFailed())
			{
				item.objectiveText.text = RuntimeServices.op_Addition(item.objectiveText.text, RuntimeServices.op_Addition("<color=#feaf35>BONUS : </color>", objective.GetProgressText())).ToString();
			}
			else if (objective.isAlternative == marked && !objective.IsFailed())
			{
				item.objectiveText.text = RuntimeServices.op_Addition(item.objectiveText.text, RuntimeServices.op_Addition("<color=#feaf35>ALT : </color>", objective.GetProgressText())).ToString();
			}
			else
			{
				item.objectiveText.text = RuntimeServices.op_Addition(item.objectiveText.text, objective.GetProgressText()).ToString();
			}
			if (suffix != string.Empty)
			{
				item.objectiveText.text = RuntimeServices.op_Addition(item.objectiveText.text, suffix).ToString();
			}
			item.transform.localScale = Vector3.one;
			Vector3 localPosition = item.transform.localPosition;
			// Keeps z at 0 after parenting so the row stays in the canvas plane.
			localPosition.z = 0f;
			item.transform.localPosition = localPosition;
			Objectives.Add(item);
			// The flag is cleared as soon as it is seen, so the "new" effect plays only on the
			// first rebuild after it is set.
			if (objective.NewObjective)
			{
				objective.NewObjective = false;
				item.ShowNew();
			}
			// CompleteShown makes the sound and completion effect play once per objective, not on
			// every rebuild.
			if (objective.IsComplete() && !objective.CompleteShown)
			{
				objective.CompleteShown = true;
				if (!mp)
				{
					mp = MusicPlayer.GetInstance();
				}
				if ((bool)mp)
				{
					mp.PlayUiSound("event:/ui/gameplay_objectivecomplete");
				}
				item.ShowComplete();
			}
			if (mission.GetPrimaryObjective().GetObjectiveType() == MissionObjective.PrimaryObjectiveType.HackingOnly)
			{
				// This runs for each row, so the hacking display ends up with the last active
				// objective's text.
				HackingControl.GetInstance().SetObjectiveText(mission.Name, item.objectiveText.text, mission.IsComplete());
			}
		}
		// Complete is checked before failed, so if both hold, the row says Mission Complete.
		bool complete = mission.IsComplete();
		bool failed = mission.IsFailed();
		if (failed || complete)
		{
			ObjectiveItema resultItem = UnityEngine.Object.Instantiate(ObjectiveItemPrefab);
			resultItem.gameObject.transform.SetParent(ObjectiveContainer);
			resultItem.checkbox.sprite = spriteProgress;
			if (complete)
			{
				resultItem.objectiveText.text = "<color=#76EE38>Mission Complete</color>\n";
			}
			else if (failed)
			{
				resultItem.objectiveText.text = "<color=#EE3636>Mission Failed</color>\n";
			}
			resultItem.objectiveText.text = RuntimeServices.op_Addition(resultItem.objectiveText.text, "Find an Exit Door").ToString();
			resultItem.transform.localScale = Vector3.one;
			Objectives.Add(resultItem);
		}
	}

	/// <summary>
	/// Caches the first panel found in the scene and returns it until that reference becomes null.
	/// </summary>
	public static MissionProgressPanel GetInstance()
	{
		if (_instance == null)
		{
			_instance = (MissionProgressPanel)UnityEngine.Object.FindObjectOfType(typeof(MissionProgressPanel));
		}
		return _instance;
	}
}
