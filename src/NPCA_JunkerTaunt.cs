/*
 * Runs a summoned mob's self-destructing turn: it plays a taunt sound and particle, shows one of
 * five random shouts under the caster's name, then explodes after boomDelay. The explosion shakes
 * the screen and replaces the taunt particle with an explosion particle. It then calls BoomOn on
 * each mob in the combat manager's array and tells the summoning ability the junker died. The turn
 * ends by starting the caster's NPC death coroutine. Each step that goes through reference is
 * skipped when reference is unset, but the death coroutine is still started.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System;

[System.Serializable]
public class NPCA_JunkerTaunt : MobAbility_Combat
{
    public Character _master;
    public GameObject particle;
    /// <summary>
    /// Alternates on each Execute; it is read for the sound side before DoAttackParticle flips it,
    /// so sound and particle come from the same side.
    /// </summary>
    private bool direc;
    public float resistMod;
    public int resistDuration;
    /// <summary>
    /// Summoning ability that receives the screen shake, explosion sound, BoomOn calls and the
    /// death notice; each of those is skipped when this is unset.
    /// </summary>
    public Ability_Summon_Junker reference;
    /// <summary>
    /// Seconds between the shout and the explosion.
    /// </summary>
    public float boomDelay;
    public GameObject explodeParticle;
    public int level;

    public NPCA_JunkerTaunt()
    {
        resistDuration = 1;
        boomDelay = 0.5f;
    }

    public override void Start()
    {
        _abilityName = "Boom!";
        _cooldown = 0;
        TargetsOpponents = false;
    }

    public override IEnumerator Execute()
    {
        this.SM_Init();
        if (direc)
        {
            this.PlayPositionalFMODEvent("event:/abilities/engineer/junker_taunt", null, "side", 1f);
        }
        else
        {
            this.PlayPositionalFMODEvent("event:/abilities/engineer/junker_taunt", null, "side", 0f);
        }
        yield return new WaitForSeconds(0.1f);
        DoAttackParticle();
        // Integer Range excludes the upper bound, so rando is 1 to 5 and each case can be reached.
        int rando = UnityEngine.Random.Range(1, 6);

        switch (rando)
        {
            case 1:
                this.CreateMobAbilityMessage(RuntimeServices.op_Addition(_caster.GetName(), ": Nyaanyaanyaanyaanyaaanyaanyaa!!! "), 1f);
                break;
            case 2:
                this.CreateMobAbilityMessage(RuntimeServices.op_Addition(_caster.GetName(), ": Wheeeeeeeeeeeeeeeeeeeeeeeeeeeee! "), 1f);
                break;
            case 3:
                this.CreateMobAbilityMessage(RuntimeServices.op_Addition(_caster.GetName(), ": Whooooooooooooooooooooooooooooo! "), 1f);
                break;
            case 4:
                this.CreateMobAbilityMessage(RuntimeServices.op_Addition(_caster.GetName(), ": Hehehehehehehehehehehehhehehehe! "), 1f);
                break;
            case 5:
                this.CreateMobAbilityMessage(RuntimeServices.op_Addition(_caster.GetName(), ": Neeenerneeenerneeenerneeener!!!! "), 1f);
                break;

        }

        yield return new WaitForSeconds(boomDelay);
        if ((bool)reference)
        {
            reference.DoScreenShake(0.04f, 2f);
            reference.PlaySound("event:/abilities/soldier/betty_xpl", "final", 1f);
        }
        // The explosion spawns at the taunt particle's position, so both it and the cleanup happen
        // only while that particle exists.
        if ((bool)particle)
        {
            if ((bool)explodeParticle)
            {
                UnityEngine.Object.Instantiate(explodeParticle, particle.transform.position, Quaternion.identity);
            }
            UnityEngine.Object.Destroy(particle);
        }
        // _caster is resolved from this object if unset, because the special delivery check and
        // the final death call read it.
        if (!_caster)
        {
            _caster = this.gameObject.GetComponent<Character>();
        }
        // BoomOn is called for each non-null entry in the mob array, with no filter by side or by
        // whether the mob is alive.
        Character[] mobs = CombatManager.GetInstance().GetMobArray();
        int i = 0;
        Character[] mobList = mobs;
        int count = mobList.Length;
        while (i < count)
        {
            if ((bool)mobList[i] && (bool)reference)
            {
                reference.BoomOn(mobList[i]);
            }
            i++;
        }
        this.SM_Init();
        if (!_caster)
        {
            _caster = this.gameObject.GetComponent<Character>();
        }
        if ((bool)reference)
        {
            reference.JunkerDied();
        }
        // A special delivery effect on a still-living caster is told of the death, and its
        // improved flag is cleared.
        if ((bool)_caster && _caster.GetIsAlive())
        {
            EFFECT_SpecialDelivery specialDelivery = _caster.gameObject.GetComponent<EFFECT_SpecialDelivery>();
            if ((bool)specialDelivery)
            {
                specialDelivery.TargetDied(_caster);
                specialDelivery.improved = false;
            }
        }
        // Started last, after every other death notification has run.
        StartCoroutine(this._caster.DoNpcDeath());
    }

   /// <summary>
   /// Destroys any previous taunt particle, spawns variant 02 at x 2 when direc is true or variant
   /// 01 at x -2 otherwise, then flips direc for the next call.
   /// </summary>
   private void DoAttackParticle()
	{
		if ((bool)particle)
		{
			UnityEngine.Object.Destroy(particle);
		}
		if (direc)
		{
			particle = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Engineer/Junker/Junker_TauntParticle_02"), new Vector3(2, 0, 1.8f), Quaternion.identity);
		}
		else
		{
			particle = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Engineer/Junker/Junker_TauntParticle_01"), new Vector3(-2, 0, 1.8f), Quaternion.identity);
		}
		direc = !direc;
	}
}
