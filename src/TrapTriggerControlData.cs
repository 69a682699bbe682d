using System;
using System.Collections.Generic;

[Serializable]
/// <summary>
/// This is a non-mono, out of world saveable set of data that stores traptrigger info.
/// </summary>
public class TrapTriggerControlData
{
    public bool isDisarmed;
    public bool isTripped;
    public List<object> trapTriggerDatas;
}
