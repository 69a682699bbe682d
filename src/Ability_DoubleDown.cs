/*
 * A Smuggler combat ability charges credits based on how many credits were paid into it during the
 * fight, and deals random damage up to a ceiling that grows with a stack counter. CombatStart
 * finds the Smuggler caster and gives a PASSIVE_AnteUp component this ability and the rank. AnteUp
 * and DoublingDown then build up creds and stack. SetCost turns creds into a price that
 * RequirementsAreMet and GetTooltip compare with the player's credits. Execute charges that price,
 * plays effects, optionally heals an ally, rolls damage and then resets both counters.
 */
using System;
using UnityEngine;

[Serializable]
public class Ability_DoubleDown : Ability
{
    PASSIVE_AnteUp _passiveEffect;

    /// <summary>
    /// Fraction of accumulated creds charged as the price; set per rank by SetLeveledStats.
    /// </summary>
    float credMod;
    int credCost;
    /// <summary>
    /// Credits gathered through AnteUp since the last reset; the base for SetCost.
    /// </summary>
    int creds;
    /// <summary>
    /// Regeneration fraction passed to ApplyRegen; only the constructor sets it, so it stays 0.1 at
    /// every rank.
    /// </summary>
    float heal;
    float dmgBoost;
    /// <summary>
    /// Number of boosts; each adds dmgBoost to the damage multiplier.
    /// </summary>
    int stack;

    public Ability_DoubleDown()
    {
        credMod = 0.5f;
        heal = 0.1f;
        dmgBoost = 0.5f;
    }

    public GameObject p_dd;

    public override void Init()
    {
        _name = "Double Down";
        _cooldown = 4;

        _dmgMod = 1f;
        _tuMod = 1.5f;
        _useReqMetText = "Requires Credits";

        SetLeveledStats(PointsInvested());
    }

    public override void SetLeveledStats(int points)
    {
        // Ranks 0 and 1 share values. Any other point count leaves the previous values unchanged.
        switch (points)
        {
            case 0:
            case 1:
                credMod = 1.0f;
                _dmgMod = 2.0f;
                dmgBoost = 0.5f;
                break;
            case 2:
                credMod = 0.75f;
                _dmgMod = 2.5f;
                dmgBoost = 0.75f;
                break;
            case 3:
                credMod = 0.5f;
                _dmgMod = 3.0f;
                dmgBoost = 1.0f;
                break;
        }
    }

