/// <summary>
/// Runs a two-phase strafe ability for Bolty. In phase 1, a use spends junk, moves to phase 2 and
/// then rolls for a malfunction. In phase 2, a use only rolls for a malfunction. GetTooltip and
/// RequirementsAreMet fetch the junk and summon components from the caster on first need, then gate
/// use on the junk count (phase 1 only) and on BoltyCheck; Autoroboto mode skips both checks.
/// Execute makes Bolty the caster and starts coroutines: a malfunction sets phase back to 1,
/// refunds junk and tries to stun a random mob and Bolty, and any other result sweeps the occupied
/// mob slots in one of two orders. CombatStart and BoltyDied also set phase back to 1, and
/// BoltyDied refunds junk only when it happens in phase 2.
/// </summary>
[System.Serializable]
public class Ability_GunArm_Bolty : Ability {
    
    /// <summary>
    /// Summon passive taken from the caster on the first tooltip or requirement check; BoltyCheck
    /// forwards to it, so it must be fetched before BoltyCheck runs.
    /// </summary>
    private PASSIVE_SummonBolty boltyEffect;
    
    /// <summary>
    /// Junk spent on a phase-1 activation and refunded on a malfunction or when Bolty dies in phase
    /// 2.
    /// </summary>
    private int _junkCost;
    
    /// <summary>
    /// Refreshed from junkScript.GetJunk() on each tooltip or requirement check, and compared with
    /// _junkCost only while phase is 1.
    /// </summary>
    public int junkCount;
    
    public PASSIVE_EngineerJunk junkScript;
    
    private float dmgNerf;
    
    /// <summary>
    /// Percent chance per use that Strafe malfunctions, set by SetLeveledStats to 20, 15 or 10.
    /// </summary>
    private int malfunction;
    
    /// <summary>
    /// Stun length in Time Units given to both the target and Bolty when a malfunction hit lands.
    /// </summary>
    private int malStun;
    
    private string _useReqMetText_a;
    
    /// <summary>
    /// 1 means the next use pays junk and activates; 2 means Strafe is active and further uses skip
    /// the cost.
    /// </summary>
    private int phase;
    
    public UnityEngine.GameObject bL;
    
    public UnityEngine.GameObject bR;
    
    public UnityEngine.GameObject ohB;
    
    /// <summary>
    /// When true, the junk and Bolty checks are skipped, Execute goes straight to the malfunction
    /// roll without touching phase, and no junk is spent or refunded.
    /// </summary>
    public bool Autoroboto;
    
    public Ability_GunArm_Bolty() {
        this._junkCost = 2;
        this.dmgNerf = 0.1f;
        this.malStun = 50;
        this._useReqMetText_a = "Requires Bolty active";
        this.phase = 1;
    }
    
    public override void SetAutoroboto(bool on) {
        this.Autoroboto = on;
    }
    
    public override void Init() {
        this._name = "Strafe";
        this._cooldown = 3;
        this._dmgMod = 1f;
        this._tuMod = 0.5f;
        // SetLeveledStats runs after _dmgMod is set to 1f, so the rank value (0.4 to 0.5) replaces
        // it.
        this.SetLeveledStats(this.PointsInvested());
        // Uses the constructor's _junkCost, so with 2 this reads "Costs 2 ", then jigaWord, then "
        // to activate".
        this._useReqMetText = (((("Costs " + this._junkCost) + " ") + this.jigaWord) + " to activate");
    }
    
    public override void CombatStart() {
        this.phase = 1;
    }
    
    public override void RefreshDisplay() {
        // Any phase other than 1 or 2 leaves the name and icon as they were.
        if ((this.phase == 1)) {
            this._name = "Activate: Strafe";
            this._iconSprite = this._defaultSprite;
        }
        if ((this.phase == 2)) {
            this._name = "Strafe";
            this._iconSprite = this._iconSpriteAlt;
        }
    }
    
    public override void SetLeveledStats(int points) {
        // 0 and 1 points share rank-one values; a count outside 0 to 3 keeps whatever values were
        // set before.
        switch (points) {
            case 0:
            case 1:
                {
                    this._dmgMod = 0.4f;
                    this.malfunction = 20;
                    break;
                }
            case 2:
                {
                    this._dmgMod = 0.45f;
                    this.malfunction = 15;
                    break;
                }
            case 3:
                {
                    this._dmgMod = 0.5f;
                    this.malfunction = 10;
                    break;
                }
        }
    }
    
    public override string GetDescriptiveText() {
        return this.GetMenuText();
    }
    
