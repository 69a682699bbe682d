/*
 * Colors a program ability's button highlight and background by its element, and fills its TU and
 * cooldown labels once at Start.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityEngine.UI;

[Serializable]
public class UIItem_Prog : UIAbilityDraggable
{
	public Image icon;
	public Text title;
	public Text descrip;
	public Button btn;

	public Color s_color;
	public Color d_color;
	public Color c_color;
	public Color o_color;

	public Image bg;

	public Text tuText;
	public Text coolText;

	public virtual void Start()
	{
		// This runs only when both btn and _ability are set. An element other than the four listed
		// keeps the button's existing highlight and background. A cooldown below 1, such as 0,
		// hides the cooldown label.
		if((bool)(btn) && (bool)(_ability))
		{
			ColorBlock newCol = btn.colors;

			ElementType element = _ability.GetElement();
			if(element == ElementType.Security)
			{
				newCol.highlightedColor = s_color;
				bg.color = s_color;
			}
			else if(element == ElementType.Deception)
			{
				newCol.highlightedColor = d_color;
				bg.color = d_color;
			}
			else if(element == ElementType.Corruption)
			{
				newCol.highlightedColor = c_color;
				bg.color = c_color;
			}

			else if(element == ElementType.Null)
			{
				newCol.highlightedColor = o_color;
				bg.color = o_color;
			}

			btn.colors = newCol;

			tuText.text = "TU " + _ability._tuMod.ToString();

			if(_ability.GetCooldown() < 1)
				coolText.gameObject.SetActive(false);

			else
			{
				coolText.text = _ability.GetCooldown().ToString();
				coolText.gameObject.SetActive(true);
			}
		}
	}
}
