using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PASSIVE_Defiance : Effect {
	/*
	When you take damage, increase the damage you deal. This damage boost is capped.
	
	Damage you take from taunted foes is reduced.
	
	AL3: If a damaging attack would kill you, there is a chance you will survive with 1 health. Each time you cheat death, this chance is reduced.
	*/
	public Character character;
	public float _triggerChance;
	public float _dmgReduction;
	public float dmgBoost;
	public float dmgBoostCap;
	private float damageStack;
	public float _hpBoost;
	private int boostApplied;
	private bool triggered;
	public int deathblowResist;
	public int deathblowResistDrop;
	public int abilityLevel;
	private void Refresh() => Start();
	public override void Start () {
		if (abilityLevel <= 0) {
			isHidden = true;
			showAsBuff = false;
			display_name = string.Empty;
			display_description = string.Empty;
			base.Start();
			return;
		}
		isHidden = false;
		showAsBuff = true;
		display_name = "Defiance";
		display_description = "Taking damage boosts damage you deal " + Mathf.Round(dmgBoost * 100) + "%. ";
		display_description += "Damage from Taunted foes is reduced " + Mathf.Round(_dmgReduction * 100) + "%. ";
		if (abilityLevel >= 3 && deathblowResist > 0){
			display_description += "\nIf a damaging attack would kill you, there is a " + deathblowResist + "% chance you will survive with 1 health.";
			display_description += "\nEach time you cheat death, this chance is reduced " + deathblowResistDrop + "%.";
		}
		base.Start();
	}
	public override int IncomingDeath (Character c) {
		if (abilityLevel <= 0) return 0;
		if (abilityLevel >= 3 && deathblowResist > 0){	//AL3: chance to survive a killing blow with 1 health; the chance drops each time it succeeds.
			// Random.Range with int arguments excludes the upper bound, so the roll is 1 to 99; a
			// deathblowResist of 99 or more always succeeds.
			int chance = Random.Range(1, 100);
			if (chance <= deathblowResist){
				Debug.Log( c.GetName() + " evades death with a roll of " + chance + " vs. " + deathblowResist);
				// Each successful cheat lowers the chance by deathblowResistDrop, clamped at 0, so
				// 50 with a drop of 20 goes 50, 30, 10, 0 and then never triggers again.
				deathblowResist = deathblowResist - deathblowResistDrop;
				if (deathblowResist < 0) deathblowResist = 0;
				return 1;
			} else
				Debug.Log( c.GetName() + " FAILED to evade death with a roll of " + chance + " vs. " + deathblowResist);
		}
		return 0;
	}
	public override void SM_Init (){
		if (abilityLevel <= 0) return;
		damageStack = 0;
		character = gameObject.GetComponent<Character>();
		target = character;
		caster = character;
		if (abilityLevel >= 2){	//AL2: boost max health
			// triggered keeps the max health boost from being applied twice if SM_Init runs again
			// before RemoveEffect.
			if (!triggered){
				triggered = true;
				if (_hpBoost > 0){
					// The boost is rounded once and stored so that RemoveEffect takes back exactly
					// the same amount.
					boostApplied = (int)Mathf.Round(character.GetMaxHealth() * _hpBoost);
					character.hP_max += boostApplied;
					character.RestoreHealth(boostApplied, display_name);
				}
			}
		}
	}
	public override void SM_EffectLateUpdate () {
		if (abilityLevel <= 0) return;
		// The accumulated boost is cleared at each late update, so it only lasts until the end of
		// the current step.
		if (target && damageStack > 0){
			target.UpdateDamageMod(-damageStack);
			damageStack = 0;
		}
		Refresh();
	}
	public override void RemoveEffect (){
		if (abilityLevel <= 0) return;
		//AL2: remove the max health boost
		if (triggered){
			triggered = false;
			if (character){
				if (_hpBoost > 0){
					character.hP_max -= boostApplied;
					if (character.GetIsAlive()){
						// Current health is only reduced for living characters and is kept at 1 or
						// more, so removing the boost never kills.
						character.hP_current -= boostApplied;
						if (character.hP_current < 1)
							character.hP_current = 1;
					}
					// After max health shrinks, current health is clamped so it cannot exceed the
					// new maximum.
					if (character.hP_current > character.hP_max)
						character.hP_current = character.hP_max;
				}
			}
		}
		if (target && damageStack > 0){
			target.UpdateDamageMod(-damageStack);
			damageStack = 0;
		}
	}
	public override void SM_TookDamage (float d) {
		if (abilityLevel <= 0) return;
		if (!target) return;
		//Stack the damage boost on each hit taken
		if (damageStack > 0)
			target.UpdateDamageMod(-damageStack);
		// The old boost is removed before the new total is applied, so the damage mod only ever
		// carries one copy of damageStack; e.g. dmgBoost 0.05 with cap 0.15 gives 0.05, 0.10,
		// 0.15, 0.15.
		damageStack += dmgBoost;
		damageStack = Mathf.Clamp(damageStack, 0, dmgBoostCap);
		if (target)
			target.UpdateDamageMod(damageStack);
	}
	public override float IncomingAttack (Character attacker, float damage, ElementType type){
		if (abilityLevel <= 0) return 0;
		if (_dmgReduction <= 0) return 0;
		if (attacker && attacker.GetIsMob()){
			EFFECT_Taunt tauntEFX = attacker.gameObject.GetComponent<EFFECT_Taunt>();
			// Only taunts cast by this character count; a taunt from another character gives no
			// reduction.
			if (tauntEFX && tauntEFX.caster && tauntEFX.caster == caster){
				if (spawnedParticle) Destroy(spawnedParticle);
				// A negative return reduces the incoming damage; Ceil rounds the reduction up,
				// e.g. 0.25 of 10 damage removes 3.
				return -Mathf.Ceil(_dmgReduction * damage);
			}
		}
		return 0;
	}
}

