/*
 * Traps a target in a barrier that re-stuns it on each effect update until the prison's duration
 * runs out or the target dies. Every stun, the shatter and the despawn go through the owning
 * Ability_BarrierPrison held in reference. The applied flag allows one stun between EffectUpdate
 * and SM_EffectLateUpdate. RemoveEffect is guarded by removed, so PrisonDied and the shatter
 * visual happen once even if several paths end the prison.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_BarrierPrison: Effect
{

    public Ability_BarrierPrison reference;
    public int stun;

    /// <summary>
    /// Set by EffectUpdate after a stun and cleared by the next EffectUpdate or late update, so a
    /// second EffectUpdate in the same turn does not stun again.
    /// </summary>
    private bool applied;

    private Animator anim;

	// Use this for initialization
	public override void Start () {

        showAsDebuff = true;
        showAsBuff = false;

        if (display_name == string.Empty)
        {
            display_name = "Barrier Prison";
        }
        if (display_description == string.Empty)
        {
            display_description = "Trapped and Stunned each turn until Barrier Prison is shattered.";
        }
        base.Start();
	}
	
    public override void TargetDied(Character t)
    {
        // The caster's own death does not break the prison; only the imprisoned character's does.
        if (caster != t)
        {
            if (reference)
            {
                reference.BarrierShattered(t);
                reference.TargetDied();
            }
            RemoveEffect();
        }
    }

    public override float EffectUpdate()
    {
        if (applied)
        {
            applied = false;
            // The flag is consumed here, so a third update in the same turn would stun again.
            return 0;
        }
        if (target && target.GetIsAlive() && reference)
        {
            if (GetAnim()) GetAnim().Play("Stun");
            reference.StunPrisoner(target,this);
            applied = true;
            return 0.5f;
        }
        else
        {
            return 0;
        }
    }
    public override void SM_EffectLateUpdate()
    {
        applied = false;
        duration--;
        // With no reference the duration keeps dropping below zero and the prison stays until
        // TargetDied or another caller removes it.
        if (duration <= 0 && reference)
        {
            reference.BarrierShattered(target);
            RemoveEffect();
        }
    }

    public override void RemoveEffect()
    {
        if (removed) return;
        removed = true;
        if (reference)
        {
            reference.PrisonDied();
        }
        if (target) ShatterParticle();
        Destroy(this);
    }
    Animator GetAnim()
    {
        // Looked up once from the spawned particle and cached; stays null until a particle exists.
        if (!anim && spawnedParticle) anim = spawnedParticle.GetComponentInChildren<Animator>();
        return anim;
    }
    void ShatterParticle()
    {
        if (reference && target && target.myShieldFx != null)
        {
            GameObject s = GameObject.Instantiate(reference.p_shatter, Vector3.zero, Quaternion.identity);
            s.transform.parent = target.transform;
            s.transform.position = target.myShieldFx.transform.position;
            // Starts at zero scale, and shieldShatter receives the target's shield scale as its
            // targetScale.
            s.transform.localScale = Vector3.zero;
            s.transform.localEulerAngles = new Vector3(0, 0, 0);
            s.GetComponent<shieldShatter>().targetScale = target.shieldScalar;
        }
    }

    public override void CleanParticle()
    {
        if (spawnedParticle && GetAnim())
        {
            // The particle is moved from the target to the battle box before the despawn animation
            // plays, and ParticleCleaner is enabled to finish it.
            spawnedParticle.transform.parent = CombatManager.GetInstance().GetBattleBox().transform;
            GetAnim().Play("BarrierPrison_Despawn");
            spawnedParticle.GetComponent<ParticleCleaner>().enabled = true;
        }
    }
}
