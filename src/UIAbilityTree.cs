/*
 * Displays one AbilityTree: its name, a points-invested level as text and as a slider value, and
 * its abilities on AbilityIcons. An icon is made draggable only for a non-passive ability with
 * points in it. Tree tips go to tipObject when it and both texts are set, otherwise to
 * SimpleTooltip. Clear blanks and disables every part.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Boo.Lang.Runtime;

[Serializable]
public class UIAbilityTree : MonoBehaviour
{
	public Text NameText;
	public bool NameIsAllCaps;
	public Text LevelText;
	public AbilityTreeIcon[] AbilityIcons;
	public Slider LevelSlider;
	public Menu_CharacterAbilities AbilityMenu;
	public GameObject dragContainer;

	private AbilityTree _tree;
	public Vector3 tipOffset;
	public GameObject tipLoc;
	public GameObject tipObject;
	public Text tipTextTitle;
	public Text tipText;

	public UIAbilityTree()
	{
	}

	public virtual GameObject GetTipLoc()
	{
		return tipLoc;
	}

	public virtual void SetTree( AbilityTree tree)
	{
		this._tree = tree;
		Refresh();
	}
	
	public virtual AbilityTree GetTree()
	{
		return _tree;
	}

	public virtual void CheckTree()
	{
		gameObject.SetActive(true);
		if (!_tree) this.gameObject.SetActive(false);
	}

	public virtual void ShowTip()
	{
		// The else belongs to the inner if, so SimpleTooltip is used only when the tree has a name
		// and description but a tip panel field is missing.
		if ((bool)_tree && _tree.TreeName != string.Empty && _tree.TreeDescription != string.Empty)
			if ((bool)tipObject && (bool)tipText && (bool)tipTextTitle)
			{
				tipObject.SetActive(true);
				tipTextTitle.text = _tree.TreeName;
				// Only the panel path swaps <BRK> for line breaks, while SimpleTooltip gets the
				// raw description.
				tipText.text = _tree.TreeDescription.Replace("<BRK>","\n");
			}
			else
				SimpleTooltip.Show(_tree.TreeName, _tree.TreeDescription, transform.position + tipOffset);
	}

	/// <summary>
	/// Clears any tip left showing when the tree was last disabled.
	/// </summary>
	public virtual void OnEnable()
	{
		HideTip();
	}

	public virtual void HideTip()
	{
		if ((bool)tipObject)
		{
			if ((bool)tipTextTitle) tipTextTitle.text = string.Empty;
			if ((bool)tipText) tipText.text = string.Empty;
			tipObject.SetActive(false);
		}
		SimpleTooltip.Hide();
	}

	public virtual void Refresh()
	{
		// has never changes, so it acts as the constant true below.
		bool has = true;
		if (_tree != null)
		{
			// name text
			if (NameText != null)
			{
				if (NameIsAllCaps )
					NameText.text = _tree.TreeName.ToUpper();
				else
					NameText.text = _tree.TreeName;

				NameText.enabled = has;
			}

			// level text
			if (LevelText != null)
			{
				LevelText.text = TextFormatter.AddLeadingZeroes(string.Empty + _tree.PointsInvested(), 2);
				LevelText.enabled = has;
			}

			// level slider
			if (LevelSlider != null)
			{
				LevelSlider.value = _tree.PointsInvested();
				LevelSlider.enabled = has;
			}

			// ability icons
			if (AbilityIcons != null)
			{
				List<Ability> abilities = _tree.GetAllAbilities();
				for (int i = 0; i < AbilityIcons.Length; i++)
				{
					AbilityIcons[i].SetTree(this);
					// Icons past the tree's ability count are cleared.
					if ( i < abilities.Count)
					{
						AbilityIcons[i].SetAbility(abilities[i]);

						UIAbilityDraggable elem = AbilityIcons[i].GetComponent<UIAbilityDraggable>();
						if ((elem != null))
						{
							// IsPassive != true means the ability is not passive, so only active
							// abilities with at least one point can be dragged.
							if ( abilities[i].PointsInvested() > 0 && abilities[i].IsPassive != has ) // this is an active
							{
								elem.IsDraggable = true;
								// An icon keeps its own dragContainer when this tree has none.
								if ((dragContainer != null)) elem.dragContainer = dragContainer;
							}
							else
								elem.IsDraggable = false;
						}
					}
					else
						AbilityIcons[i].Clear();
				}
			}
		}
		else Clear();
	}
	
	public virtual void Clear()
	{
		_tree = null;
		if (NameText != null)
		{
			NameText.text = string.Empty;
			NameText.enabled = false;
		}
		
		if (LevelText != null)
		{
			LevelText.text = string.Empty;
			LevelText.enabled = false;
		}

		// level slider
		if (LevelSlider != null)
		{
			LevelSlider.value = 0;
			LevelSlider.enabled = false;
		}
		
		// ability icons
		if (AbilityIcons != null)
		{
			foreach (AbilityTreeIcon i in AbilityIcons)
			{
				i.Clear();
			}
		}
	}
}
