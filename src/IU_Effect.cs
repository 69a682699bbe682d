/*
 * Base for item-granted effects: SM_OnUnequip reacts only when its own ItemRef is unequipped, sets
 * negated and calls IU_RemoveEffect once, then ignores later unequips.
 */
using UnityEngine;

[System.Serializable]
public class IU_Effect : MonoBehaviour {
	public InventoryItem ItemRef;
	private bool negated = false;

	public IU_Effect() {}
	
	public virtual void SM_OnUnequip(InventoryItem item) 
	{
		if (negated) {return;}
		if (item == ItemRef)
		{
			negated = true;
			IU_RemoveEffect();
		} 
	}
	
	public virtual void IU_RemoveEffect ()
	{
		
	}

	public virtual void Init() {}
}
