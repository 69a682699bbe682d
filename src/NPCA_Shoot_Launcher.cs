/*
 * Fires mortar projectiles at enemy mobs and deals damage only when a projectile lands. Execute
 * fires one shot at a random mob, and Execute_Barrage fires a random number of shots at each entry
 * of _targets. DoAttackParticle tags each projectile "LAUNCHERSHOT" with this object as listener,
 * and SM_SlerpControlComplete answers that tag by finding the landing target's slot neighbours and
 * calling AoeAttack. The shared isBarrage flag is read at landing time, so sounds and the
 * reference hooks follow whichever Execute method set it last.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class NPCA_Shoot_Launcher : MobAbility_Combat
{
    /// <summary>
    /// Passed to every hit check and damage-tracking call; _masterWeapon supplies the damage range
    /// and must be set before any shot lands.
    /// </summary>
    public Character _master;
    public Item_Weapon _masterWeapon;
    public Character targetLock;


    //ALL TARGETS
    Character target_center;
    Character target_left;
    Character target_right;

    public Ability_Summon_Launcher reference;

    /// <summary>
    /// Scales only the left and right splash hits; the centre hit uses _dmgMod.
    /// </summary>
    public float _secondaryDmgMod;
    public int level;
    bool isBarrage;

    /// <summary>
    /// Inclusive shot counts per barrage target; Execute_Barrage adds one to the max because
    /// integer Random.Range excludes it, so 1 and 3 give 1 to 3 shots.
    /// </summary>
    public int barrageMin = 1;
    public int barrageMax = 1;

    public GameObject mortarParticle;

    public override void Start()
    {
        _abilityName = "Mortar Shot";
    }

    public override IEnumerator Execute()
	{
        isBarrage = false;
        SM_Init();

        if (!_caster) _caster = gameObject.GetComponent<Character>();

        targetLock = CombatManagerScript.GetRandomMob();
        // Only one retry; a second dead pick is kept and fired at.
        if (targetLock && !targetLock.GetIsAlive()) targetLock = CombatManagerScript.GetRandomMob();

        if (!targetLock) { 
            print(this + " could not find a valid target - skipping turn");
            StartCoroutine(Complete(0.1f));
            yield break;
        }

        //Set Targets
        _target = targetLock;
        target = targetLock;

        // No damage is dealt here; it is applied when the projectile reports back through
        // SM_SlerpControlComplete.
        yield return new WaitForSeconds(0.5f);

        DoAttackParticle();
        yield return new WaitForSeconds(1f);

        StartCoroutine(Complete(0.1f));
    }

    public virtual IEnumerator Execute_Barrage()
    {
        isBarrage = true;
        SM_Init();


        if (isBarrage) PlaySound("event:/abilities/engineer/thumper_barrage_charge");

        if (!_caster) _caster = gameObject.GetComponent<Character>();

        // Range(0, 100) yields 0 to 99, so the right-to-left branch is taken 51 times in 100.
        if (UnityEngine.Random.Range(0, 100) <= 50) MobsRightToLeft(false);
        else MobsLeftToRight(false);

        

        //Do Attacks
        Character tempMob;
        int atk = 0;
        foreach (Character mob in _targets)
        {
            if (mob)
            {
                atk = UnityEngine.Random.Range(barrageMin, barrageMax + 1);

                while (atk > 0)
                {
                    PlayCastSound();
                    atk--;
                    tempMob = mob; //treat as local

                    // DoAttackParticle aims at _target, so it is reassigned before every shot; the
                    // 0.2 s pause staggers the projectiles.
                    _target = tempMob;
                    target = tempMob;

                    DoAttackParticle();
                    

                    yield return new WaitForSeconds(0.2f);
                }
            }
        }
  
        
        yield return new WaitForSeconds(1f);

        
        StartCoroutine(Complete(0.1f));

    }

    /// <summary>
    /// Refreshes slots, then maps the landed target's slot to fixed neighbours, e.g. slot 1 gets m3
    /// right and m0 left. Slots 3 and 4 get one neighbour, and any other slot id leaves both sides
    /// null.
    /// </summary>
    void CalculateSecondaryTargets(Character primary)
    {
        UpdateMobSlots();

        int slotId = primary.GetSlotId();

        target_center = primary;
        target_left = null;
        target_right = null;



        switch (slotId)
        {
            case 0:
                target_right = m1;
                target_left = m2;
                break;

            case 1:
                target_right = m3;
                target_left = m0;
                break;

            case 2:
                target_right = m0;
                target_left = m4;
                break;

            case 3:
                target_left = m1;
                break;

            case 4:
                target_right = m2;
                break;
        }
    }

    /// <summary>
    /// Rolls hit and damage separately for the centre and each remaining side, using _master for
    /// hit checks and the master's weapon range, while inflicting damage as _caster.
    /// </summary>
    void AoeAttack(Character primary)
    {

        bool HIT = true;

        int slotId = primary.GetSlotId();

        _casterWeapon = _masterWeapon;

        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;


        //Remove from targets if they are dead already
        if (target_right != null && target_right.GetIsAlive() == false) target_right = null;
        if (target_left != null && target_left.GetIsAlive() == false) target_left = null;


        float dmgDisplay = 0;
        bool toggle = false;

        

        if (CombatManagerScript.HitCheck(_master, target_center, 0) == HIT)
        {
            // Example: a roll of 10 with _dmgMod 1.5 gives 15, and _casterDmgMod 0.2 adds 3 for
            // 18.
            dmgDisplay = UnityEngine.Random.Range(dmgMin, dmgMax);
            dmgDisplay *= _dmgMod;
            dmgDisplay += (dmgDisplay * _casterDmgMod);

            toggle = InflictDamage(target_center, _caster, dmgDisplay, _critChance, false, false);

            if (reference) reference.TrackDamageSpecial(_master, dmgDisplay, toggle, target_center);

            if (!isBarrage)
            {
                // Shield damage applies only to the centre of a standard shot.
                ApplyShieldDamage(target_center);

				if(reference) reference.StandardAttack ( target_center ); //apply FX and debugging
            }
            else
            {
                if (reference) reference.BarrageDamage(target_center, dmgDisplay);
            }
        }
        else CombatManagerScript.CreatePopUpMessageFloating(target_center, "MISS");

        
        // The else binds to the inner if, so MISS shows only for a side target that exists and
        // fails its check.
        if(target_left != null) if (CombatManagerScript.HitCheck(_master, target_left, 0) == HIT)
        {
            dmgDisplay = UnityEngine.Random.Range(dmgMin, dmgMax);
            dmgDisplay *= (_secondaryDmgMod);
            dmgDisplay += (dmgDisplay * _casterDmgMod);

            toggle = InflictDamage(target_left, _caster, dmgDisplay, _critChance, false, false);

            if (reference) reference.TrackDamageSpecial(_master, dmgDisplay, toggle, target_left);

            if (!isBarrage)
            {
                if(reference) reference.StandardAttack ( target_left ); //apply FX and debugging

            }
            else
            {
                if (reference) reference.BarrageDamage(target_left, dmgDisplay);

            }
        }
        else CombatManagerScript.CreatePopUpMessageFloating(target_left, "MISS");

        
        if (target_right != null) if (CombatManagerScript.HitCheck(_master, target_right, 0) == HIT)
        {
            dmgDisplay = UnityEngine.Random.Range(dmgMin, dmgMax);
            dmgDisplay *= (_secondaryDmgMod);
            dmgDisplay += (dmgDisplay * _casterDmgMod);

            toggle = InflictDamage(target_right, _caster, dmgDisplay, _critChance, false, false);

            if (reference) reference.TrackDamageSpecial(_master, dmgDisplay, toggle, target_right);

            if (!isBarrage)
            {
                if(reference) reference.StandardAttack ( target_right ); //apply FX and debugging

            }
            else
            {
                if (reference) reference.BarrageDamage(target_right, dmgDisplay);
            }
        }
        else CombatManagerScript.CreatePopUpMessageFloating(target_right, "MISS");

        
    }


    public override void SM_SlerpControlComplete(SlerpControl s)
    {
        if (s.tagPhrase != "LAUNCHERSHOT") return;

        DoScreenShake(0.03f, 1f);

        if(!isBarrage) PlaySound("event:/abilities/engineer/thumper_mortar_hit", s.targetCharacter);
        else PlaySound("event:/abilities/engineer/thumper_barrage_xpl", s.targetCharacter);

        // Must run before AoeAttack, which reads the three targets set here.
        CalculateSecondaryTargets(s.targetCharacter);
        AoeAttack(s.targetCharacter);
    }

    public virtual void DoAttackParticle()
    {
        if(isBarrage) PlaySound("event:/abilities/engineer/thumper_barrage_fire");
        else PlaySound("event:/abilities/engineer/thumper_mortar");

        // mortarParticle must carry a SlerpControl; the flight starts near x = -1 with jitter and
        // ends near the target.
        GameObject temp = Instantiate(mortarParticle, _target.transform.position, Quaternion.identity);
        SlerpControl pS = temp.GetComponent<SlerpControl>();
        pS.startLoc = new Vector3(-1f, -0.1f, -0.1f);
        pS.startLoc.x += UnityEngine.Random.Range(-0.05f, 0.05f);
        pS.targetLoc = _target.transform.position;
        pS.targetLoc.x += UnityEngine.Random.Range(-0.1f, 0.1f);
        pS.targetLoc.z += UnityEngine.Random.Range(-0.1f, 0.1f);
        
        pS.arc = UnityEngine.Random.Range(0.4f, 0.6f);
        pS.gameObject.transform.parent = CombatManagerScript.BattleBox.transform;
        pS.Listener = gameObject;
        pS.targetCharacter = _target;
        pS.tagPhrase = "LAUNCHERSHOT";
        pS.SetBounce();

        // For a target with negative x scale, the start x is mirrored to about +1.
        if (_target.transform.localScale.x < 0) pS.startLoc.x = -pS.startLoc.x;
    }
}