    public override void CombatStart()
    {
        bool alive = true;

        // Returning here skips the caster lookup and leaves creds and stack as they were.
        if (PointsInvested() <= 0) return;

        if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();

        _caster = null;
        Character[] playerArray;

        if (CombatManagerScript)
        {
            playerArray = CombatManagerScript.GetPlayerArray();

            foreach (Character player in playerArray)
            {
                // The first Smuggler found becomes the caster; any later ones are ignored.
                if (player && (player as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.Smuggler)
                {
                    _caster = player;
                    break;
                }
            }
        }

        // The passive is only attached for a living caster, but creds and stack below are reset
        // either way.
        if (_caster && _caster.GetIsAlive() == alive)
        {
            _passiveEffect = _caster.gameObject.GetComponent<PASSIVE_AnteUp>();
            if (!_passiveEffect) _passiveEffect = _caster.gameObject.AddComponent<PASSIVE_AnteUp>();
            _passiveEffect.referenceB = this;
            _passiveEffect.levelB = PointsInvested();
        }

        creds = 0;
        stack = 0;
    }

    public virtual void AnteUp(int c)
    {
        if (!_caster) return;
        // Credits reported while the caster is missing or dead are dropped.
        if (!_caster.GetIsAlive()) return;
        creds += c;
    }

    public virtual void DoublingDown(bool s)
    {
        // A true call always adds a stack; a false call adds one only from rank two up.
        if (s) stack++;
        else if (PointsInvested() >= 2) stack++;
    }

    int SetCost()
    {
        // The price is truncated, then raised to a floor of 2. For example, creds 9 at credMod
        // 0.75 gives 6.75, which becomes 6; creds 0 gives 0, which becomes 2.
        credCost = (int)(creds * credMod);
        if (credCost < 2) credCost = 2;
        return credCost;
    }

    public override string GetDescriptiveText()
    {
        string descriptionText = string.Empty;

        descriptionText += "Pay " + lC + (Mathf.Round(credMod * 100)) + "%" + lCe + " of " + credsWord + " spent to Double Down on the action and ";

        descriptionText += "deal " + lC + "0 - " + (Mathf.Round(_dmgMod * 100)) + "%" + lCe + " weapon damage. ";

        descriptionText += "Each ";

        if (PointsInvested() >= 2) descriptionText += "use of";
        else descriptionText += "success with";

        descriptionText += " Mug, Coin Toss or Roulette boosts max damage by " + lC + (Mathf.Round(dmgBoost * 100)) + "%" + lCe + " weapon damage.";

        descriptionText += "\n\nAfter use, the damage boost and cred cost reset. ";

        if (PointsInvested() >= 3) descriptionText += "Double Down applies " + regenWord + " to your ally with the lowest health, healing at the start of their turn for " + lC + (Mathf.Round(heal * 100)) + "%" + lCe + " health.";

        return descriptionText;
    }

    public override string GetMenuText()
    {
        string menuText = GetDescriptiveText();

        // Previews are shown only for ranks not yet reached.
        if (PointsInvested() < 1) menuText += "\n" + _rankTwoTextPreview + lG + "Mug, Coin Toss or Roulette fails also boost damage." + lCe;
        if (PointsInvested() < 3) menuText += "\n" + _rankThreeTextPreview + lG + "Double Down applies Regeneration to your ally with the lowest health, healing at the start of their turn for " + (Mathf.Round(heal * 100)) + "% health." + lCe;

        return menuText;
    }

    public override string GetMenuText_NextLevel()
    {
        string descriptionText = string.Empty;

        descriptionText += "Pay " + lC + (Mathf.Round(credMod * 100)) + "%" + lCe + " of creds spent to ";

        descriptionText += "deal " + lC + "0 - " + (Mathf.Round(_dmgMod * 100)) + "%" + lCe + " weapon damage.\n";

        descriptionText += "Mug, Coin Toss and Roulette boost damage " + lC + (Mathf.Round(dmgBoost * 100)) + "%" + lCe + ".";

        if(PointsInvested()==1) descriptionText += "\n" + _rankTwoText + lC + "Mug, Coin Toss or Roulette fails also boost damage." + lCe;
        if (PointsInvested() == 2) descriptionText += "\n" + _rankThreeText + lC + "Double Down applies Regeneration to your ally with the lowest health, healing at the start of their turn for " + (Mathf.Round(heal * 100)) + "% health." + lCe;

        return descriptionText;
    }

    public override int GetTuCost()
    {
        // Rounds to a multiple of five before adding the caster modifier. For example, TUCost 20
        // with _tuMod 1.5 gives 4 * 1.5 = 6, then 6 * 5 = 30, plus _casterTuMod.
        int tuCost = (int)((Mathf.Round((_casterWeapon.TUCost / 5) * _tuMod) * 5) + _casterTuMod);

        if (tuCost < 5) tuCost = 5;

        return tuCost;
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        // Refreshes credCost so the tooltip and coin display match the current creds.
        SetCost();
        int tuCost = GetTuCost();

        dmgMin = 0;
        dmgMax = _casterWeapon.DamageMax;
        // For example, DamageMax 10, _dmgMod 2.5, stack 2 and dmgBoost 0.75 give 10 * 4 = 40; a
        // _casterDmgMod of 0.2 then gives 48.
        dmgMax *= _dmgMod + (stack * dmgBoost);
        dmgMax = dmgMax + (dmgMax * _casterDmgMod);


        tooltip.text_TU.text = tuCost + " Time Units";
        tooltip.text_title.text = _name;

        tooltip.text_damage.text = "0 - " + (Mathf.Round(dmgMax)).ToString();

        tooltip.text_special.text = "Pay " + credCost + " credits to deal 0 to " + Mathf.Round((_dmgMod + (stack * dmgBoost)) * 100) + "% weapon damage.\n";

        tooltip.text_special.text += "Each ";

        if (PointsInvested() >= 2) tooltip.text_special.text += "use of";
        else tooltip.text_special.text += "success from";

        tooltip.text_special.text += " Mug, Coin Toss or Roulette boosts damage.";

        tooltip.ShowCoinCost(credCost);

        tooltipCreated = tooltip;

        int playerCreds = Storyteller.GetPlayerCredits();

        // Too few credits flags the failure text, but the tooltip is still built and the TU cost
        // is still returned.
        if (playerCreds < credCost)
        {
            AbilityFail(_useReqMetText);
        }

        CombatTargetingScript.CreateElipse(_target, false);

        return tuCost;
    }

    public override bool RequirementsAreMet(Character caster, Character target)
    {
        SetCost();
        int playerCreds = Storyteller.GetPlayerCredits();

        // The owner is taken from the first caster checked and kept afterwards.
        if (!_owner) _owner = caster;

        int playerCredits;
        // True exactly when the player's credits reach the price.
        if (playerCreds < credCost) playerCredits = 0;
        else playerCredits = 1;
        return playerCredits != 0;
    }

    public override System.Collections.IEnumerator Execute()
    {
        // Uses credCost as last computed by SetCost in the tooltip or requirement check. The same
        // amount is then reported to the caster's passive together with this ability.
        Storyteller.AlterPlayerCredits(credCost);
        PASSIVE_AnteUp passiveEffect = _caster.gameObject.GetComponent<PASSIVE_AnteUp>();
        if (passiveEffect) passiveEffect.AnteUp(credCost, this);

        DoShout();

        yield return new WaitForSeconds(1f);

        DoChromaEffect();

        GameObject fx = Instantiate(p_dd, _target.myHitFx.transform.position, Quaternion.identity);

        fx.GetComponent<FollowTransform>().targetTransform = _target.myHitFx.transform;
        // Particle emission scales with the price: a cost of 6 gives a rate of 60.
        fx.GetComponentInChildren<ParticleSystem>().emissionRate = credCost * 10;

        // Reparenting can change the scale, so it is set back to one afterwards.
        fx.transform.parent = CombatManagerScript.BattleBox.transform;
        fx.transform.localScale = Vector3.one;

        PlaySound("event:/abilities/smuggler/coinsplosion");

        fx.SetActive(true);

        // At rank three the heal lands before the damage roll.
        if (PointsInvested() >= 3) HealAlly();

        yield return new WaitForSeconds(0.5f);

        dmgMin = 0;
        dmgMax = _casterWeapon.DamageMax;
        dmgMax *= _dmgMod + (stack * dmgBoost);
        // The roll is rounded before the caster modifier is applied, so the final damage can be
        // fractional. The tooltip instead applies the modifier to the unrounded maximum.
        float damage = Mathf.Round(UnityEngine.Random.Range(dmgMin, dmgMax));
        damage = damage + (damage * _casterDmgMod);

        InflictDamage(_target, _caster, (float)damage, true, true, true);

        // After the reset the next price falls to the floor of 2 until more creds come in.
        creds = 0;
        stack = 0;

        Complete(0.1f);
    }

    /// <summary>
    /// Picks the living, injured player with the lowest current health. Because the comparison is
    /// strict, ties keep the earlier one. Only if no player qualifies is the player-and-NPC array
    /// searched with the same rule.
    /// </summary>
    void HealAlly()
    {
        Character[] playerArray = CombatManager.GetInstance().GetPlayerArray();
        Character healTarget = null;

        foreach (Character player in playerArray)
        {
            if (player && player.GetIsAlive() && !(player.GetHealth() >= player.GetMaxHealth()))
                if (!healTarget) healTarget = player;
                else if (!(player.GetHealth() >= healTarget.GetHealth()))
                    healTarget = player;
        }

        if (!healTarget)
        {
            playerArray = CombatManager.GetInstance().GetPlayerAndNpcArray();

            foreach (Character player in playerArray)
            {
                if (player && player.GetIsAlive() && !(player.GetHealth() >= player.GetMaxHealth()))
                    if (!healTarget)
                    {
                        healTarget = player;
                        Debug.Log("+NPC : INITIAL lowest health character set to " + healTarget.GetName() + " with " + healTarget.GetHealth() + " hp");
                    }
                    else if (!(player.GetHealth() >= healTarget.GetHealth()))
                    {
                        healTarget = player;
                        Debug.Log("+NPC : LOWER " + healTarget.GetName() + " with " + healTarget.GetHealth() + " hp");
                    }
            }
        }



        // If nobody is below max health, no regeneration is applied.
        if (healTarget) ApplyRegen(healTarget, _caster, heal);
    }

}
