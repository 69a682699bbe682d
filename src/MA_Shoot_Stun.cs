/*
 * Shot ability whose hit always attaches a stun effect to the target; the base hit's damage is
 * applied first only when attackDealsDamage is set.
 */
using UnityEngine;

[System.Serializable]
public class MA_Shoot_Stun : MA_Shoot_Generic
{
    public bool attackDealsDamage = true;
    public string stunName = string.Empty;
    public int stunAmount = 100;
    public int stunDuration = -1;


    protected override void HitTarget(Character t, Character c)
    {
         if (attackDealsDamage)
            base.HitTarget(t, c);


        EFFECT_Stun s = t.gameObject.AddComponent<EFFECT_Stun>();

        // stunAmount and stunDuration pass straight to the stun, and a non-empty stunName becomes
        // an orange display label.
        if (stunName != string.Empty)
            s.display_name = "<color=#feaf35>" + stunName + " (Stun)</color>";

        s.Init(t, c, stunAmount, stunDuration);
    }


    public override void CastEvent()
    {
        if (!IsActive)
            return;

        DoAttackParticle();

    }

}
