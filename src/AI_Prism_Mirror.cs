/*
 * An AI that ends its own unit on its first turn: the turn coroutine plays an optional shatter
 * sound, runs the NPC death, marks itself dead, hands the turn on, then destroys the whole object.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class AI_Prism_Mirror : AI_Battle
{
    public Ability reference;

    public override void SM_Init_AI()
    {
        myCharacter = gameObject.GetComponent<Character>();
        combatManagerScript = GameObject.Find("Main").GetComponent<CombatManager>();
        myCharacter.SetBattleAi(this);
    }

    public override void SM_CombatOver()
    {
        // Unity defers Destroy to the end of the frame, so the flag below is still set, and Update
        // destroys again whenever it is true.
        UnityEngine.Object.Destroy(this);
        combatOver = true;
    }

    public override void Update()
    {
        if (combatOver)
            UnityEngine.Object.Destroy(this);
    }

    public override IEnumerator SM_TakeTurn()
    {
        if (reference)
            reference.PlaySound("event:/abilities/force_psyker/mirror_prism_shatter");
        yield return new WaitForSeconds(1f);
        StartCoroutine(myCharacter.DoNpcDeath());
        isDead = true;
        combatManagerScript.ResetTuArrow();
        yield return new WaitForSeconds(2f);
        StartCoroutine(combatManagerScript.ShiftOver(true));
        yield return new WaitForSeconds(5f);
        UnityEngine.Object.Destroy(this.gameObject);
    }
}
