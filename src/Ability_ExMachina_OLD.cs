/*
 * Implements the "Ex Machina" ability, which chains the Hacker's other abilities into one cast. At
 * combat start it finds the Hacker's own copies of those abilities that have points invested and
 * clears their cooldowns. When executed, it hits every mob with Hotlink, then runs each linked
 * ability that is ready on the caster. At rank 3 it also adds an EFFECT_ExMachina buff to each
 * player character. The buff components are kept in `buffs` so they can be removed later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class Ability_ExMachina_OLD : Ability
{
	/// <summary>
	/// Buff components added to players by the last rank-3 cast; DestroyEffects removes them and
	/// replaces the list.
	/// </summary>
	private System.Collections.Generic.List<EFFECT_ExMachina> buffs;

	public GameObject castParticle;

	/// <summary>
	/// Linked abilities found by GetLinks; each stays null unless the Hacker has a matching ability
	/// with points invested.
	/// </summary>
	private Ability_Hotlink hotlink;

	private Ability_Overclock overclock;

	private Ability_HyperThread hyperthread;

	private Ability_TimedRelease timedrelease;

	private Ability_Overcharge overcharge;

	private Ability_MultiCore multicore;

	public Ability_ExMachina_OLD()
	{
		buffs = new System.Collections.Generic.List<EFFECT_ExMachina>();
	}

	public override void Init()
	{
		_name = "Ex Machina";
		_tuMod = 0;
		_cooldown = 10;
		// _tuMod is set to 0 just before this call; SetLeveledStats then overwrites it for 0 to 3
		// points.
		SetLeveledStats(((Ability)this).PointsInvested());
	}

	public override void CombatStart()
	{
		Ability_ExMachina_OLD self_ = this;
		// GetLinks must run before ResetCooldowns, because ResetCooldowns only touches the fields
		// that GetLinks fills.
		self_.GetLinks();
		self_.ResetCooldowns();
	}

	public override void EffectEnded()
	{
		Ability_ExMachina_OLD self_ = this;
		self_.DestroyEffects();
	}

	private void DestroyEffects()
	{
		// Skips entries whose component has already been destroyed (the Unity bool test is false),
		// so RemoveEffect is only called on live buffs.
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(buffs);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is EFFECT_ExMachina))
				current = RuntimeServices.Coerce(current, typeof(EFFECT_ExMachina));
			EFFECT_ExMachina effectExMachina = (EFFECT_ExMachina)current;
			if ((bool)(UnityEngine.Object)effectExMachina)
			{
				effectExMachina.RemoveEffect();
				UnityRuntimeServices.Update(enumerator, effectExMachina);
			}
		}
		// Clears the list afterwards so the same buffs are not removed twice.
		buffs = new System.Collections.Generic.List<EFFECT_ExMachina>();
	}

	private void ResetCooldowns()
	{
		if ((bool)(UnityEngine.Object)hotlink)
			((Ability)hotlink).SetCooldownRemaining(0);
		if ((bool)(UnityEngine.Object)overclock)
			((Ability)overclock).SetCooldownRemaining(0);
		if ((bool)(UnityEngine.Object)hyperthread)
			((Ability)hyperthread).SetCooldownRemaining(0);
		if ((bool)(UnityEngine.Object)timedrelease)
			((Ability)timedrelease).SetCooldownRemaining(0);
		if ((bool)(UnityEngine.Object)overcharge)
			((Ability)overcharge).SetCooldownRemaining(0);
		if ((bool)(UnityEngine.Object)multicore)
			((Ability)multicore).SetCooldownRemaining(0);
	}

	private void GetLinks()
	{
		// If the party has no Hacker, every link field keeps its previous value.
		Character partyMemberByClass = Game.GetPlayerInfo().Party.GetPartyMember_ByClass(CharacterClass.ClassName.Hacker);
		if (!(bool)(UnityEngine.Object)partyMemberByClass)
			return;
		// Each of the following loops scans all Ability components under the Hacker. The first
		// loop's `as` cast writes its result into the field on every pass. A match with points
		// invested stops the scan. A match with no points, or a non-match, leaves the field null,
		// so the field ends null unless an invested match is found.
		Ability[] componentsInChildren = ((UnityEngine.Component)partyMemberByClass).gameObject.GetComponentsInChildren<Ability>();
		int num = 0;
		Ability[] array = componentsInChildren;
		int length = ((System.Array)array).Length;
		while (num < length)
		{
			if ((bool)(UnityEngine.Object)array[num])
			{
				hotlink = (array[num] as Ability_Hotlink);
				if ((bool)(UnityEngine.Object)hotlink)
					if (((Ability)hotlink).PointsInvested() > 0)
						break;
					else
						hotlink = null;
			}
			num++;
		}
		int num2 = 0;
		Ability[] array2 = componentsInChildren;
		int length2 = ((System.Array)array2).Length;
		while (num2 < length2)
		{
			if ((bool)(UnityEngine.Object)array2[num2])
			{
				overclock = (array2[num2] as Ability_Overclock);
				if ((bool)(UnityEngine.Object)overclock)
					if (array2[num2].PointsInvested() > 0)
						break;
					else
						overclock = null;
			}
			num2++;
		}
		int num3 = 0;
		Ability[] array3 = componentsInChildren;
		int length3 = ((System.Array)array3).Length;
		while (num3 < length3)
		{
			if ((bool)(UnityEngine.Object)array3[num3])
			{
				hyperthread = (array3[num3] as Ability_HyperThread);
				if ((bool)(UnityEngine.Object)hyperthread)
					if (array3[num3].PointsInvested() > 0)
						break;
					else
						hyperthread = null;
			}
			num3++;
		}
		int num4 = 0;
		Ability[] array4 = componentsInChildren;
		int length4 = ((System.Array)array4).Length;
		while (num4 < length4)
		{
			if ((bool)(UnityEngine.Object)array4[num4])
			{
				timedrelease = (array4[num4] as Ability_TimedRelease);
				if ((bool)(UnityEngine.Object)timedrelease)
					if (array4[num4].PointsInvested() > 0)
						break;
					else
						timedrelease = null;
			}
			num4++;
		}
		int num5 = 0;
		Ability[] array5 = componentsInChildren;
		int length5 = ((System.Array)array5).Length;
		while (num5 < length5)
		{
			if ((bool)(UnityEngine.Object)array5[num5])
			{
				overcharge = (array5[num5] as Ability_Overcharge);
				if ((bool)(UnityEngine.Object)overcharge)
					if (array5[num5].PointsInvested() > 0)
						break;
					else
						overcharge = null;
			}
			num5++;
		}
		int num6 = 0;
		Ability[] array6 = componentsInChildren;
		int length6 = ((System.Array)array6).Length;
		while (num6 < length6)
		{
			if ((bool)(UnityEngine.Object)array6[num6])
			{
				multicore = (array6[num6] as Ability_MultiCore);
				if ((bool)(UnityEngine.Object)multicore)
					if (array6[num6].PointsInvested() > 0)
						break;
					else
						multicore = null;
			}
			num6++;
		}
	}

	public override void SetLeveledStats(int points)
	{
		int i = points;
		// Rank 0 and 1 both give a multiplier of 1; any value above 3 leaves _tuMod unchanged.
		if (i == 0)
			_tuMod = 1f;
		else if (i == 1)
			_tuMod = 1f;
		else if (i == 2)
			_tuMod = 2f;
		else if (i == 3)
			_tuMod = 3f;
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text += "Attempt to activate all unlocked abilities in the Optimization tree on all available targets. ";
		// At 3 or more points the rank-3 line is shown as active. Below 2 points it is shown as a
		// preview. At exactly 2 neither line is added.
		if (((Ability)this).PointsInvested() >= 3)
			text = text + "\n" + "Allies cannot be killed while Ex Machina is active.";
		if (((Ability)this).PointsInvested() < 2)
			text = text + "\n" + _rankThreeTextPreview + lG + "Allies cannot be killed while Ex Machina is active." + lCe;
		return text;
	}

	public override string GetMenuText()
	{
		return GetDescriptiveText();
	}

	public override string GetMenuText_NextLevel()
	{
		Ability_ExMachina_OLD self_ = this;
		string text = string.Empty;
		text = text + "Ex Machina costs " + lC + self_.MenuTuCost() + lCe + " Time Units to activate. ";
		// The rank-3 text is only added when exactly 2 points are invested, since that is the next
		// level.
		if (((Ability)this).PointsInvested() == 2)
			text = text + "\n" + _rankThreeText + lC + "\n" + "Allies cannot be killed while Ex Machina is active." + lCe;
		return text;
	}

	private int MenuTuCost()
	{
		// The cost scales the weapon's TU cost by _tuMod in steps of 5, then adds the caster
		// modifier. For example, with TUCost 20, _tuMod 2 and a caster modifier of 0: 20/5 = 4, 4
		// * 2 = 8, 8 * 5 = 40. Results below 5 are raised to 5.
		int num = (int)(Mathf.Round(_owner.Inventory.GetWeapon().TUCost / 5 * _tuMod) * 5f + _casterTuMod);
		if (num < 5)
			num = 5;
		return num;
	}

	public override int GetTuCost()
	{
		// Same formula as MenuTuCost, but based on _casterWeapon instead of the owner's equipped
		// weapon.
		int num = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5f + _casterTuMod);
		if (num < 5)
			num = 5;
		return num;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int num = -1;
		num = GetTuCost();
		tooltip.text_TU.text = num + " Time Units";
		tooltip.text_title.text = _name;
		tooltipCreated = tooltip;
		tooltip.text_special.text = "Attempt to activate all unlocked abilities in the Optimization tree on all available targets. ";
		if (((Ability)this).PointsInvested() >= 3)
			tooltip.text_special.text += "\n" + "Allies cannot be killed while Ex Machina is active.";
		// Draws the targeting ellipse at _target while the tooltip is shown.
		CombatTargetingScript.CreateElipse(_target, true);
		return num;
	}

	private void CastParticle()
	{
		Game.PlayBattleCamAnim("BattleCam_Hacker_ExMachina");
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(castParticle);
	}

	public override System.Collections.IEnumerator Execute()
	{
		bool flag = true;
		((Ability)this).PlaySound("event:/abilities/hacker/ex_machina");
		CastParticle();
		// The one-second wait lets the camera animation and particle play before any linked
		// ability fires.
		yield return (object)new WaitForSeconds(1f);
		if ((bool)(UnityEngine.Object)hotlink)
		{
			// Hotlink starts as a separate coroutine on each living mob, so all mobs resolve in
			// parallel. The single one-second wait that follows covers their shared delay.
			Character[] mobArray = CombatManagerScript.GetMobArray();
			int num = 0;
			Character[] array = mobArray;
			int length = ((System.Array)array).Length;
			while (num < length)
			{
				if ((bool)(UnityEngine.Object)array[num])
					StartCoroutine(DoHotlink(array[num]));
				num++;
			}
			yield return (object)new WaitForSeconds(1f);
		}
		if ((bool)(UnityEngine.Object)overclock)
			if (!overclock.RequirementsAreMet(_caster, _caster) != flag)
				if (!(((Ability)overclock).CooldownRemaining() > 0))
				{
					// The linked ability is run with the caster as both caster and target.
					// Override_IgnoreComplete is set on it first, so this ability's own Complete
					// call at the end is what ends the turn.
					overclock.Override_IgnoreComplete = true;
					((Ability)overclock).SetCasterAndTarget(_caster, _caster);
					StartCoroutine(overclock.Execute());
					// Each fixed wait spaces out the linked abilities so their animations do not
					// overlap; the lengths differ per ability.
					yield return (object)new WaitForSeconds(3.5f);
				}
		if ((bool)(UnityEngine.Object)hyperthread)
			if (!((Ability)hyperthread).RequirementsAreMet(_caster, _caster) != flag)
				if (!(((Ability)hyperthread).CooldownRemaining() > 0))
				{
					hyperthread.Override_IgnoreComplete = true;
					((Ability)hyperthread).SetCasterAndTarget(_caster, _caster);
					StartCoroutine(hyperthread.Execute());
					yield return (object)new WaitForSeconds(1f);
				}
		if ((bool)(UnityEngine.Object)overcharge)
			if (!((Ability)overcharge).RequirementsAreMet(_caster, _caster) != flag)
				if (!(((Ability)overcharge).CooldownRemaining() > 0))
				{
					overcharge.Override_IgnoreComplete = true;
					((Ability)overcharge).SetCasterAndTarget(_caster, _caster);
					StartCoroutine(overcharge.Execute());
					yield return (object)new WaitForSeconds(3.6f);
				}
		if ((bool)(UnityEngine.Object)multicore)
			if (!((Ability)multicore).RequirementsAreMet(_caster, _caster) != flag)
				if (!(((Ability)multicore).CooldownRemaining() > 0))
				{
					multicore.Override_IgnoreComplete = true;
					((Ability)multicore).SetCasterAndTarget(_caster, _caster);
					StartCoroutine(multicore.Execute());
					yield return (object)new WaitForSeconds(3.6f);
				}
		if (((Ability)this).PointsInvested() >= 3)
		{
			// Buffs from any earlier cast are removed before new ones are added, so each player
			// carries at most one buff from this ability.
			DestroyEffects();
			Character[] playerArray = CombatManagerScript.GetPlayerArray();
			int num2 = 0;
			Character[] array2 = playerArray;
			int length2 = ((System.Array)array2).Length;
			while (num2 < length2)
			{
				if ((bool)(UnityEngine.Object)array2[num2])
				{
					// Each buff records the caster and the player it was attached to, and is
					// tracked in `buffs` for later removal.
					EFFECT_ExMachina eFFECT_ExMachina = ((UnityEngine.Component)array2[num2]).gameObject.AddComponent<EFFECT_ExMachina>();
					eFFECT_ExMachina.caster = _caster;
					eFFECT_ExMachina.target = array2[num2];
					buffs.Add(eFFECT_ExMachina);
				}
				num2++;
			}
		}
		((Ability)this).Complete(0.1f);
	}

	private System.Collections.IEnumerator DoHotlink(Character t)
	{
		bool flag = true;
		((Ability)hotlink).SetCasterAndTarget(_caster, t);
		// A single hit roll decides both the sound parameter (1 on a hit, 0 on a miss) and the
		// particle variant.
		bool isHit = CombatManagerScript.HitCheck(_caster, t, 0f);
		if (isHit)
			((Ability)this).PlaySound("event:/abilities/hacker/hotlink", "hit", 1f);
		else
			((Ability)this).PlaySound("event:/abilities/hacker/hotlink", "hit", 0f);
		hotlink.CreateParticle(isHit);
		yield return (object)new WaitForSeconds(1f);
		// After the one-second delay, a hit applies Hotlink's virus and a miss reports a miss with
		// value 0.
		if (isHit == flag)
			hotlink.ApplyVirus(t);
		else
			((Ability)hotlink).DoAbility_Miss(t, 0);
	}
}
