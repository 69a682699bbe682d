/*
 * Turns clicks on an item icon into actions on a loot container menu, which SetMenu must supply
 * before any click. A shift-click on an upgradeable item opens ItemInspect instead. A left click
 * selects the item and then takes it, while Left Control skips the select; a right click takes it
 * directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[System.Serializable]
public class UILootContainerMenuLink : MonoBehaviour, IPointerClickHandler
{
	private Menu_LootContainer _menu;
	
	public virtual void SetMenu(Menu_LootContainer menu)
	{
		_menu=menu;
	}
	
	public virtual void OnPointerClick(PointerEventData eventData)
	{
		if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
		{
			if (GetComponent<UIItem>().GetItem() && GetComponent<UIItem>().GetItem().IsUpgradeable() && ItemInspect.GetInstance())
			{
				ItemInspect.GetInstance().Show(GetComponent<UIItem>().GetItem());
				return;
			}
		}
		switch (eventData.button)
		{
			case PointerEventData.InputButton.Left:
				if (Input.GetKey(KeyCode.LeftControl))
				{
					_menu.TakeItemFromIcon(GetComponent<UIItem>());
				}
				else
				{
					_menu.Select(GetComponent<UIItem>());
					_menu.TakeItemFromIcon(GetComponent<UIItem>());
				}
				break;
			case PointerEventData.InputButton.Right:
				_menu.TakeItemFromIcon(GetComponent<UIItem>());
				break;
			default:
				break;
		}
	}
}
