/*
 * Changes the credits of a linked AdjustCredits effect, or, when none is set, of a linked
 * CreateMail effect. The amount is first set to SetToAmount when that is 0 or more, then
 * ModAmountBy is added.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable()]
public class EventEffect_Mod_AdjustCredits : EventEffect
{
    public int SetToAmount;
    public int ModAmountBy;
    public EventEffect_AdjustCredits eventEffect;
    public EventEffect_CreateMail eventEffect_mail;

    public EventEffect_Mod_AdjustCredits()
    {
        // -1 means the amount is not set first, only changed by ModAmountBy.
        this.SetToAmount = -1;
    }

    public override void TriggerEffect(EventClass caller)
    {
        if ((bool)eventEffect)
        {
            // For example, SetToAmount 50 and ModAmountBy 10 give 60. With -1 and an amount of 30,
            // the result is 40.
            if (this.SetToAmount > -1)
                this.eventEffect.amount = this.SetToAmount;
            this.eventEffect.amount = this.eventEffect.amount + this.ModAmountBy;
        }
        else
        {
            // The mail effect is changed only when no AdjustCredits effect is linked.
            if (!(bool)eventEffect_mail)
                return;
            if (this.SetToAmount > -1)
                this.eventEffect_mail.credits = this.SetToAmount;
            this.eventEffect_mail.credits = this.eventEffect_mail.credits + this.ModAmountBy;
        }
    }
}
