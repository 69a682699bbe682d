/*
 * Fills in the mission briefing panel and runs the skip-turn flow of the hub. setMission stores a
 * mission and calls Refresh, which hides the skip-turn panel. Refresh then either blanks every
 * field through Clear when no mission is set, or writes name, employer, target, danger rating,
 * suggested level, job type, description and rewards into whichever Text and Image references are
 * assigned. The danger colour picked while filling the rating is reused for the level and job type
 * lines. ShowSkipTurn prices an upkeep for the living party and records the player and cost;
 * BUTTON_SkipTurn spends that recorded cost and advances the hub, so it must follow ShowSkipTurn.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[System.Serializable]
public class UI_MissionDesc : SCMenu
{
    // Text
    public Text jobNameText;
    public Text employerText;
    public Text targetText;
    public Text jobtypeText;
    public Text reclevelText;
    public Text difficultyText;
    public Text jobDescText;
    public GameObject creditTitle;
    public Text creditText;
    public GameObject repTitle;
    public Text reputationText;
    public Text experienceText;
    public GameObject experienceHeader;
    public Image missionImage;              //image of the mission
    public Image employerImage;
    public Toggle completeToggle;
    public GameObject acceptButton;
    Mission _activeMission;
    public GameObject skipTurn;
    /// <summary>
    /// Fraction of each living character's level-based retail item cost that is charged as upkeep
    /// when skipping a turn.
    /// </summary>
    public float skipTurnMulti = .5f;
    public Text playerCreds;
    public Text upkeepCost;
    public GameObject cannotPay;
    public GameObject skipTurnBtn;
    private ItemGenerator missionItemGen;
    /// <summary>
    /// Player, credits and cost are captured by ShowSkipTurn and reused by BUTTON_SkipTurn, so the
    /// charge matches the figure that was displayed.
    /// </summary>
    PlayerInfo pi;
    private int creds = 0;
    private float cost = 0;
    public Menu_MissionSelect missionSelect;
    public UIBlackMarket blackmarket;
    public UIVendor shop;
    public UIVendor medbay;

    public virtual void ShowSkipTurn()
    {
        // The item generator supplies the level-based retail price used for upkeep.
        if (!missionItemGen)
            missionItemGen = ItemGenerator.GetInstance();

        if (skipTurn)
            skipTurn.SetActive(true);
        if (acceptButton)
            acceptButton.SetActive(false);
        if (!pi)
            pi = Game.GetPlayerInfo();

        if (pi)
        {
            creds = pi.Inventory.GetCredits();//we dont want changing party to change the the upkeep costs, so we set it here, and pass in the func
            cost = 0f;

            // Dead characters are excluded, and each living one adds GetRetailCostForItem(level) *
            // skipTurnMulti; prices of 100 and 150 at 0.5 give 50 + 75 = 125. The sum is then
            // rounded to the nearest whole number, so 124.6 would become 125.
            foreach (PlayerCharacter pc in pi.Party.GetAllCharacters_Living())
            {
                if (pc)
                {
                    cost += missionItemGen.GetRetailCostForItem(pc.GetLevel()) * skipTurnMulti;
                }
            }
            //round
            cost = Mathf.Round(cost * 10 / 10);
            //print
            playerCreds.text = creds.ToString();
            upkeepCost.text = cost.ToString();

            // The skip button is shown only when credits cover the cost; otherwise the cannot-pay
            // notice replaces it, as with 100 credits against a 125 cost.
            if (creds < cost)
            {
                skipTurnBtn.SetActive(false);
                cannotPay.SetActive(true);
            }
            else
            {
                cannotPay.SetActive(false);
                skipTurnBtn.SetActive(true);
            }
        }
    }

    public virtual void BUTTON_SkipTurn()
    {
        // Deducts the cost recorded by ShowSkipTurn, then rolls a new generation seed and clears
        // the mission board so fresh missions appear.
        pi.Inventory.AdjustCredits(-(int)cost);
        pi.NewGenSeed();
        missionSelect.WipeBoard();

        // At difficulty 1 or lower, every living character below max health is restored to full,
        // with a popup naming each one when a PopupMessage exists.
        if (Game.GetDifficulty() <= 1)
        {
            foreach (PlayerCharacter p in Game.GetPlayerInfo().Party.AllCharacters)
            {
                if (p)
                    if (p.GetIsAlive())
                        if (p.GetHealth() < p.GetMaxHealth())
                        {
                            if (PopupMessage.GetInstance())
                                PopupMessage.GetInstance().ShowMessage(p.GetName() + " has recovered health");
                            p.hP_current = p.hP_max;
                        }
            }
        }

        // Faction favor and away characters are updated and all assigned vendor stocks are wiped
        // before PlayerEnteredHub, so the hub is entered with the new turn's state.
        FactionManager.GetInstance().UpdateFavor();
        pi.Party.UpdateAwayCharacters();
        if (shop)
            shop.WipeInventory();

        if (blackmarket)
            blackmarket.WipeInventory();

        if (medbay)
            medbay.WipeInventory();

        HubControl.GetInstance().PlayerEnteredHub();
    }

    public virtual void setMission(Mission mission)
    {
        // Refresh runs at once, so passing null clears the panel.
        _activeMission = mission;
        Refresh();
    }

    public virtual Mission GetMission()
    {
        return _activeMission;
    }

    public override void Refresh()
    {
        // Both action panels start hidden; the accept button is shown again only when a mission is
        // set, and skip-turn only by ShowSkipTurn.
        if (skipTurn)
            skipTurn.SetActive(false);
        if (acceptButton)
            acceptButton.SetActive(false);

        if (_activeMission == null)
        {
            //Directly after loading the scene the missiondesc will not have selected a mission...
            Clear();
        }
        else
        {
            acceptButton.SetActive(true);

            if (jobNameText != null)
                jobNameText.text = _activeMission.Name;

            if (employerText != null)
            {
                // The internal name HIDDEN_Unknown or a required item marks a special event, while
                // hacking-only jobs show HackAssigningFaction instead of the assigning faction's
                // display name.
                if (_activeMission.AssigningFaction.GetInternalName() == "HIDDEN_Unknown" || (_activeMission.RequireItemDisplayName != string.Empty))
                    employerText.text = "SPECIAL EVENT";
                else if (_activeMission.GetPrimaryObjective().GetObjectiveType() == MissionObjective.PrimaryObjectiveType.HackingOnly)
                    employerText.text = "Employer : " + _activeMission.HackAssigningFaction ;
                else
                    employerText.text = "Employer : " + _activeMission.AssigningFaction.GetDisplayName();
            }

            if (targetText)
            {
                // The target line starts blank and hidden and is shown only when there is
                // something to name.
                targetText.text = string.Empty;
                targetText.gameObject.SetActive(false);
                
                if (_activeMission.TargetFaction)
                {
                    // A target faction different from the employer is shown in red with the map
                    // preview name appended. A target equal to the employer, or no target at all,
                    // shows only the preview name, and nothing when that name is empty.
                    if (_activeMission.TargetFaction != _activeMission.AssigningFaction)
                    {
                        targetText.gameObject.SetActive(true);
                        targetText.text = "Target : <color=#d03536>" + _activeMission.TargetFaction.GetDisplayName();

                        if (_activeMission.MapPrefab.PreviewName != string.Empty)
                            targetText.text += " " + _activeMission.MapPrefab.PreviewName;

                        targetText.text += "</color>";
                    }
                    else if (_activeMission.MapPrefab.PreviewName != string.Empty)
                    {
                        //Display Target Type, eg Anarchist location, or that the employer of the misison is offering it to thier  "customer"
                        targetText.gameObject.SetActive(true);
                        targetText.text = "Target : " + _activeMission.MapPrefab.PreviewName;
                    }
                }
                else if (_activeMission.MapPrefab.PreviewName != string.Empty)
                {
                    //Display Target Type, eg Anarchist location, or that the employer of the misison is offering it to thier  "customer"
                    targetText.gameObject.SetActive(true);
                    targetText.text = "Target : " + _activeMission.MapPrefab.PreviewName;
                }
            }

            // Default colour; the danger block below replaces it, and the level and job type lines
            // reuse it, so with no difficultyText both stay white.
            string color = "<color=white>";

            if (difficultyText != null)
            {
                string difficult = "NORMAL";
                int partyLevel = Game.GetPlayerInfo().Party.HighestLevel();
                //using the set dif, so it displays current if mission is generated
                int generatedDifficulty = _activeMission.EffectiveDifficulty;
                // For a non-negative difficulty, difcalc is mission difficulty minus the highest
                // party level. Mission 5 with party 2 gives 3 (VERY HARD), and mission 3 with
                // party 5 gives -2 (CAKEWALK); the clamp keeps the value within -2..4.
                int difcalc = 0;
                if (partyLevel >= generatedDifficulty)
                    difcalc = Mathf.Abs(generatedDifficulty) - partyLevel;
                if (partyLevel < generatedDifficulty)
                    difcalc = generatedDifficulty - partyLevel;

                difcalc = Mathf.Clamp(difcalc, -2, 4);

                // An explicit DangerRating text is shown as it is and only selects the colour,
                // with unknown ratings in red; otherwise the label comes from difcalc.
                if (_activeMission.DangerRating != string.Empty)
                {
                    difficult = _activeMission.DangerRating;
                    //set color here
                    switch (_activeMission.DangerRating)
                    {
                        case ("CAKEWALK"):
                            color = "<color=grey>";
                            break;
                        case ("EASY"):
                            color = "<color=white>";
                            break;
                        case ("NORMAL"):
                            color = "<color=#76ed39>";
                            break;
                        case ("CHALLENGING"):
                            color = "<color=#feaf35>";
                            break;
                        case ("HARD"):
                            color = "<color=#d03536>";
                            break;
                        case ("EXTREME"):
                            color = "<color=red>";
                            break;
                        default:
                            color = "<color=red>";
                            break;
                    }
                }
                else
                {//using annotations
                    switch (difcalc)
                    {
                        case (-2):
                            difficult = "CAKEWALK";
                            color = "<color=grey>";
                            break;
                        case (-1):
                            difficult = "EASY";
                            color = "<color=white>";
                            break;
                        case (0):
                            difficult = "NORMAL";
                            color = "<color=#76ed39>";
                            break;
                        case (1):
                            difficult = "CHALLENGING";
                            color = "<color=#feaf35>";
                            break;
                        case (2):
                            difficult = "HARD";
                            color = "<color=#d03536>";
                            break;
                        case (3):
                            difficult = "VERY HARD";
                            color = "<color=#d03536>";
                            break;
                        case (4):
                            difficult = "EXTREME";
                            color = "<color=red>";
                            break;
                        default:
                            difficult = "EXTREME";
                            color = "<color=red>";
                            break;
                    }
                }
                difficultyText.text = "Danger Rating : " + color + difficult + "</color>"; ;
            }

            if (reclevelText)
            {
                int level = _activeMission.EffectiveDifficulty;
                // The suggested level never shows below 1, so an effective difficulty of 0 or -3
                // shows 1.
                if (level < 1) level = 1;
                reclevelText.text = "Suggested Level : " + color + level + "</color>";
            }

            if (jobtypeText != null)
                jobtypeText.text = "Job Type : " + color + TextFormatter.CapitalizeFirst(_activeMission.PrimaryObjective.TypeWord()) + "</color>";

            if (jobDescText != null)
                jobDescText.text = _activeMission.Description();

            // The credits reward header and value appear only for a positive reward; otherwise
            // both are hidden and blank.
            if (creditText != null)
                if (_activeMission.CalculateRewardsCreds() > 0)
                {
                    if (creditTitle)
                        creditTitle.SetActive(true);
                    creditText.text = _activeMission.CalculateRewardsCreds().ToString();
                }
                else
                {
                    if (creditTitle)
                        creditTitle.SetActive(false);
                    creditText.text = string.Empty;
                }

            if (reputationText != null)
            {
                // The reputation header shows only when the package lists at least one change, and
                // the text is built by GetReputationChanges.
                if (_activeMission.RewardReputationPackage != null)
                {
                    // show Reputation rewards/costs

                    if (_activeMission.RewardReputationPackage.ReputationChanges.Count > 0)
                    {
                        if (repTitle)
                            repTitle.SetActive(true);
                        reputationText.text = GetReputationChanges(_activeMission.RewardReputationPackage);
                    }
                    else
                    {
                        if (repTitle)
                            repTitle.SetActive(false);
                        reputationText.text = string.Empty;

                    }
                }
                else
                    repTitle.SetActive(false);
            }

            if (experienceText)
            {
                // The header hides for zero or negative XP, but the value text is still written.
                if (_activeMission.RewardXP <= 0)
                    experienceHeader.SetActive(false);
                else
                    experienceHeader.SetActive(true);

                experienceText.text = _activeMission.RewardXP.ToString();
            }


            // When the map has no preview sprite, the image is left as it was.
            if (missionImage != null && _activeMission.MapPrefab.PreviewSprite != null)
            {
                missionImage.sprite = _activeMission.MapPrefab.PreviewSprite;
                missionImage.enabled = true;
            }

            if (employerImage != null)
            {
                employerImage.sprite = _activeMission.AssigningFaction.Icon;
                employerImage.enabled = true;
            }
            if (completeToggle != null)
            {
                completeToggle.isOn = _activeMission.IsComplete();

                completeToggle.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Builds one entry per change that has a faction, green for zero or more and red for negative.
    /// Each entry gives the signed amount, the faction's short name, and its standing and current
    /// reputation; entries without a faction are skipped.
    /// </summary>
    string GetReputationChanges(ReputationPackage reputationPackage)
    {
        bool hasActuallyDiscovered = true;    // Entries should only be shown if discovered (taken from GetReputationAffections)
        string s = "";

        foreach (FactionReputation change in reputationPackage.ReputationChanges)
        {
            if (change.faction)
            {
                string colour = "76ed39";
                if (change.Reputation < 0)
                    colour = "d03536";

                s += "<color=#" + colour + ">" + TextFormatter.SignedNumber(change.Reputation);
                s += " " + change.faction.GetDisplayNameShort() + "  ( " + FactionManager.GetInstance().GetRepString(change.faction) + " : " + change.faction.Reputation + " )";


                //show sister, we need to copy the value to its "known" faction
                if (reputationPackage.Assigner && reputationPackage.Target && reputationPackage.Assigner.partOf != reputationPackage.Target.partOf && change.faction.partOf && change.faction.partOf.Discovered == hasActuallyDiscovered && change.faction.contributesRep)
                {
                    s += " & " + TextFormatter.GainLose(change.Reputation);
                    s += " Rep with " + change.faction.partOf.GetDisplayNameShort() + "  ( " + FactionManager.GetInstance().GetRepString(change.faction.partOf) + " : " + change.faction.partOf.Reputation + " )";
                }

                // Each entry closes its colour tag and ends with a newline, so the result has one
                // line per shown change.
                s += "</color>\n";
            }
        }

        return s;
    }

    public override void Clear()
    {
        // With the mission forgotten, a later Refresh falls back to this cleared state until
        // setMission is called again.
        _activeMission = null;

        if (jobNameText != null)
            jobNameText.text = string.Empty;

        if (employerText != null)
            employerText.text = string.Empty;

        if (targetText)
        {
            targetText.text = string.Empty;
            targetText.gameObject.SetActive(false);
        }

        if (jobtypeText != null)
            jobtypeText.text = string.Empty;

        if (difficultyText != null)
            difficultyText.text = string.Empty;

        if (jobDescText != null)
            jobDescText.text = string.Empty;

        if (creditText != null)
            creditText.text = string.Empty;

        if (reputationText != null)
            reputationText.text = string.Empty;

        // Images are disabled rather than emptied, and Refresh enables them again when it sets a
        // sprite.
        if (missionImage != null)
            missionImage.enabled = false;

        if (employerImage != null)
            employerImage.enabled = false;

        if (completeToggle != null)
            completeToggle.gameObject.SetActive(false);
    }
}
