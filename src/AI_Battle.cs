using Tobii.Gaming;
using UnityEngine;

/// <summary>
/// Per-mob combat logic: collects abilities, owns the spawn particle, and clears eye-gaze
/// highlights on the battle icon.
/// </summary>
public class AI_Battle : MonoBehaviour
{
    public CombatManager combatManagerScript;
    public Character myCharacter;
    public Animator anim;//to control battle model animations from within the AI script

    public MobAbility_Combat[] myCombatAbilities;
    public MobAbility_Combat chosenAbility;//stores the chosen ability this character wants to use in combat
    public bool isActive;
    public Character myTarget;//stores the character we are targeting, after ChooseTarget
    public Character[] mobs;//refrence to the array of possible targets

    public bool noAbilities;
    public bool isDead;//True when we die. Prevents victory check from failing in combat (Obj:328571478)
    public bool combatOver;//set to true by combatmanager on win, so death animations dont play

    public GameObject spawnParticle;//a particle that will play when this mob is spawned
    [HideInInspector] public GameObject battleParticle;//refrence to the particle that is currently spawned

    public GazeAware gazeAware;
    public CombatTargeting CT;
    protected bool isBeingLookedAt = false;

    protected string eyeXkey = string.Empty;
    protected bool useGaze;

    public void UpdatePlayerPrefs()
    {
        // A missing preference is written as 1, so gaze is on by default, and the next line always
        // finds the key.
        if (!PlayerPrefs.HasKey("PREF_EYEX_combat")) { PlayerPrefs.SetInt("PREF_EYEX_combat", 1); }//if not defined, default to active
        if (PlayerPrefs.HasKey("PREF_EYEX_combat")) { if (PlayerPrefs.GetInt("PREF_EYEX_combat") == 1) { useGaze = true; } else { useGaze = false; } }
    }

    public void SetEyeXKey(string s)
    {
        eyeXkey = s;
    }

    public void SetGazeAware(bool b)
    {
        if (gazeAware) { gazeAware.enabled = b; }
    }

    public void ClearGazeTarget()
    {
        isBeingLookedAt = false;
        // Both the character and its battle icon are checked because a mob can be cleared before
        // its icon exists.
        if (myCharacter && myCharacter.GetBattleIcon())
        {
            myCharacter.GetBattleIcon().ToggleElipse(false);
            myCharacter.GetBattleIcon().ToggleHighlight(false);
        }
    }

    public virtual void ChaosAttack()
    {

    }

    public GameObject SpawnParticle()
    {
        if (spawnParticle)
        {
            // Only one battleParticle is tracked; calling this again replaces the reference, and
            // only the latest one is destroyed in OnDestroy.
            battleParticle = Instantiate(spawnParticle);
            // Parenting under the BattleBox keeps the particle with the battle scene.
            battleParticle.transform.parent = CombatManager.GetInstance().BattleBox.transform;
        }
        return battleParticle;
    }

    public void GatherEquippedAbilities()
    {
        // Passing true includes inactive children, so abilities on disabled objects are still
        // found.
        myCombatAbilities = myCharacter.gameObject.GetComponentsInChildren<MobAbility_Combat>(true);

        for (int ui = 0; ui < myCombatAbilities.Length; ui++)
        {
            // Disabled ability components are kept in the array but marked NotSelectable.
            if (!myCombatAbilities[ui].enabled) { myCombatAbilities[ui].NotSelectable = true; }
            // SM_Init runs only once per ability, guarded by GetInitiated.
            if (myCombatAbilities[ui].GetInitiated() == false) { myCombatAbilities[ui].SM_Init(); }
        }
        // Set noAbilities on mobs that are meant to have none, to silence this log.
        if (myCombatAbilities.Length <= 0 && noAbilities == false)
        {
            Debug.Log("ERROR: no MobAbility components found on mob prefab: " + myCharacter.gameObject);
        }
    }

    public virtual Character ChooseTarget()
    {
        return null;
    }

    public void OnDestroy()
    {
        if (Game.IsQuitting) return;
        if (battleParticle) { Destroy(battleParticle); }
    }

    public virtual void Die() {}
    public virtual void EndTurn() {}
    public virtual MobAbility_Combat PickRandomAbility() { return null; }
    public virtual void SM_CombatOver() {}
    public virtual void SM_Init_AI() {}
    public virtual System.Collections.IEnumerator SM_TakeTurn() { yield break; }
    public virtual void SelectTarget() {}
    public virtual void Start() {}
    public virtual System.Collections.IEnumerator TakeAction_Routine() { yield break; }
    public virtual void Update() {}
    public virtual void UpdateArrays() {}
}
