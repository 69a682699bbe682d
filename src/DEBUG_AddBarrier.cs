/*
 * Debug helper that adds a barrier of barrierAmount to this object's Character whenever addBarrier
 * is set, for example from the Inspector.
 */
using UnityEngine;

public class DEBUG_AddBarrier : MonoBehaviour
{
    public bool addBarrier = false;
    public int barrierAmount = 10;

    // Update is called once per frame
    void Update()
    {
        if (addBarrier)
        {
            // The flag is cleared first so each toggle adds exactly one barrier.
            addBarrier = false;
            AddBarrier();
        }
    }

    private void AddBarrier()
    {
        Character c = gameObject.GetComponent<Character>();
        if (c)
        {
            EFFECT_Barrier barrier = c.gameObject.AddComponent<EFFECT_Barrier>();
            barrier.character = c;
            barrier.caster = c;
            barrier.amount = barrierAmount;
            barrier.Init();
            Debug.Log("Added debug barrier to " + c.GetName() + " with " + barrierAmount + " hitpoints");
        }
    }
}
