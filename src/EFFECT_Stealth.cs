/*
 * Stealth is a timed effect that marks its caster as vanished and can raise the caster's crit
 * chance and damage. Each boost is undone once when stealth breaks. It breaks when the caster
 * deals damage, except while ignoreDamageFirstTurn is set, or when its duration runs out at a late
 * update. RemoveEffect notifies every listening ability, reverses the boosts and then destroys the
 * component.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EFFECT_Stealth : Effect
{
    private List<Ability> listeners;

    public float critMod;

    public float _dmgBoost;

    private bool dmgNegated;

    public Ability reference;

    public bool ignoreDamageFirstTurn;

    public EFFECT_Stealth()
    {
        listeners = new List<Ability>();
    }

    public virtual void AddListener(Ability a)
    {
        listeners.Add(a);
    }

    /// <summary>
    /// Boosts are applied only when they are positive, and BrokeStealth reverses them using the
    /// same test.
    /// </summary>
    public override void Init()
    {
        listeners = new List<Ability>();
        internal_name = "Stealth";
        caster.SetIsVanish(true);
        if (!(critMod <= 0f))
        {
            caster.UpdateCritMod(critMod, 0f);
        }
        if (!(_dmgBoost <= 0f))
        {
            caster.UpdateDamageMod(_dmgBoost);
        }
        if ((bool)caster)
        {
            caster.UpdateTab();
        }
        if (!reference && listeners.Count > 0 && (bool)listeners[0])
        {
            reference = listeners[0];
        }
        if ((bool)reference)
        {
            reference.PlaySound("event:/abilities/cyber_ninja/stealth");
        }
    }

    /// <summary>
    /// For a Cyberninja player, spawns a vanish prefab chosen by gender before the base start runs.
    /// </summary>
    public override void Start()
    {
        Refresh();
        if ((bool)caster)
        {
            PlayerCharacter playerCharacter = caster as PlayerCharacter;
            if ((bool)playerCharacter && (bool)playerCharacter.Class && playerCharacter.Class.InternalName == CharacterClass.ClassName.Cyberninja)
            {
                UnityEngine.GameObject gameObject = null;
                gameObject = ((!(caster.Gender == "Male")) ? UnityEngine.Object.Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Ninja/Vanish/Ninja_Vanish_Female")) as UnityEngine.GameObject : UnityEngine.Object.Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Ninja/Vanish/Ninja_Vanish_Male")) as UnityEngine.GameObject);
                // Random.Range(0, 100) yields 0 to 99, so values up to 50 make 51 of the 100
                // outcomes. In those cases the effect's x scale is set to -1 to mirror it.
                if ((bool)gameObject && UnityEngine.Random.Range(0, 100) <= 50)
                {
                    int flipScale = -1;
                    UnityEngine.Vector3 localScale = gameObject.transform.localScale;
                    float z;
                    localScale.x = (z = flipScale);
                    UnityEngine.Vector3 vector;
                    gameObject.transform.localScale = vector = localScale;
                }
            }
        }
        base.Start();
    }

    /// <summary>
    /// dmgNegated makes sure the crit and damage boosts are reversed only once, even if stealth
    /// breaks more than once. The vanish flag is cleared on every call.
    /// </summary>
    private void BrokeStealth()
    {
        Ability a;
        System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(listeners);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is Ability))
                current = RuntimeServices.Coerce(current, typeof(Ability));
            a = (Ability)current;
            if ((bool)a)
            {
                a.BrokeStealth();
                UnityRuntimeServices.Update(enumerator, a);
            }
        }
        if (!dmgNegated && !(critMod <= 0f))
        {
            caster.UpdateCritMod(0f - critMod, 0f);
        }
        if (!dmgNegated)
        {
            dmgNegated = true;
            if (!(_dmgBoost <= 0f))
            {
                caster.UpdateDamageMod(0f - _dmgBoost);
            }
        }
        caster.SetIsVanish(false);
    }

    private void Refresh()
    {
        display_name = "Stealth";
        display_description = "Enemies cannot directly target you. Broken by taking offensive action. ";
        if (!(critMod <= 0f))
        {
            // Example: a critMod of 0.25 appears as "increased by 25%".
            display_description = RuntimeServices.op_Addition(display_description, RuntimeServices.op_Addition(RuntimeServices.op_Addition("\nChance to critically hit increased by ", Mathf.Round(critMod * 100f)), "%. "));
        }
    }

    public override void SM_CausedDamage(float d)
    {
        // While ignoreDamageFirstTurn is set, damage dealt does not end stealth. The flag is
        // cleared at the next late update.
        if (!ignoreDamageFirstTurn)
        {
            RemoveEffect();
        }
    }

    public override void SM_EffectLateUpdate()
    {
        ignoreDamageFirstTurn = false;
        // Example: a duration of 2 ends stealth at the second late update, with a fade message.
        duration--;
        if (duration <= 0)
        {
            CombatManager.GetInstance().CreateMessage(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Stealth fades from ", caster.GetName()), "... "), 1f);
            RemoveEffect();
        }
    }

    public override float EffectUpdate()
    {
        return 0f;
    }

    public override void RemoveEffect()
    {
        // The boosts are reversed before the component is destroyed, so the caster is not left
        // with them.
        BrokeStealth();
        UnityEngine.Object.Destroy(this);
    }
}
