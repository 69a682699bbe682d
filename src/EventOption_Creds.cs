/*
 * Event choice that costs credits. It is shown only while the player's inventory holds at least
 * credsNeeded, can take that sum when picked, and then enters onSelect or closes the event.
 * Validate also turns two sibling options on or off depending on whether the player can pay, and
 * the button text gains a line with the price and the current balance.
 */
using UnityEngine;

[System.Serializable]
public class EventOption_Creds : EventOption
{
	#region Variables
	public int credsNeeded;
	public EventOption enabledIfDontHave;
	public EventOption disableIfHave;
	public bool takeCredsOnSelect;

	public bool showCredText;
	#endregion


	#region Main functions
	/// <summary>
	/// Defaults: a price of 10 credits, with the price line shown.
	/// </summary>
	public EventOption_Creds()
	{
		credsNeeded = 10;
		showCredText = true;
	}


	protected override void DrawChildGizmos()
	{
		Gizmos.color = new Color(1, 0.9f, 0.9f, 1);
		Gizmos.DrawWireCube(transform.position, new Vector3(trans.rect.width + 20, trans.rect.height + 20, 1));

		Vector3 fromPos = new Vector3();
		Vector3 toPos = new Vector3();

		if (onSelect != null && onSelect.GetTrans())
		{
			fromPos = transform.position;
			float height = (trans.rect.height + 20) * 0.5f;
			float width = (trans.rect.width + 20) * 0.5f;

			toPos = onSelect.transform.position;
			float height2 = (onSelect.GetTrans().rect.height + 20) * 0.5f;
			float width2 = (onSelect.GetTrans().rect.width + 20) * 0.5f;

			// The line leaves the side of the padded box that faces the target; a target
			// overlapping the box gets a centre-to-centre line.
			if (onSelect.transform.position.x > transform.position.x + width)
			{
				fromPos.x = transform.position.x + width;
				toPos.x = onSelect.transform.position.x - width2;
			}
			else if (onSelect.transform.position.x < transform.position.x - width)
			{
				fromPos.x = transform.position.x - width;
				toPos.x = onSelect.transform.position.x + width2;
			}
			else if (onSelect.transform.position.y > transform.position.y + height)
			{
				fromPos.y = transform.position.y + height;
				toPos.y = onSelect.transform.position.y - height2;
			}
			else if (onSelect.transform.position.y < transform.position.y - height)
			{
				fromPos.y = transform.position.y - height;
				toPos.y = onSelect.transform.position.y + height2;
			}


			DrawGizmoLine(fromPos, toPos, LineType.Default);
		}
	}


	public override string GetMainText(EventClass caller)
	{
		string newText;

		if (caller)
		{
			// Placeholders are replaced and parsed only when a caller is given; without one the
			// raw text is returned with no price line.
			string processedText = caller.CheckReplace(mainText);
			processedText = caller.ParseString(processedText);

			if (showCredText)
			{
				int creds = Game.GetPlayerInfo().Inventory.GetCredits();

				// Balances of 99999 or more are printed as 99999+.
				if (creds >= 99999)
					processedText = processedText + "\n<i><color=#72caee>[ Pay : " + credsNeeded + " credits (99999+ available) ]</color></i>";
				else
					processedText = processedText + "\n<i><color=#72caee>[ Pay : " + credsNeeded + " credits (" + creds + " available) ]</color></i>";
			}


			newText = processedText;
		}
		else
			newText = mainText;


		return newText;
	}


	public override bool Validate()
	{
		base.Validate();
		PlayerInventory potInv = Game.GetPlayerInfo().Inventory;

		if (!potInv)
		{
			Debug.LogError("No PlayerInventory found via PlayerInfo.GetInstance().Inventory - whaaaat?!");
			return false;
		}

		int creds = potInv.GetCredits();
		// Example: with credsNeeded 10, 12 credits passes and hides disableIfHave, while 9 credits
		// fails and shows enabledIfDontHave.
		if (creds >= credsNeeded)
		{
			if (disableIfHave)
				disableIfHave.SetIsActive(false);

			return true;
		}
		else
		{
			if (enabledIfDontHave)
				enabledIfDontHave.SetIsActive(true);

			return false;
		}
	}


	public override void EvaluateChoice(EventClass callingEvent)
	{
		if (takeCredsOnSelect)
		{
			// The price is subtracted here; Validate is what keeps the option hidden while the
			// balance is short. The bank widget then shows the negative change.
			Game.GetPlayerInfo().Inventory.AdjustCredits(-credsNeeded);

			if (PlayerControl.GetInstance() && PlayerControl.GetInstance().BankWidget)
				PlayerControl.GetInstance().BankWidget.Show(-credsNeeded);
		}

		// The base call runs first; the popup and trigger are then passed to onSelect, if it is
		// set; without onSelect the event closes.
		base.EvaluateChoice(callingEvent);
		callingEvent.isEnabled = true;

		if (onSelect != null)
		{
			onSelect.trigger = trigger;
			onSelect.popUp = callingEvent.popUp;
			onSelect.popUpScript = callingEvent.popUpScript;
			onSelect.popUpScript.@event = onSelect;
			onSelect.SM_Enter();
		}
		else
		{
			callingEvent.Resolve();
			if (PlayerControl.GetInstance())
				PlayerControl.GetInstance().ResetContextCursor();
		}
	}
	#endregion
}