[System.Serializable]
public class PASSIVE_ExMachina : Effect {
	/*
	Forwards applied optimizations to the Ex Machina ability.
	*/
	public Ability_ExMachina reference;
	public override void Start (){
		isHidden = true;
		base.Start();
	}
	public virtual void SM_OptimizationApplied () {
		if (reference)
			reference.SM_OptimizationApplied();
	}
}

[System.Serializable]
public class PASSIVE_Hellfire : Effect {
	/*
	Forwards inflicted Burns to the Hellfire Salvo ability.
	*/
	public Ability_HellfireSalvo reference;
	public override void Start (){
		caster = gameObject.GetComponent<Character>();
		target = caster;
		isHidden = true;
		base.Start();
	}
	public override void SM_Inflict_Burn (Character c) {
		reference.SM_Inflict_Burn();
	}
}

[System.Serializable]
public class PASSIVE_HotStreak : Effect {
	/*
	Count Critical hits. On reaching the required amount, acquire a Heat Stack.
	*/
	public int abilityLevel;
	public Ability_HotStreak reference;
	private int stacks;
	private int crits;
	public int crit;
	
	public override void Start () {
		isHidden = true;
		base.Start();
	}
	public override void SM_Init () {
		if (abilityLevel <= 0) return;
		RemoveEffect();
	}
	public override void RemoveEffect () {
		stacks = 0;
		crits = 0;
	}
	public virtual void StackConsumed () {
		// Nothing stops this from going below zero if more stacks are consumed than were gained.
		stacks--;
	}
	public virtual int GetStacks () { return stacks; }
	public override void SM_CriticalDamage (Character c){
		if (abilityLevel <= 0) return;
		//Critical hits add Stacks.
		crits++;
		// With crit at 0 or 1, every critical hit grants a stack.
		if (crits >= crit){
			stacks++;
			crits = 0;
		}
	}
}

[System.Serializable]
public class PASSIVE_Juggernaut : Effect {
	/*
	Adds a charge to the Juggernaut ability whenever a taunt is used.
	*/
	public Ability_Juggernaut reference;
	public override void SM_SoldierTaunt () {
		if (reference)
			reference.AddCharge(1);
	}
}

[System.Serializable]
public class PASSIVE_RapidReload : Effect {
	/*
	Reduce the time cost of your equipped weapon when scoring a critical hit, until the next turn.
	
	AL3: Also deal more damage for the same period.
	*/
	public Character _caster;
	public float _dmgMod;
	public float _tuMod;
	public Ability_RapidReload reference;
	public int abilityLevel;
	private bool triggered;
	private bool primed;
	public override void SM_Init (){
		isHidden = true;
		_caster = gameObject.GetComponent<Character>();
	}
	public override void SM_EffectLateUpdate () {
		if (primed){
			primed = false;
			Reset();
		}
	}
	public override float EffectUpdate () {
		// Reset is deferred to the next late update after an EffectUpdate so the reduced cost
		// lasts until the next turn rather than ending at once.
		if (triggered)
			primed = true;
		return 0;
	}
	public override void RemoveEffect () {
		Reset();
	}
	private void Reset () {
		if (!triggered) return;
		triggered = false;
		// GetTuBoost is recomputed here rather than stored, so if the equipped weapon changed
		// since the crit, the amount restored can differ from the amount removed.
		_caster.UpdateTuCostMod(GetTuBoost());
		if (abilityLevel >= 3)
			_caster.UpdateDamageMod(-_dmgMod);
	}
	public override void SM_CriticalDamage (Character target){
		if (abilityLevel == 0) return;
		// Only the first crit before a reset applies the reduction; later crits do not stack it.
		if (triggered) return;
		triggered = true;
		_caster.UpdateTuCostMod(-GetTuBoost());
		if (abilityLevel >= 3)
			_caster.UpdateDamageMod(_dmgMod);
	}
	private int GetTuBoost () {
		// The weapon cost is scaled in steps of 5; e.g. a cost of 40 with _tuMod 0.25 gives
		// Round(8 * 0.25) * 5 = 10. With an int cost the division by 5 is integer division, so 43
		// is treated as 40.
		int reduction = (int)(Mathf.Round(_caster.GetEquippedWeapon_TUCost() / 5 * _tuMod) * 5);
		// At least 5 is always removed, even for cheap weapons or a zero _tuMod.
		if (reduction < 5) reduction = 5;
		return reduction;
	}
}

