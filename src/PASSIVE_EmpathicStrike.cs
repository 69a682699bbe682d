/*
 * Collects barrier-absorbed amounts into charge while abilityLevel is positive, and resets charge
 * at both combat start and combat end.
 */
using System;
using UnityEngine;

[Serializable]
public class PASSIVE_EmpathicStrike : MonoBehaviour
{
    public int abilityLevel;
    public float charge;

    public virtual void SM_FP_BarrierAbsorbed(int amount)
    {
        // Zero or negative amounts are ignored, and a level of 0 disables collection entirely.
        if( abilityLevel > 0 && amount > 0 )
        {
            print("passive collected: " + amount + " now: " + ( amount + charge ));
            charge += amount;
        }
        return;
    }

    public virtual void ResetCharge()
    {
        charge = 0;
        return;
    }

    public virtual void SM_CombatOver()
    {
        ResetCharge();
    }

    public virtual void SM_CombatStart()
    {
        ResetCharge();
    }

    public virtual void Main()
    {
    }
}
