/*
 * Serializable record holding a trap trigger's tag and its active flag.
 */
using UnityEngine;

[System.Serializable]
public class TrapTriggerData 
{
    public string trapTriggerTag;
    public bool isActive;
	
}
