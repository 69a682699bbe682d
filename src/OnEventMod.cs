/*
 * Serves as the base for wrappers that pass one combat event on to another mod held in Reference.
 * Every handler here does nothing, and each subclass overrides only the event it passes on. Some
 * handlers are new virtual methods that take no item, so subclasses supply the Item field when
 * they call Reference. Event_IncomingDeath is the one handler that always passes on, returning
 * Reference's value, or 0 when Reference is unset.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEventMod : Mod
{
    public InventoryItem Item;
    public Mod Reference;

    public virtual void Event_OnStartTurn(InventoryItem item, Character target)
    {
    }

    public override void Event_OnCombatStart(InventoryItem item, Character target)
    {
    }

    public virtual void Event_OnHit(Character target, float damage)
    {
    }

    public virtual void Event_OnMiss(Character target, float damage)
    {
    }

    public virtual void Event_OnMiss(Character target, float damage, Ability a)
    {
    }

    public virtual void Event_OnCrit(Character target, float damage)
    {
    }

    public override void Event_OnDebuffed(InventoryItem ite, Character target, Effect effect)
    {
    }

    public override void Event_OnGetHit(InventoryItem ite, Character target, float damage, bool isCritical, ElementType type)
    {
    }

    public override void Event_OnDodge(InventoryItem item, Character target)
    {
    }

    public virtual void Event_OnTakeDamage(Character target, Character c, float damage, bool isCritical, ElementType type)
    {
    }

    public override void Event_OnHeal(InventoryItem item, Character target, float heal)
    {
    }

    public override void Event_OnTakeShieldDamage(InventoryItem item, Character target, Character victim, float damage, bool isCritical)
    {
    }

    public override void Event_OnReducePips(InventoryItem item, Character target, float pips)
    {
    }

    public override void Event_OnAddPips(InventoryItem item, Character target, float pips)
    {
    }

    public override void Event_OnDealDamage(InventoryItem ite, Character victim, float damage, bool isCritical, ElementType type)
    {
    }

    public override float Event_IncomingDeath(InventoryItem ite, Character victim, Character attacker)
    {
        // Unity's == also treats a destroyed Reference as null, so a destroyed Reference yields 0
        // here.
        return Reference == null ? 0.0f : this.Reference.Event_IncomingDeath(ite, victim, attacker);
    }
}
