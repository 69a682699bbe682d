using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIReviveTooltip : MonoBehaviour
{
	public Text nameText;
	public Text costText;

	public virtual void updateTooltip(PlayerCharacter character, int cost)
	{
		if (nameText != null)
			nameText.text = character.DisplayName;
		if (costText == null)
			return;
		costText.text = cost.ToString();
	}

	public virtual void clearTooltip()
	{
		if (nameText != null)
			nameText.text = " ";
		if (costText == null)
			return;
		costText.text = " ";
	}
}
