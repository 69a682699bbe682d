/*
 * Resolves a coin toss once, spawns the heads or tails prefab where the coin is, reports the
 * result to the coin toss ability and destroys the coin.
 */
using System;
using UnityEngine;

[Serializable]
public class CoinTossController : MonoBehaviour
{
    public GameObject heads;
    public GameObject tails;
    public Ability_CoinToss reference;
    private bool triggered;

    public CoinTossController()
    {
    }

    public virtual void CheckResult()
    {
        // Only the first call counts; later calls return, so the result is never reported twice.
        if (triggered)
        {
            return;
        }
        triggered = true;
        var headsResult = true;
        // Range with int bounds returns 1 to 100, so values 1 through 50 give heads: an even
        // chance.
        if (UnityEngine.Random.Range(1, 101) <= 50)
        {
            UnityEngine.Object.Instantiate(heads, transform.position, Quaternion.identity);
            if ((bool)reference)
                reference.DoCoinToss(headsResult);
            UnityEngine.Object.Destroy(gameObject);
            return;
        }
        var tailsResult = false;
        UnityEngine.Object.Instantiate(tails, transform.position, Quaternion.identity);
        if ((bool)reference)
            reference.DoCoinToss(tailsResult);
        UnityEngine.Object.Destroy(gameObject);
    }

    public virtual void Main()
    {
    }
}
