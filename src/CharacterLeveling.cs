/*
 * Builds an experience threshold table in Start and maps experience totals to levels with it,
 * while static members hold a player level cap derived from the playthrough index. The cap stays
 * 30 until SetPlayerInfo runs, and level lookups need Start to have filled the 120-entry table.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterLeveling : MonoBehaviour
{
    public int[] levelXpChart;
    private int levels = 120;
    private float xpMod = 10;
    private float xp_for_first_level = 1000;
    private float xp_for_last_level = 2000000;
    private int baseXp = 50;
    private float constOne = 6f;
    private float constTwo = 25f;
    public int levelCap;

    [NonSerialized]
    private static CharacterLeveling _instance = null;

    public CharacterLeveling()
    {
        levelXpChart = new int[100];
    }

    [NonSerialized]
    private static int playerLevelCap = 30;
    [NonSerialized]
    private static float playerXpSpeedMod = 0.5f;
    public static void SetPlayerInfo(PlayerInfo pi)
    {
        playerLevelCap = 30;

        if (pi)
        {
            // Cap is 30 per playthrough plus 10 from the third on, clamped to 30..100: index 2
            // gives 60, 3 gives 100, 4 gives 130 clamped to 100, and 0 gives 0 clamped to 30.
            playerLevelCap = 30 * pi.GetPlaythroughIndex();
            if (pi.GetPlaythroughIndex() >= 3)
            {
                playerLevelCap += 10;
            }
            playerLevelCap = Mathf.Clamp(playerLevelCap,30,100);
        }
    }

    public static float GetXpSpeedMod()
    {
        return playerXpSpeedMod;
    }
    public virtual void Start()
    {
        GenerateXpLevels();
        levelCap = levels;
    }

    public static int GetLevelCap()
    {
        return playerLevelCap;

    }

    public virtual int GetTalentPointCap()
    {
        return playerLevelCap + 2;
    }

    private void GenerateXpLevels()
    {
        levelXpChart = new int[120];
        for (int looper = 0; looper < levels; looper++)
        {
            // Entry i is 10 × round(50 × 6^((i+1)/25)), so the first is 10 × round(53.7) = 540,
            // the 25th is 3000 and the 50th is 18000.
            levelXpChart[looper] = (int) (xpMod * Mathf.Round(baseXp * Mathf.Pow(constOne, (looper + 1) / constTwo)));
        }
    }

    public virtual int GetXpNeededForLevel(int level)
    {
        if (level < 1)
            level = 1;
        return levelXpChart[level - 1];
    }

    public virtual int GetNextLevelXP(int currentLevel)
    {
        var nextLevelXP = 0;
        if (currentLevel > 0 && currentLevel <= levelXpChart.Length)
            nextLevelXP = levelXpChart[currentLevel - 1];
        return nextLevelXP;
    }

    public virtual int GetLevel(float currentXP)
    {
        // Counts thresholds met from the start and stops at the first one missed, so 600 XP passes
        // 540 and 580 but not 620 and gives level 3, while 0 XP gives level 1.
        var thresholdsReached = 0;
        for (var index = 0; index < levelXpChart.Length; index += 1)
        {
            if (currentXP >= levelXpChart[index])
                thresholdsReached += 1;
            else
                break;
        }

        return thresholdsReached + 1;
    }

    public static CharacterLeveling GetInstance()
    {
        // The search runs only until an instance is found; a miss logs an error, returns null and
        // is retried on the next call.
        if (_instance == null)
        {
            _instance = (CharacterLeveling) UnityEngine.Object.FindObjectOfType(typeof(CharacterLeveling));
            if (_instance == null)
                Debug.LogError(
                    "CharacterLeveling.GetInstance(): No CharacterLeveling component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
        }

        return _instance;
    }
}
