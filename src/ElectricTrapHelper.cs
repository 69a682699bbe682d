/*
 * Holds a list of timer entries; ElectricTrap.CopyTiming copies each entry into its own list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ElectricTrapHelper : MonoBehaviour
{
	public List<ElectricTrap.ElectricTrapTimer> timers = new List<ElectricTrap.ElectricTrapTimer>();
}