    public override string GetMenuText() {
        string text = string.Empty;
        text = (text + (((("Use " + this._junkCost) + " ") + this.jigaWord) + " to activate Bolty\'s Strafe feature and "));
        // _dmgMod is shown as a rounded percent, e.g. 0.45 becomes 45.
        text = (text + ((((("deal " + this.lC) + UnityEngine.Mathf.Round((this._dmgMod * 100))) + "%") + this.lCe) + " weapon damage to each enemy"));
        // Rank branches are exclusive: rank 3 describes taunt plus blind, rank 2 blind on crit
        // only, and below that the sentence just ends.
        if ((this.PointsInvested() >= 3)) {
            text = (text + ((((((((((((" and " + this.tauntWord) + " damaged enemies. Crits ") + this.blindWord) + ", reducing hit chance ") + this.lC) + this.blindAmount) + "%") + this.lCe) + " for ") + this.blindDuration) + " turns.")));
        } else {
            if ((this.PointsInvested() >= 2)) {
                text = (text + (((((((((((" and on crit, " + this.blindWord) + " the target to reduce hit chance ") + this.lC) + this.blindAmount) + "%") + this.lCe) + " for ") + this.blindDuration) + " turns."))));
            } else {
                text = (text + ".");
            }
        }
        text = (text + "\n\n");
        text = (((text + this.oC + "Malfunction chance : " + this.malfunction + "%" + this.lCe + "."))+ "\n");
        text = (text + "On malfunction, Bolty collides with a random enemy, ");
        text = (text + ((("Stunning both himself and the target for " + this.malStun) + " Time Units and resetting Strafe.")));
        if ((this.PointsInvested() >= 3)) {
            text = (text + ((("\n" + this.tauntText))));
        }
        // Previews are added for ranks not yet reached: at 0 points both appear, at 1 point only
        // the rank-three line.
        if ((this.PointsInvested() < 1)) {
            text = (text + ((((((("\n" + this._rankTwoTextPreview) + this.lG) + "Strafe crits Blind, reducing hit chance ") + this.blindAmount) + "%.") + this.lCe)));
        }
        if ((this.PointsInvested() < 2)) {
            text = (text + ((((("\n" + this._rankThreeTextPreview) + this.lG) + "Strafe Taunts damaged enemies for 1 turn.") + this.lCe)));
        }
        return text;
    }
    
    public override string GetMenuText_NextLevel() {
        string text = string.Empty;
        // Built from the current _dmgMod and malfunction values; rank text is added only when
        // exactly 1 or 2 points are invested.
        text = (text + ((((((((("Deals " + this.lC) + UnityEngine.Mathf.Round((this._dmgMod * 100))) + "%") + this.lCe) + " weapon damage to each target.\n"))))));
        text = (text + (((((("Malfunction chance reduced to " + this.lC) + this.malfunction) + "%") + this.lCe) + ".")));
        if ((this.PointsInvested() == 1)) {
            text = (text + (((((("\n" + this._rankTwoText) + this.lC) + "Strafe crits Blind, reducing hit chance ") + this.blindAmount) + "%.") + this.lCe));
        }
        if ((this.PointsInvested() == 2)) {
            text = (text + ((((((("\n" + this._rankThreeText) + this.lC) + "Strafe Taunts damaged enemies for 1 turn.") + this.lCe)))));
        }
        return text;
    }
    
    public override int GetTuCost(float mod) {
        // Scales the weapon cost, rounds it to a multiple of 5 and then adds the caster's
        // modifier, e.g. TUCost 20 with mod 0.5 gives 20/5=4, 4*0.5=2, 2*5=10, plus _casterTuMod.
        int tuCost = ((int)((((UnityEngine.Mathf.Round(((this._casterWeapon.TUCost / 5) * mod)) * 5) + this._casterTuMod))));
        // Whatever the modifiers, the cost never drops below 5.
        if ((tuCost < 5)) {
            tuCost = 5;
        }
        return tuCost;
    }
    
    public override void BoltyDied() {
        // Junk comes back only if Bolty dies while Strafe is active outside Autoroboto; phase is
        // then set to 1, so the next use pays again.
        if (((this.phase == 2) && (!this.Autoroboto))) {
            this.junkScript.RegenJunk(this._junkCost);
        }
        this.phase = 1;
    }
    
    public override bool BoltyCheck() {
        return this.boltyEffect.BoltyCheck();
    }
    
