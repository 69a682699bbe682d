/*
 * When triggered, reveals either the map's valuable item or potential loot containers by amount;
 * revealHackItem picks which, and amount is ignored in the first case.
 */
using System;

[Serializable]
public class EventEffect_RevealPotentialLootContainers : EventEffect
{
    public float amount;

    public bool revealHackItem;

    public override void TriggerEffect(EventClass caller)
    {
        if (revealHackItem)
        {
            Game.GetMap().RevealValuableItem();
        }
        else
        {
            Game.GetMap().RevealPotentialLootContainers(amount);
        }
    }
}
