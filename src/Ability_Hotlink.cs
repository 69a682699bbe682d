/*
 * Implements a virus ability that infects one target with an EFFECT_Hotlink component whose
 * element follows the caster's weapon. Init sets the base cost and durations, then SetLeveledStats
 * picks damage, speed and resistance values by points invested. The text, tooltip and attack
 * methods all read those same fields, so Init must run before any of them. Execute rolls the hit,
 * waits one second, then calls ApplyVirus. ApplyVirus replaces any earlier infection and at once
 * calls HotlinkAttack, which deals the damage, stacks a resistance buff on every character in the
 * combat manager's player-and-NPC array, and from rank 2 stacks a resistance cut on the target.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Hotlink : Ability {
    /// <summary>
    /// Has no initializer, so it stays 0 until SetLeveledStats runs; ApplyVirus copies it onto the
    /// effect.
    /// </summary>
    private int _speedMod;
    private float resistNerf;
    private int speedAmount;
    private float resistMod;
    private float maxStack;
    /// <summary>
    /// These starting values are overwritten as soon as Init calls SetLeveledStats with 0 to 3
    /// points.
    /// </summary>
    public Ability_Hotlink() {
        resistNerf = 0.05f;
        resistMod = 0.02f;
        maxStack = 0.05f;
    }
    public override  void  Init (){
        _name = "Virus: Hotlink";
        _tuMod = 0.3f;
        _duration = 5;
        _cooldown = 1;
        _isVirus = true;
        hackerBuffDuration = 1;
        hackerDebuffDuration = 3;
        SetLeveledStats(PointsInvested());
    }

    public override  void  SetLeveledStats (int points){
        // Zero and one points share the rank-one values. Any other count matches no case and
        // leaves the earlier values in place.
        switch (points) {
        case 0:
        case 1:
            _dmgMod = 0.3f;
            _speedMod = 10;
            resistMod = 0.01f;
            maxStack = 0.05f;
            resistNerf = 0.03f;
            break;
        case 2:
            _dmgMod = 0.4f;
            _speedMod = 15;
            resistMod = 0.03f;
            maxStack = 0.1f;
            resistNerf = 0.03f;
            break;
        case 3:
            _dmgMod = 0.5f;
            _speedMod = 20;
            resistMod = 0.05f;
            maxStack = 0.15f;
            resistNerf = 0.05f;
            break;
        }
    }

    public override  ElementType GetElement (){
        // Only the five elemental types pass through. Any other weapon element, such as physical,
        // falls back to Energy.
        switch (GetOwner().Inventory.GetWeapon().GetElementType()) {
        case ElementType.Energy:
        case ElementType.Fire:
        case ElementType.Chemical:
        case ElementType.Nanite:
        case ElementType.Void:
            return GetOwner().Inventory.GetWeapon().GetElementType();
        }
        return ElementType.Energy;
    }

    public override  string GetDescriptiveText (){
        var text = string.Empty;
        text+= "Infect the target with a Hotlink virus.\n";
        text+= "Adapts to your weapon element and deals "+lC+Mathf.Round(_dmgMod*100)+"%"+lCe+" weapon damage ";

        if(PointsInvested() >= 2) text+= "and decreases target resistance to the adapted element "+lC+Mathf.Round(resistNerf*100)+"%"+lCe+" ";
        // The infection length shown here is the same sum ApplyVirus gives the effect's duration.
        text+= "instantly and each turn for "+(hackerDebuffDuration+GetHackerDebuffDuration())+" turns. ";

        if (!GetOwner().Inventory.GetWeapon().IsElemental())
            text+= "\n\nPhysical weapons adapt Hotlink to Energy damage.";

        text+= "\n\nWhen Hotlink updates, allies gain "+lC+Mathf.Round(resistMod*100)+"%"+lCe+" resistance to the adapted element for ";
        // The singular "turn" is used for a total of 1 or less, so that a bonus which brings it to
        // 2 reads "turns".
        if (hackerBuffDuration+GetHackerBuffDuration() <= 1) text+= hackerBuffDuration+GetHackerBuffDuration()+" turn, ";
        else text+= hackerBuffDuration+GetHackerBuffDuration()+" turns, ";

        text+= "stacking to "+lC+Mathf.Round(maxStack*100)+"%"+lCe+".";

        if(PointsInvested() >= 3) text+= "\n\n"+optiText;

        return(text);
    }

    public override  string GetMenuText (){
        var text = GetDescriptiveText();

        if(PointsInvested() < 1)text+= "\n" + _rankTwoTextPreview + lG + "Decreases target resistance to the adapted element " + Mathf.Round(resistNerf*100) + "%." + lCe;

        if(PointsInvested() < 2)text+= "\n" + _rankThreeTextPreview + lG + optiTextPreview + lCe;

        return(text);
    }

    public override  string GetMenuText_NextLevel (){
        var text = string.Empty;
        text+= "Deals "+lC+Mathf.Round(_dmgMod * 100)+"%"+lCe+" weapon damage";

        if(PointsInvested() >= 2) text+= ", decreases target resistance "+lC+Mathf.Round(resistNerf*100)+"%"+lCe+",";

        text+= " and grants "+lC+Mathf.Round(resistMod*100)+"%"+lCe+" resistance to "+TextFormatter.FormatElementColor(GetElement().ToString(), GetElement())+". ";
        text+= "Resistance stacks up to "+lC+Mathf.Round(maxStack*100)+"%"+lCe+".";


        // Only the next rank to unlock gets a line, so at 3 points neither line is added.
        if(PointsInvested() == 1)text+= "\n" + _rankTwoText + lC + "Decreases target resistance to the adapted element " + Mathf.Round(resistNerf*100) + "%." + lCe;
        if(PointsInvested() == 2)text+= "\n" + _rankThreeText + lC + optiText + lCe;

        return(text);
    }

    public override  int GetTuCost (){
        // Worked example: a weapon TUCost of 40 gives 40/5 × 0.3 = 2.4, which rounds to 2; times 5
        // is 10, plus _casterTuMod. A TUCost of 10 gives 0.6, which rounds to 1, so the result is
        // 5.
        var tu = (_casterWeapon.TUCost/5 * _tuMod );
        
        tu = Mathf.Round(tu);
        tu = tu * 5 + _casterTuMod;

        // This floor keeps the cost at 5 or more even when _casterTuMod is negative.
        if(tu < 5)tu = 5;
        return((int)tu);
    }

    public override  int GetTooltip (FloatingTooltipController tooltip){
        var tu = -1;
        tu = GetTuCost();


        hC = GetHitChance();
        var hitString = GetHitString(hC);
        CalculateDamageRange(_dmgMod);

        tooltip.text_damage.text = "" + Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
         tooltip.SetDamageHeader("DAMAGE PER TURN");
        
        tooltip.text_TU.text =  "" + tu + " Time Units";
        tooltip.text_title.text = _name;
        tooltip.text_hit.text = hitString;

        tooltip.text_special.text = "Infect the target with Hotlink to deal damage";
        if(PointsInvested() >= 2) tooltip.text_special.text+= ", decrease " + GetElement().ToString() + " resistance,";
        tooltip.text_special.text += " and grant " + GetElement().ToString() + " resistance to allies.";

        tooltipCreated = tooltip;
        // An infected target still gets a filled tooltip and a TU value, but AbilityFail is
        // raised. RequirementsAreMet blocks the cast for the same reason.
        var ef = _target.gameObject.GetComponent<EFFECT_Hotlink>();
        if(ef) AbilityFail("Target is already infected with Hotlink virus ");
        CombatTargetingScript.CreateElipse(_target,true);
        return (tu);
    }

    public override  bool RequirementsAreMet (Character caster , Character target ){
        var hotlink = target.gameObject.GetComponent<EFFECT_Hotlink>();
        if(hotlink) return(false);
        else return(true);
    }
    public override IEnumerator Execute (){
        // wasHit is always true, so the branch below follows isHit alone.
        var wasHit = true;
        var isHit = CombatManagerScript.HitCheck(_caster , _target , _hitMod);
        if(isHit){
            DoChromaEffect();
            // The same sound event plays either way. Its "hit" parameter is 1 on a hit and 0 on a
            // miss.
            PlaySound("event:/abilities/hacker/hotlink" , "hit" , 1);
        }
        else PlaySound("event:/abilities/hacker/hotlink" , "hit" , 0);

        CreateParticle(isHit);

        // This one-second wait lets the spell particle play before damage or the miss is applied.
        yield return new WaitForSeconds(1);

        if(isHit == wasHit) ApplyVirus(_target);
        else DoAbility_Miss(_target , 0);
        Complete(0.1f);
    }

    public override void  HotLinkTriggered (Character target ){ 
        StartCoroutine(CreateParticleOnTab((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Hacker/Hotlink/Hotlink_Tab_Particle"),target));
    }

    public override void  CreateParticle (bool isHit ){
        var particle = ParticleManagerScript.CreateParticleByPath("Prefabs/EFX/Effects/Abilities/Hacker/Hotlink/Hacker_Hotlink_Spell" , _target , false );
        Component[] targetTransforms;
        targetTransforms = _target.gameObject.GetComponentsInChildren(typeof(Transform));
        // GetComponentsInChildren also returns the target's own transform. If no child is named
        // "Head", the particle keeps the position it was created at.
        foreach(Transform tt in targetTransforms){
            if(tt.name == "Head"){
                var head = tt.gameObject;
                particle.transform.position = head.transform.position + new Vector3(0,0,-0.1f) ;
                break;
            }
        }
           
        particle.GetComponent<HackerSpell>().isHit = isHit;
    }

    public virtual void  HotlinkAttack (Character t , Character c , float dmg , EFFECT_Hotlink e ){
        // If the effect, the target or the caster is missing, the method returns before dealing
        // damage or touching any buffs.
        if(!e) return;
        if(!t) return;
        if(!c) return;
        SetCasterAndTarget(c,t);
        
        // The combat manager is fetched here on demand, because it is used just below for the
        // character array.
        if(!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
        InflictDamageOverTime(_target , _caster , dmg , false , false , true , e.element);
        Character[] targets = CombatManagerScript.GetPlayerAndNpcArray();
        var rm = 0.0f;
        EFFECT_ModResistance[] components = null;
        EFFECT_ModResistance resist = null;
        // Each character's existing Hotlink resist is merged into one new component. With
        // resistMod 0.03 and maxStack 0.1, repeated updates give 0.03, 0.06, 0.09 and then 0.12,
        // which is capped to 0.1. The cap is checked only while merging old components.
        foreach(var ally in targets){
            if(ally){
                rm = resistMod;
                components = ally.gameObject.GetComponents<EFFECT_ModResistance>();
                foreach(var com in components){
                    if(com && com.internal_name == "HACKER_HOTLINK_RESIST" ){
                        rm+= com.amount;
                        if(rm > maxStack) rm = maxStack;
                        com.RemoveEffect();
                    }
                }
                
                resist = ally.gameObject.AddComponent<EFFECT_ModResistance>();
                resist.internal_name = "HACKER_HOTLINK_RESIST";
                resist.display_name = "Hotlink";
                SetHackerDurationRefresh(resist);
                resist.isBuff = true;
                resist.ModResistanceTo(e.element,rm);
                resist.Init(ally , _caster , rm , hackerBuffDuration+GetHackerBuffDuration() );
            }
        }

        if(PointsInvested() >= 2){
            // The nerf has no cap. An existing nerf with amount -0.03 plus a resistNerf of 0.03
            // gives a new amount of -0.06.
            rm = -resistNerf;
            // A dead or missing target gets no nerf, but the buffs above are still refreshed.
            if(_target && _target.GetIsAlive()){
                components = _target.gameObject.GetComponents<EFFECT_ModResistance>();
                foreach(var com in components){
                    if(com && com.internal_name == "HACKER_HOTLINK_NERF" ){
                        rm+= com.amount;
                        com.RemoveEffect();
                    }
                }
                
                resist = _target.gameObject.AddComponent<EFFECT_ModResistance>();
                resist.internal_name = "HACKER_HOTLINK_NERF";
                resist.display_name = "Hotlinked";
                resist.duration = hackerDebuffDuration + GetHackerDebuffDuration();
                resist.isDebuff = true;
                resist.ModResistanceTo(e.element,rm);
                resist.Init(_target, _caster, rm, hackerDebuffDuration+GetHackerDebuffDuration());
            }
        }
    }

    public override void  ApplyVirus (Character target ){
        // Re-infecting removes the old effect, so the target holds one Hotlink at a time and it
        // restarts at stack 1.
        var e = target.gameObject.GetComponent<EFFECT_Hotlink>();
        if(e != null)e.RemoveEffect();
        CalculateDamageRange(_dmgMod);

        e = target.gameObject.AddComponent<EFFECT_Hotlink>();
        e.stack = 1;
        // Random.Range works on floats here, and the cast cuts off the fraction. A range of 12 to
        // 18 that rolls 14.7 stores 14.
        e.dmg = (int)Random.Range(dmgMin,dmgMax);
        e.isDebuff = true;
        e.duration = hackerDebuffDuration+GetHackerDebuffDuration();
        SetHackerDurationRefresh(e);
        e.caster = _caster;
        e.target = target;
        e._speedMod = _speedMod;
        e.element = GetElement();
        // The effect keeps a reference to this ability, so later Hotlink updates can call back
        // into it.
        e.reference = this;
        // The first damage tick and the resistance changes happen at once, on the turn the virus
        // lands.
        HotlinkAttack(target , _caster , e.dmg , e );
        if(PointsInvested() >= 3) HackerOptimization();
    }
}
