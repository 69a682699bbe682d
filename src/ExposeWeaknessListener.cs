using UnityEngine;

[System.Serializable]
public class ExposeWeaknessListener : MonoBehaviour{

    public EFFECT_ExposeWeakness effect; // Boost attack accuracy against this target
    
    public virtual void SM_EffectLateUpdate()
    {
        // Remove the effect that references this listener
        if(effect)
            effect.RemoveEffect();
        
    }

    public virtual void  Main(){}
}
