/*
 * Toggles between showing OverviewButton and ExitButton; each method leaves exactly one of the two
 * active.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Menu_CharacterNavigation : SCMenu
{	
	public Button OverviewButton;
	public Button ExitButton;

	public virtual void ShowExitButton()
	{
		OverviewButton.gameObject.SetActive(false);
		ExitButton.gameObject.SetActive(true);
	}

	public virtual void ShowOverviewButton()
	{
		OverviewButton.gameObject.SetActive(true);
		ExitButton.gameObject.SetActive(false);
	}
}