[System.Serializable]
public class PASSIVE_Snowcrash : Effect {
	/*
	Gain Snowcrash stacks when successfully landing a stun.
	*/
	public Ability_Snowcrash reference;
	public override void Start (){
		isHidden = true;	// Hide the effect.
		base.Start();
	}
	public virtual void SM_StunApplied (Character c){
		if (reference)
			reference.SM_StunApplied(c);
	}
}

[System.Serializable]
public class PASSIVE_ThisIsFine : Effect {
	/*
	Grants resistance to Fire. Inflicting Burn boosts critical chance for a few turns; the boost stacks up to a cap.
	
	AL2: When afflicted by Burn, damage is boosted.
	
	AL3: Burn inflicted on this character is negated, and it recovers HP each turn while afflicted by Burn.
	*/
	public float critBoost;
	public float critBoostMax = 0.1f;
	public float fireResist = 0.1f;
	public int durationBase;
	public float dmgBoost = 0.1f;
	public float heal = 0.05f;
	public int abilityLevel;
	private float critStack;
	public Ability_ThisIsFine reference;
	public MobAbility_Combat mobReference;
	public bool mobVersion;
	private int stack;
	private bool triggered;
	private bool resisting;
	
	private void Refresh () { Start(); }
	public override void Start(){
		if (abilityLevel <= 0) {
			isHidden = true;
			display_name = string.Empty;
			display_description = string.Empty;
			return;
		}
		if (!caster){
			caster = gameObject.GetComponent<Character>();
			target = caster;
		}
		if (mobVersion && mobReference == null)
			mobReference = gameObject.GetComponent<MobAbility_Combat>();
		showAsBuff = true;
		isHidden = false;
		if (display_name == string.Empty)
			display_name = "This Is Fine";
		display_description = string.Empty;
		if (dmgBoost > 0){
			if (caster.gameObject.GetComponent<EFFECT_Burn>())
				display_description = "WHOOO! I'm literally ON FIRE! Damage boosted " + Mathf.Round(dmgBoost * 100) + "%";
			else
				display_description = "When afflicted by Burn, damage is boosted " + Mathf.Round(dmgBoost * 100) + "%";
			if (abilityLevel >= 3)
				display_description += " and heal " + Mathf.Round(heal * 100) + "% health each turn.\n";
			else
				display_description += ".\n";
		} if (critStack > 0){
			display_description += "Crit chance boosted " + Mathf.Round(critStack * 100) + "% for ";
			if (duration > 1)
				display_description += duration + " turns. Stacks to " + Mathf.Round(critBoostMax * 100) + "%. ";
			else
				display_description += duration + " turn. Stacks to " + Mathf.Round(critBoostMax * 100) + "%. ";
		} else
			display_description = "Burning enemies boosts crit " + Mathf.Round(critBoost * 100) + "%. ";
		display_description += "Resistance to Fire boosted " + Mathf.Round(fireResist * 100) + "%."; 
		base.Start();
	}
	public override void IncomingBurn (EFFECT_Burn e) { //Negate Burn and update Effect display for AL3
		if (abilityLevel < 3) return;
		// Setting the amount to 0 keeps the Burn effect present, so HasBurn still reports it and
		// the AL2 and AL3 bonuses still apply.
		if (e)
			e.amount = 0;
		Refresh();
	}
	public override void SM_Init () { //Set the target and caster to itself, so the Effect VFX knows where to spawn the particle on the character
		if (abilityLevel <= 0) return;
		target = gameObject.GetComponent<Character>();
		caster = target;
		//This Is Fine gives resistance to fire
		if (!resisting) caster.ModResistance(ElementType.Fire, fireResist);
		resisting = true;
		triggered = false;
	}
	public override void SM_Inflict_Burn (Character c) {
		if (abilityLevel <= 0) return;
		//Remove the current crit boost, then apply the stacked one and restart the duration.
		Negate();
		stack++;
		// The crit boost grows linearly per Burn inflicted, e.g. 0.03 per stack reaches 0.09 after
		// three, and is capped at critBoostMax.
		critStack = critBoost * stack;
		if (critStack > critBoostMax)
			critStack = critBoostMax;
		caster.UpdateCritMod(critStack);
		// One is added because EffectUpdate decrements before testing, so the boost lasts
		// durationBase full turns.
		duration = durationBase + 1;
	}
	/// <summary>
	/// The boost is removed before critStack is zeroed so the crit mod does not keep a stale bonus.
	/// </summary>
	private void Negate () {
		if (!caster) return;
		//Only negate if still alive
		if (!caster.GetIsAlive()) return;
		//Negate bonus
		if (critStack > 0)
			caster.UpdateCritMod(-critStack);
		critStack = 0;
	}
	public override float EffectUpdate () {
		if (abilityLevel <= 0) return 0;
		if (!caster) return 0;
		if (!caster.GetIsAlive()) return 0;
		//'If currently afflicted with Burn, increase healing and damage. Otherwise, negate.'
		if (reference){
			if (reference.HasBurn(caster)){
				//AL2: damage bonus while burning
				if (abilityLevel >= 2 && !triggered){
					caster.UpdateDamageMod(dmgBoost);
					triggered = true;
				}
				//AL3: Recover HP each turn.
				if (abilityLevel >= 3)
					caster.RestoreHealth((int)(caster.GetMaxHealth() * heal), display_name);
			} else if (triggered == true){
				triggered = false;
				caster.UpdateDamageMod(-dmgBoost);
			}
		} else if (mobReference){
			if (mobReference.HasBurn(caster)){
				//AL2: damage bonus while burning
				if (abilityLevel >= 2 && !triggered){
					caster.UpdateDamageMod(dmgBoost);
					triggered = true;
				}
				//AL3: Recover HP each turn.
				if (abilityLevel >= 3)
					caster.RestoreHealth((int)(caster.GetMaxHealth() * heal), display_name);
			} else if (triggered == true){
				triggered = false;
				caster.UpdateDamageMod(-dmgBoost);
			}
		}
		if (duration > 0){
			duration--;
			if (duration <= 0){
				// The stack count resets when the boost expires, so the next Burn starts building
				// from one stack again.
				stack = 0;
				Negate();
				return 0;
			}
		}
		Refresh();
		return 0;
	}
	public override void RemoveEffect () { //Negate on removal
		Negate();
		if (abilityLevel <= 0 || !caster) return;
		if (triggered){
			triggered = false;
			caster.UpdateDamageMod(-dmgBoost);
		}
		if (resisting) caster.ModResistance(ElementType.Fire, -fireResist);
		resisting = false;
	}
}

