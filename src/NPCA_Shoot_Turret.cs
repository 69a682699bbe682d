/*
 * Fires volleys of small projectiles at one locked mob and grows stronger while that lock
 * survives. Each Execute fires atkCount volleys. A turn that starts on a living lock then adds one
 * to atkCount and hitGrowth to _hitMod, while a new target resets both. Each volley's hit roll
 * rides on its last projectile, whose landing callback deals damage and can strip armour.
 * Execute_Barrage redirects the lock, and Barrage_Complete restores the earlier lock if it is
 * still alive.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class NPCA_Shoot_Turret : MobAbility_Combat
{
    public Character _master;
    public Item_Weapon _masterWeapon;
    public Ability reference;
    public Character targetLock;

    /// <summary>
    /// Execute waits the product of these two values (0.3 s by default) after starting each volley.
    /// </summary>
    public int _shotCount = 3;
    public float _shotDelay = 0.1f;

    bool _didDamage;
    /// <summary>
    /// Fraction of the armour's damage reduction removed per landed hit; 0 disables it.
    /// </summary>
    public float armorDestroy;

    public int atkCount = 1;
    public int level;
    public int hitGrowth;
    Character lastTarget;

    public bool isBarrage;

    public GameObject particle_impact;
    public GameObject particle_shot;

    /// <summary>
    /// ApplyShieldDamage runs only while this is false; Execute clears it each turn.
    /// </summary>
    bool hitShield;
    public bool durationRefresh;


    public override void Start()
    {
        _abilityName = "Shoot";
        _cooldown = 0;
        _hitMod = 0;
        atkCount = 1;
    }

    public virtual int GetAttackCount()
    {
        return atkCount;
    }

    public override IEnumerator Execute()
    {
        SM_Init();
        _didDamage = false;
        hitShield = false;


        if (!_caster) _caster = gameObject.GetComponent<Character>();

        bool boosting = false;

        // Growth resets only when the locked target is gone or dies.
        if (!targetLock || !targetLock.GetIsAlive())
        {
            targetLock = CombatManager.GetInstance().GetRandomMob();
            atkCount = 1;
            _hitMod = 0;
        }
        else boosting = true;

        
        if (!targetLock) { atkCount = 1; 
            print(this + " could not find a valid target - skipping turn");
            StartCoroutine(Complete(0.1f));
            yield break;
        }

        //Set Targets
        _target = targetLock;
        target = targetLock;

        // Example with hitGrowth 5: a new target gets 1 volley; next turn 1 volley, then atkCount
        // 2 and _hitMod 5; the turn after, 2 volleys at +5.
        int atks = atkCount;
        while(atks > 0)
        {
            // The hit is rolled once per volley; the coroutine is not awaited, and the wait covers
            // its shots.
            bool hitBool = CombatManagerScript.HitCheck(_master, targetLock, _hitMod);
            StartCoroutine(DoAttackParticle(hitBool));

            yield return new WaitForSeconds(_shotDelay * _shotCount);
            atks--;
        }

        yield return new WaitForSeconds(0.2f);

        if (boosting)
        {
            atkCount++;
            if (hitGrowth > 0) _hitMod += hitGrowth;
        }

        if (!isBarrage) StartCoroutine(Complete(0.2f));
        else Barrage_Complete();

    }

    /// <summary>
    /// If t is alive, Execute treats the turn as boosting and bumps atkCount again; a dead or null
    /// t makes Execute pick a random mob and reset atkCount to 1.
    /// </summary>
    public virtual void Execute_Barrage(Character t)
    {
        
        bool HIT = true;

        if (targetLock && targetLock.GetIsAlive() == HIT) lastTarget = targetLock;

        PlaySound("event:/abilities/engineer/blasto_barrage");

        atkCount++;
        targetLock = t;

        isBarrage = true;

        StartCoroutine(Execute());
    }

    void Barrage_Complete()
    {
        bool HIT = true;

        // If the saved lock is gone, the barrage target stays locked.
        if (lastTarget && lastTarget.GetIsAlive() == HIT) targetLock = lastTarget;

        isBarrage = false;
        StartCoroutine(Complete(0.2f));
    }


    public virtual IEnumerator DoAttackParticle(bool isHit)
    {
        _didDamage = false;

        for (int i = 0; i < _shotCount; i++)
        {
            Vector3 spawnPoint = new Vector3(0, 0, -0.1f);
            float radius = 0.025f;
            // yMod takes the rest of the radius, so |x| + |y| is 0.025: xMod 0.01 gives yMod
            // 0.015.
            float xMod = UnityEngine.Random.Range(0f, radius);
            float yMod = radius - xMod;

            if (UnityEngine.Random.Range(0, 100) <= 50) xMod = -xMod;
            if (UnityEngine.Random.Range(0, 100) <= 50) yMod = -yMod;

            spawnPoint.x += xMod;
            spawnPoint.y += yMod;

            PlaySound("event:/abilities/engineer/blasto_barrage_shot");
            GameObject tempA = Instantiate(particle_shot, spawnPoint, Quaternion.identity);
            SlerpControl pS = tempA.GetComponent<SlerpControl>();

            pS.startLoc = spawnPoint + new Vector3(UnityEngine.Random.Range(-0.05f, 0.05f), UnityEngine.Random.Range(-0.05f, 0.05f), -0.5f);
            pS.targetLoc = _target.myHitFx.transform.position + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), 0);

            pS.Listener = gameObject;
            pS.targetCharacter = _target;
            pS.isHit = false;

            // Only the last shot carries the tag and hit result, so each volley deals damage once;
            // with _shotCount 0 it deals none.
            if (i == _shotCount-1 && !_didDamage)
            {
                _didDamage = true;
                pS.tagPhrase = "TURRENTSHOT";
                pS.isHit = isHit;
            }

            pS.gameObject.transform.parent = CombatManagerScript.BattleBox.transform;
            pS.SetBounce();

            yield return new WaitForSeconds(_shotDelay);
        }

        yield break;
    }


    public override void SM_SlerpControlComplete(SlerpControl s)
    {        
        if (s.tagPhrase != "TURRENTSHOT") return;

        //change target to avoid shoot-through miss
        target = s.targetCharacter;

        DoScreenShake(0.005f, 0.2f);

		//Spawn FX
		if (particle_impact) {
			GameObject tempB = Instantiate(particle_impact, s.transform.position, Quaternion.identity);
			tempB.transform.parent = CombatManagerScript.BattleBox.transform;
		}

        // Example: weapon 4 to 8 with _dmgMod 0.5 becomes 2 to 4; a roll of 3 with _casterDmgMod
        // 0.1 gives 3.3. Results under 1 are raised to 1.
        if (s.isHit)
        {
            _casterWeapon = _masterWeapon;

            dmgMin = _casterWeapon.DamageMin;
            dmgMax = _casterWeapon.DamageMax;
            dmgMin *= (_dmgMod);
            dmgMax *= (_dmgMod);
            

            float dmgDisplay = UnityEngine.Random.Range(dmgMin, dmgMax);

            dmgDisplay += (dmgDisplay * _casterDmgMod);//add bonus damages from all sources

            if (dmgDisplay < 1) dmgDisplay = 1;

            bool toggle = InflictDamage(target, _caster, dmgDisplay, _critChance, false, false);


            //DESTROY ARMOR ?
            if (armorDestroy > 0 && _target)
            {
                // Armour is read from _target, the lock set in Execute, while damage goes to the
                // projectile's target.
                EFFECT_Armored x = _target.gameObject.GetComponent<EFFECT_Armored>();

                if (x)
                {
                    Item_Armor a = _target.Inventory.GetArmor();
                    if (a)
                    {
                        float startDR = a.DamageReduction;
                        // Example: reduction 10 with armorDestroy 0.25 loses ceil(2.5) = 3,
                        // leaving 7; only a drop below zero clamps and destroys the armour.
                        float destroyMod = Mathf.Ceil(startDR * armorDestroy);
                        a.DamageReduction -= destroyMod;

                        if (a.DamageReduction < 0)
                        {
                            a.DamageReduction = 0;
                            x.DestroyArmor();
                        }
                    }

                    x.RefreshArmorRating();
                }
            }

            if (reference) reference.TrackDamageSpecial(_master, dmgDisplay, toggle, target);


            if (!hitShield) ApplyShieldDamage(target);
        }
        else CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");


        Destroy(s.gameObject);
    }

   

}
