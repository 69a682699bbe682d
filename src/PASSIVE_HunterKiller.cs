/*
 * Hidden passive effect that works only at a positive ability level. On Init it debuffs each
 * living enemy whose name the referenced ability reports a positive InstanceCount for. It then
 * passes every current enemy's name to AddEnemyType. Shutdown calls PurgeEnemy, but only while the
 * caster is alive.
 */
using UnityEngine;

[System.Serializable]
public class PASSIVE_HunterKiller : Effect {
	

	// modifier values
	public float _dmgMod;
	public float stackMax;
	
	// crit chance
	public float critBoost;
	
	// crit damage
	public float critDmgBoost;
	
	// Ascend upgrade level
	public int abilityLevel;
	
	// Reference to ability that created us
	public Ability_HunterKiller reference;
	
	public override void Init() {
		if (abilityLevel <= 0) return;
		if (!combatManager) combatManager = CombatManager.GetInstance();
		caster = this.gameObject.GetComponent<Character>();
		
		if (reference) {
			// Debuffing runs before the names are added below, so counts reflect only earlier
			// AddEnemyType calls.
			for (int i = 0, iLen = combatManager.GetMobArray().Length; i < iLen; i++) {
				if (combatManager.GetMobArray()[i] && reference.MemoryCheck(combatManager.GetMobArray()[i].GetName())) {
					Debuff(combatManager.GetMobArray()[i]);
				}
			}
		}
		
		// attach to current monsters
		if (reference) {
			for (int i = 0, iLen = combatManager.GetMobArray().Length; i < iLen; i++) {
				if (combatManager.GetMobArray()[i]) {
					reference.AddEnemyType(combatManager.GetMobArray()[i].GetName());
				}
			}
		}
	}	
	
	private void Debuff(Character c) {
		if (!c) return;
		if (!c.GetIsAlive()) return;
		
		int stackCount = reference.InstanceCount(c.GetName());
		if (stackCount <= 0) return;
		// Stacks are clamped to stackMax. For example, a count of 5 with a stackMax of 3 gives 3,
		// so dmgMod becomes three times _dmgMod.
		if (stackCount > stackMax) stackCount = (int)stackMax;
		
		// add debuff
		float dmgMod = _dmgMod * stackCount;
		float _crit = critBoost * stackCount;
		// Crit damage is not multiplied by the stack count, unlike damage and crit chance.
		float _critDmg = critDmgBoost;
		EFFECT_Hunted h = c.gameObject.AddComponent<EFFECT_Hunted>();
		h.dmgMod = dmgMod;
		// Crit chance applies from level 2 and crit damage from level 3.
		if (abilityLevel >= 2) h.critBoost = _crit;
		if (abilityLevel >= 3) h.critDmgBoost = _critDmg;
		h.Init(c, caster, stackCount);
	}
	
	public override void Start() {
		// base
		isHidden = true;
		base.Start();
	}
	
	public override void Shutdown() {
		bool hunterAlive = true;
		if (abilityLevel <= 0) return;
		
		// Since hunterAlive is always true, purging happens only while the caster is alive.
		if (caster && (caster.GetIsAlive() == hunterAlive) && reference) {
			reference.PurgeEnemy();
		}
	}
	
	// Do not call Effect.RemoveEffect()
	public override void RemoveEffect() {
	}
}
