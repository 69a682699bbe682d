/*
 * At start, if a Game component exists in the scene, destroys the GameObject holding the player
 * info and then the Game's own GameObject.
 */
using System;
using UnityEngine;

[Serializable]
public class DEBUG_ClearCoreComponents : MonoBehaviour
{
    public virtual void Start()
    {
        Game game = (Game) UnityEngine.Object.FindObjectOfType(typeof(Game));
        if (game != null)
        {
            Destroy(Game.GetPlayerInfo().gameObject);
            Destroy(game.gameObject);
        }
    }

    public virtual void Main()
    {
    }
}
