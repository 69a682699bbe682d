/*
 * A collectible credit pickup: when the player interacts within reach, it adds the credit amount
 * to the inventory, shows it on the bank widget, clears the contextual cursor and text, and
 * destroys itself unless DEBUG_noDestroy is set.
 */
using System;
using UnityEngine;

[Serializable]
public class CredstickControl : MonoBehaviour
{
	public int credAmount;

	private int collectRange;

	private UI_BankWidget _bankWidget;

	public bool DEBUG_noDestroy;

	public CredstickControl()
	{
		// Reach in world units, compared against the straight-line distance to the player.
		collectRange = 150;
	}

	public virtual void OnInteractWithProp()
	{
		CredstickControl credstickControl = this;
		if (credstickControl.PlayerIsWithinReach())
		{
			// Abs makes a negative amount still add credits, while the widget is given the signed
			// value.
			Game.GetPlayerInfo().Inventory.AdjustCredits(Mathf.Abs(credAmount));
			UI_BankWidget.GetInstance().Show(credAmount);
			ContextualCursor component = gameObject.GetComponent<ContextualCursor>();
			if ((bool)component)
			{
				ContextualCursor.ClearCursorImmediate();
			}
			ContextualCursor.ClearContextTextImmediate();
			ContextualCursor.ClearCursorImmediate();
			CursorManager.SetCursor(null);
			if (!DEBUG_noDestroy)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
	}

	private bool PlayerIsWithinReach()
	{
		return Vector3.Distance(PlayerControl.GetInstance().transform.position, transform.position) <= collectRange;
	}
}
