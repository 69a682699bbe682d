/*
 * Holds one global "in tutorial" flag. Instance methods wrap the static setters so they can be
 * called through a component reference.
 */
using System;
using UnityEngine;

[Serializable]
public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Static, so every Tutorial component and caller reads the same flag.
    /// </summary>
    [NonSerialized]
    public static bool inTutorial;

    static Tutorial()
    {
        inTutorial = false;
    }

    public virtual void StartTutorial()
    {
        Tutorial.Static_StartTutorial();
    }

    public static bool PlayerInTutorial()
    {
        return inTutorial;
    }

    public virtual void EndTutorial()
    {
        Tutorial.Static_EndTutorial();
    }

    public static void Static_StartTutorial()
    {
        inTutorial = true;
    }

    public static void Static_EndTutorial()
    {
        inTutorial = false;
    }
}
