/*
 * Shows the player's credit balance and reports credit changes through the shared PopupMessage.
 * Show and updateWidget both pass the amount to the popup and then redraw the balance.
 * ResetWidget, run as a coroutine, waits, turns the panel's widgetOn animation flag off and blanks
 * the texts. A static lookup finds the scene's instance once and keeps it for later callers.
 */
using UnityEngine;

public class UI_BankWidget : SCMenu
{
	public UnityEngine.UI.Text creditText;
	public UnityEngine.UI.Image creditSymbol;
	public UnityEngine.UI.Text symbolText;
	public UnityEngine.UI.Image transactionPanel;
	public UnityEngine.UI.Text transactionCredits;
	public UnityEngine.Animator contentPanel;
	private Color minusColor;
	private Color plusColor;
	private PopupMessage PM;
	[System.NonSerialized]
	private static UI_BankWidget _instance;
	public UI_BankWidget()
	{
		minusColor = (Color) new Color32(208, 53, 54, 255);
		plusColor = (Color) new Color32(125, 254, 59, 255);
	}
	public override void OnEnable()
	{
		transactionPanel.gameObject.SetActive(false);
	}
	public override void Refresh()
	{
		if (creditText != null && Game.GetPlayerInfo() && Game.GetPlayerInfo().Inventory)
		{
			int credits = Game.GetPlayerInfo().Inventory.Credits;
			// Balances at or above 999,999 show a fixed capped string. For example, 1,250,000
			// displays as 999,999+, while 12345 is formatted by AddCommas.
			if (credits >= 999999) creditText.text = "999,999+"; else creditText.text = TextFormatter.AddCommas(credits);
		}
	}
	public virtual void Show(int amount)
	{
		// The popup is looked up on first use and then kept. If none exists, the message is
		// skipped but the balance still refreshes.
		if (!PM) PM = PopupMessage.GetInstance();
		if (PM) PM.ShowMessage_Credits(amount);
		Refresh();
	}
	public virtual void updateWidget(int amount)
	{
		if (!PM) PM = PopupMessage.GetInstance();
		if (PM) PM.ShowMessage_Credits(amount);
		Refresh();
	}
	public override void Clear()
	{
		if (creditText != null) creditText.text = string.Empty;
		if (transactionPanel != null)
		{
			symbolText.text = string.Empty;
			transactionPanel.gameObject.SetActive(false);
			transactionCredits.text = string.Empty;
		}
	}
	public virtual System.Collections.IEnumerator ResetWidget(float delay)
	{
		yield return new WaitForSeconds(delay);
		contentPanel.SetBool("widgetOn", false);
		Clear();
	}
	public static UI_BankWidget GetInstance()
	{
		if (_instance == null)
		{
			// The search runs only while nothing is cached. A missing widget logs an error and
			// returns null, so callers must check the result.
			_instance = (UI_BankWidget) (object) Object.FindObjectOfType(typeof(UI_BankWidget));
			if (_instance == null) Debug.LogError("UI_BankWidget.GetInstance(): No UI_BankWidget component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
		}
		return _instance;
	}
}
