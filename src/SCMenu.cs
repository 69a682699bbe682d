/*
 * Base class for menus, holding the shared show, hide and refresh flow plus empty virtual hooks
 * that subclasses override. Show activates the object and plays openSoundEvent when playOpenSound
 * is set and the event is non-empty. It then resets the cursor and calls Refresh, so a subclass's
 * Refresh runs on every successful Show. Hide closes the shared item tooltip before deactivating.
 */
using UnityEngine.EventSystems;
using UnityEngine;

[System.Serializable]
public class SCMenu : MonoBehaviour
{
	public bool playOpenSound = true;
	public string openSoundEvent = string.Empty;

	protected UIItem_Tooltip tooltip;
	
	public virtual void UI_SOUND(string s)
	{
		MusicPlayer.GetInstance().PlayUiPreset(s);
	}
	
	public virtual void Start()
	{
		// The tooltip singleton is fetched lazily here and again in Show and Hide, since either
		// may run before Start.
		if (!tooltip)
			tooltip = UIItem_Tooltip.GetInstance();
	}
	
	public virtual void Show()
	{
		if (!tooltip)
			tooltip = UIItem_Tooltip.GetInstance();
		
		gameObject.SetActive(true);
		if (playOpenSound && openSoundEvent != string.Empty)
		{
			MusicPlayer.GetInstance().PlayUiSound(openSoundEvent);
		}
		
		CursorManager.SetCursor(null);
		Refresh();
	}
	public virtual void Hide()
	{
		if (!tooltip)
			tooltip = UIItem_Tooltip.GetInstance();
		
		if (tooltip)
			tooltip.hideTooltip();
		
		gameObject.SetActive(false);
	}
	public virtual bool IsShown()
	{
		// Uses activeSelf, so a menu under an inactive parent still counts as shown.
		return gameObject.activeSelf;
	}
	public virtual void Refresh()
	{
		
	}

	/// <summary>
	/// Each hook below does nothing, or returns null or 0, unless a subclass overrides it, so any
	/// menu can be called through an SCMenu reference.
	/// </summary>
	public virtual void Awake() {}
	public virtual void BTN_AddCore() {}
	public virtual void BTN_BuyCore() {}
	public virtual void BTN_CalculateCoreCost() {}
	public virtual void BTN_ConfirmNewDeckName() {}
	public virtual void BTN_Corruption() {}
	public virtual void BTN_Deception() {}
	public virtual void BTN_Other() {}
	public virtual void BTN_Security() {}
	public virtual void BTN_SwitchToProgs() {}
	public virtual void Clear() {}
	public virtual void Confirm_DeleteThisData() {}
	public virtual void DeleteThisData(UISaveData d) {}
	public virtual void DeselectData() {}
	public virtual System.Collections.Generic.List<SaveData> GetSaveData() { return null; }
	public virtual SaveData GetSelectedSaveData() { return null; }
	public virtual void HideHighlight() {}
	public virtual void Init() {}
	public virtual int IntParseFast(string value) { return 0; }
	public virtual void OnBeginDragItem(UIItem itemUI) {}
	public virtual void OnClickItem(PointerEventData data) {}
	public virtual void OnDisable() {}
	public virtual void OnDropAbility(Ability ability, ActiveAbilitySlotIcon slot) {}
	public virtual void OnEnable() {}
	public virtual void OnEndDragItem(UIItem itemUI) {}
	public virtual void Select(UISaveData data) {}
	public virtual void UnequipItem(LoadoutSlotIcon i) {}
	public virtual void Update() {}
	public virtual void clickUpdate() {}
	public virtual void describeIronmode() {}
	protected virtual void useError(string message) {}
}
