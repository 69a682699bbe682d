/*
 * Condemns a target, lowering its damage modifier by amount and dmgNerf and passing each buff it
 * gains to Ability_Condemn so the buff can be purged. The amount part is undone at the first late
 * update and dmgNerf stays until removal. RemoveEffect gives back whatever is still applied and
 * spawns the break particle.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_Condemn : Effect
{
    public float dmgNerf;
    public Ability_Condemn reference;
    public string destroyParticle;
    /// <summary>
    /// turnOver makes sure the amount part of the modifier is given back once only.
    /// </summary>
    bool turnOver, buffCaught;
    public EFFECT_Condemn(): base()
    {
        destroyParticle = string.Empty;
    }

    public override void Start()
    {
        isDebuff = true;
        display_name = "Condemned";
        // Shows the combined cut: amount -0.3 and dmgNerf -0.2 read as 50%, and only 20% once
        // amount is zeroed after the first turn.
        display_description = "Damage caused decreased by " + Mathf.Round(Mathf.Abs(amount + dmgNerf) * 100) + "%.\n";
        display_description += "If a buff is gained, it is immediately purged. " + duration + " turn duration. ";
        base.Start();
    }

    public override void BuffGained(Effect e)
    {
        Debug.Log(this + " saw buff : " + e);
        if (reference)
        {
            reference.BuffGained(e);
        }
        else Debug.Log(this + " has no reference!");
    }
    public override void Init(Character tar, Character cas, float amo, int dur)
    {
        duration = dur;
        amount = amo;
        target = tar;
        caster = cas;
        // Both parts are added to the target's modifier here and are taken back separately later.
        target.UpdateDamageMod(amount);
        target.UpdateDamageMod(dmgNerf);
    }

    public override float EffectUpdate()
    {
        return 0;
    }

    public override void SM_EffectLateUpdate()
    {
        duration--;
        if (!turnOver && target && amount < 0)
        {
            target.UpdateDamageMod(-amount);
            amount = 0;
            turnOver = true;
        }
        // Start is run again to rebuild the description with the new duration and amount.
        Start();
        if (duration <= 0)
        {
            RemoveEffect();
        }
    }

    public override void RemoveEffect()
    {
        if (target)
        {            
            if (reference)
            {
                reference.CondemnBroke(target);
                GameObject g = GameObject.Instantiate(reference.destroyParticle, spawnedParticle.transform.position, Quaternion.identity);
                LookAtScale[] las = g.GetComponentsInChildren<LookAtScale>(true);
                for (int i = 0; i < las.Length; i++)
                {
                    // Passing true to GetComponentsInChildren also finds inactive children, and
                    // each LookAtScale is aimed at the target's hit point.
                    if (las[i]) las[i].target = target.myHitFx;
                }
            }
            // amount is already 0 after the first late update, so only dmgNerf is still applied
            // and taken back.
            if (amount < 0) target.UpdateDamageMod(-amount);
            target.UpdateDamageMod(-dmgNerf);
        }
        Destroy(this);
    }
}
