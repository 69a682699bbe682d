/*
 * Drives a battle participant that acts for a set number of turns and then removes itself. The
 * combat manager calls SM_TakeTurn each turn; it counts Duration down and, while turns remain and
 * the character is alive, refreshes ability cooldowns and starts TakeAction_Routine. That routine
 * picks a random usable ability and a random entry of the manager's mob array, then hands both to
 * the manager to resolve. Every path through a turn ends by calling back into the combat manager
 * through AbilityComplete, ShiftOver or DoMobAbilityUse. SM_Init_AI must run first, since it wires
 * up the character and combat manager that everything else uses.
 */
using System.Collections;
using UnityScript.Lang;

#pragma warning disable 168, 219, 618
#pragma warning disable 108  // new keyword hides inherited member
#pragma warning disable 114  // new keyword hides inherited member
#pragma warning disable 108 // hides inherited member
#pragma warning disable 114 // hides inherited member
[System.SerializableAttribute()]
public class AI_Portal_Battle : AI_Battle
{
    /// <summary>
    /// Turns left before expiry. It is decremented at the start of every turn, and the character
    /// dies once it drops below zero. A value of 2 acts on two turns and dies on the third (2→1,
    /// 1→0, 0→-1).
    /// </summary>
    public int Duration;

    public override void SM_Init_AI()
    {
        myCharacter = this.gameObject.GetComponent<Character>();
        combatManagerScript = UnityEngine.GameObject.Find("Main").GetComponent<CombatManager>();
        myCharacter.SetBattleAi(this);
        GatherEquippedAbilities();
    }

    public override void SM_CombatOver()
    {
        // Destroy takes effect at the end of the frame, so setting combatOver afterwards still
        // runs. Update also destroys the component whenever that flag is set.
        UnityEngine.Object.Destroy(this);
        combatOver = true;
    }

    public override void Update()
    {
        bool trueValue = true;
        if ((combatOver == trueValue))
            UnityEngine.Object.Destroy(this);
    }

    public override void UpdateArrays()
    {
        mobs = combatManagerScript.GetMobArray();
    }
    /// <summary>
    /// Only marks the character dead, and only once; no death animation plays here. The next
    /// SM_TakeTurn sees isDead and ends the turn at once with AbilityComplete(0).
    /// </summary>
    public override void Die()
    {
        bool trueValue = true;
        if ((isDead == trueValue))
            return;
        isDead = true;
        return;
    }

    public override IEnumerator SM_TakeTurn()
    {
        bool trueValue = true;
        --Duration;
        if (Duration < 0)
        {
            // The death sequence is spread over about three seconds: one second before DoNpcDeath
            // starts, and two more before the manager's ShiftOver(true) runs.
            yield return new UnityEngine.WaitForSeconds(1);
            StartCoroutine(myCharacter.DoNpcDeath());
            isDead = true;
            combatManagerScript.ResetTuArrow();
            yield return new UnityEngine.WaitForSeconds(2);
            StartCoroutine(combatManagerScript.ShiftOver(true));
        }
        else
            if ((isDead == trueValue))
        {
            combatManagerScript.ResetTuArrow();
            combatManagerScript.AbilityComplete(0);
        }
        else
        {
            UpdateArrays();
            isActive = true;
            // Abilities are re-read from the children every turn, so abilities added or removed
            // since the last turn are picked up before their cooldowns tick down.
            myCombatAbilities = myCharacter.gameObject.GetComponentsInChildren<MobAbility_Combat>();
            int _i = 0;
            var _list = myCombatAbilities;
            int _l = _list.Length;
            while (_i < _l)
            {
                MobAbility_Combat i = _list[_i];
                i.UpdateCooldown();
                _i++;
            }
            StartCoroutine(TakeAction_Routine());
        }
    }

    /// <summary>
    /// Keeps rerolling until an ability is off cooldown and selectable. Returns null when no such
    /// ability exists.
    /// </summary>
    public override MobAbility_Combat PickRandomAbility()
    {
        bool trueValue = true;
        bool anyUsable = false;
        foreach (MobAbility_Combat a in myCombatAbilities)
            if ((a.cooldown_current <= 0) && (a.NotSelectable != trueValue))
                anyUsable = true;
        if (!anyUsable)
            return null;
        // The check above guarantees at least one usable entry, so the loop below ends. Each pick
        // is uniform over all abilities, unusable ones included.
        int index = UnityEngine.Random.Range(0, Extensions.get_length(myCombatAbilities));
        chosenAbility = myCombatAbilities[index];
        while ((chosenAbility.cooldown_current > 0) || (chosenAbility.NotSelectable == trueValue))
        {
            index = UnityEngine.Random.Range(0, Extensions.get_length(myCombatAbilities));
            chosenAbility = myCombatAbilities[index];
        }
        return chosenAbility;
    }

    public override IEnumerator TakeAction_Routine()
    {
        isActive = true;
        yield return new UnityEngine.WaitForSeconds(0.1f);
        if ((Extensions.get_length(myCombatAbilities) > 0))
        {
            // A null pick means every ability is on cooldown or not selectable, so the turn is
            // passed with AbilityComplete(0).
            chosenAbility = PickRandomAbility();
            if (chosenAbility == null)
            {
                combatManagerScript.ResetTuArrow();
                combatManagerScript.AbilityComplete(0);
                yield break;
            }
            mobs = combatManagerScript.GetMobArray();
            SelectTarget();
            // With no mobs, SelectTarget has already reported AbilityComplete(2), so the routine
            // just stops here.
            if (Extensions.get_length(mobs) == 0)
                yield break;
            // The tooltip call returns the time-unit cost. That cost is used both to place the
            // turn marker and to resolve the ability.
            int tuCost = chosenAbility.GenerateAbilityTooltip(myCharacter, myTarget, null);
            combatManagerScript.CalculateTuPosition(tuCost);
            combatManagerScript.ResetTuArrow();
            StartCoroutine(combatManagerScript.DoMobAbilityUse(chosenAbility, myCharacter, myTarget, tuCost));
            // isActive is cleared as soon as the ability coroutine starts, not when it finishes.
            EndTurn();
        }
        else
        {
            UnityEngine.Debug.Log("UH OH! " + this + " has 0 attached mobAbility components and cannot act - skipping turn ");
            combatManagerScript.AbilityComplete(0);
        }
    }

    public override void EndTurn()
    {
        isActive = false;
    }

    public override void SelectTarget()
    {
        if ((Extensions.get_length(mobs) > 0))
        {
            myTarget = null;
            int index = 0;
            // Uniform pick over the whole mob array; nothing filters it here.
            index = UnityEngine.Random.Range(0, Extensions.get_length(mobs));
            myTarget = mobs[index];
        }
        else
        {
            UnityEngine.MonoBehaviour.print("I cannot see any valid targets! I'll take a nap...");
            combatManagerScript.ResetTuArrow();
            combatManagerScript.AbilityComplete(2);
        }
    }
}
#pragma warning restore 168, 219, 618
#pragma warning restore 108  // new keyword hides inherited member
#pragma warning restore 114  // new keyword hides inherited member
#pragma warning restore 108 // hides inherited member
#pragma warning restore 114 // hides inherited member
