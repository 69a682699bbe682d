/*
 * Hacking ability that spawns a particle, rolls a hit against every mob in combat, and then shifts
 * the alarm level by a random amount. GetTooltip shows the same damage and alarm ranges that
 * Execute rolls from.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class HACK_Ability_Chaos : Ability
{
    public int HACK_alarmMin = -2;
    public int HACK_alarmMax = 2;

   public int HACK_dmgMin = 1;
   public int HACK_dmgMax = 4;
   public int HACK_hitChance = 75;

   public GameObject HACK_particle;

    public override void Init()
    {

    }
    //Used to give more detailed info for ability descriptions. overrides base class
   public override string GetDescriptiveText() {
      return "Dazzle with the power of Loki.EXE!";
   }

   public override string GetMenuText() {

      return "Dazzle with the power of Loki.EXE!";

   }

   public override string GetMenuText_NextLevel() {

      return "Dazzle with the power of Loki.EXE!";
   }

    public override int GetTuCost()
    {
        // The cast truncates _tuMod, so a value of 7.9 costs 7 time units.
        return (int)_tuMod;
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        int tuCost = GetTuCost();

        // The base-class damage range is overwritten so the tooltip's damage line shows this
        // hack's own values.
        dmgMin = HACK_dmgMin;
        dmgMax = HACK_dmgMax;

        string percentageHitChance = GetHitString(HACK_hitChance);

        tooltip.text_TU.text = (tuCost).ToString() + " Time Units";
        tooltip.text_title.text = _name;
        tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
        tooltip.SetDamageHeader("DAMAGE PER TARGET");
        tooltip.text_hit.text = percentageHitChance;
        tooltip.text_special.text = "Strike all target programs and generate " + HACK_alarmMin + " to " + HACK_alarmMax + " alarm";

        tooltipCreated = tooltip;

        CombatTargetingScript.CreateElipse(_target, true);
        return tuCost;
    }//end GetTooltip

    public override IEnumerator Execute()
    {
        Instantiate(HACK_particle);
        yield return new WaitForSeconds(1);
        Character[] mobs = CombatManagerScript.GetMobArray();
        for (int i = 0; i < mobs.Length; i++)
        {
            // Random.Range(1, 101) yields 1 to 100, so a HACK_hitChance of 75 hits on 75 of those
            // 100 values.
            if (Random.Range(1, 101) <= HACK_hitChance)
            {
                // The int overload of Random.Range excludes its upper bound, hence the +1; with
                // the defaults, damage is 1 to 4 inclusive.
                int dmg = Random.Range(HACK_dmgMin, HACK_dmgMax + 1);
    	        InflictDamage(mobs[i], _caster, dmg, true, true, true);
    	        DoScreenShake(0.01f, 1);
    	    }
    	    yield return new WaitForSeconds(0.1f);
        }
        // Same inclusive pattern as the damage roll: the defaults give -2 to 2, so the alarm can
        // also drop.
        int amount = Random.Range(HACK_alarmMin, HACK_alarmMax + 1);
        HackingControl.GetInstance().AdjustAlarmLevel(amount);
        // Complete runs only after every mob has been rolled against and the alarm adjusted.
        Complete(0.1f);

    }
}