    public override int GetTooltip(FloatingTooltipController tooltip) {
        int tuCost = this.GetTuCost(this._tuMod);
        // In Autoroboto mode the components are not fetched, so junkScript and boltyEffect may
        // still be unset here.
        if ((!this.Autoroboto)) {
            if ((!this.junkScript)) {
                this.junkScript = this._caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
            }
            this.junkCount = this.junkScript.GetJunk();
            if ((!this.boltyEffect)) {
                this.boltyEffect = this._caster.gameObject.GetComponent<PASSIVE_SummonBolty>();
                this.boltyEffect.GA = this;
            }
        }
        this.CalculateDamageRange(this._dmgMod);
        this.hC = this.GetHitChance();
        string hitString = this.GetHitString(this.hC);
        tooltip.text_TU.text = (tuCost + " Time Units");
        tooltip.text_title.text = this._name;
        this.tooltipCreated = tooltip;
        // Below rank 2 text_special is not assigned, so the malfunction lines are appended to
        // whatever the field already holds.
        if ((this.PointsInvested() >= 3)) {
            tooltip.text_special.text = "Taunt all enemies to attack Bolty and Blind on crit.";
        } else {
            if ((this.PointsInvested() >= 2)) {
                tooltip.text_special.text = "Critical hits Blind the target.";
            }
        }
        // Junk cost is shown only while an activation is still needed.
        if ((this.phase == 1)) {
            tooltip.ShowJunkCost(this._junkCost);
        }
        tooltip.text_special.text = (tooltip.text_special.text + ((((((((((("\nStrafe malfunction chance : " + this.oC) + this.malfunction) + "%") + this.lCe) + ".\n"))))))));
        tooltip.text_special.text = (tooltip.text_special.text + "Malfunction : Stun a random enemy and reset.");
        tooltip.text_damage.text = (UnityEngine.Mathf.Round(this.dmgMin) + " - " + UnityEngine.Mathf.Round(this.dmgMax));
        tooltip.SetDamageHeader("DAMAGE PER TARGET");
        tooltip.text_hit.text = hitString;
        // Both failures can be reported in one call: junk short in phase 1, and Bolty not present.
        if ((!this.Autoroboto)) {
            if ((this.phase == 1)) {
                if ((this.junkCount < this._junkCost)) {
                    this.AbilityFail(this._useReqMetText);
                }
            }
            if ((!this.BoltyCheck())) {
                this.AbilityFail(this._useReqMetText_a);
            }
        }
        // The preview targets every mob; the real target list is rebuilt in slot order when the
        // attack runs.
        this.TargetAllMobs();
        return tuCost;
    }
    
    public override bool RequirementsAreMet(Character caster, Character target) {
        // Refreshes first so the label and icon match the current phase even when the check fails.
        this.RefreshDisplay();
        // In Autoroboto mode this returns true without fetching either component.
        if ((!this.Autoroboto)) {
            if ((!this.boltyEffect)) {
                this.boltyEffect = caster.gameObject.GetComponent<PASSIVE_SummonBolty>();
                this.boltyEffect.GA = this;
            }
            if ((!this.junkScript)) {
                this.junkScript = caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
            }
            this.junkCount = this.junkScript.GetJunk();
            if ((!this.Autoroboto)) {
                if ((this.phase == 1)) {
                    if ((this.junkCount < this._junkCost)) {
                        return false;
                    }
                }
            }
            if ((!this.BoltyCheck())) {
                return false;
            }
        }
        return true;
    }
    
    public override System.Collections.IEnumerator Execute() {
        // From here on, hit checks, stuns and damage use Bolty as the source, while
        // TrackDamageSpecial credits EFFECT_Bolty's GetMaster().
        this._caster = EFFECT_Bolty.GetInstance().GetBolty();
        if ((this.Autoroboto == true)) {
            this.StartCoroutine(this.MalfunctionCheck());
        } else {
            switch (this.phase) {
                case 1:
                    {
                        this.StartCoroutine(this.Unlock_GunArm());
                        break;
                    }
                case 2:
                    {
                        this.StartCoroutine(this.MalfunctionCheck());
                        break;
                    }
            }
        }
        // Returns at once; the attack continues in the started coroutines, and each path ends by
        // calling Complete.
        return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
    }
    
    public override void CombatOver() {
        // Base cleanup runs first, then Init restores stats and text; phase is not changed here,
        // since CombatStart resets it.
        base.CombatOver();
        this.Init();
        this.RefreshDisplay();
    }
    
