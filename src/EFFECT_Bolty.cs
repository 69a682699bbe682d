/*
 * Carries the Built Real Good passive on Bolty's character: Start applies a damage-taken reduction
 * and a damage bonus and builds the display text, then the combat hooks react. EffectUpdate heals
 * a fraction of max health when regen is positive, and IncomingAttack grants one heal when a hit
 * would drop health below healthMin. SM_WasCrit adds a one-turn berserk damage effect at level 3
 * or higher, and IncomingDeath returns a revive amount paid for with junk. A BRG_level of zero or
 * less makes Start and IncomingAttack do nothing.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_Bolty : Effect {
	public Character bolty;
	public Character master;
	public PASSIVE_SummonBolty boltyPassive;
	public PASSIVE_EngineerJunk junkScript;
	public int BRG_level;
	public float healthMin;
	public float heal;
	public float regen;
	public float _dmgMod;
	public float dmgShield;
	public float berserk;
	public Ability_BuiltRealGood reference;
	bool healed;
	private EFFECT_ModDamageCaused berserkEffect;
	
	public bool Autoroboto;
	private  bool autoHealed;
	public float autoHeal;
	

	
	public override void RemoveEffect() {
		
	}
	
	public virtual Character GetBolty() {
		return bolty;
	}
	
	public virtual Character GetMaster() {
		// The Engineer is cached after the first successful lookup; while none is found, every
		// call searches the party again.
		if (!master) master = Game.GetPlayerInfo().Party.GetPartyMember_ByClass(CharacterClass.ClassName.Engineer);
		return master;
	}

	public override void Start () {
		bool live = true;
		// Returning here also skips base.Start, so the display text and base setup are left unset.
		if (BRG_level <= 0) return;
		
		if (!bolty) bolty = gameObject.GetComponent<Character>();
		
		Autoroboto = false;
		
		if (bolty && bolty.GetIsAlive() == live) {				
			bolty.UpdateDamageTakenMod(-dmgShield);
			bolty.UpdateDamageMod(_dmgMod);
		}
		
		isSyndrome = true;
		display_name = "Built Real Good";
		// Fractions are shown as rounded whole percentages, so a dmgShield of 0.25 reads as 25%.
		display_description = "Damage taken reduced " + Mathf.Round(dmgShield * 100) + "% " + "and damage dealt increased " + Mathf.Round(_dmgMod * 100) + "%.";
		if (BRG_level >= 3) display_description = display_description + "\nWhen critically hit, go berserk and increase damage dealt by " + Mathf.Round(berserk * 100) + "% for 1 turn.";
		base.Start();
	}

	public override float EffectUpdate () {
		if (regen > 0) {	
			if (!bolty) bolty = gameObject.GetComponent<Character>();
			if (bolty && bolty.GetIsAlive()) {
				// Rounding up heals at least 1 for any positive regen: max health 90 with regen
				// 0.05 gives Ceil(4.5) = 5.
				bolty.RestoreHealth((int)Mathf.Ceil(bolty.GetMaxHealth() * regen), "Built Real Good");
				Debug.Log("Built Real Good heals Bolty for " + Mathf.Round(regen*100) + "% : " + Mathf.Ceil(bolty.GetMaxHealth() * regen) + " hp");
			}
		}
		return 0;
	}
	
	public override int IncomingDeath(Character c) {
		if (!Autoroboto) return 0;
		if (autoHealed) return 0; //already activated this combat
		// Needs more than one junk and spends one; the returned amount is autoHeal times max
		// health, truncated toward zero.
		if (junkScript && junkScript.GetJunk() > 1 && bolty) {
			autoHealed = true;
			junkScript.SM_LoseJunk(1);
			return (int)(bolty.GetMaxHealth() * autoHeal);
		}
		return 0;
	}
	
	public virtual void SM_WasCrit(float d) {
		bool live = true;
		// The berserkEffect check stops stacking while that field still refers to a live
		// component.
		if (BRG_level >= 3 && bolty && bolty.GetIsAlive() == live && !berserkEffect) {
			berserkEffect = bolty.gameObject.AddComponent<EFFECT_ModDamageCaused>();
			berserkEffect.display_name = "Berserker!";
			berserkEffect.Init(bolty, bolty, berserk, 1);
		}
	}
	
	public override float IncomingAttack(Character attacker, float amount, ElementType type) {
		bool live = true;
		if (BRG_level <= 0) return 0;
		
		if (!healed && bolty && bolty.GetIsAlive() == live) {
			// Tests health after this hit: max 100, healthMin 0.3, current 40 and a 15 damage hit
			// leave 25, below 30, so heal times 100 is restored; nothing in this class resets
			// healed.
			if (bolty.GetCurrentHealth() - amount < bolty.GetMaxHealth() * healthMin) {			
				int healAmt = (int)(bolty.GetMaxHealth() * heal);
				bolty.RestoreHealth(healAmt, "Bolty" );
				if (reference) reference.AddGenericThreat(bolty, healAmt);
				healed = true;
			}
		}
		
		return 0;
	}
	
	public static EFFECT_Bolty GetInstance() {
		if( _instance == null)
			_instance = (EFFECT_Bolty) FindObjectOfType(typeof(EFFECT_Bolty));
		return _instance; 
	}
	[System.NonSerialized]
	private static EFFECT_Bolty _instance;
}
