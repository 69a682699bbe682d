/*
 * Hidden passive that places one EFFECT_ShootFirst on every mob in combat, as long as the ability
 * is leveled and the caster holds a pistol. Each effect copies this passive's chance, damage and
 * threat settings and links back to it. EffectUpdate rebuilds that set from scratch, and SM_Init
 * runs it once at the start. HanShotFirst switches all current effects off through RemoveEffect.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class PASSIVE_ShootFirst : Effect
{
    public int _chance;
    public int abilityLevel;
    public CombatManager cms;
    public float InitMod;
    public float _dmgBoost; //what percent extra damage our shooting first attack should do
    public float dmgMod;
    public Ability_ShootFirst reference;
    public bool ignoreThreat;
    public System.Collections.Generic.List<EFFECT_ShootFirst> effects;

    public PASSIVE_ShootFirst()
    {
        effects = new System.Collections.Generic.List<EFFECT_ShootFirst>();

    }

    public override void Start()
    {
        // Set before base.Start runs so that the passive stays hidden.
        isHidden = true;
        base.Start();
    }

    public override float EffectUpdate()
    {
        if (abilityLevel > 0)
        {

            // The caster and the combat manager are looked up here if they have not been set yet.
            if (!caster) caster = gameObject.GetComponent<Character>();
            if (!cms) cms = CombatManager.GetInstance();
            //first remove all effects
            foreach (EFFECT_ShootFirst e in effects)
            {
                // Every tracked effect is switched off first, even when the weapon is no longer a
                // pistol; in that case the list is left as it is.
                if (e)
                {
                    e.RemoveEffect();
                }
            }



            if (caster.Inventory.GetWeapon().Category == Item_Weapon.WeaponCategory.Pistol)
            {
                //then create new effects for our targets
                Character[] targets = cms.GetMobArray();
                EFFECT_ShootFirst newEffect = null;
                // The old components are then destroyed and the list is replaced, so only current
                // mobs end up with effects.
                foreach (var e in effects)
                {
                    if (e)
                    {
                        Destroy(e);
                    }
                }
                effects = new System.Collections.Generic.List<EFFECT_ShootFirst>();
                foreach (Character t in targets)
                {
                    // Null slots and non-mob entries in the mob array are skipped.
                    if (t && t.GetIsMob())
                    {
                        newEffect = t.gameObject.AddComponent<EFFECT_ShootFirst>();
                        newEffect.reference = reference;
                        newEffect.target = t;
                        newEffect.caster = caster;
                        newEffect.smugglerSkill = this;
                        newEffect.chance = _chance;
                        newEffect.dmgMod = dmgMod;
                        newEffect._dmgBoost = _dmgBoost;
                        newEffect.passive = this;
                        newEffect.ignoreThreat = ignoreThreat;
                        effects.Add(newEffect);
                    }
                }
            }

        }
        // Returns 0 in every case.
        return 0;
    }

    public virtual void HanShotFirst()
    {
        //first remove all effects
        foreach (EFFECT_ShootFirst e in effects)
        {
            // The effects are switched off but stay in the list until the next EffectUpdate
            // replaces them.
            if (e)
            {
                e.RemoveEffect();
            }
        }
    }

    public override void SM_Init()
    {
        caster = gameObject.GetComponent<Character>();

        // Runs the first rebuild right away so that mobs get their effects without waiting for an
        // update.
        EffectUpdate();
    }
}