    private System.Collections.IEnumerator MalfunctionCheck() {
        // The integer overload excludes the upper bound, so rolls run 1 to 99 and a malfunction of
        // 20 triggers on 20 of those 99 values.
        int roll = UnityEngine.Random.Range(1, 100);
        if ((roll <= this.malfunction)) {
            this.CreateMessage("Strafe has malfunctioned! ", 1);
            this.PlaySound("event:/abilities/engineer/bolty_malfunction");
            // The target is picked and phase set to 1 before any delay, so the next use pays junk
            // again.
            this._target = this.CombatManagerScript.GetRandomMob();
            this.phase = 1;
            yield return new UnityEngine.WaitForSeconds(1f);
            // The second message shows only if a mob was found; DoMalfunctionParticle checks the
            // target again.
            if (this._target) {
                this.CreateMessage("Bolty is out of control!", 2);
                yield return new UnityEngine.WaitForSeconds(0.5f);
            }
            this.StartCoroutine(this.DoMalfunctionParticle());
            // The junk spent to activate is refunded because phase has gone back to 1.
            if ((!this.Autoroboto)) {
                this.junkScript.RegenJunk(this._junkCost);
            }
        }
        else {
            this.StartCoroutine(this.DoAttackParticle());
        }
    }
    
    public virtual System.Collections.IEnumerator Unlock_GunArm() {
        // Phase 2 is set and junk spent, then the same malfunction roll as a phase-2 use follows,
        // so activating also attacks.
        this.phase = 2;
        if ((!this.Autoroboto)) {
            this.junkScript.SM_LoseJunk(this._junkCost);
        }
        yield return new UnityEngine.WaitForSeconds(0.5f);
        this.StartCoroutine(this.MalfunctionCheck());
    }
    
    private System.Collections.IEnumerator DoMalfunctionParticle() {
        const bool m = true;
        // Without a live mob target nothing is spawned or rolled, and the routine goes straight to
        // Complete.
        if (this._target && (this._target.GetIsMob() == m)) {
            this.PlaySound("event:/abilities/engineer/bolty_rktelbow_atk");
            UnityEngine.GameObject ohBolty = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(this.ohB, new UnityEngine.Vector3(0, 0, 0), UnityEngine.Quaternion.identity);
            ohBolty.GetComponent<FollowTransform>().targetTransform = this._target.myHitFx.transform;
            // A roll from 0 to 99 that is 50 or less (51 of 100 values) mirrors the effect by
            // setting its x scale to -1.
            if ((UnityEngine.Random.Range(0, 100) <= 50)) {
                int flippedX = -1;
                UnityEngine.Vector3 vector = ohBolty.transform.localScale;
                vector.x = flippedX;
                ohBolty.transform.localScale = vector;
            }
            yield return new UnityEngine.WaitForSeconds(0.5f);
            // On a hit both the target and Bolty get an EFFECT_Stun of malStun; on a miss only the
            // MISS popup appears and Bolty is not stunned.
            if ((this.CombatManagerScript.HitCheck(this._caster, this._target, this._hitMod) == m)) {
                this.PlaySound("event:/abilities/engineer/bolty_rktelbow_hit");
                EFFECT_Stun effect = this._target.gameObject.AddComponent<EFFECT_Stun>();
                effect.Init(this._target, this._caster, this.malStun);
                effect = this._caster.gameObject.AddComponent<EFFECT_Stun>();
                effect.Init(this._caster, this._caster, this.malStun);
                this.DoScreenShake(0.03f, 1);
            }
            else {
                this.CombatManagerScript.CreatePopUpMessageFloating(this._target, "MISS");
            }
        }
        this.Complete(0.5f);
    }
    
