using System;
using System.Collections.Generic;

[Serializable]
public class MissionObjectiveData {


    public string ObjectiveKey = string.Empty;
    public string ObjectiveSubtype = string.Empty;
    public bool IsActive = true;
    public bool IsComplete = false;
    public bool IsFailed = false;
    
    /// <summary>
    /// A null value means no debriefing text is set for this outcome.
    /// </summary>
    public string _debriefing_win = null;
    public string _debriefing_fail = null;
    
    public bool isBonus = false;
    public bool isAlternative = false;
    
    /// <summary>
    /// The amount of the objective completed if necessary
    /// </summary>
    public int ObjectiveAmount = 0;
    
    /// <summary>
    /// The total amount of the objective needed.
    /// </summary>
    public int ObjectiveAmountNeeded = -1;
    
    public float XpReward = 0f;
    public int CredReward = 0;
    public string IncompleteProgressText = null;
    public string CompleteProgressText = null;
    
    /// <summary>
    /// A value of -1 disables autocompletion; otherwise the objective can complete when
    /// ObjectiveAmount reaches this value.
    /// </summary>
    public int autocompleteIfAmountIs = -1;
    /// <summary>
    /// An empty string means no reputation boost on success; the same rule applies to the favor and
    /// key fields below.
    /// </summary>
    public string onSuccessBoostRepWith = string.Empty;
    public int boostRepBy = 0;
    public string onSuccessModFavorWith = string.Empty;
    public int modFavorBy = 0;
    public string onSuccessSetKey = string.Empty;
    public int onSuccessSetKeyTo = 0;

    /// <summary>
    /// A list of collectible objects (e.g., intel or evidence) that are part of the objective
    /// </summary>
    public List<object> MissionObjectiveItemDatas = null;
    
    /// <summary>
    /// The BountyObjective (may be null)
    /// </summary>
    public object BountyObjectiveData = null;
    
    /// <summary>
    /// An EscortData instance (may be null)
    /// </summary>
    public object EscortData = null;
    
    /// <summary>
    /// A list of objects that need to be interacted with (button panels to flip, etc.) to complete this objective
    /// </summary>
    public List<object> InteractObjects = null;

}
