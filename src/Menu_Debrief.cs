/*
 * Runs the end-of-mission debrief screen and hands control back to the hub. SetMission runs once
 * per showing, guarded by missionSet, which OnDisable resets. It turns the mission in, refills
 * hacking values, applies syndrome and difficulty-based healing, then calls Refresh. Refresh
 * rebuilds the mission text, reputation and pay lines, one XP card per party member, and the
 * cure-all and hack-repair prompts. The first handled click in clickUpdate applies the reward or
 * penalty, cleans up the mission, autosaves and closes the screen, either straight away or through
 * AnimOut.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class Menu_Debrief : SCMenu
{
	/// <summary>
	/// Parent object for the UICharacter_Debrief cards that Refresh instantiates.
	/// </summary>
	public GameObject characterGrid;

	public Text titleText;

	public Text missionTitleText;

	public Text debriefText;

	public Text reputationText;

	public Text paymentText;

	public GameObject cureAllObj;

	public Text cureAllText;

	public float XPCountdownDuration = 3f;

	public UICharacter_Debrief characterPrefab;

	/// <summary>
	/// Deactivated in OnEnable and reactivated in OnDisable, so they stay hidden while the debrief
	/// is shown.
	/// </summary>
	public GameObject[] goToDisable;

	public Image glowTop;

	public Image glowBot;

	/// <summary>
	/// Mission being debriefed, set by SetMission; Refresh shows a blank screen while it is null.
	/// </summary>
	private Mission _mission;

	/// <summary>
	/// Party members selected when SetMission ran; Refresh creates a card for each non-null entry.
	/// </summary>
	private List<PlayerCharacter> _activeParty;

	/// <summary>
	/// Zeroed by Clear and incremented on each click; clickUpdate acts once it reaches 1, so the
	/// first click after a Clear is the one that counts.
	/// </summary>
	private int _clickCount;

	/// <summary>
	/// Cards created by Refresh; Clear completes and destroys every one before emptying the list.
	/// </summary>
	private List<UICharacter_Debrief> _profileList;

	/// <summary>
	/// Blocks repeat calls to SetMission until OnDisable clears it, so a mission is turned in and
	/// its healing is applied only once per showing.
	/// </summary>
	private bool missionSet;

	/// <summary>
	/// Set by the first handled click so the reward or penalty is applied once; only SetMission
	/// resets it.
	/// </summary>
	private bool cleared;

	/// <summary>
	/// True only when the mission status was Passed after TurnIn.
	/// </summary>
	private bool missionWin;

	public Image panel;

	public Color winColor;

	public Color failColor;

	public GameObject eyexControls;

	public Camera HubCam;

	public Menu_Medbay medbay;

	public Menu_Vendor hackshop;

	public Image hackingDebrief;

	public GameObject hackRepairObj;

	public Text hackRepairText;

	/// <summary>
	/// Fetched lazily the first time SetMission needs it.
	/// </summary>
	private PlayerInfo PI;

	public Animator anim;

	/// <summary>
	/// Cached result of the scene search in GetInstance.
	/// </summary>
	[NonSerialized]
	private static Menu_Debrief _instance;

	public Menu_Debrief()
	{
		XPCountdownDuration = 3f;
		_profileList = new List<UICharacter_Debrief>();
	}

	/// <summary>
	/// Hides every object in goToDisable and keeps the animator off until AnimOut switches it on.
	/// </summary>
	public override void OnEnable()
	{
		if (!RuntimeServices.EqualityOperator(goToDisable, null))
		{
			int i = 0;
			for (int length = goToDisable.Length; i < length; i++)
			{
				goToDisable[i].SetActive(false);
			}
		}
		if ((bool)anim)
		{
			anim.enabled = false;
		}
	}

	/// <summary>
	/// Returns early on a null mission or when a mission is already set. The win flag is read from
	/// Status after TurnIn, so any status change that TurnIn makes is reflected in the debrief.
	/// </summary>
	public virtual void SetMission(Mission mission)
	{
		if (!mission)
		{
			return;
		}
		if (missionSet)
		{
			return;
		}
		if (!PI)
		{
			PI = Game.GetPlayerInfo();
		}
		PI.MissionComplete();
		Game.IsLeavingMission = false;
		Game.SetQuicksaveLock(false);
		missionSet = true;
		cleared = false;
		missionWin = false;
		_mission = mission;
		mission.TurnIn();
		LootPackage lootPackage = null;
		_activeParty = PI.Party.GetSelectedCharacters();
		if (mission.Status == Mission.MissionStatus.Passed)
		{
			missionWin = true;
			lootPackage = mission.RewardLootPackage;
		}
		// Hacking MP is always refilled; hacking HP is refilled only at difficulty -1 or lower.
		PI.SetKey("HACK_MP", PI.GetKey("HACK_MP_MAX"));
		if (Game.GetDifficulty() <= -1)
		{
			PI.SetKey("HACK_HP", PI.GetKey("HACK_HP_MAX"));
		}
		if (mission != null)
		{
			// Hacking-only missions skip syndrome effects and all party healing.
			if (mission.GetPrimaryObjective().GetObjectiveType() != MissionObjective.PrimaryObjectiveType.HackingOnly)
			{
				IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(PI.Party.SelectedCharacters);
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					if (!(current is PlayerCharacter))
					{
						current = RuntimeServices.Coerce(current, typeof(PlayerCharacter));
					}
					PlayerCharacter playerCharacter = (PlayerCharacter)current;
					if (!playerCharacter || !playerCharacter.GetIsAlive())
					{
						continue;
					}
					// Each syndrome on a living selected character may return text for the
					// mission; any non-empty text is appended to AppendDebriefing.
					Syndrome[] components = playerCharacter.gameObject.GetComponents<Syndrome>();
					UnityRuntimeServices.Update(enumerator, playerCharacter);
					int j = 0;
					for (int length = components.Length; j < length; j++)
					{
						if ((bool)components[j])
						{
							string text = components[j].OnMissionComplete(mission, missionWin);
							if (text != string.Empty)
							{
								mission.AppendDebriefing = RuntimeServices.op_Addition(mission.AppendDebriefing, text);
							}
						}
					}
					// At difficulty 0 or lower, living selected characters are restored to full
					// HP.
					if (Game.GetDifficulty() <= 0)
					{
						playerCharacter.hP_current = playerCharacter.hP_max;
						UnityRuntimeServices.Update(enumerator, playerCharacter);
					}
				}
				// At difficulty 1 or lower, living characters left out of the selected party who
				// are below max health are healed to full. A popup names each one if a
				// PopupMessage instance exists.
				if (Game.GetDifficulty() <= 1)
				{
					IEnumerator allCharactersEnumerator = UnityRuntimeServices.GetEnumerator(PI.Party.AllCharacters);
					while (allCharactersEnumerator.MoveNext())
					{
						object current = allCharactersEnumerator.Current;
						if (!(current is PlayerCharacter))
						{
							current = RuntimeServices.Coerce(current, typeof(PlayerCharacter));
						}
						PlayerCharacter playerCharacter = (PlayerCharacter)current;
						if (playerCharacter && playerCharacter.GetIsAlive() && !PI.Party.SelectedCharacters.Contains(playerCharacter) && playerCharacter.GetHealth() < playerCharacter.GetMaxHealth())
						{
							if (PopupMessage.GetInstance())
							{
								PopupMessage.GetInstance().ShowMessage(RuntimeServices.op_Addition(playerCharacter.GetName(), " has recovered health"));
								UnityRuntimeServices.Update(allCharactersEnumerator, playerCharacter);
							}
							playerCharacter.hP_current = playerCharacter.hP_max;
							UnityRuntimeServices.Update(allCharactersEnumerator, playerCharacter);
						}
					}
				}
			}
			// Completes any cards left from an earlier showing before Refresh's Clear destroys
			// them.
			IEnumerator profileEnumerator = UnityRuntimeServices.GetEnumerator(_profileList);
			while (profileEnumerator.MoveNext())
			{
				object current = profileEnumerator.Current;
				if (!(current is UICharacter_Debrief))
				{
					current = RuntimeServices.Coerce(current, typeof(UICharacter_Debrief));
				}
				UICharacter_Debrief uICharacter_Debrief = (UICharacter_Debrief)current;
				uICharacter_Debrief.Complete();
				UnityRuntimeServices.Update(profileEnumerator, uICharacter_Debrief);
			}
		}
		Refresh();
	}

	public override void Refresh()
	{
		// Constant compared with HackWasUnMasked in the failure branch.
		bool wasUnmasked = true;
		Menu_Debrief menu_Debrief = this;
		if (_mission != null)
		{
			// Locks eye-tracking input while the debrief is up; clickUpdate releases it when eye
			// tracking is in use.
			EyeXCheck.SetEyeXLock(true);
			// Clears first so cards from a previous Refresh are destroyed before new ones are
			// added, which avoids duplicates.
			Clear();
			missionTitleText.text = _mission.Name;
			// Win and fail colours are applied to the panel, mission title and hacking image only
			// when a panel is assigned.
			if ((bool)panel)
			{
				if (missionWin)
				{
					panel.color = winColor;
					missionTitleText.color = winColor;
					hackingDebrief.color = winColor;
				}
				else
				{
					panel.color = failColor;
					missionTitleText.color = failColor;
					hackingDebrief.color = failColor;
				}
			}
			debriefText.text = " ";
			debriefText.text = RuntimeServices.op_Addition(debriefText.text, "\n");
			// Each debriefing string has its <BRK> markers turned into newlines and gets a blue
			// bullet.
			debriefText.text = RuntimeServices.op_Addition(debriefText.text, RuntimeServices.op_Addition("<color=#72caee>• </color>", _mission.Debriefing().Replace("<BRK>", "\n")));
			List<MissionObjective> objectives = _mission.GetObjectives();
			string text = string.Empty;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(objectives);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is MissionObjective))
				{
					current = RuntimeServices.Coerce(current, typeof(MissionObjective));
				}
				MissionObjective missionObjective = (MissionObjective)current;
				// Alternative objectives add their win text when complete, or their fail text when
				// failed. Ones that are neither add nothing.
				if ((bool)missionObjective && missionObjective.isAlternative)
				{
					if (missionObjective.IsComplete())
					{
						if (missionObjective._debriefing_win != string.Empty)
						{
							debriefText.text = RuntimeServices.op_Addition(debriefText.text, RuntimeServices.op_Addition("\n\n<color=#72caee>• </color>", missionObjective._debriefing_win.Replace("<BRK>", "\n")));
							UnityRuntimeServices.Update(enumerator, missionObjective);
						}
					}
					else if (missionObjective.IsFailed() && missionObjective._debriefing_fail != string.Empty)
					{
						debriefText.text = RuntimeServices.op_Addition(debriefText.text, RuntimeServices.op_Addition("\n\n<color=#72caee>• </color>", missionObjective._debriefing_fail.Replace("<BRK>", "\n")));
						UnityRuntimeServices.Update(enumerator, missionObjective);
					}
				}
			}
			MissionObjective bonusObjective;
			IEnumerator bonusEnumerator = UnityRuntimeServices.GetEnumerator(objectives);
			while (bonusEnumerator.MoveNext())
			{
				object current = bonusEnumerator.Current;
				if (!(current is MissionObjective))
				{
					current = RuntimeServices.Coerce(current, typeof(MissionObjective));
				}
				bonusObjective = (MissionObjective)current;
				// For bonus objectives, Commit_Complete or Commit_Failed runs only when the
				// matching debriefing text is non-empty. Any bonus not complete counts as failed
				// here. Its reputation text is collected whatever the outcome.
				if (!(bonusObjective == null) && bonusObjective.isBonus)
				{
					if (bonusObjective.IsComplete())
					{
						if (bonusObjective._debriefing_win != string.Empty)
						{
							debriefText.text = RuntimeServices.op_Addition(debriefText.text, RuntimeServices.op_Addition("\n<color=#feaf35>• BONUS : </color>", bonusObjective._debriefing_win.Replace("<BRK>", "\n")));
							UnityRuntimeServices.Update(bonusEnumerator, bonusObjective);
							bonusObjective.Commit_Complete();
							UnityRuntimeServices.Update(bonusEnumerator, bonusObjective);
						}
					}
					else if (bonusObjective._debriefing_fail != string.Empty)
					{
						debriefText.text = RuntimeServices.op_Addition(debriefText.text, RuntimeServices.op_Addition("\n<color=red>• FAILED : </color>", bonusObjective._debriefing_fail.Replace("<BRK>", "\n")));
						UnityRuntimeServices.Update(bonusEnumerator, bonusObjective);
						bonusObjective.Commit_Failed();
						UnityRuntimeServices.Update(bonusEnumerator, bonusObjective);
					}
					text = RuntimeServices.op_Addition(text, bonusObjective.GetBonusRepText());
					UnityRuntimeServices.Update(bonusEnumerator, bonusObjective);
				}
			}
			// On a win, pay is the sum of CredReward over every completed objective; for example,
			// completed rewards of 500 and 200 show 700.
			if (missionWin)
			{
				glowTop.color = Color.white;
				glowBot.color = Color.white;
				titleText.text = "MISSION COMPLETE";
				reputationText.text = menu_Debrief.GetReputationChanges(_mission.RewardReputationPackage);
				int pay = 0;
				MissionObjective paidObjective;
				IEnumerator payEnumerator = UnityRuntimeServices.GetEnumerator(objectives);
				while (payEnumerator.MoveNext())
				{
					object current = payEnumerator.Current;
					if (!(current is MissionObjective))
					{
						current = RuntimeServices.Coerce(current, typeof(MissionObjective));
					}
					paidObjective = (MissionObjective)current;
					if ((bool)paidObjective && paidObjective.IsComplete())
					{
						pay += paidObjective.CredReward;
						UnityRuntimeServices.Update(payEnumerator, paidObjective);
					}
				}
				paymentText.text = pay.ToString();
				AchievementControl.AddMissionWin();
			}
			else
			{
				glowTop.color = Color.red;
				glowBot.color = Color.red;
				// On a failure, the penalty reputation package is listed instead.
				titleText.text = "MISSION FAILED";
				reputationText.text = menu_Debrief.GetReputationChanges(_mission.PenaltyReputationPackage);
				int pay = 0;
				IEnumerator payEnumerator = UnityRuntimeServices.GetEnumerator(objectives);
				while (payEnumerator.MoveNext())
				{
					object current = payEnumerator.Current;
					if (!(current is MissionObjective))
					{
						current = RuntimeServices.Coerce(current, typeof(MissionObjective));
					}
					MissionObjective paidObjective = (MissionObjective)current;
					// On a failure, only completed alternative or bonus objectives add to the pay.
					if ((bool)paidObjective && (paidObjective.isAlternative || paidObjective.isBonus) && paidObjective.IsComplete())
					{
						pay += paidObjective.CredReward;
						UnityRuntimeServices.Update(payEnumerator, paidObjective);
					}
				}
				// A failure with no pay shows 0 in red.
				if (pay == 0)
				{
					paymentText.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#d03536>", pay), "</color>");
				}
				else
				{
					paymentText.text = pay.ToString();
				}
				// If the hack was unmasked and the mission has a target faction, a red "-5" line
				// for that faction is appended to the reputation text.
				if (_mission.HackWasUnMasked == wasUnmasked && _mission.GetTargetFaction() != null)
				{
					reputationText.text = RuntimeServices.op_Addition(reputationText.text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#d03536>-5 ", _mission.GetTargetFaction().GetDisplayName()), "</color>"));
				}
			}
			// Bonus reputation text collected above goes after the faction lines.
			if (text != string.Empty)
			{
				reputationText.text = RuntimeServices.op_Addition(reputationText.text, text);
			}
			// Non-hacking missions get character cards and the cure-all prompt; hacking-only
			// missions show the hacking image instead.
			if (_mission.GetPrimaryObjective().GetObjectiveType() != MissionObjective.PrimaryObjectiveType.HackingOnly)
			{
				hackingDebrief.gameObject.SetActive(false);
				IEnumerator partyEnumerator = UnityRuntimeServices.GetEnumerator(_activeParty);
				while (partyEnumerator.MoveNext())
				{
					object current = partyEnumerator.Current;
					if (!(current is PlayerCharacter))
					{
						current = RuntimeServices.Coerce(current, typeof(PlayerCharacter));
					}
					PlayerCharacter playerCharacter = (PlayerCharacter)current;
					if (!playerCharacter)
					{
						continue;
					}
					UICharacter_Debrief uICharacter_Debrief = UnityEngine.Object.Instantiate(characterPrefab);
					_profileList.Add(uICharacter_Debrief);
					uICharacter_Debrief.medbay = medbay;
					uICharacter_Debrief.isMissionDebrief = true;
					uICharacter_Debrief.SetCharacter(playerCharacter);
					UnityRuntimeServices.Update(partyEnumerator, playerCharacter);
					// Passing false keeps the card's local layout rather than its world position
					// when it is parented to the grid.
					uICharacter_Debrief.transform.SetParent(characterGrid.transform, false);
					// Dead characters get a dark red image and 0 XP, and skip the white reset
					// below.
					if (!playerCharacter.GetIsAlive())
					{
						uICharacter_Debrief.BattleImage.color = new Color32(128, 0, 0, 255);
						uICharacter_Debrief.AddCharacter(playerCharacter, 0);
						UnityRuntimeServices.Update(partyEnumerator, playerCharacter);
						continue;
					}
					if (missionWin)
					{
						// On a win, GetRewardXpFor is applied separately to the base reward XP and
						// the bonus XP, and the two results are added.
						uICharacter_Debrief.AddCharacter(playerCharacter, _mission.GetRewardXpFor(playerCharacter, _mission.RewardXP) + _mission.GetRewardXpFor(playerCharacter, _mission.GetBonusXp()));
						UnityRuntimeServices.Update(partyEnumerator, playerCharacter);
					}
					else
					{
						// On a failure, XpReward is summed over completed alternative objectives
						// and GetRewardXpFor is applied once to the total. With no such objectives
						// the character gets 0.
						int xp = 0;
						IEnumerator xpEnumerator = UnityRuntimeServices.GetEnumerator(objectives);
						while (xpEnumerator.MoveNext())
						{
							object currentObjective = xpEnumerator.Current;
							if (!(currentObjective is MissionObjective))
							{
								currentObjective = RuntimeServices.Coerce(currentObjective, typeof(MissionObjective));
							}
							MissionObjective xpObjective = (MissionObjective)currentObjective;
							if ((bool)xpObjective && xpObjective.isAlternative && xpObjective.IsComplete())
							{
								xp = (int)(xp + xpObjective.XpReward);
								UnityRuntimeServices.Update(xpEnumerator, xpObjective);
							}
						}
						if (xp > 0)
						{
							uICharacter_Debrief.AddCharacter(playerCharacter, _mission.GetRewardXpFor(playerCharacter, xp));
							UnityRuntimeServices.Update(partyEnumerator, playerCharacter);
						}
						else
						{
							uICharacter_Debrief.AddCharacter(playerCharacter, 0);
							UnityRuntimeServices.Update(partyEnumerator, playerCharacter);
						}
					}
					uICharacter_Debrief.BattleImage.color = Color.white;
				}
				// The cure-all prompt appears only when the medbay cost is above zero; the cost is
				// calculated twice.
				if (medbay.CalculateCureAllCost(true) > 0)
				{
					cureAllObj.SetActive(true);
					cureAllText.text = medbay.CalculateCureAllCost(true).ToString();
				}
				else
				{
					cureAllObj.SetActive(false);
				}
			}
			else
			{
				hackingDebrief.gameObject.SetActive(true);
				cureAllObj.SetActive(false);
			}
			// Visibility depends on CalculateRepairCost(), while the label reads the hackshop's
			// hack_repairCost field.
			if (hackshop.CalculateRepairCost() > 0)
			{
				hackRepairObj.SetActive(true);
				hackRepairText.text = hackshop.hack_repairCost.ToString();
			}
			else
			{
				hackRepairObj.SetActive(false);
			}
		}
		else
		{
			Clear();
		}
	}

	/// <summary>
	/// Resets the text fields and click count. Each card gets Complete() before its object is
	/// destroyed, and the list is then emptied.
	/// </summary>
	public override void Clear()
	{
		missionTitleText.text = string.Empty;
		debriefText.text = string.Empty;
		reputationText.text = string.Empty;
		paymentText.text = "0";
		titleText.text = string.Empty;
		_clickCount = 0;
		UICharacter_Debrief uICharacter_Debrief;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_profileList);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is UICharacter_Debrief))
			{
				current = RuntimeServices.Coerce(current, typeof(UICharacter_Debrief));
			}
			uICharacter_Debrief = (UICharacter_Debrief)current;
			uICharacter_Debrief.Complete();
			UnityRuntimeServices.Update(enumerator, uICharacter_Debrief);
			UnityEngine.Object.Destroy(uICharacter_Debrief.gameObject);
			UnityRuntimeServices.Update(enumerator, uICharacter_Debrief);
		}
		_profileList.Clear();
	}

	/// <summary>
	/// Clearing missionSet lets the next SetMission run. The objects hidden in OnEnable are
	/// reactivated, and the animator is turned off again.
	/// </summary>
	public override void OnDisable()
	{
		missionWin = false;
		missionSet = false;
		if (!RuntimeServices.EqualityOperator(goToDisable, null))
		{
			int i = 0;
			for (int length = goToDisable.Length; i < length; i++)
			{
				goToDisable[i].SetActive(true);
			}
		}
		if ((bool)anim)
		{
			anim.enabled = false;
		}
	}

	/// <summary>
	/// Ignores clicks once cleared is set. The reward or penalty is applied before Clear, CleanUp
	/// and Game.SetMission(null), so it still sees the mission's state. Favor, progression and away
	/// characters are then updated, all before the autosave.
	/// </summary>
	public override void clickUpdate()
	{
		Menu_Debrief menu_Debrief = this;
		_clickCount++;
		if (cleared)
		{
			return;
		}
		if (_clickCount >= 1)
		{
			cleared = true;
			MusicPlayer.GetInstance().DoMissionToHubTransition();
			if (_mission.Status == Mission.MissionStatus.Passed)
			{
				_mission.Reward(PI);
			}
			else
			{
				_mission.Penalize(PI);
			}
			Clear();
			_mission.CleanUp();
			Game.SetMission(null);
			PI.NewGenSeed();
			FactionManager.GetInstance().UpdateFavor();
			// The missions-complete counter only advances once the progression index is at least
			// 4.
			if (PI.GetProgressionIndex() >= 4)
			{
				PI.Progression.SetMissionsComplete(PI.Progression.GetMissionsComplete() + 1);
			}
			PI.Party.UpdateAwayCharacters();
			Game.DoAutoSave();
			if (EyeXCheck.UsingEyeTracking() && (bool)eyexControls)
			{
				eyexControls.SetActive(true);
				EyeXCheck.SetEyeXLock(false);
			}
			// With an animator, closing waits for AnimOut; without one, the screen closes and the
			// hub is notified at once.
			if ((bool)anim)
			{
				StartCoroutine(menu_Debrief.AnimOut());
			}
			else
			{
				gameObject.SetActive(false);
				HubControl.GetInstance().PlayerEnteredHub();
			}
		}
	}

	/// <summary>
	/// Enables the animator, waits 0.25 seconds of scaled time, then deactivates the screen, which
	/// triggers OnDisable, and tells the hub the player entered.
	/// </summary>
	private IEnumerator AnimOut()
	{
		anim.enabled = true;
		yield return new WaitForSeconds(0.25f);
		gameObject.SetActive(false);
		HubControl.GetInstance().PlayerEnteredHub();
	}

	/// <summary>
	/// Builds one line per non-null entry: a signed amount and faction name, red when negative and
	/// green when positive, or "No change with" plus the faction name when zero. Each line ends in
	/// a newline, so later text in Refresh starts on its own line.
	/// </summary>
	private string GetReputationChanges(ReputationPackage reputationPackage)
	{
		string text = string.Empty;
		List<FactionReputation> reputationChanges = reputationPackage.ReputationChanges;
		FactionReputation fRep;
		string colorHex;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(reputationChanges);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is FactionReputation))
			{
				current = RuntimeServices.Coerce(current, typeof(FactionReputation));
			}
			fRep = (FactionReputation)current;
			if (fRep != null)
			{
				colorHex = "FFFFFF";
				if (fRep.Reputation < 0)
				{
					colorHex = "d03536";
				}
				else if (fRep.Reputation > 0)
				{
					colorHex = "76ed39";
				}
				if (fRep.Reputation != 0)
				{
					text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#", colorHex), ">"), TextFormatter.SignedNumber(fRep.Reputation)));
					UnityRuntimeServices.Update(enumerator, fRep);
					text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" ", fRep.faction.Name), "</color>"), "\n"));
					UnityRuntimeServices.Update(enumerator, fRep);
				}
				else
				{
					text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("No change with ", fRep.faction.Name), "...\n"));
					UnityRuntimeServices.Update(enumerator, fRep);
				}
			}
		}
		return text;
	}

	/// <summary>
	/// Searches the scene for an instance only while none is cached, then reuses it.
	/// </summary>
	public static Menu_Debrief GetInstance()
	{
		if (_instance == null)
		{
			_instance = UnityEngine.Object.FindObjectOfType(typeof(Menu_Debrief)) as Menu_Debrief;
		}
		return _instance;
	}
}
