/*
 * Serializable record of whether a trap group is disarmed or tripped, along with an untyped list
 * of per-trap data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]

public class TrapControlData
{
	public bool isDisarmed;

	public bool isTripped;

	public List<object> trapDatas;
}
