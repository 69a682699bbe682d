/*
 * Implements the basic ranged Shoot ability: the tooltip pass works out the caster's dual-wield
 * state, time-unit cost and damage range, and Execute later runs the attack. Execute checks for a
 * Prototype malfunction, then starts DoWeaponAttack as its own coroutine and waits for the shared
 * _completeDelay, which the attack keeps extending. The smuggler field is only read from the
 * caster inside GetTooltip, so the two-pass dual-wield attack depends on the tooltip having been
 * built first. The hacker passive is looked up fresh on every Execute and drives per-shot and
 * per-volley callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_Shoot : Ability 
{
	private PASSIVE_SystemShock hackerSpecial;
	private float			hacker_weaponTuMod;
	private int				hacker_pushChance;

	private PASSIVE_Prototype prototype;
	private PASSIVE_DualWield smuggler;
	/// <summary>
	/// Set only by GetTooltip and read by GetTuCost, so the cost reflects dual-wield only after a
	/// tooltip pass.
	/// </summary>
	private bool isSmuggler = false;

	private PASSIVE_FanTheHammers fanTheHammers;

	public Ability_Shoot() // Constructor
	{
	}

	// Virtual functions
	public override void Init()
	{
		_name 				= "Shoot";
		_internalName 		= "Shoot";
		_id					= 0;
		_icon				= "Gun_Icon";
		_cooldown			= 0;
		_dmgMod				= 1.0f;
		_useReqMetText		= "Requires Ranged Weapon";
		DamageType			= ElementType.Weapon;
		TargetsSingleEnemy	= true;
		_useCasterWeapon	= true;
		_iconSprite			= ((PlayerInfo)FindObjectOfType(typeof(PlayerInfo))).shootSprite;
	}

	// Interface functions
	public override void AbilityIcon_Exit(AbilityIcon aI)
	{
		if(Proto()) Proto().UpdateMeter();
	}
	/// <summary>
	/// Passes the base error chance so the Prototype meter previews this ability's malfunction risk
	/// while hovered; leaving the icon restores the default meter.
	/// </summary>
	public override void AbilityIcon_Enter(AbilityIcon aI)
	{
		if(Proto())
			Proto().UpdateMeter(_baseErrorChance);
	}

	public override string GetDescriptiveText()
	{
		string returnString = string.Empty;
		returnString += "Shoot with your equipped weapon for " + (_dmgMod*100) + "% weapon damage.";

		_descriptionLineCount = 2;
		return returnString;
	}

	/// <summary>
	/// With dual-wield, the weapon's TU cost is scaled in steps of 5: a TUCost of 20 and a mod of
	/// 0.5 give Round(4 * 0.5) * 5 = 10 extra. The total is clamped to at least 5.
	/// </summary>
	public override int GetTuCost()
	{
		int cost = _casterWeaponTuCost + _casterTuMod;
		if(isSmuggler) {
			cost += (int)(Mathf.Round((_casterWeapon.TUCost/5) * smuggler._tuCostMod) * 5) + _casterTuMod;
		}
		if(cost < 5) cost = 5;
		return cost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		_isGunslingerAbility = false;
		isSmuggler = false;
		smuggler = _caster.gameObject.GetComponent<PASSIVE_DualWield>();
		// Dual-wield only counts for a learned passive with a pistol equipped; the same test is
		// repeated in DoWeaponAttack.
		if(smuggler && smuggler.abilityLevel > 0 && _caster.Inventory.GetWeapon().Category == Item_Weapon.WeaponCategory.Pistol){
			isSmuggler = true;
			_isGunslingerAbility = true;
		}
		
		fanTheHammers = _caster.gameObject.GetComponent<PASSIVE_FanTheHammers>();
		
		int tuReturn = -1;
		tuReturn = GetTuCost();
		
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;
		if(_casterDmgMod != 0){
			dmgMin += dmgMin * _casterDmgMod;
			dmgMax += dmgMax * _casterDmgMod;
		}
		
		hC = GetHitChance();
		string hitCString = GetHitString(hC);
		
		smuggler = _caster.gameObject.GetComponent<PASSIVE_DualWield>();
		
		// Fill up the battle tooltip text
		tooltip.text_TU.text 		= tuReturn + " Time Units";
		tooltip.text_title.text 	= _name;
		tooltip.text_damage.text 	= Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		if(_casterWeapon.ShotCount > 1) 
			tooltip.SetDamageHeader("DAMAGE ( " + _casterWeapon.ShotCount + " shots )");
		// The dual-wield preview is 1.5 times the base because the second pass deals half damage,
		// and it shows twice the shot count.
		if(isSmuggler){
			tooltip.text_damage.text 		= Mathf.Round(dmgMin * 1.5f) + " - " + Mathf.Round(dmgMax * 1.5f);
			tooltip.SetDamageHeader("DAMAGE ( " + (_casterWeapon.ShotCount * 2) + " shots )");
		}	
		tooltip.text_hit.text 		= hitCString;
		tooltipCreated 				= tooltip;
		
		string displayName = _casterWeapon.GetDisplayName();
		// Removes the first tag pair and the closing colour tag so only plain text remains.
		if(displayName.Contains("</color>")) {
			string colorCode = string.Empty;
			colorCode = Extract(displayName, "<", ">");
			if(colorCode != string.Empty) {
				displayName = displayName.Replace("<" + colorCode + ">", string.Empty); 
				displayName = displayName.Replace("</color>", string.Empty);
			}
		}
		
		
		// Check for ranged weapon
		if(!_casterWeapon.isRanged)
			AbilityFail(_useReqMetText);
		
		
		CombatTargetingScript.CreateElipse(_target, true);
			
		return tuReturn;
	}
	
	/// <summary>
	/// Returns the trimmed text between the first occurrence of start and the first occurrence of
	/// end, for example "color=red" from "&lt;color=red&gt;Gun&lt;/color&gt;".
	/// </summary>
	string Extract(string text, string start, string end)
	{
	    string result = null;
		
	    int index = text.IndexOf(start);
		index += start.Length;
	    int length = text.IndexOf(end) - index;
	    result = text.Substring(index, length);
	 		
		result = result.Trim();
		
	    return result;
	}

	public override IEnumerator Execute()
	{
		_critChanceMod = 0;
		_hitTarget = false;
		hackerSpecial = null;
		HackerSystemShockCheck();
		
		prototype = _caster.gameObject.GetComponent<PASSIVE_Prototype>();
		// Check for malfunction
		if(prototype && MalfunctionCheck(_baseErrorChance)){
			// If the malfunction resolves the turn, the coroutine ends here without attacking or
			// calling Complete.
			if(MalfunctionResolution(this)){
				yield return (null);
				yield break;
			}else{
				yield return new WaitForSeconds(GetErrorResolveTime());
			}
		}
		
		_completeDelay = 0.10f;
		// The attack runs as its own coroutine; DoWeaponAttack extends _completeDelay first and
		// again for each hacker-stack pause, and the wait below re-reads it each frame, so it
		// covers the whole volley sequence.
		StartCoroutine(DoWeaponAttack(_dmgMod));
		float waited = 0f;
		while(waited < _completeDelay){
			yield return null;
			waited += Time.deltaTime;
		}
		Complete(0.1f);
	}

	public override IEnumerator DoWeaponAttack(float dmgMod)
	{
		bool doDamage = true;

		int attackCount = 1;
		float attackDelay = 0;
		bool isSmuggler = false;
		bool hitShield = false;

		if(smuggler && smuggler.abilityLevel > 0 && _caster.Inventory.GetWeapon().Category == Item_Weapon.WeaponCategory.Pistol) {
			isSmuggler 		= true;
			attackCount 	= 2;
			attackDelay 	= 0.2f;
		}

		int counter = _caster.Inventory.GetWeapon().ShotCount;
		// A single-shot weapon has no gaps between shots, so shotTotal is set to 0 for the delay
		// sum. It is then reset to 1 so damage is divided by one. Example: 3 shots at 0.1s with
		// dual-wield add 2 * (0.3 + 0.2) = 1.0s to _completeDelay.
		float shotTotal = counter;
		float shotTimer = _caster.Inventory.GetWeapon().ShotDelay;
		_hitTarget = false;

		bool playSingleAttackSound = false;
		if(shotTimer == 0)		playSingleAttackSound = true;

		if(shotTotal == 1)		shotTotal = 0;

		_completeDelay = _completeDelay + (attackCount * ((shotTimer * shotTotal) + attackDelay));
		if(shotTotal == 0) 		shotTotal = 1;

		// Runs once normally, or twice for dual-wield with a 0.2s pause after each pass.
		while(attackCount > 0) {

			counter = _caster.Inventory.GetWeapon().ShotCount;
			if(hackerSpecial) hackerSpecial.ResetShots();


			if(playSingleAttackSound) PlayWeaponSoundEvent(0);
			else PlayWeaponSoundEvent(1);

			while(counter > 0) {
				// The final shot of a rapid-fire volley switches the rapidfire sound off.
				if(counter == 1 && !playSingleAttackSound) SetWeaponRapidfire(0);

				dmgMin = _casterWeapon.DamageMin;
				dmgMax = _casterWeapon.DamageMax; 

				float damage = Random.Range(dmgMin, dmgMax);
				// Each shot deals its share of one damage roll, so the whole volley totals about
				// one roll; each shot deals at least 1.
				damage = Mathf.Round(damage/shotTotal);

				if(damage < 1) damage = 1; 


				if(hackerSpecial) hackerSpecial.ShotFired();

				// Create particles
				ParticleManagerScript.CreatePlayerWeaponParticle(_caster, _target);

				if(
					CombatManagerScript.HitCheck(_caster, _target, 0) == doDamage){
					
					if(!isSmuggler)			damage *= dmgMod;
					if(isSmuggler && attackCount == 2)	damage *= dmgMod;
					// The second dual-wield pass deals half damage, giving 1.5 times the
					// single-attack total.
					if(isSmuggler && attackCount == 1)	damage *= dmgMod *.50f;

					damage += damage * _casterDmgMod;
					bool isCrit = InflictDamage(_target, _caster, damage, true, true, true);
					_hitTarget = true;

					if(isCrit && hackerSpecial && hackerSpecial.ApplyCritStack(_target)){
						KillLastWeaponSound();
						// Each hacker stack pause also lengthens _completeDelay so the wait in
						// Execute covers it.
						_completeDelay += 1f;
						yield return new WaitForSeconds(1f);
					}
					if(hackerSpecial && hackerSpecial.ApplyStack(_target)){
						KillLastWeaponSound();
						_completeDelay += 1f;
						yield return new WaitForSeconds(1f);
					}
				}else{
					DoAbility_Miss(_target, (int)damage);
				}

				// Waits between shots but not after the last one.
				if(shotTimer > 0 && counter != 1) yield return new WaitForSeconds(shotTimer);

				counter -= 1;
			}//while
			if(hackerSpecial) hackerSpecial.ShotComplete();
			// Shield damage is applied at most once per attack, after the first pass that landed a
			// hit.
			if(!hitShield && _hitTarget) {
				hitShield = true;
				ApplyShieldDamage(_target);
			}

			attackCount -= 1;
			if(attackDelay > 0) yield return new WaitForSeconds(attackDelay);
		}
	}

	private void HackerSystemShockCheck(){
		hackerSpecial = _caster.GetComponent("PASSIVE_SystemShock") as PASSIVE_SystemShock;
		// A passive that is present but has no levels is treated as absent.
		if(hackerSpecial && hackerSpecial.abilityLevel <= 0)
			hackerSpecial = null;
	}
}
