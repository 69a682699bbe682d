/*
 * Defines a passive ability flagged as not implemented, whose final icon is the lock icon. The
 * menu shows only nyiText, the tooltip returns a fixed 5 TU, and Execute calls Complete at once
 * and returns an empty enumerator, so using it has no game effect.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public class Ability_PsychicWeapon : Ability
{
	public Ability_PsychicWeapon()
	{
	}

	public override void Init()
	{
		_name = "Psychic Weapon";
		_tuMod = 1f;
		_dmgMod = 1f;
		_icon = "Smuggler_C4";
		IsPassive = true;
		IsNYI = true;
		// Overwrites the icon set three lines above.
		_icon = "Upgrade_Lock";
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		return text;
	}

	public override string GetMenuText()
	{
		string text = string.Empty;
		text = text + nyiText;
		return text;
	}

	public override int GetTuCost()
	{
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltipObject)
	{
		int tuCost = 5;
		return tuCost;
	}

	public override IEnumerator Execute()
	{
		Complete(0.1f);
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
}
