/*
 * Refreshes the nearest parent SCMenu, found once at Start; without one, Refresh does nothing.
 */
using UnityEngine;

public class RefreshParentMenu : MonoBehaviour
{
	private SCMenu parentMenu;
	public virtual void Start()
	{
		parentMenu = GetComponentInParent<SCMenu>();
	}
	public virtual void Refresh()
	{
		if ((bool) parentMenu) parentMenu.Refresh();
	}
}
