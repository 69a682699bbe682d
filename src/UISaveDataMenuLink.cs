/*
 * Passes a click on a save-slot entry to the menu given through SetMenu, handing over the entry's
 * UISaveData component.
 */
using UnityEngine;

public class UISaveDataMenuLink : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
	private Menu_SaveLoad _menu;
	private Menu_NewGamePlus _menuNG;
	public virtual void SetMenu(Menu_SaveLoad menu)
	{
		_menu = menu;
	}
	public virtual void SetMenu(Menu_NewGamePlus menu)
	{
		_menuNG = menu;
	}
	public virtual void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (_menu) _menu.Select(GetComponent<UISaveData>());
		// Both checks run, so an entry given both menus makes a selection in each.
		if (_menuNG) _menuNG.Select(GetComponent<UISaveData>());
	}
}
