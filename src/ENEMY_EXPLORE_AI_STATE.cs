/// <summary>
/// Serializable exploration states for enemy AI: scanning, pursuing or sleeping.
/// </summary>
[System.Serializable]
public enum ENEMY_EXPLORE_AI_STATE {

    Scan = 0,
    Pursuit = 1,
    Sleep = 2

};
