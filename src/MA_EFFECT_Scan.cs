using UnityEngine;



[System.Serializable]
// -------------------------------------------------------------
// ----------------- MOB ABILITY EFFECT - Modify DODGE  -------------------
// -------------------------------------------------------------
// This is a container that houses many different status effects  
// -------------------------------------------------------------
public class MA_EFFECT_Scan : EFFECT_ModDodge
{
	
}
