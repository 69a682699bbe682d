/// <summary>
/// Holds at most one Character in a scene slot. Occupy destroys every child the slot already has,
/// reparents the new character under the slot at its local origin, and passes it this slot's object
/// and SlotID. IsEmpty counts a dead occupant as empty.
/// </summary>
[System.Serializable]
public class CombatMobSlot : UnityEngine.MonoBehaviour {
	public  int SlotID;
	private  Character _occupant;
	public  bool FlipIfNeeded;
	public CombatMobSlot() {
		FlipIfNeeded = true;
	}
	public virtual  void Occupy(Character character) {
		Clear();
		_occupant = character;
		_occupant.transform.SetParent(transform, true);
		_occupant.transform.localPosition = UnityEngine.Vector3.zero;
		_occupant.SetSlotGameObject(gameObject, SlotID);
	}
	public virtual  void Unoccupy() {
		_occupant = null;
	}
	public virtual  void Clear() {
		for (var i = transform.childCount - 1; i >= 0; --i) {
			UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
		}
		_occupant = null;
	}
	public virtual  void KillOccupant() {
		if (_occupant) {
			// Deals twice the occupant's current HP as Meta damage through the occupant's own
			// TakeDamage coroutine, which runs on this slot.
			StartCoroutine(_occupant.TakeDamage(_occupant, _occupant.hP_current * 2, false, false, false, true, ElementType.Meta));
		}
	}
	public virtual  bool IsEmpty() {
		return ! _occupant || ! _occupant.GetIsAlive() || _occupant == null;
	}
	public virtual  Character Occupant() {
		return _occupant;
	}
	public static  int CompareByID(CombatMobSlot slot1, CombatMobSlot slot2) {
		// Sorts null slots first and the rest by ascending SlotID. For example, IDs 3 and 5 give
		// -1, 5 and 3 give 1, and equal IDs give 0.
		return slot1 != null ? slot2 != null ? slot1.SlotID <= slot2.SlotID ? slot1.SlotID >= slot2.SlotID ? slot1.SlotID != slot2.SlotID ? 0 : 0 : -1 : 1 : 1 : slot2 != null ? -1 : 0;
	}
}
