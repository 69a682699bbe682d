using UnityEngine.EventSystems;
using UnityEngine;

/// <summary>
/// Base for menu panels; keeps a tooltip reference and plays an optional open sound.
/// </summary>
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
		if (!tooltip)
			tooltip = UIItem_Tooltip.GetInstance();
	}
	
	public virtual void Show()
	{
		// The tooltip is looked up again here and in Hide, since either may run before Start.
		if (!tooltip)
			tooltip = UIItem_Tooltip.GetInstance();
		
		gameObject.SetActive(true);
		if (playOpenSound && openSoundEvent != string.Empty)
		{
			MusicPlayer.GetInstance().PlayUiSound(openSoundEvent);
		}
		
		// The cursor is reset before Refresh so subclasses draw with the default cursor.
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
		return gameObject.activeSelf;
	}
	public virtual void Refresh()
	{
		
	}
}
