/*
 * A taunt that deals no damage and cannot miss. Execute waits, plays a sound, attaches a one-turn
 * EFFECT_Taunt and an EFFECT_ModDamageCaused to the target, waits again, then completes. The
 * damage reduction comes from points invested.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Taunt : Ability {
    
    /// <summary>
    /// Fraction by which the target's caused damage is lowered; 0.1 is shown as 10%.
    /// </summary>
    float _dmgReduction;
    
    public override void Init () {
        _name = "Taunt";
        _cooldown = 3;
        _tuMod = 0.5f;
        _duration = 1;
        DealsDamage = false;
        _abilityCanMiss = false;
        SetLeveledStats(PointsInvested());
    }
    
        
    public override void SetLeveledStats (int points) {
        // Points 0 and 1 give the same value; any value outside 0 to 3 leaves _dmgReduction
        // unchanged.
        switch (points) {
        
        case 0:
            _dmgReduction = 0.03f;
            break;
        
        case 1:
            _dmgReduction = 0.03f;
            break;
        
        case 2:
            _dmgReduction = 0.06f;
            break;
        
        case 3:
            _dmgReduction = 0.1f;
            break;
        
        }
    }

    
    
    public override string GetDescriptiveText () {
    
        var _string = string.Empty;
     
        _string += tauntWord+" the target ";
        
        // The text states 1 turn, matching both durations set in Execute.
        _string += "and reduce damage they deal "+lC+Mathf.Round(_dmgReduction*100)+"%" +lCe+ " for 1 turn.";
     
        return _string;
    
    }
    
        

    
    public override string GetMenuText () {
    
        return GetDescriptiveText();
    }
    

    
    public override string GetMenuText_NextLevel () {
        
        // The next-level text is the same as the current text.
        return GetDescriptiveText();
    }
    
    
    public override int GetTuCost () {
        
        // Same formula as the rocket's: weapon TU cost divided by 5, scaled by _tuMod, rounded,
        // times 5, plus the caster's modifier, floored at 5.
        int _tuCost = (int)( ( Mathf.Round(_casterWeapon.TUCost/5 * _tuMod) * 5 ) + _casterTuMod );
        if ( _tuCost < 5 ) _tuCost = 5;
        return _tuCost;
    }

        
    
    public override int GetTooltip ( FloatingTooltipController tooltip ) {
        
        int _tu = -1;
        
        _tu = GetTuCost();
        
        tooltip.text_TU.text = _tu.ToString() + " Time Units";
        
        tooltip.text_title.text = _name;
        
        tooltip.text_special.text = "Taunt the target to attack and reduce damage they deal.";
        
        tooltipCreated = tooltip;
        
        return _tu;
    }

    
    
    public override IEnumerator Execute () {
        
        yield return new WaitForSeconds(0.5f);

        PlaySound("event:/abilities/soldier/as_one");

        var t = _target.gameObject.AddComponent<EFFECT_Taunt>();
    
    
        // The target is both placed in the effect's list and set as its single target.
        t.targets.Add(_target);
    
        t.caster = _caster;
        t.target = _target;
    
        t.duration = 1;
        // Init is called after caster, target and duration are assigned.
        t.Init();
    
        var d = _target.gameObject.AddComponent<EFFECT_ModDamageCaused>();
        // Passed as a negative value. At 2 points this is -0.06 for 1 turn.
        d.Init( _target, _caster, -_dmgReduction, 1);

        yield return new WaitForSeconds(0.5f);
        
        Complete(0.1f);
    }
    


}