    public virtual System.Collections.IEnumerator DoAttackParticle() {
        const bool m = true;
        UnityEngine.GameObject bullets = null;
        // Direction is picked with the same 51-in-100 roll: bL with side 0 and the left sweep, or
        // bR with side 1 and the right sweep.
        if ((UnityEngine.Random.Range(0, 100) <= 50)) {
            bullets = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(this.bL, new UnityEngine.Vector3(0, 0, 0), UnityEngine.Quaternion.identity);
            this.PlayPositionalFMODEvent("event:/abilities/engineer/bolty_strafe", null, "side", 0f);
            this.MobsLeftToRight();
            this.DoChromaEffect(0);
        }
        else {
            bullets = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(this.bR, new UnityEngine.Vector3(0, 0, 0), UnityEngine.Quaternion.identity);
            this.PlayPositionalFMODEvent("event:/abilities/engineer/bolty_strafe", null, "side", 1f);
            this.MobsRightToLeft();
            this.DoChromaEffect(1);
        }
        bool isSingleTarget = false;
        // Counted after the slot list is built; only a lone target also takes ApplyShieldDamage on
        // a hit.
        if ((this._targets.Count == 1)) {
            isSingleTarget = true;
        }
        yield return new UnityEngine.WaitForSeconds(0.2f);
        // Each entry is coerced to Character; null or destroyed entries are skipped but still cost
        // the 0.1 second wait.
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this._targets);
        while (enumerator.MoveNext()) {
            object current = enumerator.Current;
            if ((!(current is Character))) {
                current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Character));
            }
            Character character = ((Character)(current));
            if (character) {
                this._target = character;
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, character);
                if ((this._target.GetIsAlive() == m)) {
                    this._completeDelay = 0;
                    // The range is reset from the weapon for each target, overwriting the values
                    // CalculateDamageRange set for the tooltip.
                    this.dmgMin = this._casterWeapon.DamageMin;
                    this.dmgMax = this._casterWeapon.DamageMax;
                    // E.g. a roll of 15, times _dmgMod 0.5 is 7.5, plus a caster mod of 0.2 gives
                    // 9; anything under 1 becomes 1.
                    float dmg = UnityEngine.Random.Range(this.dmgMin, this.dmgMax);
                    dmg = (dmg * this._dmgMod);
                    dmg = (dmg + (dmg * this._casterDmgMod));
                    if ((!(dmg >= 1))) {
                        dmg = 1;
                    }
                    // Taunt is added before the hit roll, so at rank 3 it applies whether or not
                    // the hit lands.
                    if ((this.PointsInvested() >= 3)) {
                        EFFECT_Taunt t = this._target.gameObject.AddComponent<EFFECT_Taunt>();
                        t.targets.Add(this._target);
                        t.caster = this._caster;
                        t.target = this._target;
                        t.duration = 1;
                        t.Init();
                    }
                    if ((this.CombatManagerScript.HitCheck(this._caster, this._target, this._hitMod) == m)) {
                        bool isCrit = this.InflictDamage(this._target, this._caster, dmg, true, true, true);
                        this.TrackDamageSpecial(EFFECT_Bolty.GetInstance().GetMaster(), dmg, isCrit, this._target);
                        // The blind is applied on a crit from rank 2 upward.
                        if (((isCrit == true) && (this.PointsInvested() >= 2))) {
                            this.ApplyBlind(this._target, this._caster);
                        }
                        if ((isSingleTarget == true)) {
                            this.ApplyShieldDamage(this._target);
                        }
                    }
                    else {
                        // The miss handler gets the rolled damage cut to an int.
                        this.DoAbility_Miss(this._target, ((int)(dmg)));
                    }
                }
            }
            yield return new UnityEngine.WaitForSeconds(0.1f);
        }
        this.Complete(0.1f);
    }
    
    private void MobsLeftToRight() {
        // Adds occupied slots in the order 4, 2, 0, 1, 3 and skips empty ones; MobsRightToLeft
        // uses the reverse order.
        this._targets = new System.Collections.Generic.List<Character>();
        if ((bool)(this.CombatManagerScript.GetMobInSlot(4))) {
            this._targets.Add(this.CombatManagerScript.GetMobInSlot(4));
        }
        if ((bool)(this.CombatManagerScript.GetMobInSlot(2))) {
            this._targets.Add(this.CombatManagerScript.GetMobInSlot(2));
        }
        if ((bool)(this.CombatManagerScript.GetMobInSlot(0))) {
            this._targets.Add(this.CombatManagerScript.GetMobInSlot(0));
        }
        if ((bool)(this.CombatManagerScript.GetMobInSlot(1))) {
            this._targets.Add(this.CombatManagerScript.GetMobInSlot(1));
        }
        if ((bool)(this.CombatManagerScript.GetMobInSlot(3))) {
            this._targets.Add(this.CombatManagerScript.GetMobInSlot(3));
        }
    }
    
    private void MobsRightToLeft() {
        // Rebuilds the list in the order 3, 1, 0, 2, 4, the mirror of MobsLeftToRight.
        this._targets = new System.Collections.Generic.List<Character>();
        if ((bool)(this.CombatManagerScript.GetMobInSlot(3))) {
            this._targets.Add(this.CombatManagerScript.GetMobInSlot(3));
        }
        if ((bool)(this.CombatManagerScript.GetMobInSlot(1))) {
            this._targets.Add(this.CombatManagerScript.GetMobInSlot(1));
        }
        if ((bool)(this.CombatManagerScript.GetMobInSlot(0))) {
            this._targets.Add(this.CombatManagerScript.GetMobInSlot(0));
        }
        if ((bool)(this.CombatManagerScript.GetMobInSlot(2))) {
            this._targets.Add(this.CombatManagerScript.GetMobInSlot(2));
        }
        if ((bool)(this.CombatManagerScript.GetMobInSlot(4))) {
            this._targets.Add(this.CombatManagerScript.GetMobInSlot(4));
        }
    }
}
