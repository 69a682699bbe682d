/*
 * Serializable categories for combat log entries, from absorbs and resists to damage and healing.
 */
using System;

[Serializable]
public enum CombatLogType {
	Misc = 0,
	Null = 1,
	BarrierAbsorb = 2,
	ShieldAbsorb = 3,
	ArmorAbsorb = 4,
	ElementResist = 5,
	HealthDmg = 6,
	MissAttack = 7,
	DmgResist = 8,
	Healing = 9
}
