/*
 * A CharacterTab for the player that re-centres its shake origin when a character is assigned and
 * drops the barrier when a fight is won.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerTab : CharacterTab
{
    bool isIntro = false;
    float introLerp = 0f, introTimer = 8f;
    float storedX, storedY, targetX, targetY;

    // Intiialize
    public override void SetCharacter(Character character)
    {
        base.SetCharacter(character);
        // Zeroed after base.SetCharacter, so these values win over anything the base call leaves.
        TabShaker.originX = 0;
        TabShaker.originY = 0;
    }

    public virtual void TriggerIntro()
    {

    }

    public virtual void FightOverWin() { SetBarrier(false); }
}
