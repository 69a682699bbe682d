using UnityEngine;
using System.Collections;

[System.Serializable]
public class NPCA_ShadowMaw : MobAbility_Combat{
	
	public GameObject p_bite;
	public float voidDebuff;
	
	
	public NPCA_ShadowMaw()
	{
		voidDebuff = 0.02f;
	} 

    // Use this for one timeinitializations
    public override void Start()
    {
        base.Start();

        if(!_caster)
            _caster = gameObject.GetComponent<Character>();
        
        if(_caster && _caster.Inventory && _caster.Inventory.GetWeapon())
            _tuCost = _caster.Inventory.GetWeapon().GetTuCost();


    }


    /// <summary>
    /// Damage is the weapon roll times _dmgMod, then raised by _casterDmgMod, e.g. 10 at 1.0 and
    /// 0.2 gives 12.
    /// </summary>
    public override IEnumerator Execute()
    {
        
        bool success = true;
        
        // Do the damge
        float damage = 0;
        // Weapon damage is read again at execution so changes to the weapon take effect.
        dmgMin = _casterWeapon.DamageMin; // reassign value here again, since it'll probably be wrong before runtime
        dmgMax = _casterWeapon.DamageMax; 
        damage = Random.Range(dmgMin, dmgMax);
        damage = damage * _dmgMod;
        damage += damage*_casterDmgMod;

        // make an effect at the target
        if(p_bite && _target)
        {
            var fx = Instantiate(p_bite, _target.myHitFx.transform.position, Quaternion.identity);
            PlaySound("event:/abilities/void_psyker/cannibalize", _target);
        }
        // make a call for hitCheck


        if (CombatManagerScript.HitCheck(_caster, _target, _hitMod) == success)
        {
			DoScreenShake(.04f, 1);
            InflictDamage(_target, _caster, damage, 0, false, false);
            ApplyShieldDamage(_target); // check to see if there was a previous shield to reduce
            
            
            // Inflict the resistance debuff
            if(_target && _target.GetIsAlive())
            {
                // Collected before removal, so the loop only sees the debuffs that existed before
                // this bite.
                var _effects = _target.gameObject.GetComponents<EFFECT_ModResistance>();
                
                if(voidDebuff != 0)
                {
                    // Earlier bites are folded into the new effect, so the penalty accumulates:
                    // 0.02 per bite becomes -0.04 after two.
                    float mod = -voidDebuff;
                // remove earlier void debuffs so the new version stands
                    foreach(var item in _effects)
                    {
                        if(item && item.internal_name == "SHADOWMAW")
                        {
                            // Adds the old (negative) value, which deepens the new penalty rather
                            // than cancelling it.
                            mod += item.Resist_Void; // remove positive values added by the debuff
                            item.RemoveEffect();
                        }
                    }
                    var effect1 = _target.gameObject.AddComponent<EFFECT_ModResistance>();
                    effect1.internal_name = "SHADOWMAW";
                    effect1.display_name = _abilityName;
                    effect1.isDebuff = true;
                    effect1.Resist_Void = mod;
                    effect1.Init(_target, _caster, 1f, 5);
                }
                
                
            }
            
        }
        else
        {
            CombatManagerScript.CreatePopUpMessageFloating(_target, ("MISS"));      
        }
        // The short wait lets the ability info appear before Complete runs.
        yield return new WaitForSeconds(.1f); // allow the ability info to appear before deleting it
        StartCoroutine(Complete(1.5f));
    }
}
