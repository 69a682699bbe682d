/*
 * Runs an Engineer's armor-piercing railgun shot that spends junk from the Engineer's junk passive
 * and can jam. CombatStart finds the first Engineer in the player array and links that character's
 * junk passive; GetTooltip and RequirementsAreMet read the junk count from it. Execute either
 * rolls a malfunction and sets jammed, or spends junk, rolls the hit and launches a SlerpControl
 * projectile through DoAttackParticle. Damage is dealt only when that projectile calls back into
 * SM_SlerpControlComplete. While jammed, Execute clears the jam instead of firing, and the tooltip
 * and requirement checks change to match.
 */
using System.Security.Permissions;
using System.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;
using System.Linq;


[Serializable]
public class Ability_Railgun : Ability
{
	SlerpControl attackParticle;
	int _junkCost = 2;
	/// <summary>
	/// Cache only; GetTooltip and RequirementsAreMet refresh it from junkScript before comparing it
	/// with _junkCost.
	/// </summary>
	int junkCount = 0;

	PASSIVE_EngineerJunk junkScript;
	int malfunction = 10;

	float dmgBoost = 0.1f;

	/// <summary>
	/// When true, Execute clears the jam instead of firing, the tooltip becomes "Clear Jam", and
	/// the shield check in RequirementsAreMet is skipped.
	/// </summary>
	bool jammed = false;
	/// <summary>
	/// When false, Execute forces the roll to 101, which is above malfunction, so the shot cannot
	/// jam.
	/// </summary>
	bool canMalfunction = true;

	public GameObject p_railgun;
	public GameObject p_impact;
	public GameObject p_impactEnviro;

	float critBoost = 0.2f;
	int purgeAmount = 1;
	int purgeAmountMax = 3;

	/// <summary>
	/// Drops the crit chance that SM_SlerpControlComplete builds up between shots.
	/// </summary>
	public override void Unused()
	{
		_critChanceMod = 0;
	}

	public override void Init()
	{
		_name = "Railgun";

		_tuMod = 1;
		_cooldown = 0;
		_dmgMod = 0;

		Pierce_Armor = true;

		SetLeveledStats(PointsInvested());

		_useReqMetText = "Requires " + _junkCost + " " + jigaWord + " to fire";
	}

	/// <summary>
	/// Ranks 0 and 1 share values; any other count falls to default and keeps whatever was set
	/// before. Rank 2, for example, gives 200% weapon damage and 15% crit.
	/// </summary>
	public override void SetLeveledStats(int points)
	{	
		switch (points) 
		{
		//set the stats manually for each different level. In this case, "0" doesn't really matter, so the variables are set the same as at level 1
		case 0:
		case 1:
			_dmgMod = 1.75f;
			_critChanceMod = 0.1f;
			break;
		case 2:
			_dmgMod = 2.00f;
			_critChanceMod = 0.15f;
			break;
		case 3:
			_dmgMod = 2.25f;
			_critChanceMod = 0.20f;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// The jam and crit state is reset before the rank check, so even a railgun with no points
	/// starts each combat unjammed with zero crit bonus.
	/// </summary>
	public override void CombatStart()
	{
		bool tr = true;
		jammed = false;
		canMalfunction = true;
		_critChanceMod = 0;

		if (PointsInvested () <= 0)
			return;

		// Unity's object-to-bool conversion also treats a destroyed manager as missing, so a fresh
		// instance is fetched.
		if (CombatManagerScript == false)
			CombatManagerScript = CombatManager.GetInstance ();
		_caster = null;

		if (CombatManagerScript == true)
		{
			Character[] playerArray = CombatManagerScript.GetPlayerArray ();
			foreach (Character character in playerArray)
			{
				if (character && ((character as PlayerCharacter)).Class.InternalName == CharacterClass.ClassName.Engineer)
				{
					_caster = character;
					break;
				}
			}
		}

		// If no living Engineer was found, junkScript is not linked here and the lazy lookups in
		// GetTooltip and RequirementsAreMet must supply it.
		if (_caster && (_caster.GetIsAlive () == tr))
		{
			junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk> ();
			junkScript.abil_railgun = this;
		}
	}


	//Defines what displays in the tool tip as the player mouses over the ability
	public override string GetDescriptiveText ()
	{
		string text = string.Empty;

		text += "Test out your experimental railgun by shooting " + _junkCost + " " + jigaWord + " at the target for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage.\n";
		text += _name + " has a " + lC + Mathf.Round(_critChanceMod * 100) + "%" + lCe + " critical hit chance, pierces armor, but cannot penetrate shields. ";

		if (PointsInvested () >= 2)
		{
			text += "\n\nEach use boosts crit chance " + lC + Mathf.Round(critBoost * 100) + "%" + lCe;
			if (PointsInvested () >= 3)
				text += "and crits purge " + lC + purgeAmount + " - " + purgeAmountMax + lCe + " buffs from the target.";
			else
				text += ".";

			text += "\n" + "If " + _name + " is not used it powers downs, resetting all effects.";
		}

		text += "\n\n" + oC + "Malfunction chance : " + malfunction + "%" + lCe + ".\n";
		text += "On malfunction, " + _name + " jams and must be cleared using 1 " + jigaWord + " before it can fire again.";

		return text;
	}

	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		if (PointsInvested () < 1)
			text +=  "\n" + _rankTwoTextPreview + lG + "Each use boosts crit chance " + Mathf.Round(critBoost * 100) + "%." + lCe;
		if (PointsInvested () < 2)
			text +=  "\n" + _rankThreeTextPreview + lG + "Crits purge " + purgeAmount + " - " + purgeAmountMax + " buffs from the target." + lCe;

		return text;
	}

	//Defines what displays when the player mouses over the upgrade text
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text += "Deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage and " + "critical hit chance increases to " + lC + Mathf.Round(_critChanceMod * 100) + "%" + lCe + ".";

		if (PointsInvested() == 1)
			text += "\n" + _rankTwoText + lC + "Each use boosts crit chance " + Mathf.Round(critBoost * 100) + "%." + lCe;
		if (PointsInvested() == 2)
			text += "\n" + _rankThreeText + lC + "Crits purge " + purgeAmount + " - " + purgeAmountMax + " buffs from the target." + lCe;
		return text;
	}
		
