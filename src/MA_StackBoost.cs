/*
 * Gives a self-only combat ability a stat buff on its caster that grows in stacks. Execute plays
 * the cast sound and animation, then starts DoCastParticle after animTriggerTime, or leaves that
 * to CastEvent when useAnimTrigger is set. DoCastParticle spawns the cast particle, waits
 * castDelay, turns on isStacking and may add the first stack. While isStacking is on, the damage
 * hooks and UpdateCooldown add stacks through ApplyStack. ApplyStack swaps the tagged effect for a
 * new one that carries the summed amount. UpdateCooldown counts calls in internalDuration and
 * clears the stacks, effect and particle once that count passes effect_duration.
 */
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable] public class MA_StackBoost : MobAbility_Combat {
  /// <summary>
  /// Chooses which EFFECT_ component ApplyStack adds, and which type it reads the old amount and
  /// duration from.
  /// </summary>
  public MA_Boost.BoostType Boost; 
  public bool StackOn_Cast;
  public bool StackOn_TakeDamage;
  public bool StackOn_DealDamage;
  public bool StackOn_DealCrit;
  public bool StackOn_TakeCrit;
  public bool StackOn_Turn;

  public GameObject particle_cast;
  public GameObject particle_effect;
  public GameObject particle_stack;

  public bool doMessage;
  public bool useAnimTrigger;
  public float animTriggerTime;
  public float castDelay;
  public float completeDelay;

  /// <summary>
  /// Added once per stack. With the default .05 the first stack gives 0.05, the second finds the
  /// 0.05 effect and makes 0.10, the third 0.15.
  /// </summary>
  public float effect_amount; 
  public int effect_stackMax;
  public int effect_duration;
  public bool refreshOnStack;

  public string effect_name;
  public string effect_tag;
  public string effect_description;

  bool isStacking;
  GameObject casterParticle;
  public Effect effect;

  /// <summary>
  /// internalDuration counts UpdateCooldown calls since stacking began and is reset with stack.
  /// </summary>
  int stack;
  int internalDuration;

  public int castMax;
  /// <summary>
  /// Counts finished casts, so with castMax 1 the first cast leaves the ability not selectable.
  /// </summary>
  int castCount;

  public bool doEmbiggen;
  public float embiggenPercent;
  public float embiggenSpeed;
  public bool attachToEffect;

  /// <summary>
  /// The defaults give a damage boost that stacks on cast, up to five stacks of 5% each, with the
  /// duration refreshed on every stack.
  /// </summary>
  public MA_StackBoost () {
    Boost = MA_Boost.BoostType.Damage;
    StackOn_Cast = true;
    useAnimTrigger = true;
    effect_amount = .05f;
    effect_stackMax = 5;
    effect_duration = 5;
    refreshOnStack = true;
    effect_name = "Boost Stack";
    effect_tag = "BOOSTSTACK";
    effect_description = "Boosted more with every stack.";
    castMax = 1;
    embiggenPercent = 0.05f;
    embiggenSpeed = 1.0f;
    attachToEffect = true;
  }

  public override void SetStats () {
    TargetsOpponents = false;
    TargetsSelfOnly = true;
    TargetsAllAllies = false;
    TargetsAlly = false;
  }

  public override IEnumerator Execute()
  {
    if (doMessage) {
      CreateMobAbilityMessage (_caster.GetName () + " uses " + _abilityName , 1);
      yield return new WaitForSeconds (.4f);
    }

    PlayCastSound ();
    DoAbilityAnimation ();
    // In the trigger path, CastEvent starts DoCastParticle from the animation instead of this
    // timed wait.
    if( !useAnimTrigger ){
      yield return new WaitForSeconds (animTriggerTime);
      StartCoroutine (DoCastParticle ());
    }

    yield return new WaitForSeconds (completeDelay);
    castCount++; if (castCount >= castMax) NotSelectable = true;
    StartCoroutine (Complete (.1f));
  }

  public override bool CheckAvailability () {
    // stack counts the stacks applied since the cast and resets to zero when the buff ends.
    return stack < effect_stackMax;
  }

  /// <summary>
  /// All four damage hooks ignore their argument. They add a stack only while stacking is on and
  /// their own StackOn_ flag is set.
  /// </summary>
  public virtual void  SM_TookDamage (int d)
  {
    if (!isStacking) return;
    if (StackOn_TakeDamage) ApplyStack ();
  }

  public virtual void  SM_CausedDamage (int d)
  {
    if (!isStacking) return;
    if (StackOn_DealDamage) ApplyStack ();
  }

  public virtual void  SM_CriticalDamage (Character c)
  {
    if (!isStacking) return;
    if (StackOn_DealCrit) ApplyStack ();
  }

  public virtual void SM_WasCrit (int d) {
    if (!isStacking) return;
    if (StackOn_TakeCrit) ApplyStack ();
  }

  void ApplyStack () {
    if (stack >= effect_stackMax) return;
    // Looks up the current buff by tag among the caster's Effect components; the first match wins.
    Effect[] effs = _caster.gameObject.GetComponentsInChildren <Effect> ();
    Effect e = null;
    foreach (Effect ef in effs) {
      if (ef.internal_name == effect_tag) {
        e = ef;
        Debug.Log ("Found exsisting: " + ef.internal_name);
        break;
      }
    }
    
    float curAmount = 0;
    int curDuration = 0;

    // Reads the old amount and duration before removing the effect, so the new single effect holds
    // the running total.
    if (e && stack < effect_stackMax) {
      switch (Boost) {
        case MA_Boost.BoostType.Hit:
          curAmount = (e as EFFECT_ModHitChance).amount;
          curDuration = (e as EFFECT_ModHitChance).duration;  
          break;
        case MA_Boost.BoostType.Dodge: 
          curAmount = (e as EFFECT_ModDodge).amount;
          curDuration = (e as EFFECT_ModDodge).duration;
          break;
        case MA_Boost.BoostType.Crit:
          curAmount = (e as EFFECT_ModCrit).amount;
          curDuration = (e as EFFECT_ModCrit).duration;
          break;
        case MA_Boost.BoostType.Damage: 
          curAmount = (e as EFFECT_ModDamageCaused).amount;
          curDuration = (e as EFFECT_ModDamageCaused).duration;
          break;
        case MA_Boost.BoostType.DamageReduction:
          curAmount = (e as EFFECT_ModDamageTaken).amount;
          curDuration = (e as EFFECT_ModDamageTaken).duration;
          break;
      }

      e.RemoveEffect ();

      if (particle_stack) {
        GameObject particleStack = Instantiate (particle_stack, _caster.myHitFx.transform.position, Quaternion.identity);
        particleStack.transform.position = _caster.myHitFx.transform.position;
      }
    }
    
		// A new component is added on every stack, so the effect field always refers to the latest
		// one.
		switch (Boost)
    {
      case MA_Boost.BoostType.Hit:
        effect = _caster.gameObject.AddComponent <EFFECT_ModHitChance>();
        break;

      case MA_Boost.BoostType.Dodge:
        effect = _caster.gameObject.AddComponent <EFFECT_ModDodge>();
        break;

      case MA_Boost.BoostType.Crit:
        effect = _caster.gameObject.AddComponent <EFFECT_ModCrit>();
        break;

      case MA_Boost.BoostType.Damage:
        effect = _caster.gameObject.AddComponent <EFFECT_ModDamageCaused>();
        break;

      case MA_Boost.BoostType.DamageReduction:
        effect = _caster.gameObject.AddComponent <EFFECT_ModDamageTaken>();	
      break;
    }

    // When refresh is off the old remaining duration carries over, and on the first stack the full
    // duration is used.
    if (refreshOnStack) effect.Init (_caster, _caster, curAmount + effect_amount, effect_duration);
    else effect.Init (_caster, _caster, curAmount + effect_amount, e ? curDuration : effect_duration);
    effect.display_name = effect_name;
    effect.internal_name = effect_tag;
    // Replaces {AMO%} with the rounded percent, so an amount of 0.15 gives "15%". The default
    // description has no placeholder and stays as it is.
    effect.display_description = effect_description.Replace ("{AMO%}", Mathf.Round (effect.amount * 100) + "%");

    // Each stack adds another ScaleOverTime component. When attachToEffect is set, it is handed to
    // the new effect.
    if (doEmbiggen) {
      ScaleOverTime embiggen = _caster.gameObject.AddComponent <ScaleOverTime> ();
      embiggen.percent = embiggenPercent;
      embiggen.scaleSpeed = embiggenSpeed;
      if (attachToEffect) effect.AddScaleOverTime (embiggen);
    }

    if (particle_effect) effect.SpawnParticle (particle_effect);
    stack++;
  }

  public override void UpdateCooldown () {
    // Lowers the cooldown by one per call and keeps it from going below zero.
    if (cooldown_current >= 1) cooldown_current--;
    if (cooldown_current < 0) cooldown_current = 0;

    if (isStacking) {
      internalDuration++;
      // With effect_duration 5, the sixth call pushes the count to 6 and ends the buff.
      if (internalDuration > effect_duration) {
        stack = 0; 
        internalDuration = 0;
        isStacking = false;
        // Only the latest effect is removed here, because ApplyStack already removed the earlier
        // ones.
        if (effect) effect.RemoveEffect ();
        if (casterParticle) {
          GameObject yep = casterParticle;
          Destroy (yep);
        }
      }
      else if (StackOn_Turn) ApplyStack ();
    }
  }

  /// <summary>
  /// Destroys any earlier cast particle so only one stays on the caster. The castDelay wait happens
  /// only when particle_cast is set.
  /// </summary>
  IEnumerator DoCastParticle () {
    if (particle_cast) {
      if (casterParticle) {
        GameObject oldParticle = casterParticle;
        Destroy (oldParticle);
      }
      casterParticle = Instantiate (particle_cast, _caster.myHitFx.transform.position, Quaternion.identity);
      casterParticle.transform.position = _caster.myHitFx.transform.position;
      yield return new WaitForSeconds (castDelay);
    }
    isStacking = true;
    if (StackOn_Cast) ApplyStack ();
  }

  /// <summary>
  /// Runs from the animation event and does nothing unless the trigger path is chosen and the
  /// ability is active.
  /// </summary>
  public override void CastEvent () {
    if (!useAnimTrigger) return;
		if (!IsActive) return;
    StartCoroutine (DoCastParticle ());
  }
}
