/*
 * Self-targeted ability that sends up to four helper children out toward combat slots 1 to 4 and
 * then hands the mob over to its other abilities. FindLinks must run before Execute, because
 * Execute only drives the helper Animators that FindLinks found by child name. Execute gives each
 * found helper's TrashBotHelper_SpawnHelper its slot ID, start and target positions and the mob to
 * summon, half a second apart. It then enables every other MobAbility_Combat on this object, marks
 * itself NotSelectable, unlocks ExtraHelpers if assigned and disables itself. The eye-beam
 * overrides fire a bolt particle from myEye only while the ability is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MA_DeployHelpers_TrashBot : MobAbility_Combat
{
    public GameObject myEye; //MUST be set by the mob that's using the ability
    public GameObject mobToSummon;

    /// <summary>
    /// Each helper stays null when no child carries its name, and Execute then skips that helper.
    /// </summary>
    private Animator helper01;
    private Animator helper02;
    private Animator helper03;
    private Animator helper04;
    public GameObject attackParticle;
    /// <summary>
    /// Optional; Execute sets its unlocked flag only when it is assigned.
    /// </summary>
    public MA_DeployHelpers_Extra_TrashBot ExtraHelpers;
    public MA_DeployHelpers_TrashBot()
    {
    }
    public override void SetStats()
    {
        _abilityName = "Deploy Helpers";
        _cooldown = 0;
        _animString = "castAttack";
        _tuCost = 100;
        _dmgMod = 0.8f;
        _weight = 100000;
        TargetsSelfOnly = true;
    }
    public override void FindLinks()
    {
        Component[] children = null;
        children = this.GetComponentsInChildren(typeof(Transform));
        // Every child name is tested against all four names, so if two children share a name the
        // later one in the array wins.
        for (int ui = 0, count = children.Length; ui < count; ui++)
        {
            if (((Transform)children[ui]).name == "StuntHelper_01")
                helper01 = ((Transform)children[ui]).gameObject.GetComponent<Animator>();
            if (((Transform)children[ui]).name == "StuntHelper_02")
                helper02 = ((Transform)children[ui]).gameObject.GetComponent<Animator>();
            if (((Transform)children[ui]).name == "StuntHelper_03")
                helper03 = ((Transform)children[ui]).gameObject.GetComponent<Animator>();
            if (((Transform)children[ui]).name == "StuntHelper_04")
                helper04 = ((Transform)children[ui]).gameObject.GetComponent<Animator>();
        }
    }


    // ---------------------------------------------------------
    // Execute
    // ---------------------------------------------------------
    public override IEnumerator Execute()
    {
        Character helper = null;
        TrashBotHelper_SpawnHelper controller = null;
        // The cast sound and animation begin 0.4 s after Execute starts.
        yield return new WaitForSeconds(0.4f);
        PlayCastSound();
        DoAbilityAnimation();
        // Helpers are launched in order 1 to 4, each adding a 0.5 s wait. With only helpers 1 and
        // 3 present the run takes 0.4 + 0.5 + 0.5 + 0.9 = 2.3 s before Complete starts.
        if (helper01)
        {
            helper01.SetBool("isDeploying", true);
            controller = helper01.gameObject.GetComponent<TrashBotHelper_SpawnHelper>();
            // MyID matches the slot passed to GetSlotPositionByID, so helper N flies from where it
            // stands to slot N's position.
            controller.MyID = 1;
            controller.startLoc = helper01.gameObject.transform.position;
            controller.targetLoc = CombatManagerScript.GetSlotPositionByID(1);
            controller.mobToSummon = mobToSummon;
            controller.isFlying = true;
            yield return new WaitForSeconds(0.5f);
        }
        if (helper02)
        {
            helper02.SetBool("isDeploying", true);
            controller = helper02.gameObject.GetComponent<TrashBotHelper_SpawnHelper>();
            controller.MyID = 2;
            controller.startLoc = helper02.gameObject.transform.position;
            controller.targetLoc = CombatManagerScript.GetSlotPositionByID(2);
            controller.mobToSummon = mobToSummon;
            controller.isFlying = true;
            yield return new WaitForSeconds(0.5f);
        }
        if (helper03)
        {
            helper03.SetBool("isDeploying", true);
            controller = helper03.gameObject.GetComponent<TrashBotHelper_SpawnHelper>();
            controller.MyID = 3;
            controller.startLoc = helper03.gameObject.transform.position;
            controller.targetLoc = CombatManagerScript.GetSlotPositionByID(3);
            controller.mobToSummon = mobToSummon;
            controller.isFlying = true;
            yield return new WaitForSeconds(0.5f);
        }
        if (helper04)
        {
            helper04.SetBool("isDeploying", true);
            controller = helper04.gameObject.GetComponent<TrashBotHelper_SpawnHelper>();
            controller.MyID = 4;
            controller.startLoc = helper04.gameObject.transform.position;
            controller.targetLoc = CombatManagerScript.GetSlotPositionByID(4);
            controller.mobToSummon = mobToSummon;
            controller.isFlying = true;
            yield return new WaitForSeconds(0.5f);
        }
        // GetComponents also returns this ability, so the loop skips it and switches on only the
        // others, clearing their NotSelectable flag.
        MobAbility_Combat[] abilities = this.gameObject.GetComponents<MobAbility_Combat>();
        for (int ui = 0, count = abilities.Length; ui < count; ui++)
            if (abilities[ui] != this)
            {
                abilities[ui].enabled = true;
                abilities[ui].NotSelectable = false;
            }
        // This ability takes NotSelectable at the same point its siblings lose theirs, so they
        // swap places in one step.
        NotSelectable = true;
        yield return new WaitForSeconds(0.9f);
        if(ExtraHelpers)
            ExtraHelpers.unlocked = true;
        // Complete is started before enabled is set to false; disabling a MonoBehaviour does not
        // stop coroutines it already started.
        StartCoroutine(Complete(0.1f));
        enabled = false;
    }

    private void DoAttackParticle(Vector3 startPos)
    {
        GameObject attack = null;
        // The bolt starts at startPos and always heads for the fixed point (0, 0.1, 0), whoever
        // the caster's target is.
        attack = GameObject.Instantiate(attackParticle, startPos, Quaternion.identity);
        BoltControl boltC = attack.GetComponent<BoltControl>();
        boltC.startPos = startPos;
        boltC.targetPos = new Vector3(0f, 0.1f, 0f);
        boltC.explosionCount = 0;
        // go is set last, after the start, target and explosion count are in place.
        boltC.go = true;
    }

    public override void DoEyeBeamEffect()
    {
        // Both beam methods return early while IsActive is false, so no particle is spawned.
        if (!IsActive)
            return;

        LaserShot(myEye);
    }

    public override void LaserShot(GameObject spawn)
    {
        if (!IsActive)
            return;

        DoAttackParticle(spawn.transform.position);
    }
}