	public override int GetTuCost()
	{
		// Rounds the weapon cost in steps of 5 and adds the caster's modifier, with a floor of 5.
		// Example: TUCost 20, _tuMod 1, _casterTuMod 0 gives round(4 × 1) × 5 = 20.
		int tu = (int)(Mathf.Round ((_casterWeapon.TUCost / 5) * _tuMod) * 5 + _casterTuMod);
		if (tu < 5)
			tu = 5;
		return tu;
	}

	public override int GetTooltip (FloatingTooltipController tooltip)
	{
		bool tr = true;
		int tu = -1;
		tu = GetTuCost ();

		if (!junkScript)
			junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk> ();
		junkCount = junkScript.GetJunk ();

		if (jammed == false)
		{
			dmgMin = _casterWeapon.DamageMin;
			dmgMax = _casterWeapon.DamageMax;

			// Example: a 10–20 weapon at rank 2 (×2.0) gives 20–40; a 0.1 caster modifier then
			// adds 10% for 22–44.
			dmgMin *= _dmgMod;
			dmgMax *= _dmgMod;

			dmgMin += dmgMin * _casterDmgMod;
			dmgMax += dmgMax * _casterDmgMod;

			hC = GetHitChance ();
			string HIT = GetHitString (hC);
			tooltip.text_TU.text = tu.ToString () + " Time Units";
			tooltip.text_title.text = _name;

			tooltip.text_damage.text = Mathf.Round (dmgMin) + " - " + Mathf.Round (dmgMax);
			tooltip.text_hit.text = HIT;

			tooltipCreated = tooltip; //set the most recent tooltip so it can be destroyed
			tooltip.text_special.text = _name + " pierces armor.\n";
			tooltip.ShowJunkCost (_junkCost);

			if (PointsInvested () >= 3)
				tooltip.text_special.text += "Purge " + purgeAmount + " - " + purgeAmountMax + " buffs.";

			// A shielded target marks the ability failed; the malfunction line is shown only when
			// the target is not shielded.
			if (_target.GetIsShielded () == tr)
				AbilityFail (_name + " cannot penetrate shields.");
			else if (canMalfunction == tr)
				tooltip.text_special.text += "\n" +  oC + "Malfunction chance : " + malfunction + "%" + lCe + ".\n";
		}
		else //weapon is jammed
		{
			tooltip.text_title.text = "Clear Jam";
			tooltip.text_special.text = "Use 1 " + jigaWord + " to clear the jam.";
			tooltip.ShowJunkCost (_junkCost);

			tooltipCreated = tooltip; //set the most recent tooltip so it can be destroyed
		}

		// The junk check runs in both states against the full _junkCost, so clearing a jam also
		// needs at least 2 junk on hand.
		if (junkCount < _junkCost)
			AbilityFail (_useReqMetText);
		
		if (jammed == false)
			CombatTargetingScript.CreateElipse (_target, true);
		
		return tu;
	}

