/*
 * An active weapon attack hits the chosen target and, if that target is a mob, up to two
 * neighbouring slots, each for _dmgMod weapon damage. GetTooltip computes cost, damage and hit
 * chance and marks the targets with ellipses. Execute rolls for a malfunction, sets the crit bonus
 * and starts AoeAttack. AoeAttack recomputes the neighbours, drops any that are already dead,
 * strikes the primary target, then the left and then the right neighbour with delays in between.
 * At rank 3 it sets Override_IgnoreCooldown if any struck target died, and then calls Complete.
 */
using System;
using UnityEngine;

[Serializable]
public class Ability_KillCone : Ability
{
	private Character target_left;
	private Character target_right;

	private float critBoost;


public Ability_KillCone()
{
// A fixed 20% crit bonus, applied through _critChanceMod only at rank 2 and above.
critBoost = 0.2f;
}

public override void Init()
{
_name = "Kill Cone";
_tuMod = 1.5f;
_cooldown = 4;
_baseErrorChance = 20;
_useCasterWeapon = true;
TargetsSingleEnemy = true;
SetLeveledStats(PointsInvested());
}

public override void SetLeveledStats( int points )
{
switch (points)
{
	case 0:
	case 1:
	_dmgMod = 1.0f;
	// The hit penalty shrinks with rank: -20, -15, then -10.
	_hitMod = -20;
	break;
	case 2:
	_dmgMod = 1.25f;
	_hitMod = -15;
	break;
	case 3:
	_dmgMod = 1.5f;
	_hitMod = -10;
	break;
}
}

public override void AbilityIcon_Exit( AbilityIcon aI )
{
Proto().UpdateMeter();
}

public override void AbilityIcon_Enter( AbilityIcon aI )
{
// While the icon is hovered, the Proto meter shows the base error chance. AbilityIcon_Exit
// restores it by calling UpdateMeter with no argument.
Proto().UpdateMeter(_baseErrorChance);
}

public override string GetDescriptiveText()
{
return GetMenuText();
}

public override System.String  GetMenuText()
{
var value = true;
var menuStr = String.Empty;
menuStr += "Moving rapidly, attack in a wide area at the cost of accuracy, ";
// The melee and ranged flags are tested separately, so a weapon with both flags adds both words
// and a weapon with neither adds none.
if (_owner.Inventory.GetWeapon().isMelee == value) menuStr += "striking";
if (_owner.Inventory.GetWeapon().isRanged == value) menuStr += "shooting";
menuStr += " up to 3 targets for " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage each. ";
menuStr += lC + _hitMod + "%" + lCe + " hit ";
if (PointsInvested() >= 2) menuStr += "and " + lC + "+" + Mathf.Round(critBoost*100) + "%" + lCe + " crit chance."; else menuStr += "chance.";
if (PointsInvested() >= 3) menuStr += "\nIf " + _name + " kills a target the cooldown resets.";
menuStr += "\n";
menuStr += errorDisclaimer + _baseErrorChance + "%. ";
if (PointsInvested() < 1) menuStr += "\n" + _rankTwoTextPreview + lG + _name + " crit chance is boosted " + Mathf.Round(critBoost*100) + "%." + lCe;
if (PointsInvested() < 2) menuStr += "\n" + _rankThreeTextPreview + lG + "If " + _name + " kills a target the cooldown resets." + lCe;
return menuStr;
}

public override System.String  GetMenuText_NextLevel()
{
var menuStr = String.Empty;
menuStr += "Attack up to 3 targets for " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage each. ";
menuStr += "Accuracy is reduced by " + lC + Mathf.Abs(_hitMod) + "%" + lCe + ". ";
if (PointsInvested() == 1) menuStr += "\n" + _rankTwoText + lC + _name + " crit chance is boosted " + Mathf.Round(critBoost*100) + "%." + lCe;
if (PointsInvested() == 2) menuStr += "\n" + _rankThreeText + lC + "If " + _name + " kills a target the cooldown resets." + lCe;
return menuStr;
}

public override int GetTuCost()
{
// The weapon cost is scaled and rounded to a multiple of 5 before _casterTuMod is added. Example:
// a TUCost of 20 with _tuMod 1.5 gives 20 / 5 * 1.5 = 6, which becomes 30, plus _casterTuMod.
var tuCost = (System.Int32) (Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
// The cost never falls below 5 Time Units.
if (tuCost < 5) tuCost = 5;
return tuCost;
}

public override int GetTooltip( FloatingTooltipController tooltip )
{
var tuCost = 5;
tuCost = GetTuCost();
CalculateDamageRange(_dmgMod);
// _critChanceMod is reset before it is set by rank, so the hit chance the tooltip shows matches
// the current rank.
_critChanceMod = 0;
if (PointsInvested() >= 2) _critChanceMod = critBoost;
hC = GetHitChance();
var hitString = GetHitString(hC);
tooltip.text_TU.text = tuCost.ToString() + " Time Units";
tooltip.text_title.text = _name;
tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
tooltip.text_special.text = "Attack up to 3 targets with your weapon.";
tooltip.SetDamageHeader("DAMAGE PER TARGET");
tooltip.text_hit.text = hitString;
tooltipCreated = tooltip;
// Besides filling the tooltip, this computes the neighbours and draws their ellipses.
CalculateSecondaryTargets(true);
return tuCost;
}

public override System.Collections.IEnumerator Execute()
{
// If MalfunctionResolution returns true, the ability ends without attacking. Otherwise it waits
// out the resolve time and the attack goes ahead.
if (MalfunctionCheck(_baseErrorChance))
{
if (MalfunctionResolution(this))
{
yield return null;
yield break;
}
yield return new WaitForSeconds(GetErrorResolveTime());
target_left = null;
target_right = null;
}
_critChanceMod = 0;
if (PointsInvested() >= 2) _critChanceMod = critBoost;
DoChromaEffect();
// The attack runs as its own coroutine, so Execute finishes as soon as it has started the attack.
StartCoroutine(AoeAttack());
}

private void CalculateSecondaryTargets( bool showTargets )
{
// Only mobs have slot neighbours; a non-mob target gets none.
target_left = null;
target_right = null;
if (!_target.GetIsMob()) return;
CombatTargetingScript.ClearElipseArray();
UpdateMobSlots();
var targetList =  new System.Collections.Generic.List<Character>();
// Mob slots run from left to right as 4, 2, 0, 1, 3. For example, slot 0 has m2 on its left and m1
// on its right, while the edge slots 3 and 4 each have a single neighbour.
var currentSlot = _target.GetSlotId();
target_left = null;
target_right = null;
switch (currentSlot)
{
	case 0:
	targetList.Add(m1);
	targetList.Add(m2);
	target_right = m1;
	target_left = m2;
	break;
	case 1:
	targetList.Add(m3);
	targetList.Add(m0);
	target_right = m3;
	target_left = m0;
	break;
	case 2:
	targetList.Add(m0);
	targetList.Add(m4);
	target_right = m0;
	target_left = m4;
	break;
	case 3:
	targetList.Add(m1);
	target_left = m1;
	break;
	case 4:
	targetList.Add(m2);
	target_right = m2;
	break;
}
// Neighbours are drawn with false and the primary target with true.
if (showTargets)
{
foreach (var target in targetList)
{
if (target)
{
CombatTargetingScript.CreateElipse(target, false);
}
}
CombatTargetingScript.CreateElipse(_target, true);
}
}

private System.Collections.IEnumerator AoeAttack()
{
CalculateSecondaryTargets(false);
var primaryTarget = _target;
// Neighbours that are already dead are dropped before any strike, so only targets alive at the
// start are attacked.
if (target_right && !target_right.GetIsAlive()) target_right = null;
if (target_left && !target_left.GetIsAlive()) target_left = null;
DoWeaponAttack(_dmgMod, true);
if (target_left)
{
yield return new WaitForSeconds(_completeDelay);
// _target is overwritten for each strike and is left pointing at the last target hit, so
// primaryTarget is kept for the rank-3 check.
_target = target_left;
DoWeaponAttack(_dmgMod, true);
}
if (target_right)
{
yield return new WaitForSeconds(_completeDelay);
_target = target_right;
DoWeaponAttack(_dmgMod, true);
}
// An extra half second is waited before Complete.
yield return new WaitForSeconds(_completeDelay + 0.5f);
if (PointsInvested() >= 3)
{
// The death of any of the up-to-three targets resets the cooldown. A neighbour can only count here
// if it died during this sequence, because dead neighbours were cleared earlier.
if (primaryTarget && !primaryTarget.GetIsAlive()) Override_IgnoreCooldown = true;
if (target_left && !target_left.GetIsAlive()) Override_IgnoreCooldown = true;
if (target_right && !target_right.GetIsAlive()) Override_IgnoreCooldown = true;
}
Complete(0);
}
}
