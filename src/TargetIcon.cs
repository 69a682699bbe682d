/*
 * Holds the Character that a combat target icon points at. Init finds the combat scripts on the
 * object named Main.
 */
using UnityEngine;
using UnityScript;

[global::System.Serializable]
public class TargetIcon : MonoBehaviour
{
  public CombatManager CombatManagerScript;
  public CombatTargeting CombatTargetingScript;
  public Character target;
  private bool isOffensive;
  private int targetCount;

  public TargetIcon()
  {
    this.isOffensive = true;
    this.targetCount = 1;
  }

  public virtual void Init()
  {
    this.CombatManagerScript = GameObject.Find("Main").GetComponent<CombatManager>();
    this.CombatTargetingScript = GameObject.Find("Main").GetComponent<CombatTargeting>();
  }

  public virtual void AbilityUsed(int abilityId)
  {
  }

  public virtual void SetTarget(object character)
  {
    object targetObject = character;
    // A value that is not already a Character is converted through the Boo runtime before the
    // cast.
    if (!(character is Character))
      targetObject = Boo.Lang.Runtime.RuntimeServices.Coerce(targetObject, typeof (Character));
    this.target = (Character) targetObject;
  }

  public virtual Character GetTarget()
  {
    return this.target;
  }

  public virtual void Main()
  {
  }
}