[System.Serializable]
public class PASSIVE_Vigilance : MonoBehaviour {
	/*
	Chance to Vigilance Shoot the attacker if caster using ranged weapon.
	*/
	public int abilityLevel;
	public Character _caster;
	public Character _target;
	public float _caster_baseDmg;
	public float _dmgMod = 0.5f;
	private CombatManager CombatManagerScript;
	private FloatingCombatTextManager fctmScript;
	private ParticleManager ParticleManagerScript;
	public Ability_Vigilance reference;
	public int chance;
	public void SM_Init (){
		_caster = gameObject.GetComponent<Character>();
		CombatManagerScript = CombatManager.GetInstance();
		fctmScript = GameObject.Find("BattleBits").GetComponent<FloatingCombatTextManager>();
		ParticleManagerScript = ParticleManager.GetInstance();
	}
	public void SM_EffectLateUpdate () {}
	public void RemoveEffect () {}
	public IEnumerator SM_Attacked (Character attacker) { //Chance to counter the attacker
		if (abilityLevel <= 0) yield break;
		//'If using a ranged weapon';
		if (!_caster.Inventory.GetWeapon().isRanged){
			print(_caster + " is NOT using a ranged weapon and cannot counter with Vigilance!");
			yield break;
		}
		//If caster is alive
		if (_caster.GetIsAlive() && !_caster.GetIsStunned() && attacker.GetIsAlive()){
			//If passes RNG check
			int roll = Random.Range(1,100);
			if (roll <= chance){
				GameObject particle = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Overwatch/Overwatch_EFX"),_caster.GetTab().gameObject.transform.position,Quaternion.identity);
				particle.transform.parent = _caster.GetTab().gameObject.transform;
				particle.transform.localPosition = Vector3.zero;
				// The one second wait lets the effect particle play before the counter shot fires.
				yield return new WaitForSeconds(1);
				_target = attacker; //Target the recent attacker
				reference.SetCasterAndTarget(_caster, _target);
				//Counter them
				reference.DoVigilanceShoot(_target);
			}
		}
	}
}
