/*
 * Attached at runtime to the NavNode nearest a coffee machine's anchor, it forwards node enter and
 * exit messages to that machine's TriggerEnter and TriggerExit.
 */
using System;

[Serializable]
public class CoffeeMachine_Trigger : UnityEngine.MonoBehaviour
{
    public CoffeeMachine myMachine;

    public CoffeeMachine_Trigger()
    {
    }

    public virtual void Init(CoffeeMachine machine)
    {
        myMachine = machine;
    }

    public virtual void SM_Enter(NavNode n)
    {
        // Until Init assigns a machine, enter and exit messages do nothing.
        if (myMachine != null)
            myMachine.TriggerEnter();
    }

    public virtual void SM_Exit()
    {
        if (myMachine != null)
            myMachine.TriggerExit();
    }

    public virtual void Main()
    {
    }
}
