/*
 * Implements a damage-over-time debuff. Each EffectUpdate damages the target, counts the duration
 * down and rebuilds the description, and the component removes itself once the duration reaches
 * zero or the target is dead.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class EFFECT_OnHit_Inferno : Effect
{
    public float damage;
    public string actionWord;

    public EFFECT_OnHit_Inferno()
    {
        this.actionWord = "Burning ";
    }

    public override void Start()
    {
        this.isDebuff = true;
        if (this.display_name == string.Empty)
            this.display_name = "Inferno";
        this.display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this.actionWord, " for "), Mathf.Round(this.damage)), " damage every turn for "), duration), " turns. ");
        base.Start();
    }

    public override float EffectUpdate()
    {
        // A dead target ends the effect at once and returns 0 instead of the usual 1.
        if (!this.target.GetIsAlive())
        {
            this.RemoveEffect();
            return 0.0f;
        }
        // Damage at or below 1 is raised to 1, so every tick deals at least 1.
        if (damage <= 1.0)
            this.damage = 1f;
        this.target.SetDamageSource(this.display_name);
        this.StartCoroutine(this.target.TakeDamage(null, this.damage, false, false, false, true, this.elementType));
        // The duration drops only after the hit and the text is rebuilt, so 3 becomes 2 and reads
        // "for 2 turns."; at 0 the component is destroyed.
        this.duration--;
        this.display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this.actionWord, " for "), Mathf.Round(this.damage)), " damage every turn for "), duration), " turns. ");
        if (this.duration <= 0)
            this.RemoveEffect();
        return 1f;
    }

    public override void RemoveEffect() => UnityEngine.Object.Destroy(this);
}
