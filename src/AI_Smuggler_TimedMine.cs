/*
 * A timed mine that, on its turn, launches a particle toward a chosen target and detonates when
 * that particle's flight completes. Start spawns the particle under the battle box, and
 * SM_TakeTurn aims it and starts it with this object as its listener. When SM_SlerpControlComplete
 * gets a completion tagged TimedMine, it runs the detonation, deconstructs the mine and passes the
 * turn before destroying the object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AI_Smuggler_TimedMine : AI_Prism_Mirror
{
    public NPCA_Smuggler_TimedMine Detonate;
    public GameObject particlePrefab;
    public SlerpControl myParticle;
    public Ability_TimedMine refTM;
    private Character target;

    public override void Start()
    {
        myParticle = UnityEngine.Object.Instantiate<GameObject>(particlePrefab).GetComponent<SlerpControl>();
        myParticle.gameObject.transform.SetParent(CombatManager.GetInstance().BattleBox.transform, true);
    }

    public override IEnumerator SM_TakeTurn()
    {
        target = Detonate.SetAndGetTarget();
        // Mob targets are aimed at their hit-effect position, and every other target gets the
        // fixed point (0, 0.5, -1).
        if (target.isMob)
            myParticle.targetLoc = target.myHitFx.transform.position;
        else
            myParticle.targetLoc = new Vector3(0.0f, 0.5f, -1f);
        if (refTM)
            refTM.MineExpired();
        myParticle.tagPhrase = "TimedMine";
        myParticle.startLoc = myParticle.transform.position;
        myParticle.Listener = this.gameObject;
        myParticle.SetBounce();
        myParticle.Reset();
        myParticle.destroyOnComplete = true;
        myParticle.go = true;
        Detonate.PlayAttackSound(target);
        // The turn coroutine finishes at once, and the rest of the turn continues in
        // SM_SlerpControlComplete.
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public virtual IEnumerator SM_SlerpControlComplete(SlerpControl s)
    {
        if (!(s.tagPhrase != "TimedMine"))
        {
            StartCoroutine(Detonate.Execute());
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(myCharacter.DoNpcDeconstruct());
            isDead = true;
            combatManagerScript.ResetTuArrow();
            yield return new WaitForSeconds(2f);
            StartCoroutine(combatManagerScript.ShiftOver(true));
            yield return new WaitForSeconds(5f);
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Unlike the base, this ends the mine's ability link and destroys the whole object, not just
    /// this component.
    /// </summary>
    public override void SM_CombatOver()
    {
        if (refTM)
            refTM.MineExpired();
        UnityEngine.Object.Destroy(this.gameObject);
    }
}
