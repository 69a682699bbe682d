/*
 * Status effect that absorbs incoming damage from a pool held in amount, optionally shrinking by a
 * fraction or expiring after a count on each EffectUpdate call. Init shows the barrier on a
 * player's character tab and applies any damage bonus, and RemoveEffect hides it, undoes the bonus
 * and destroys the component. UpdateDisplay pushes the current amount to the tab and reruns Start
 * to rebuild the description. Absorbed damage is reported to a player caster by message and to its
 * spirit link component.
 */
using UnityEngine;

public class EFFECT_Barrier : Effect
{
    /// <summary>
    /// Fraction of the remaining pool lost on each EffectUpdate; 0 disables fading.
    /// </summary>
    public float barrierFade;

    /// <summary>
    /// Damage bonus added to the character in Init and removed in RemoveEffect.
    /// </summary>
    public float dmgBoost;

    public Character character;
    public CharacterTab tab;
    private PASSIVE_SpiritLink sl;

    bool negated = false;

    public bool showBarrier = true;
    public bool isForcePsyker = false;
    public bool isHacking = false;
    /// <summary>
    /// Remaining EffectUpdate calls before expiry; 0 or below means it lasts until depleted.
    /// </summary>
    public int barrierDuration = -1;
    /// <summary>
    /// Optional description template with {AMOUNT} and {DURATION} placeholders. A non-empty value
    /// also suppresses the tab shatter animation on partial hits.
    /// </summary>
    public string refreshPhrase = string.Empty;

    public override void Start()
    {
        isBuff = true;

        effectType = EffectType.Barrier;

        if (display_name == string.Empty) display_name = "Barrier";

        if (refreshPhrase != string.Empty)
        {
            display_description = refreshPhrase.Replace("{AMOUNT}", amount.ToString());
            // Fills {DURATION} from the base duration field, not from barrierDuration.
            display_description = display_description.Replace("{DURATION}", duration.ToString());
        }
        else
            display_description = "Absorbs up to " + amount + " damage. ";

        if (barrierDuration > 0) display_description += barrierDuration.ToString() + " turn duration."; else display_description += "Lasts until destroyed.";
        if (dmgBoost > 0) display_description += "\nDamage dealt boosted " + Mathf.Round(dmgBoost * 100) + "%.";

        base.Start();
    }

    public virtual void GainPower(int a)
    {
        amount += a;
        UpdateDisplay();
    }

    void UpdateDisplay()
    {
        effectType = EffectType.Barrier;

        if (!tab) GetTab();

        if (tab) tab.UpdateBarrier((int)amount);

        Start();
    }

    public override void RemoveEffect()
    {
        // negated makes removal run once, so the damage bonus is never subtracted twice.
        if (negated) return;

        negated = true;

        if (!character) character = gameObject.GetComponent<Character>();
        if (!tab) tab = character.GetTab();

        if (character)
        {
            if (character.GetIsPlayer()) SetDisplay(false);
            if (dmgBoost > 0) character.UpdateDamageMod((float)-dmgBoost);
        }

        Destroy(this);
    }

    public virtual void SetDisplay(bool isShown)
    {
        if (!showBarrier) return;

        if (!character) character = gameObject.GetComponent<Character>();
        if (!tab) tab = character.GetTab();

        if (tab) tab.SetBarrier(isShown);
    }

    public virtual CharacterTab GetTab()
    {
        if (!character) character = gameObject.GetComponent<Character>();

        if (!tab && character) tab = character.GetTab();

        return tab;
    }

    public override void Init()
    {
        if (!character) character = gameObject.GetComponent<Character>();

        if (character)
        {
            if (character.GetIsPlayer())
            {
                tab = character.GetTab();
                SetDisplay(true);
            }
            if(dmgBoost > 0) character.UpdateDamageMod(dmgBoost);
        }

        UpdateDisplay();
    }

    /// <summary>
    /// Only stores fields; unlike the parameterless Init it does not touch the tab or the damage
    /// bonus.
    /// </summary>
    public override void Init(Character t, Character c, float a, int d)
    {
        target = t;
        caster = c;
        amount = a;
        amount = amount;
    }

    // Update is called once per frame
    public override void Update()
    {
        // Any path that drives amount to zero or below ends the effect on the next frame.
        if (amount <= 0) RemoveEffect();
    }

    public override float EffectUpdate()
    {
        if (barrierFade > 0)
        {
            // The fade rounds up, so it removes at least 1 while amount is positive: 10 at 0.25
            // loses ceil(2.5) = 3, leaving 7.
            amount -= Mathf.Ceil(amount * barrierFade);

            if (amount <= 0)
            {
                RemoveEffect();
                return 0;
            }

            UpdateDisplay();
        }


        if (barrierDuration > 0)
        {
            // A duration of 2 survives one call at 1 and is removed on the next.
            barrierDuration = barrierDuration - 1;

            if (barrierDuration <= 0)
            {
                RemoveEffect();
                return 0;
            }

            UpdateDisplay();
        }

        return 0;
    }

    public override float IncomingAttack(Character attacker, float dmg, ElementType type)
    {
        // The return value is the negative of the damage absorbed.
        if (amount <= 0) return 0;

        if (!character) character = gameObject.GetComponent<Character>();
        if (!tab) tab = character.GetTab();

        int absorbed = 0;
        int effectedDmg = 0;

        // Damage over the pool empties it: a pool of 10 hit for 15 absorbs 10 and returns -10.
        if (dmg > amount)
        {
            effectedDmg = -(int)amount;
            absorbed = (int)amount;
            amount = 0;

            if (character && character.GetIsPlayer()) SetDisplay(false);
            if(isForcePsyker) PlaySound("event:/abilities/force_psyker/barrier_shatter");

        }
        // Runs after the branch above, so once the pool is emptied only zero damage reaches it. A
        // pool of 10 hit for 4 leaves 6 and returns -4.
        if (dmg <= amount)
        {
            if (isForcePsyker)
            {
                if (dmg == amount)
                    PlaySound("event:/abilities/force_psyker/barrier_shatter");
                else
                    PlaySound("event:/abilities/force_psyker/barrier_prison_hit");
            }

            effectedDmg = (int)-dmg;
            amount = amount - dmg;
            absorbed = (int)dmg;

            if (!tab) tab = character.GetTab();
            if (tab && refreshPhrase == string.Empty) StartCoroutine(tab.Shatter());

            UpdateDisplay();
        }


        // Only player casters are told how much was absorbed.
        if (caster && caster.GetIsPlayer())
        {
            caster.gameObject.SendMessage("iSM_FP_BarrierAbsorbed", absorbed, SendMessageOptions.DontRequireReceiver);

            if (!sl) sl = caster.gameObject.GetComponent<PASSIVE_SpiritLink>();
            if (sl) sl.BarrierAbsorbedDmg(this, absorbed, type);
        }

        return effectedDmg;
    }
}