	public override IEnumerator Execute () 
	{
		EFFECT_GiveJunk junkEffect = null;
		if (jammed == false)//do the thang
		{
			// The integer overload excludes 101, so rand is 1–100 and rand <= 10 jams on 10 of the
			// 100 values.
			int rand = UnityEngine.Random.Range (1, 101);
			if (canMalfunction == false)
				rand = 101;

			if (rand <= malfunction)
			{
				jammed = true;
				CreateMessage (_name + " malfunctions and jams!", 2);

				PlaySound ("event:/abilities/engineer/bolty_malfunction");

				// A malfunction ends the action without spending junk or rolling to hit.
				Complete (0.5f);
			}
			else
			{
				junkScript.SM_LoseJunk (_junkCost);

				PlaySound ("event:/abilities/engineer/railgun");

				// The hit is decided now; the result rides on the projectile and is read back in
				// SM_SlerpControlComplete.
				bool HIT = CombatManagerScript.HitCheck (_caster, _target, _hitMod);
				DoAttackParticle (HIT);

				junkEffect = _caster.gameObject.AddComponent<EFFECT_GiveJunk> ();
				junkEffect.caster = _caster;
				junkEffect.target = _caster;
				junkEffect.amount = _junkCost;
			}

		}
		else //clear the jam
		{
			jammed = false;

			CreateMessage (_caster.GetName () + " clears the jam...", 2);

			PlaySound ("event:/abilities/engineer/clear_jam");

			junkEffect = _caster.gameObject.AddComponent<EFFECT_GiveJunk> ();
			junkEffect.caster = _caster;
			junkEffect.target = _caster;
			junkEffect.effectStack = _junkCost + 1;

			Complete (0.5f);
		}

		// Nothing is awaited here; the shot finishes when the projectile reports back.
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		bool tr = true;
		// Shields block only a real shot, so a jammed railgun can still be cleared while aimed at
		// a shielded target.
		if ((jammed == false) && target.GetIsShielded () == tr)
			return false;

		if (!junkScript)
			junkScript = caster.gameObject.GetComponent<PASSIVE_EngineerJunk> ();
		junkCount = junkScript.GetJunk ();

		if (junkCount < _junkCost)
			return false;
		else
			return true;
	}

	//Created to work with the slerp object that flies in space. This is where we calculate the damage that will be dealt to the target
	public override void SM_SlerpControlComplete(SlerpControl slerp)
	{
		bool tr = true;
		// Callbacks from any projectile other than the one this ability launched are ignored.
		if (slerp != attackParticle)
			return;

		bool rand = slerp.isHit;
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;

		GameObject impact = GameObject.Instantiate(p_impact, slerp.transform.position, Quaternion.identity);
		GameObject enviro = GameObject.Instantiate (p_impactEnviro, Vector3.zero, Quaternion.identity);

		float dmg = 0;
		if (rand == tr)
		{
			DoChromaEffect ();

			if (_target && (PointsInvested () >= 3))
			{
				int purge = UnityEngine.Random.Range (purgeAmount, purgeAmountMax + 1);
				_target.PurgeBuffs (purge);
			}

			// The float overload of Random.Range can return either endpoint.
			dmg = UnityEngine.Random.Range (dmgMin, dmgMax);

			// A hit wipes the built-up crit bonus; at rank 2+ the boost is added back after every
			// shot. Trace: 0 → miss 0.2 → miss 0.4 → hit 0 + 0.2 = 0.2.
			_critChanceMod = 0;

			dmg *= _dmgMod;

			dmg += (dmg * _casterDmgMod);

			// A true result from InflictDamage sends SM_RiggerCrit to the caster;
			// DontRequireReceiver means no listener is needed.
			if (InflictDamage (_target, _caster, dmg, true, true, true) == tr)
			{
				_caster.gameObject.SendMessage ("SM_RiggerCrit", _caster, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
			DoAbility_Miss (_target, (int)dmg);

		if (attackParticle)
			GameObject.Destroy (attackParticle.gameObject);

		if (PointsInvested () >= 2)
			_critChanceMod += critBoost;

		Complete (0.1f);
	}

	//Procedurally create the beam that fires at the target
	public override void DoAttackParticle(bool isHit)
	{
		GameObject bolty = GameObject.Instantiate(p_railgun, Vector3.zero, Quaternion.identity);
		attackParticle = bolty.GetComponent<SlerpControl> ();

		attackParticle.Listener = this.gameObject;

		attackParticle.targetLoc = _target.myHitFx.transform.position;
		attackParticle.isHit = isHit;

		attackParticle.startLoc = Vector3.zero;
		attackParticle.targetCharacter = _target;

		if (isHit == false)
		{
			// Range(0,100) yields 0–99, so the <= 50 test offsets the missed shot left on 51 of
			// 100 values and right on 49.
			if (UnityEngine.Random.Range(0,100) <= 50)
				attackParticle.targetLoc.x = attackParticle.targetLoc.x + -0.5f;
			else
				attackParticle.targetLoc.x = attackParticle.targetLoc.x + 0.5f;
		}
			
		// go is set last so the projectile starts only after its target, hit flag and bounce are
		// in place.
		attackParticle.SetBounce();
		attackParticle.go = true;
	}
}
