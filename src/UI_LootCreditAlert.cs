/*
 * Receives credit amounts through Display and resets through Reset; both bodies are empty.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UI_LootCreditAlert : MonoBehaviour
{

    public virtual void Display(int amount)
    {
        
    }

    public virtual void Reset()
    {
		
    }
}
