/*
 * Holds the per-turn void gain that PASSIVE_VoidEnergy copies into its gather amount; SetStats
 * zeroes it below level 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class PASSIVE_Gathering : MonoBehaviour
{
	public int _voidGain;

	public int abilityLevel;

	public PASSIVE_Gathering()
	{
	}

	public virtual void SetStats()
	{
		if (this.abilityLevel <= 0)
		{
			this._voidGain = 0;
		}
	}

	public virtual void SM_Init()
	{
		this.SetStats();
	}

	public virtual void Main()
	{
	}

}
