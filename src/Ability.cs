/*
 * Base Unity component for combat abilities. It snapshots caster and target stats, resolves weapon
 * attacks shot by shot with hit and crit rolls, sends damage into Character.TakeDamage, applies
 * and merges status effects, plays positioned FMOD sound events and builds menu and tooltip text.
 * A use normally enters through Execute(caster, target), which calls SetCasterAndTarget and then
 * starts the overridable Execute coroutine; Complete, when called, starts the cooldown and reports
 * back to CombatManager. Rank points from 0 to MAX_POINTS flow through SetPointsInvested into
 * SetStats and SetLeveledStats, which subclasses override. Many fields are written by one method
 * and read by the next, so call order matters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ability : MonoBehaviour
{
    /// <summary>
    /// Scene singletons, filled lazily by FindLinks and by several methods that call GetInstance
    /// when a reference is still unset.
    /// </summary>
    public CombatTargeting CombatTargetingScript;
    public CombatManager CombatManagerScript;
    public ParticleManager ParticleManagerScript;

    /// <summary>
    /// Display name; DoWeaponAttack also compares it with "Akimbo" to retarget the second pistol
    /// volley, and SoldierBomblets uses it in clone names.
    /// </summary>
    public string _name;
    /// <summary>
    /// Optional damage-source label; GetSourceName falls back to GetName while this is empty.
    /// </summary>
    public string sourceName = string.Empty;
    /// <summary>
    /// Element used by the InflictDamage overloads that take no type. Weapon resolves to the caster
    /// weapon's element; Null and the enum default become Physical.
    /// </summary>
    public ElementType DamageType = ElementType.Physical;

    /// <summary>
    /// Filled from GetName on the first GetInternalName call if left null or empty.
    /// </summary>
    public string _internalName;
    public int _descriptionLineCount;
    public int _id;
    public string _shortName;
    public string _icon;
    /// <summary>
    /// _iconLocked replaces the menu icon for IsNYI abilities; _defaultSprite holds _iconSprite as
    /// it was in Awake.
    /// </summary>
    public Sprite _iconLocked;
    public Sprite _iconSprite;
    public Sprite _iconSpriteAlt;
    protected Sprite _defaultSprite;

    /// <summary>
    /// _cooldown is the full length in turns, copied into _cooldownRemaining by StartCooldown. Any
    /// remaining value above 0 makes IsCooled false and marks the floating tooltip as cooling.
    /// </summary>
    public int _cooldown;
    public int _cooldownRemaining;

    public int _baseTuCost;
    /// <summary>
    /// Multiplier on weapon TU cost used by GetTuCost; the menu shows it as a percent of weapon
    /// speed when above 0.
    /// </summary>
    public float _tuMod;

    /// <summary>
    /// Added to hit chance in GetHitChance and passed to CombatManager.HitCheck for each shot.
    /// </summary>
    public float _hitMod;
    public Color _hitColor;
    /// <summary>
    /// Endpoints for TintHitChance, which lerps from _badHit toward _goodHit; RGBToHex reads only
    /// the RGB channels, so the zero alpha does not matter.
    /// </summary>
    protected Color _goodHit = new Color(0.507f, 0.985f, 0.53f, 0);
    protected Color _badHit = new Color(0.985f, 0.372f, 0.232f, 0);

    public string _effectText;
    public int _duration;

    public float _dmgModBase;
    /// <summary>
    /// Shown in the ability menu as a percent of weapon damage when above 0.
    /// </summary>
    public float _dmgMod;

    /// <summary>
    /// Fraction added to caster crit chance in CheckForCrit; DoBombletAttack raises it for a single
    /// hit and restores it.
    /// </summary>
    public float _critChanceMod;
    /// <summary>
    /// When _abilityCanMiss is false the tooltip hides its hit line; when _abilityCanCrit is false
    /// CheckForCrit returns false and the tooltip hides its crit line.
    /// </summary>
    [HideInInspector]
    public bool _abilityCanMiss = true;
    [HideInInspector]
    public bool _abilityCanCrit = true;
    [HideInInspector]
    public int _baseErrorChance;

    /// <summary>
    /// Added to the crit multiplier on every crit. _dmgLastCrit holds the boosted damage of the
    /// latest crit landed through InflictDamage.
    /// </summary>
    public float _critDmgMod;
    public float _dmgLastCrit;

    public bool _requiresRangedWeapon;
    public bool _requiresMeleeWeapon;
    /// <summary>
    /// GetTooltip resets _useReqMet to true before the subclass fills its text; AbilityFail sets it
    /// false, and RequirementsAreMet reports it. A non-empty _useReqMetText is shown in the menu.
    /// </summary>
    public bool _useReqMet = true;
    public string _useReqMetText;

    public float _noShieldBoost;

    [System.Serializable]
    [HideInInspector]
    public enum SynergyMode { Melee, Ranged };

    /// <summary>
    /// Pierce_Armor and Pierce_Shields make InflictDamage turn off the armor or shield layer for
    /// every hit from this ability.
    /// </summary>
    protected bool Crit_Pierce_Shields;
    protected bool Pierce_Armor;
    protected bool Pierce_Shields;

    /// <summary>
    /// One-shot overrides read by Complete: the next Complete skips the cooldown or the
    /// AbilityComplete report, then clears the flag.
    /// </summary>
    public bool Override_IgnoreCooldown;
    public bool Override_IgnoreComplete;

    /// <summary>
    /// Handle of the last weapon attack sound; SetWeaponRapidfire changes it and
    /// KillLastWeaponSound stops it.
    /// </summary>
    private FMOD.Studio.EventInstance lastWeaponSound;

    // Boolean Flags
    [System.NonSerialized]
    public static int MAX_POINTS = 3;
    public bool TargetsOpponents = true;
    public bool TargetsAllEnemies;
    public bool TargetsSingleEnemy;
    public bool TargetsAllies;
    public bool TargetsSelf;
    /// <summary>
    /// When false, the element line in the menu stays empty and the tooltip damage header is not
    /// tinted by element.
    /// </summary>
    public bool DealsDamage = true;
    public bool IsNull;
    /// <summary>
    /// IsPassive hides the TU and damage lines in the menu and shows the active-effect line; IsNYI
    /// switches the menu icon to _iconLocked.
    /// </summary>
    public bool IsPassive;
    public bool IsNYI;

    // Flags for information stored locally for convenience
    public Character _owner = null;
    /// <summary>
    /// _caster and the _caster* fields below are snapshots taken by SetCasterAndTarget. They stay
    /// as they are until the next call, and most attack math reads them rather than asking the
    /// Character again.
    /// </summary>
    public Character _caster;
    public float _casterAccuracy;
    public Item_Weapon _casterWeapon;
    public int _casterWeaponTuCost;
    public float _casterWeaponCounterChance;

    public float _casterDmgMod;
    public int _casterTuMod;
    public float _casterCritChance;
    public float _casterCritDmgMod;
    public Item_Weapon.WeaponCategory _casterWeaponType;
    /// <summary>
    /// Marks a weapon ability: misses and crits fire weapon OnEventMods, Execute puts the caster in
    /// weapon-ability mode, and the menu appends weaponAttackText.
    /// </summary>
    public bool _useCasterWeapon;
    public virtual bool GetIsWeaponAbility() { return _useCasterWeapon; }
    public string casterGender = "Female";
    public bool _isGunslingerAbility = false;
    /// <summary>
    /// OnEventMods gathered from equipment with inactive children included. If the weapon list is
    /// still null, the UseWeapon_ methods refill it from the weapon's own GameObject only.
    /// </summary>
    public OnEventMod[] _casterWeaponMods;
    public OnEventMod[] _casterArmorMods;
    public OnEventMod[] _casterShieldMods;

    /// <summary>
    /// Target and its cached dodge and crit resistance. With a null target, SetCasterAndTarget
    /// clears _target but leaves these cached numbers unchanged.
    /// </summary>
    public Character _target;
    public float _targetDodge;
    public float _targetCounterMod;
    public float _targetCritResist;

    /// <summary>
    /// Rebuilt by TargetAllMobs and reordered in place by ShuffleTargets.
    /// </summary>
    public List<Character> _targets;

    /// <summary>
    /// _completeDelay adds up the seconds weapon attacks take and is cleared by ResetCompleteDelay
    /// when Execute starts. DoWeaponAttack resets the damage, hit and crit fields; afterwards the
    /// hit and crit flags record whether any shot hit or crit.
    /// </summary>
    protected float _completeDelay = 0;
    protected float _damageCaused = 0;
    protected bool _hitTarget = false;
    protected bool _critTarget = false;

    // FUNCTION RETURNS //
    protected float hC;

    /// <summary>
    /// Shared scratch values. CalculateDamageRange writes scaled values, but DoWeaponAttack and
    /// DoBombletAttack overwrite them with the raw weapon range before rolling.
    /// </summary>
    public float dmgMin;
    public float dmgMax;

    /// <summary>
    /// Occupants of mob slots 0 to 4, refreshed by UpdateMobSlots and read by AdjacentShock.
    /// </summary>
    public Character m0;
    public Character m1;
    public Character m2;
    public Character m3;
    public Character m4;

    /// <summary>
    /// Set by SetTree and read by IsUnlocked and GetTree.
    /// </summary>
    private AbilityTree _tree;

    ////////////////
    // COLOR CODE //
    // they must be here cause u cant use 'em any other way
    protected string lC = "<color=#76DC0F>"; // light green
    protected string vC = "<color=#9932CC>"; // dark orchid
    protected string oC = "<color=#feaf35>"; // orange
    protected string lG = "<color=grey>"; // grey
    protected string lCe = "</color>"; // color end
    protected string hiC = "<color=#FFAD33>"; // health cost orange
    // COLOR CODE END //
    ////////////////////

    protected string abilityPreviewToggleText = "\n<color=#49DD0F>Left Shift key to preview rank bonuses</color>";

    /// <summary>
    /// Tooltip that AbilityFail writes into; it must be assigned before a subclass calls
    /// AbilityFail.
    /// </summary>
    public FloatingTooltipController tooltipCreated;

    protected int _pierce_amount = 256;

    #region Weapon Ability Text

    protected string weaponAttackText = "\n<color=#feaf35>Weapon Ability</color> attacks use your equipped weapon.";

    #endregion

    #region Void Energy Text

    /// <summary>
    /// Caches the PASSIVE_VoidEnergy component that GetVoidEnergy finds or adds.
    /// </summary>
    protected PASSIVE_VoidEnergy VoidEnergy = null;
    protected string voidWord = "<color=#9932CC>Void Energy</color>";
    protected string voidEnergyDisclaimer = "\n<color=#9932CC>Void Energy</color> is consumed to power your abilities.\nHigh levels increase the odds of a deadly Overload.";
    protected string voidEnergySafeGain = "\nGaining Void Energy from this ability cannot trigger an Overload. ";
    /// <summary>
    /// Returned by VoidCost unless Power Overwhelming at level 2 or higher makes the cost 0.
    /// </summary>
    protected int voidCost = 2;

    // Void Energy Particle
    GameObject voidParticle;

    #endregion

    #region Force Energy Text

    protected int _baseForceRegen = 5;
    protected string barrierWord = "<color=#feaf35>Barrier</color>";
    protected string barrierWordAlt = "<color=#feaf35>Barriers</color>";
    protected string forceEnergyDisclaimer;
    protected string forceWord = "<color=#feaf35>Force Energy</color>";
    protected float barrierBoost = 0;
    /// <summary>
    /// Copied onto each barrier by CreateBarrierOn and printed as a rounded percent in
    /// barrierDisclaimer, so 0.3 reads as 30%.
    /// </summary>
    [HideInInspector]

    public float barrierFade = 0.3f;
    protected string barrierDisclaimer;

    #endregion

    #region Synergy / Major Mod Text

    protected string meleeSynergyText = "\n<color=#feaf35>Melee Weapon: </color>";
    protected string rangedSynergyText = "\n<color=#feaf35>Ranged Weapon: </color>";
    [HideInInspector]
    public SynergyMode Synergy = SynergyMode.Melee;

    #endregion

    #region Berserk / Malfunction / Error Chance Text

    protected string berserkWord = "<color=red>Berserk</color>";
    protected string ZERKER = "<color=red>BERSERK</color>";
    protected string malfunctionWord = "<color=red>Malfunction</color>";
    protected string errorDisclaimer = "\n<color=red>" + "Malfunction" + " : </color>You are unstable and prone to error. " + "This ability has a base malfunction chance of ";
    protected int _baseErrorGen = 5;
    protected string lightArmorText = "\n<color=#feaf35>Light Armor: </color>";
    protected string mediumArmorText = "\n<color=#feaf35>Tactical Armor: </color>";
    protected string heavyArmorText = "\n<color=#feaf35>Heavy Armor: </color>";
    protected string errorLong = "\nAfter 5 malfunctions, you are Stunned briefly. ";

    // Berserk Icon
    protected GameObject empoweredIcon;

    #endregion

    #region Weapon Element Text

    protected string pistolText = "<color=#feaf35>Pistol : </color>";
    protected string rifleText = "<color=#feaf35>Rifle : </color>";
    protected string heavyText = "<color=#feaf35>Heavy : </color>";
    protected string smgText = "<color=#feaf35>SMG : </color>";
    protected string shotgunText = "<color=#feaf35>Shotgun : </color>";

    #endregion

    #region Taunt Text
    protected string tauntTextAlt = string.Empty;
    protected string tauntText = string.Empty;
    protected string tauntWord = "<color=#FF4500>Taunt</color>";
    protected string tauntWordAlt = "<color=#FF4500>Taunts</color>";
    #endregion

    #region Marked Text

    protected string burnWord = "<color=#FF3A00>Burn</color>";
    protected string poisonWord = "<color=#669200>Poison</color>";
    protected string poisonWordAlt = "<color=#669200>Poisoned</color>";
    protected string blindWord = "<color=#9932CC>Blind</color>";
    protected string blindWordAlt = "<color=#9932CC>Blinded</color>";
    protected string vulnerableWord = "<color=#9932CC>Vulnerable</color>";
    protected string vulnerableWordAlt = "<color=#9932CC>Vulnerability</color>";
    protected string hasteWord = "<color=#76DC0F>Haste</color>";
    protected string regenWord = "<color=#76DC0F>Regeneration</color>";
    protected string corruptWord = "<color=#9932CC>Corrupt</color>";
    protected string corruptWordAlt = "<color=#9932CC>Corrupts</color>";
    protected int corruptDuration = 3;

    #endregion

    #region Threat Text

    protected string threatText = string.Empty;
    protected string threatWord = "<color=#FF4500>Threat</color>";

    #endregion

    #region Add Bombs to Soldier Text

    /// <summary>
    /// Bomblet prefab, loaded the first time SoldierBomblets runs.
    /// </summary>
    protected GameObject bombaPrefab;

    /// <summary>
    /// Bomblet tuning. bombMin and bombMax are the turn bounds shown in text and handed to
    /// BombletControl. bombDmg is the fraction of weapon damage, 0.25 showing as 25%. bombRange is
    /// the largest random offset on x and on z.
    /// </summary>
    protected int bombMin = 5;
    protected int bombMax = 10;
    protected float bombDmg = .25f;

    protected float bombRange = .6f;
    protected float bombDmgRange = .4f;

    private string bombPhrase;

    /// <summary>
    /// BombletControl cached by Bomba.
    /// </summary>
    protected BombletControl SoldierBomba;

    #endregion

    #region Confuse / Charm Text

    protected string confuseText = string.Empty;
    protected string confuseWord = "<color=#FF1493>Confused</color>";
    protected string confuseWordAlt = "<color=#FF1493>Confuse</color>";
    protected string charmWord = "<color=#FF1493>Charm</color>";
    protected string charmText = string.Empty;

    #endregion

    #region Slow Text

    protected string slowText = string.Empty;
    protected string slowWord = "<color=#72caee>Slow</color>";
    protected string slowWordAlt = "<color=#72caee>Slowed</color>";

    #endregion

    #region Daze Text

    protected string dazeText = string.Empty;
    protected string dazeWord = "<color=#72caee>Daze</color>";
    protected string dazeWordAlt = "<color=#72caee>Dazed</color>";

    #endregion

    #region Opti / Engineer Text

    protected string interruptWord = "<color=#feaf35>Interrupt</color>";
    protected string interruptText = string.Empty;
    protected string stunText = string.Empty;
    protected string stunWord = "<color=#feaf35>Stun</color>";
    protected string stunWordAlt = "<color=#feaf35>Stunning</color>";
    protected string stunWordStatus = "<color=#feaf35>Stunned</color>";
    /// <summary>
    /// Damage per Optimization stack, passed to EFFECT_Optimization.Init; 0.02 prints as 2% in the
    /// text.
    /// </summary>
    protected float optiAmount = .02f;
    protected string optiText;
    protected string optiTextPreview;

    [HideInInspector]
    public bool _isVirus;

    #endregion

    #region Stealth Text

    protected string inStealthText = "\n<color=#72caee>In Stealth :</color> ";

    protected string stealthTextGeneric = string.Empty;
    protected string stealthText = string.Empty;
    protected string stealthWord = "<color=#72caee>Stealth</color>";

    #endregion

    #region Shank Text

    protected string lightMeleeText = "\n<color=#feaf35>Light Melee : </color>";
    protected string pairedMeleeText = "\n<color=#feaf35>Paired Melee : </color>";
    protected string heavyMeleeText = "\n<color=#feaf35>Heavy Melee : </color>";

    #region Death Note

    protected string deathNoteWord = "<color=red>Death Note</color>";
    protected string deathNoteWords = "<color=red>Death Notes</color>";
    protected string deathNoteText = "On crit, apply a Death Note, granting a chance for your crits to instantly kill enemies.";
    protected string deathNoteTextUnlocked = "<color=red>Death Note : </color>Crits from this ability add a chance for your crits to instantly kill enemies.";

    #endregion

    #endregion

    #region Ninja Setup

    protected string comboWord = "<color=#00BFFF>Combo Point</color>";
    protected string comboWordAlt = "<color=#00BFFF>Combo Points</color>";
    protected string comboText = "\n<color=#00BFFF>Combo Points</color> are consumed to power abilities. ";
    protected string CP = "Combo Point";
    protected string CPS = "Combo Points";

    /// <summary>
    /// Passed to EFFECT_Setup.Init and printed as +3% hit chance in the setup text.
    /// </summary>
    protected float setupAmount = 3;
    protected string setupText;
    protected string setupTextPreview;

    #endregion

    #region Empcore Text

    // Jigawatz
    protected string jigaWord = "Jigawatz";
    protected string junkDisclaimer = string.Empty;
    protected string credDisclaimer = string.Empty;

    // Credits
    protected string credWord = "<color=#feaf35>Credit</color>";
    protected string credsWord = "<color=#feaf35>Credits</color>";

    #endregion

    #region Defensive abilities

    #region Physical Generic Text

    #endregion

    #region Energy Generic Text

    #endregion

    #region Security / Shield Pips

    #endregion

    #region Fire / Burning Text

    protected float burnDmg = 1;
    protected int burnDmgDuration = 3;

    #endregion

    #region Poison Text
    #endregion

    #region Blind / Vulnerable / Bleed Text
    /// <summary>
    /// Each ApplyBlind adds -blindAmount to hit chance; blindDuration is the longest duration a
    /// merged Blind can have.
    /// </summary>
    protected int blindAmount = 5;
    protected int blindDuration = 3;
    #endregion

    #region Cryo / Slow Text

    #endregion

    #region Chemical / Poison Text

    #endregion

    #region Nanite / Repair Shield / Regeneration / Haste

    #endregion

    #region Barrier Text

    #endregion

    #region Void Text

    #endregion

    #region Deception Text

    #endregion

    #endregion

    #region Electric / Shock Text

    /// <summary>
    /// shockAmount is the Energy resistance each ApplyShock stack removes; shockDuration is the
    /// length given to the merged Shock effect.
    /// </summary>
    protected string shockWord = "<color=#feaf35>Shock</color>";
    protected string shockWordAlt = "<color=#feaf35>Shocked</color>";
    protected float shockAmount = 0.1f;
    protected int shockDuration = 3;

    #endregion

    #region Unimplemented Text

    protected string nyiText = "<color=#ADFF2F>* NYI *</color> this ability is not yet implemented";

    #endregion

    #region Level Up Text

    // Level Up
    protected string _rankTwoText = "<color=#feaf35>+</color>";
    protected string _rankTwoTextPreview = "\n<color=grey>RANK 2 : \n</color>";
    protected string _rankThreeText = "<color=#feaf35>+</color>";
    protected string _rankThreeTextPreview = "\n<color=grey>RANK 3 : \n</color>";

    #endregion

    /// <summary>
    /// Loaded on first use by DoDazeParticle.
    /// </summary>
    private GameObject dazeParticle;

    /// <summary>
    /// Ability rank, kept within 0 to MAX_POINTS by SetPointsInvested.
    /// </summary>
    public int _pointsInvested = 0;

    /// <summary>
    /// Found by GameObject name on the first screen shake, then reused.
    /// </summary>
    private BattleCamShaker ShakerScript;

    public bool IsActive = true;

    public ChromaAbilityObject[] chromaEffects;

    /// <summary>
    /// Lines picked by DoShout. A speaker that is empty or "caster" is replaced with the caster's
    /// name and written back into the entry.
    /// </summary>
    public List<Shout> shouts = new List<Shout>();

    // FMOD sound possibilities
    protected FMOD.Studio.EventInstance lastFMODevent;
    /// <summary>
    /// wFMODeventParam is scratch for the weapon sound's rapidfire parameter. ignoreWeaponSound
    /// mutes weapon sounds for one DoWeaponAttack run.
    /// </summary>
    protected FMOD.Studio.EventInstance wFMODevent;
    protected FMOD.Studio.ParameterInstance wFMODeventParam;
    protected bool ignoreWeaponSound;

    /// <summary>
    /// PASSIVE_Prototype cached from the caster by Proto.
    /// </summary>
    [HideInInspector]
    public PASSIVE_Prototype proto;
    /// <summary>
    /// Malfunction chance from the last MalfunctionCheck, kept so MalfunctionResolution receives
    /// the same value.
    /// </summary>
    [HideInInspector]
    private int error = 0;
    /// <summary>
    /// Seconds returned by GetErrorResolveTime when CombatManager reports no prototype malfunction.
    /// </summary>
    [HideInInspector]
    protected float _errorResolveTime = 4f;

    protected int hackerBuffDuration = 1;
    protected int hackerDebuffDuration = 1;

    protected GameObject corruptParticle;
    protected GameObject soakParticle;
    protected GameObject con;
    protected GameObject charmParticle;
    protected GameObject shockParticle;

    /// <summary>
    /// Counter appended to bomblet clone names; CombatStart resets it.
    /// </summary>
    private int bombDebugCount = 0;

    /// <summary>
    /// Damage of the most recent bomblet hit, set by DoBombletAttack.
    /// </summary>
    protected float bombDmgDealt = 0;

    /// <summary>
    /// PASSIVE_ManifestDestiny cached from the first caster CreateBarrierOn finds it on; later
    /// calls reuse it.
    /// </summary>
    protected PASSIVE_ManifestDestiny md;

    /// <summary>
    /// Builds help text that embeds tuning numbers. C# runs field initializers before this body, so
    /// barrierFade, bombMin, bombMax, bombDmg, optiAmount and setupAmount hold their declared
    /// values here. Later changes to those fields do not change these strings.
    /// </summary>
    public Ability()
    {
        forceEnergyDisclaimer = "\n<color=#feaf35>Force Energy</color> regenerates by " + oC + "5" + lCe + " each turn.";
        barrierDisclaimer = "\n<color=#feaf35>Barrier</color> effects absorb incoming damage, persist until destroyed, and lose " + Mathf.Round(barrierFade * 100) + "% strength each turn.";
        // With the initial values this reads 5 to 10 turns and Mathf.Round(0.25 × 100) = 25%.
        bombPhrase = "Scatter bombs that explode after " + bombMin + " to " + bombMax + " turns, dealing " + Mathf.Round(bombDmg * 100) + "% weapon damage to nearby foes.";
        optiText = "<color=#feaf35>Optimization</color> : Using this ability applies Optimization to friendly targets, boosting their damage " + lC + Mathf.Round(optiAmount * 100) + "%" + lCe + " per stack. Stacks to 10. Loses 1 stack each turn.";
        optiTextPreview = "Using this ability applies Optimization to friendly targets, boosting their damage " + Mathf.Round(optiAmount * 100) + "% per stack. Stacks to 10. " + "Loses 1 stack each turn.";
        setupText = "<color=#feaf35>Setup</color> : This ability adds +" + setupAmount + "% hit chance vs target. Stacks to 10 times and loses 1 stack each turn.";
        setupTextPreview = "Setup : This ability adds +" + setupAmount + "% hit chance vs target. Stacks up to 10 times and loses 1 stack each turn.";
    }

    #region BOOLEAN Shenanigans

    /// <summary>
    /// Subclasses override this to report extra barrier strength; the base returns barrierBoost,
    /// which starts at 0.
    /// </summary>
    public virtual float GetBarrierBoost()
    {
        return barrierBoost;
    }

    #endregion

    #region PARTICLES

    #endregion

    #region LABEL FUNCTION OVERRIDES

    /// <summary>
    /// Loads the berserk icon prefab once and returns the cached object on later calls.
    /// </summary>
    protected virtual GameObject EmpoweredIcon()
    {
        if (!empoweredIcon)
            empoweredIcon = (GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Prototype/ArmCannon/ArmCannon_Icon_Particle");
        return empoweredIcon;
    }

    /// <summary>
    /// preview picks a version without color tags. Both read GetBombletDamage, so Boom King bonuses
    /// show; 0.25 plus a 0.1 bonus prints 35%.
    /// </summary>
    protected virtual string GetBombletsText(bool preview)
    {
        if (!preview)
            return "<color=#feaf35>Bomblets</color> : Scatter bombs that explode after " + bombMin + " to " + bombMax + " turns, dealing " + lC + Mathf.Round(GetBombletDamage() * 100) + "%" + lCe + " weapon damage to nearby foes.";
        else
            return "Bomblets : Scatter bombs that explode after " + bombMin + " to " + bombMax + " turns, dealing " + Mathf.Round(GetBombletDamage() * 100) + "% weapon damage to nearby foes.";
    }

    #endregion

    #region STATUS EFFECT OVERRIDES

    #region BLIND

    #endregion

    #region SHOCK

    public virtual float GetShockAmount()
    {
        return shockAmount;
    }

    public virtual int GetShockDuration()
    {
        return shockDuration;
    }

    #endregion

    #region PARASITE

    #endregion

    #endregion

    #region NYI OVERRIDES

    #endregion

    #region CHROMA EFFECT OVERRIDES

    /// <summary>
    /// Empty hooks for subclasses; DoBombletAttack calls the string form with a key name.
    /// </summary>
    public virtual void DoChromaEffect()
    {

    }

    public virtual void DoChromaEffect(int i)
    {

    }

    public virtual void DoChromaEffect(string s)
    {

    }

    #endregion

    #region SHOUT OVERRIDES

    protected virtual void DoShout()
    {
        DoShout(-1);
    }

    /// <summary>
    /// Picks a random shout, or index i when i is 0 or more; i must be below shouts.Count. With no
    /// shouts nothing happens.
    /// </summary>
    protected virtual void DoShout(int i)
    {
        if (shouts.Count > 0)
        {
            int ind = Random.Range(0, shouts.Count);
            if (i > -1)
                ind = i;

            Sprite image = shouts[ind].image;

            // Override the event sprite if there is no image, and the character is a player
            if (image == null)
            {
                // Without an image, the caster is cast to PlayerCharacter and its event portrait
                // for "Female" or "Male" is used; any other gender value leaves the image null.
                switch (_caster.Gender)
                {
                    case "Female":
                        image = (_caster as PlayerCharacter).GetSpriteFor("event", true);
                        break;
                    case "Male":
                        image = (_caster as PlayerCharacter).GetSpriteFor("event", false);
                        break;
                }
            }

            // Assigning the speaker writes into the shared Shout entry, so the caster's name stays
            // for later uses of that line.
            if (shouts[ind].speaker == string.Empty || shouts[ind].speaker == "caster")
                if (_caster)
                    shouts[ind].speaker = _caster.GetName();

            ShoutOut.GetInstance().CreateShout(shouts[ind].speaker, shouts[ind].message, image, shouts[ind].click, shouts[ind].extraTime);
        }
    }

    /// <summary>
    /// Shows a one-off message as the caster, with the gender portrait, click false and extra time
    /// 0.
    /// </summary>
    protected virtual void DoShout(string message)
    {
        Sprite s = null;

        switch (_caster.Gender)
        {
            case "Female":
                s = (_caster as PlayerCharacter).GetSpriteFor("event", true);
                break;
            case "Male":
                s = (_caster as PlayerCharacter).GetSpriteFor("event", false);
                break;
        }

        ShoutOut.GetInstance().CreateShout(_caster.GetName(), message, s, false, 0);
    }
    #endregion

    // Event handling
    public virtual FMOD.Studio.EventInstance PlaySound(string @event)
    {
        // Every PlaySound overload routes to PlayPositionalFMODEvent; a null eventTarget leaves
        // the position parameter unset.
        return PlayPositionalFMODEvent(@event, null);
    }

    public virtual FMOD.Studio.EventInstance PlaySound(string @event, string param, float setting)
    {
        return PlayPositionalFMODEvent(@event, null, param, setting);
    }

    public virtual FMOD.Studio.EventInstance PlaySound(string @event, string param, float setting, Character eventTarget)
    {
        return PlayPositionalFMODEvent(@event, eventTarget, param, setting);
    }

    public virtual FMOD.Studio.EventInstance PlaySound(string @event, Character eventTarget)
    {
        return PlayPositionalFMODEvent(@event, eventTarget);
    }

    #region TURN / TURNS (turn count text) OVERRIDES

    /// <summary>
    /// DurationTurns(3) gives "3 turns". Turns returns the singular for 1 and also for 0 or
    /// negative counts.
    /// </summary>
    protected virtual string DurationTurns(int t)
    {
        return t + Turns(t);
    }

    protected virtual string Turns(int t)
    {
        string s = " turn";
        if (t > 1)
            s += "s";

        return s;
    }

    #endregion    

    protected virtual FMOD.Studio.EventInstance GetLastFMODevent()
    {
        return lastFMODevent;
    }

    /// <summary>
    /// Creates, positions, starts and schedules cleanup of a one-shot sound. An empty event path
    /// returns null; every created instance is stored in lastFMODevent. When eventTarget sits in a
    /// mob slot, the "position" parameter is set from the slot id: 0→2, 1→3, 2→1, 3→4, 4→0, any
    /// other id→1. A target without a slot leaves the parameter unset.
    /// </summary>
    public virtual FMOD.Studio.EventInstance PlayPositionalFMODEvent(string @event, Character eventTarget)
    {
        FMOD.Studio.EventInstance result;
        if (@event == string.Empty)
        {
            result = null;
        }
        else
        {
            FMOD.Studio.EventInstance instance = FMODUnity.RuntimeManager.CreateInstance(@event);
            lastFMODevent = instance;
            FMOD.Studio.ParameterInstance fMODParameter = null;
            if (eventTarget)
            {
                if (instance != null)
                    instance.getParameter("position", out fMODParameter);
                if (fMODParameter != null)
                {
                    int position = 0;
                    CombatMobSlot mobslot = CombatManager.GetInstance().GetMobSlotByOccupant(eventTarget);
                    if (mobslot)
                    {
                        int slot_id = mobslot.SlotID;
                        if (slot_id == 0)
                            slot_id = 0;
                        switch (slot_id)
                        {
                            case 0:
                                position = 2;
                                break;
                            case 1:
                                position = 3;
                                break;
                            case 2:
                                position = 1;
                                break;
                            case 3:
                                position = 4;
                                break;
                            case 4:
                                position = 0;
                                break;
                            default:
                                position = 1;
                                break;
                        }
                        fMODParameter.setValue(position);
                    }
                }
            }
            if (instance != null)
            {
                // Volume is read from the music player once, at creation. DelayEventClean stops
                // and releases the instance 10 seconds later whether or not it has finished.
                instance.setVolume(MusicPlayer.GetInstance().EffectVolume);
                StartCoroutine(DelayEventClean(instance));
                instance.start();
                result = instance;
            }
            else
            {
                result = null;
            }
        }
        return result;
    }

    /// <summary>
    /// Adds the absolute value of a as threat toward c on every mob, so a negative amount still
    /// raises threat.
    /// </summary>
    public virtual void AddGenericThreat(Character c, int a)
    {
        if (!CombatManagerScript)
            CombatManagerScript = CombatManager.GetInstance();

        if (c)
        {
            a = Mathf.Abs(a);
            var chars = CombatManagerScript.GetMobArray();
            foreach (var ch in chars)
                if (ch)
                    ch.AddThreat(c, a);
        }
    }

    /// <summary>
    /// On mob m, moves |a| threat from c to t: t gains it and c loses it. Nothing happens unless
    /// both m and t are set.
    /// </summary>
    public virtual void RedirectThreat(Character c, Character t, int a, Character m)
    {
        if (!CombatManagerScript)
            CombatManagerScript = CombatManager.GetInstance();

        if (m && t)
        {
            a = Mathf.Abs(a);
            m.RedirectThreat(t, a);
            m.RedirectThreat(c, -a);
        }
    }

    /// <summary>
    /// Same slot-to-position table as PlayPositionalFMODEvent, but the slot is passed in directly,
    /// so empty slots can be targeted; a null slot leaves the parameter unset.
    /// </summary>
    protected virtual FMOD.Studio.EventInstance PlayPositionalFMODEvent_BySlot(string @event, CombatMobSlot mobslot)
    {
        FMOD.Studio.EventInstance instance = FMODUnity.RuntimeManager.CreateInstance(@event);
        FMOD.Studio.ParameterInstance fMODParameter = null;

        if (instance != null)
            instance.getParameter("position", out fMODParameter);

        if (fMODParameter != null)
        {
            int position = 0;
            if (mobslot)
            {
                int slot_id = mobslot.SlotID;
                if (slot_id == 0)
                    slot_id = 0;

                switch (slot_id)
                {
                    case 0:
                        position = 2;
                        break;
                    case 1:
                        position = 3;
                        break;
                    case 2:
                        position = 1;
                        break;
                    case 3:
                        position = 4;
                        break;
                    case 4:
                        position = 0;
                        break;
                    default:
                        position = 1;
                        break;
                }

                fMODParameter.setValue(position);
            }
        }

        FMOD.Studio.EventInstance eventInstance;
        if (instance != null)
        {
            instance.setVolume(MusicPlayer.GetInstance().EffectVolume);
            StartCoroutine(DelayEventClean(instance));
            instance.start();
            eventInstance = instance;
        }
        else
        {
            eventInstance = null;
        }
        return eventInstance;
    }

    protected virtual FMOD.Studio.EventInstance PlayPositionalFMODEvent(string @event, Character eventTarget, string param, float setting)
    {
        FMOD.Studio.EventInstance instance = FMODUnity.RuntimeManager.CreateInstance(@event);
        FMOD.Studio.ParameterInstance fMODParameter = null;
        if (eventTarget)
        {
            if (instance != null)
                instance.getParameter("position", out fMODParameter);
            if (fMODParameter != null)
            {
                int position = 0;
                CombatMobSlot mobslot = CombatManager.GetInstance().GetMobSlotByOccupant(eventTarget);
                if (mobslot)
                {
                    int slot_id = mobslot.SlotID;
                    if (slot_id == 0)
                        slot_id = 0;
                    switch (slot_id)
                    {
                        case 0:
                            position = 2;
                            break;
                        case 1:
                            position = 3;
                            break;
                        case 2:
                            position = 1;
                            break;
                        case 3:
                            position = 4;
                            break;
                        case 4:
                            position = 0;
                            break;
                        default:
                            position = 1;
                            break;
                    }
                    fMODParameter.setValue(position);
                }
            }
        }

        // The same ParameterInstance variable is reused for the custom parameter once positioning
        // is done; an empty param skips this step.
        if (!string.IsNullOrEmpty(param))
        {
            instance.getParameter(param, out fMODParameter);
            if (fMODParameter != null)
                fMODParameter.setValue(setting);
        }

        FMOD.Studio.EventInstance eventInstance;
        if (instance != null)
        {
            instance.setVolume(MusicPlayer.GetInstance().EffectVolume);
            StartCoroutine(DelayEventClean(instance));
            instance.start();
            eventInstance = instance;
        }
        else
        {
            eventInstance = null;
        }
        return eventInstance;
    }

    /// <summary>
    /// Variant with two extra named parameters. Here the position parameter is looked up whenever
    /// the instance exists, and set only when a target with a slot is found.
    /// </summary>
    protected virtual FMOD.Studio.EventInstance PlayPositionalFMODEvent(string @event, Character eventTarget, string param, float setting, string param2, float setting2)
    {
        FMOD.Studio.EventInstance instance = FMODUnity.RuntimeManager.CreateInstance(@event);
        FMOD.Studio.ParameterInstance fMODParameter = null;
        FMOD.Studio.ParameterInstance fMODParameter2 = null;
        if (instance != null)
        {
            instance.getParameter("position", out fMODParameter);
        }

        if (fMODParameter != null && eventTarget)
        {
            int position = 0;
            CombatMobSlot mobslot = CombatManager.GetInstance().GetMobSlotByOccupant(eventTarget);
            if (mobslot)
            {
                int slot_id = mobslot.SlotID;
                if (slot_id == 0)
                    slot_id = 0;
                switch (slot_id)
                {
                    case 0:
                        position = 2;
                        break;
                    case 1:
                        position = 3;
                        break;
                    case 2:
                        position = 1;
                        break;
                    case 3:
                        position = 4;
                        break;
                    case 4:
                        position = 0;
                        break;
                    default:
                        position = 1;
                        break;
                }
                fMODParameter.setValue(position);
            }
        }

        if (!string.IsNullOrEmpty(param) && instance != null && param != string.Empty)
        {
            instance.getParameter(param, out fMODParameter);
            if (fMODParameter != null) fMODParameter.setValue(setting);
        }

        if (!string.IsNullOrEmpty(param2) && instance != null && param2 != string.Empty)
        {
            instance.getParameter(param2, out fMODParameter2);
            if (fMODParameter2 != null) fMODParameter2.setValue(setting2);
        }

        FMOD.Studio.EventInstance eventInstance;
        if (instance != null)
        {
            instance.setVolume(MusicPlayer.GetInstance().EffectVolume);
            StartCoroutine(DelayEventClean(instance));
            instance.start();
            eventInstance = instance;
        }
        else
        {
            eventInstance = null;
        }
        return eventInstance;
    }

    /// <summary>
    /// Cleanup for every sound started here: after 10 seconds the instance is stopped with fade-out
    /// and released, so longer events are cut short.
    /// </summary>
    private IEnumerator DelayEventClean(FMOD.Studio.EventInstance e)
    {
        yield return new WaitForSeconds(10);
        if (e != null)
        {
            e.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            e.release();
        }
    }

    /// <summary>
    /// This should simplify Heavy Weapon implementation. Shoulda done this forever ago.
    /// </summary>
    /// <param name="w">The weapon to be tested for Heavy classification - either Category==Heavy, OR Category==Melee && SubType==Heavy</param>
    /// <returns>True if the provided weapon is a Heavy Weapon.</returns>
    protected virtual bool HeavyWeaponCheck(Item_Weapon w)
    {
        // Heavy means category Heavy, or category Melee with SubType Heavy; Melee with any other
        // subtype does not count.
        return (w.Category == Item_Weapon.WeaponCategory.Heavy || (w.Category == Item_Weapon.WeaponCategory.Melee && w.SubType == Item_Weapon.SubTypeCategory.Heavy));
    }

    public virtual void Awake()
    {
        _defaultSprite = _iconSprite;
    }

    /// <summary>
    /// Changes the rapidfire parameter on the last started weapon sound; DoWeaponAttack sets it to
    /// 0 on the final shot of a burst.
    /// </summary>
    protected virtual void SetWeaponRapidfire(int s)
    {
        if (lastWeaponSound != null)
        {
            lastWeaponSound.getParameter("rapidfire", out wFMODeventParam);
            if (wFMODeventParam != null)
                wFMODeventParam.setValue(s);
        }
    }

    /// <summary>
    /// Plays the equipped weapon's attack sound if it names one, with rapidfire 1 for bursts or 0
    /// for single sounds. A positive AttackSoundMil starts playback that far into the timeline. The
    /// instance is remembered as lastWeaponSound.
    /// </summary>
    protected virtual void PlayWeaponSoundEvent(int rapidfire)
    {
        if (_caster)
        {
            if (_caster.Inventory.GetWeapon().AttackSoundEvent != string.Empty)
            {
                var instance = FMODUnity.RuntimeManager.CreateInstance(_caster.Inventory.GetWeapon().AttackSoundEvent);
                if (instance != null)
                {
                    instance.getParameter("rapidfire", out wFMODeventParam);
                    if (wFMODeventParam != null)
                        wFMODeventParam.setValue(rapidfire);
                    instance.setVolume(MusicPlayer.GetInstance().EffectVolume);
                    StartCoroutine(DelayEventClean(instance));
                    if (_caster.Inventory.GetWeapon().AttackSoundMil > 0)
                        instance.setTimelinePosition((int)_caster.Inventory.GetWeapon().AttackSoundMil);
                    instance.start();
                    lastWeaponSound = instance;
                }
            }
        }
    }

    /// <summary>
    /// Stops the last weapon sound with fade-out and releases it.
    /// </summary>
    protected virtual void KillLastWeaponSound()
    {
        if (lastWeaponSound != null)
        {
            lastWeaponSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            lastWeaponSound.release();
        }
    }

    public virtual void RefreshDisplay()
    {

    }


    public virtual void SM_CombatOver()
    {
    }

    #region GET TOOLTIP TEXT

    /// <summary>
    /// Builds the element line. Multi and Meta get fixed text, Weapon names the resolved element,
    /// and Null or DealsDamage false give an empty string, which SetMenuText uses to hide the line.
    /// </summary>
    public virtual string GetElementMenuText()
    {
        string o = string.Empty;

        if (DealsDamage)
        {
            if (DamageType == ElementType.Multi)
                o = "▣  Deals multiple damage types";
            else if (DamageType == ElementType.Meta)
                o = "▣  Deals ??? damage";
            else if (DamageType == ElementType.Weapon)
                o = TextFormatter.FormatElementColor("▣  Deals Weapon (" + GetElement().ToString() + ") damage", GetElement());
            else if (DamageType != ElementType.Null)
                o = TextFormatter.FormatElementColor("▣  Deals " + DamageType + " damage", DamageType);
        }

        return o;
    }

    public virtual ElementType GetElement()
    {
        // Weapon resolves through the owner's current weapon, so the reported element follows
        // equipment changes.
        return DamageType == ElementType.Weapon ? GetOwner().Inventory.GetWeapon().GetElementType() : DamageType;
    }

    public virtual string GetDescriptiveText()
    {
        string s = string.Empty;
        s += "\n";

        return s;
    }

    /// <summary>
    /// Lazy owner lookup; GetComponentInParent checks this GameObject itself before walking up the
    /// hierarchy.
    /// </summary>
    public virtual Character GetOwner()
    {
        if (!_owner)
            _owner = this.gameObject.GetComponentInParent<Character>();

        return _owner;
    }

    /// <summary>
    /// Fills the ability-menu tooltip. Stats are set for the current rank before GetMenuText; for
    /// ranks 1 to MAX_POINTS - 1 they are raised one rank to build the NEXT RANK block, then set
    /// back to the current rank so no preview values remain. Example with 3 ranks: rank 1 shows its
    /// text plus NEXT : RANK 2; ranks 0 and 3 show no next section.
    /// </summary>
    public virtual void SetMenuText(UIAbilityMenu_Tooltip tooltip)
    {
        if (!_owner)
            GetOwner();

        // The expanded-tips preference is given the value 1 the first time this runs.
        if (!PlayerPrefs.HasKey("EXPANDED_ABILITY_TIPS"))
            PlayerPrefs.SetInt("EXPANDED_ABILITY_TIPS", 1);

        // Manually set points so we get a menu text with modifiers, but not the arced underlines
        SetLeveledStats(PointsInvested());
        string s = GetMenuText();

        // Weapon Ability Text
        if (_useCasterWeapon)
            s += "\n" + weaponAttackText;

        // Set Ability Name
        if (tooltip.NameText)
        {
            tooltip.NameText.text = _name;
            tooltip.NameText.gameObject.SetActive(true);
        }

        // Set Ability Icon
        if (tooltip.IconImage)
        {
            tooltip.IconImage.sprite = _iconSprite;
            tooltip.IconImage.gameObject.SetActive(true);
        }

        // Set Locked Icon
        if (IsNYI)
        {
            // Runs after the normal icon assignment, so unimplemented abilities end up showing the
            // locked sprite.
            tooltip.IconImage.sprite = _iconLocked;
            tooltip.IconImage.gameObject.SetActive(true);
        }

        // Set Element Text
        if (tooltip.elementText)
        {
            if (GetElementMenuText() != string.Empty)
            {
                tooltip.elementText.text = GetElementMenuText();
                tooltip.elementText.gameObject.SetActive(true);
            }
            else
            {
                tooltip.elementText.gameObject.SetActive(false);
            }
        }

        // Set Ability Rank
        if (tooltip.LevelText)
        {
            // Rank 0 shows an empty level label, but the label object is still made active.
            if (PointsInvested() <= 0)
            {
                tooltip.LevelText.text = string.Empty;
                tooltip.LevelText.gameObject.SetActive(true);
            }
            else
            {
                tooltip.LevelText.text = "Rank " + PointsInvested();
                tooltip.LevelText.gameObject.SetActive(true);
            }
        }

        // Set Cooldown Text
        if (_cooldown > 0 && tooltip.CoolText)
        {
            tooltip.CoolText.text = _cooldown + " turn cooldown";
            tooltip.CoolText.gameObject.SetActive(true);
        }
        else
            tooltip.CoolText.text = string.Empty;

        // Set Time Unit Cost
        if (_tuMod > 0 && !IsPassive && tooltip.TuText)
        {
            // Reloads weapon and TU modifier from the owner so GetTuCost has current values
            // without a prior SetCasterAndTarget. A non-empty GetMenuTuText replaces the default
            // line. Example: weapon TU 50, _tuMod 1.5, modifier 0 → "75 Time Units (150% weapon
            // speed)".
            _casterWeapon = _owner.Inventory.GetWeapon();
            _casterTuMod = _owner.GetTuCostMod();
            if (GetMenuTuText() == string.Empty)
                tooltip.TuText.text = GetTuCost() + " Time Units (" + Mathf.Round(_tuMod * 100) + "% weapon speed)";
            else
                tooltip.TuText.text = GetMenuTuText();
            tooltip.TuText.gameObject.SetActive(true);
        }

        // Set Damage Text
        if (_dmgMod > 0 && !IsPassive && tooltip.DamageText)
        {
            tooltip.DamageText.text = Mathf.Round(_dmgMod * 100) + "% weapon damage";
            tooltip.DamageText.gameObject.SetActive(true);
        }

        // Set Active Effect Text
        if (IsPassive == true && !IsNYI && tooltip.activeText)
        {
            // Passive abilities swap the TU line for the active-effect line; this step expects
            // TuText to be assigned.
            tooltip.TuText.gameObject.SetActive(false);
            tooltip.activeText.gameObject.SetActive(true);
        }

        if (!IsPassive && !IsNYI && tooltip.activeText)
            tooltip.activeText.gameObject.SetActive(false);

        // Set Conditions Text
        if (_useReqMetText != string.Empty && tooltip.ReqText)
        {
            tooltip.ReqText.text = _useReqMetText;
            tooltip.ReqText.gameObject.SetActive(true);
        }

        // The next-rank preview is built only for ranks between 1 and MAX_POINTS - 1.
        if (PointsInvested() > 0 && PointsInvested() < MAX_POINTS)
        {
            SetLeveledStats(PointsInvested() + 1);
            s += "\n\n" + "<color=#feaf35>NEXT : RANK " + (PointsInvested() + 1) + "</color>\n";
            s += GetMenuText_NextLevel();
        }

        if (tooltip.DescText)
        {
            tooltip.DescText.text = s;
            tooltip.DescText.gameObject.SetActive(true);
        }

        // Manually set points & clear modifiers in leveled stats
        SetLeveledStats(PointsInvested());
    }

    /// <summary>
    /// Returns "strike" or "shoot" from the owner's weapon. If both flags are set, "shoot" wins
    /// because it is checked second; neither gives an empty string. This owner fallback looks only
    /// at the direct parent.
    /// </summary>
    protected virtual string GetAttackString()
    {
        bool b = true;

        if (!_owner)
            _owner = this.gameObject.transform.parent.gameObject.GetComponent<Character>();

        string output = string.Empty;

        if (_owner.Inventory.GetWeapon().isMelee == b)
            output = "strike";
        if (_owner.Inventory.GetWeapon().isRanged == b)
            output = "shoot";

        return output;
    }

    /// <summary>
    /// True when the target carries an EFFECT_Summoned component.
    /// </summary>
    public virtual bool SummonedCheck(Character tar)
    {
        bool value = false;
        if (tar.gameObject.GetComponent<EFFECT_Summoned>() != null)
            value = true;

        return value;
    }

    /// <summary>
    /// Hook for rank-dependent numbers; SetMenuText calls it with a preview rank and then with the
    /// real rank again.
    /// </summary>
    public virtual void SetLeveledStats(int points)
    {

    }

    /// <summary>
    /// Parent method to be overridden. If OVERRIDEN, DO NOT call this parent method before return, or the text within the parent method will be used. 
    /// </summary>
    /// <returns>AbilityTooltip text</returns>
    public virtual string GetMenuText()
    {
        // String concatenation treats null as empty, so SetMenuText still builds its text from
        // this base value.
        return null;
    }

    public virtual string GetSimpleText()
    {
        return string.Empty;
    }

    public virtual string GetMenuText_NextLevel()
    {
        return null;
    }


    public virtual string GetMenuTuText()
    {
        return string.Empty;
    }

    #endregion

    #region BASIC GETS AND SETS

    /// <summary>
    /// Gets the Time Unit cost for this Ability, for the current Caster Weapon
    /// </summary>
    /// <returns>TU cost of Ability for current Caster Weapon</returns>
    public virtual int GetTuCost()
    {
        // round(weapon TU / 5 × _tuMod) × 5 + caster TU modifier, at least 5. Example: TU 50,
        // _tuMod 1.5 → 10 × 1.5 = 15 → 75. With _tuMod 0.04: 10 × 0.04 = 0.4 → 0, raised to 5.
        // _casterWeapon must be set first.
        int returnVal = (int)(Mathf.Round((_casterWeapon.TUCost / 5) * _tuMod) * 5 + _casterTuMod);
        if (returnVal < 5)
            returnVal = 5;

        return returnVal;
    }

    public virtual int GetTuCost(float mod) { return 0; }

    /// <summary>
    /// Determine what AbilityTree this Ability belongs to
    /// </summary>
    public virtual void SetTree(AbilityTree tree)
    {
        _tree = tree;
    }

    public virtual AbilityTree GetTree()
    {
        return _tree;
    }

    /// <summary>
    /// Snapshots caster, weapon and target stats so the attack math uses values from this moment.
    /// The caster must have an equipped weapon. Equipment mods are gathered with inactive children
    /// included. A null target clears _target but keeps the old dodge and crit-resist values.
    /// </summary>
    public virtual void SetCasterAndTarget(Character caster, Character target)
    {
        FindLinks();

        _caster = caster;
        casterGender = _caster.Gender;

        // Set the Caster
        _casterWeapon = _caster.Inventory.GetWeapon(); ;
        _casterWeaponTuCost = _casterWeapon.TUCost;
        _casterWeaponCounterChance = _casterWeapon.CounterChance;
        _casterWeaponType = _casterWeapon.Category;

        _casterCritChance = caster.GetCritChance();
        _casterCritDmgMod = caster.GetCritDmgMod();

        _casterAccuracy = caster.GetAccuracy();

        _casterDmgMod = caster.GetDamageMod();
        _casterTuMod = caster.GetTuCostMod();

        if(_caster.Inventory.GetWeapon())
            _casterWeaponMods = _caster.Inventory.GetWeapon().gameObject.GetComponentsInChildren<OnEventMod>(true);

        if (_caster.Inventory.GetArmor())
            _casterArmorMods = _caster.Inventory.GetArmor().gameObject.GetComponentsInChildren<OnEventMod>(true);

        if (_caster.Inventory.GetShield())
            _casterShieldMods = _caster.Inventory.GetShield().gameObject.GetComponentsInChildren<OnEventMod>(true);

        // Set the Target
        _target = target;

        if (_target)
        {
            _targetDodge = _target.GetDodgeChance();
            _targetCounterMod = 0;
            _targetCritResist = _target.GetCritResistance();
        }
    }

    /// <summary>
    /// An override method to be used by those Abilities that perform different Miss animations
    /// </summary>
    /// <param name="tar"> The target of the MISSED attack</param>
    public virtual void DoAbility_Miss(Character tar, int dam)
    {
        // Shows MISS over the target and, for weapon abilities, fires OnMiss on the weapon mods
        // with the rolled damage.
        CombatManagerScript.CreatePopUpMessageFloating(tar, "MISS");
        if(_useCasterWeapon)
            UseWeapon_OnMiss(tar, dam, this);
    }

    public virtual void Unused()
    { }


    public virtual void CombatStart()
    {
        bombDebugCount = 0;
    }

    public virtual void CombatInit()
    {

    }

    public virtual void CombatOver()
    {

    }

    public virtual void MissionStart()
    {
    }
    
    /// <summary>
    /// Strips a fraction of a living mob's armor; only targets with EFFECT_Armored are touched. The
    /// cut is Mathf.Ceil(armor × amount): 12 armor with amount 0.3 → 3.6 → 4, leaving 8. Going
    /// below 0 clamps to 0 and calls DestroyArmor; landing exactly on 0 only refreshes the rating.
    /// </summary>
    protected virtual void DestroyArmor(Character t, float amount)
    {
        if (!t)
            return;

        if (!t.GetIsAlive())
            return;

        if (!t.GetIsMob())
            return;

        var armored = t.gameObject.GetComponent<EFFECT_Armored>();

        if (armored)
        {
            var armor = t.Inventory.GetArmor();

            if (armor)
            {
                float armorStart = armor.DamageReduction;
                float armorDestroyed = Mathf.Ceil(armorStart * amount);

                Debug.Log("Armor Destroy : " + this + " armor of " + armorStart + " is reduced by " + armorDestroyed + " (" + Mathf.Round(amount*100) + "%) to " + (armorStart - armorDestroyed));

                armor.DamageReduction -= ((int)armorDestroyed);

                if (armor.DamageReduction < 0)
                {
                    armor.DamageReduction = 0;
                    armored.DestroyArmor();
                }
            }

            armored.RefreshArmorRating();
        }
    }

    /// <summary>
    /// Forwards a hit to each weapon OnEventMod; InflictDamage calls this whenever the caster is in
    /// weapon-ability mode.
    /// </summary>
    public virtual void UseWeapon_OnHit(Character target, float damage)
    {
        if (_casterWeaponMods == null)
            _casterWeaponMods = _caster.Inventory.GetWeapon().gameObject.GetComponents<OnEventMod>();

        foreach (var o in _casterWeaponMods)
            if (o)
                o.Event_OnHit(target, damage);
    }

    public virtual void UseWeapon_OnMiss(Character target, float damage, Ability a)
    {
        if (_casterWeaponMods == null)
            _casterWeaponMods = _caster.Inventory.GetWeapon().gameObject.GetComponents<OnEventMod>();

        foreach (var o in _casterWeaponMods)
            if (o)
                o.Event_OnMiss(target, damage, a);
    }

    /// <summary>
    /// InflictDamage calls this with the damage after the crit multiplier.
    /// </summary>
    public virtual void UseWeapon_OnCrit(Character target, float damage)
    {
        if (_casterWeaponMods == null)
            _casterWeaponMods = _caster.Inventory.GetWeapon().gameObject.GetComponents<OnEventMod>();

        foreach (var o in _casterWeaponMods)
            if (o)
                o.Event_OnCrit(target, damage);
    }

    /// <summary>
    /// Fills any missing manager reference from its singleton; SetCasterAndTarget and GetTooltip
    /// call this first.
    /// </summary>
    private void FindLinks()
    {
        if (!CombatManagerScript)
            CombatManagerScript = CombatManager.GetInstance();

        if (!CombatTargetingScript)
            CombatTargetingScript = CombatTargeting.GetInstance();

        if (!ParticleManagerScript)
            ParticleManagerScript = ParticleManager.GetInstance();
    }

    public virtual void Init()
    {
    }

    public virtual void SetOwner(Character owner)
    {
        _owner = owner;
    }

    /// <summary>
    /// Fills the in-combat floating tooltip and returns the shown TU cost. Order: snapshot caster
    /// and target, reset the tooltip, assume requirements are met, then let the subclass overload
    /// write text and return its cost; it may call AbilityFail. For weapon abilities every
    /// EFFECT_ModTuCosts flagged for weapon abilities is summed, and only a nonzero sum floors the
    /// cost at 5. Example: 40 with -10 and -5 → 25; 10 with -10 → 5.
    /// </summary>
    public virtual int GetTooltip(Character caster, Character target, FloatingTooltipController tooltipObject)
    {
        FindLinks();

        int costMod = -1;

        // First set all CasterStats and TargetStats
        SetCasterAndTarget(caster, target);

        tooltipObject.Reset();

        // First check to see if this ability can be used by the player right now
        _useReqMet = true;

        costMod = GetTooltip(tooltipObject);

        if (GetIsWeaponAbility())
        {
            var modders = caster.gameObject.GetComponents<EFFECT_ModTuCosts>();
            int m = 0;
            foreach (EFFECT_ModTuCosts e in modders)
                if (e && e.requiresWeaponAbility)
                    m += ((int)e.amount);
            if (m != 0)
            {
                costMod += m;
                if (costMod < 5)
                    costMod = 5;
            }
        }

        tooltipObject.text_TU.text = costMod.ToString() + " Time Units";

        tooltipObject.cooldownSpace.SetActive(false);
        // When cooldown is still running, the remaining-turns text replaces the full-cooldown
        // text.
        if (_cooldown != 0)
        {
            tooltipObject.text_cooldown.text = _cooldown.ToString() + " turn cooldown";
            tooltipObject.cooldownSpace.SetActive(true);
        }
        if (_cooldownRemaining != 0)
        {
            tooltipObject.text_cooldown.text = _cooldownRemaining.ToString() + " turn cooldown remaining";
            tooltipObject.cooldownSpace.SetActive(true);
        }

        if (tooltipObject.text_shieldDamage.text == string.Empty)
        { tooltipObject.Hide_ShieldDamageText(); }

        if (tooltipObject.text_damage.text == string.Empty)
        { tooltipObject.Hide_DamageText(); }

        #region Color Damage Text
        //  Color Damage Text based on Type
        if (tooltipObject.text_damage_header.text != string.Empty && DealsDamage)
        {
            // Only these elements get their name inserted into the header, in both "DAMAGE" and
            // "DMG" forms, and get tinted; any element outside this list, Physical included, keeps
            // the plain header.
            switch (GetElement())
            {
                case ElementType.Energy:
                case ElementType.Fire:
                case ElementType.Cryo:
                case ElementType.Chemical:
                case ElementType.Nanite:
                case ElementType.Void:
                case ElementType.Security:
                case ElementType.Corruption:
                case ElementType.Deception:
                    {
                        string temp = tooltipObject.text_damage_header.text;

                        if (temp.Contains("DAMAGE"))
                            temp = temp.Replace("DAMAGE", GetElement().ToString().ToUpper() + " DAMAGE");
                        if (temp.Contains("DMG"))
                            temp = temp.Replace("DMG", GetElement().ToString().ToUpper() + " DMG");

                        temp = TextFormatter.FormatElementColor(temp, GetElement());
                        tooltipObject.text_damage_header.text = temp;
                        tooltipObject.text_damage.text = TextFormatter.FormatElementColor(tooltipObject.text_damage.text, GetElement());

                        break;
                    }
            }
        }

        #endregion

        if (tooltipObject.text_hit.text == string.Empty || !_abilityCanMiss)
        { tooltipObject.Hide_HitText(); }

        // Shown crit chance: round((caster crit + _critChanceMod) × 100) minus the target's
        // rounded crit resistance, clamped 0 to 100. Example: 0.15 + 0.05 → 20, resistance 0.1 →
        // 10.
        int critChance = (int)Mathf.Round((_caster.GetCritChance() + _critChanceMod) * 100);
        if (_abilityCanCrit)
        {
            int critChanceReduction = 0;
            if (_target)
                critChanceReduction = (int)-Mathf.Round(_target.GetCritResistance() * 100);
            critChance += critChanceReduction;

            if (critChance < 0)
                critChance = 0;

            critChance = Mathf.Clamp(critChance, 0, 100);
            tooltipObject.SetCritChance(critChance);
        }
        else
        {
            critChance = 0;
            tooltipObject.Hide_CritText();
        }

        // Cooling takes priority over unmet requirements; the fail text copies whatever the
        // subclass wrote into text_special.
        if (_cooldownRemaining > 0)
        {
            tooltipObject.failCoolText.text = tooltipObject.text_cooldown.text;
            tooltipObject.Cooling();
        }
        else if (_useReqMet == false)
        {
            tooltipObject.failText.text = tooltipObject.text_special.text;
            tooltipObject.Unavailable();
        }

        tooltipObject.CheckSpacer();

        return costMod;
    }

    /// <summary>
    /// Subclass hook that writes ability-specific tooltip text and returns the TU cost; the base
    /// returns 0.
    /// </summary>
    public virtual int GetTooltip(FloatingTooltipController tooltipObject)
    {
        return 0;
    }

    /// <summary>
    /// Toggle tooltip elements based on whether the Ability is cooling down
    /// </summary>
    public virtual void CooldownActive(FloatingTooltipController tooltipObject)
    {
        tooltipObject.CooldownActive(_cooldownRemaining);
    }

    public virtual IEnumerator Execute()
    {
        yield break;
    }

    /// <summary>
    /// Execute(caster, target) calls this so each use starts its delay from 0.
    /// </summary>
    public virtual float ResetCompleteDelay()
    {
        _completeDelay = 0;

        return _completeDelay;
    }

    public virtual float GetCompleteDelay()
    {
        return _completeDelay;
    }

    /// <summary>
    /// Estimates attack time: attack count × (shot delay × shot count + pause between attacks).
    /// Pistols with ranked Dual Wield attack twice with a 0.2 s pause. Example: 3 shots at 0.1 s →
    /// 0.3 s; dual → 2 × (0.3 + 0.2) = 1.0 s.
    /// </summary>
    protected virtual float CalculateCompleteDelay()
    {
        float delay = 0;

        if (_caster)
        {
            int attackCount = 1;
            float attackDelay = 0;
            bool isSmuggler = false;
            PASSIVE_DualWield smuggler = _caster.gameObject.GetComponent<PASSIVE_DualWield>();
            if (smuggler && smuggler.abilityLevel > 0 && _caster.Inventory.GetWeapon().Category == Item_Weapon.WeaponCategory.Pistol)
            {
                isSmuggler = true;
                attackCount = 2;
                attackDelay = 0.2f;
            }

            int counter = _caster.Inventory.GetWeapon().ShotCount;
            float shotTimer = _caster.Inventory.GetWeapon().ShotDelay;

            delay += attackCount * (shotTimer * counter + attackDelay);
        }

        return delay;
    }

    /// <summary>
    /// Calculate min and max damage for this ability from the caster weapon, caching those values in this ability. <br/>
    /// Takes the provided mod and the caster damage mod into account.
    /// </summary>
    public virtual void CalculateDamageRange(float mod)
    {
        // Example: weapon 10 to 20, mod 1.5 → 15 to 30; caster damage mod 0.2 then adds 20% → 18
        // to 36. SetCasterAndTarget must have run first.
        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;

        dmgMin *= mod;
        dmgMax *= mod;

        dmgMin += dmgMin * _casterDmgMod;
        dmgMax += dmgMax * _casterDmgMod;
    }

    /// <summary>
    /// Starts the full attack coroutine with particles and sound and returns without waiting for
    /// it.
    /// </summary>
    public virtual void DoWeaponAttack(float dmgMod, bool damageShield)
    {
        StartCoroutine(DoWeaponAttack(dmgMod, damageShield, true));
    }

    /// <summary>
    /// Runs a weapon attack over several frames. Each shot rolls raw weapon damage, splits it by
    /// shot count, hit-checks, scales by dmgMod and the caster damage mod, and inflicts
    /// Weapon-element damage; misses go to DoAbility_Miss. Pistols with ranked Dual Wield fire a
    /// second volley, and "Akimbo" sends it at a random mob. The expected duration is added to
    /// _completeDelay before any shot. doParticle false also mutes weapon sounds for this run.
    /// </summary>
    public virtual IEnumerator DoWeaponAttack(float dmgMod, bool damageShield, bool doParticle)
    {
        bool truth = true;
        if (!doParticle)
            ignoreWeaponSound = true;

        int attackCount = 1;
        float attackDelay = 0;
        bool isSmuggler = false;
        PASSIVE_DualWield smuggler = _caster.gameObject.GetComponent<PASSIVE_DualWield>();
        if (smuggler && smuggler.abilityLevel > 0 && _caster.Inventory.GetWeapon().Category == Item_Weapon.WeaponCategory.Pistol)
        {
            isSmuggler = true;
            attackCount = 2;
            attackDelay = 0.1f;
        }

        int counter = _caster.Inventory.GetWeapon().ShotCount;
        float shotTotal = counter;
        float shotTimer = _caster.Inventory.GetWeapon().ShotDelay;

        _hitTarget = false;
        _critTarget = false;
        _damageCaused = 0;

        bool playSingleAttackSound = false;
        string sfxString = null;
        // With no delay between shots, one non-rapidfire sound covers the whole volley.
        if (shotTimer == 0)
            playSingleAttackSound = true;

        // For the delay estimate a single shot counts as no interval; shotTotal is then restored
        // to 1 so it can divide damage. Example: 3 shots at 0.1 s → +0.3 s; dual wield → 2 × (0.3
        // + 0.1) = +0.8 s.
        if (shotTotal == 1)
            shotTotal = 0;

        _completeDelay += attackCount * (shotTimer * shotTotal + attackDelay);

        if (shotTotal == 0)
            shotTotal = 1;

        // To account for double attacks
        while (attackCount > 0)
        {
            counter = _caster.Inventory.GetWeapon().ShotCount;
            // Only the second of two volleys is retargeted; the original target is kept if no
            // random mob comes back.
            if (isSmuggler && attackCount == 1)
            {
                Character originalTarget = _target;
                if (_name == "Akimbo")
                    _target = CombatManagerScript.GetRandomMob(_target);
                if (!_target)
                    _target = originalTarget;
            }

            if (!ignoreWeaponSound)
                if (playSingleAttackSound)
                    PlayWeaponSoundEvent(0);
                else
                    PlayWeaponSoundEvent(1);

            while (counter > 0)
            {
                // Rapidfire drops to 0 on the last shot of a burst.
                if (!ignoreWeaponSound && counter == 1 && !playSingleAttackSound)
                    SetWeaponRapidfire(0);

                // The raw weapon range is used on every shot, replacing any CalculateDamageRange
                // result. Example: a roll of 30 over 3 shots → 10 per shot; anything below 1
                // becomes 1.
                dmgMin = _casterWeapon.DamageMin;
                dmgMax = _casterWeapon.DamageMax;
                
                float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
                damage = Mathf.Round(damage / shotTotal);

                if (damage < 1)
                    damage = 1;

                if (CombatManagerScript.HitCheck(_caster, _target, _hitMod) == truth)
                {
                    if (doParticle)
                        ParticleManagerScript.CreatePlayerWeaponParticle(_caster, _target);

                    // Between them these three branches apply dmgMod exactly once per hit, whether
                    // or not the attack is dual-wield.
                    if (!isSmuggler)
                        damage *= dmgMod;
                    if (isSmuggler && attackCount == 2)
                        damage *= dmgMod;
                    if (isSmuggler && attackCount == 1)
                        damage *= dmgMod;

                    // Example: 10 × dmgMod 1.5 = 15, caster mod 0.2 → 18 before any crit.
                    damage += damage * _casterDmgMod;

                    _target.SetDamageSource("attack");
                    var isCrit = InflictDamage(_target, _caster, damage, true, true, true, ElementType.Weapon);
                    if (isCrit)
                        _critTarget = true;

                    _hitTarget = true;
                }
                else
                    DoAbility_Miss(_target, (int)damage);

                //Delay between shots
                if (shotTimer > 0)
                    if (counter != 1)
                        yield return new WaitForSeconds(shotTimer);

                counter -= 1;
            }

            // Shield pips come off once per volley that hit; in dual-wield mode only the first
            // volley that hits removes them.
            if (_hitTarget)
            {
                if (damageShield)
                {
                    ApplyShieldDamage(_target);

                    if (isSmuggler)
                        damageShield = false;
                }
            }

            attackCount -= 1;

            // Pause between dual-wield volleys, taken after the last volley too.
            if (attackDelay > 0)
                yield return new WaitForSeconds(attackDelay);
        }

        // Clears the mute so the next attack plays sound again.
        ignoreWeaponSound = false;
    }

    public virtual IEnumerator DoWeaponAttack(float dmgMod) { yield break; }

    /// <summary>
    /// Hit chance in percent: accuracy minus target dodge (less the weapon's Hyperburst for weapon
    /// abilities, not below 0), plus _hitMod, plus each HitCheckOn from caster and target effects,
    /// clamped 0 to 100 and rounded. Example: accuracy 80, dodge 20 with Hyperburst 5 → 15, _hitMod
    /// 5 → 70. Reads the cached _targetDodge, so SetCasterAndTarget must run first.
    /// </summary>
    public virtual float GetHitChance()
    {
        int targetDodge = (int)(_targetDodge);
        if (_caster && _useCasterWeapon)
            targetDodge -= _caster.Inventory.GetWeapon().Mod_Hyperburst;

        if (targetDodge < 0) 
            targetDodge = 0;
        float hitChance = _caster.GetAccuracy() - targetDodge + _hitMod;
        if (_caster && _target)
        {
            var effects = _caster.gameObject.GetComponents<Effect>();
            foreach (Effect e in effects)
                if (e)
                    hitChance += e.HitCheckOn(_target, _caster);

            effects = _target.gameObject.GetComponents<Effect>();
            foreach (Effect e in effects)
                if (e)
                    hitChance += e.HitCheckOn(_target, _caster); 
        }

        hitChance = Mathf.Clamp(hitChance, 0, 100);
        hitChance = Mathf.Round(hitChance);

        return hitChance;
    }

    /// <summary>
    /// Clamps the chance and wraps it as tint tag + chance + "%&lt;/color&gt;", so 70 becomes the
    /// tint for 70 followed by "70%&lt;/color&gt;".
    /// </summary>
    public virtual string GetHitString(float chance)
    {
        if (chance > 100)
            chance = 100;
        if (chance < 0)
            chance = 0;

        return TintHitChance(chance) + chance + "%</color>";
    }

    /// <summary>
    /// Sets the lerp factor: 40 or less is fully _badHit, above 60 fully _goodHit, and 41 to 60
    /// uses chance / 100, so 50 blends halfway.
    /// </summary>
    public virtual string TintHitChance(float chance)
    {
        if (chance <= 40)
            chance = 0;
        else
        {
            if (chance > 60)
                chance = 100;

            chance /= 100;
        }

        Color hitColor = Color.Lerp(_badHit, _goodHit, chance);

        return RGBToHex(hitColor);
    }


    /// <summary>
    /// Turns RGB into a color tag. Each channel is scaled to 0–255 and split into floor(v / 16) and
    /// round(v mod 16), each clamped by GetHex. Example: 0.985 × 255 = 251.2 → 15 and 11.2 → 11,
    /// giving "FB".
    /// </summary>
    public virtual string RGBToHex(Color color)
    {
        float r = color.r * 255;
        float g = color.g * 255;
        float b = color.b * 255;

        string rFirst = GetHex((int)Mathf.Floor(r / 16));
        string rSecond = GetHex((int)Mathf.Round(r % 16));

        string gFirst = GetHex((int)Mathf.Floor(g / 16));
        string gSecond = GetHex((int)Mathf.Round(g % 16));

        string bFirst = GetHex((int)Mathf.Floor(b / 16));
        string bSecond = GetHex((int)Mathf.Round(b % 16));

        return "<color=#" + rFirst + rSecond + gFirst + gSecond + bFirst + bSecond + ">";
    }

    /// <summary>
    /// One hex digit; values outside 0–15 are clamped, so a rounded remainder of 16 still gives F.
    /// </summary>
    public virtual string GetHex(int @decimal)
    {
        string hex = "0123456789ABCDEF";
        if (@decimal >= hex.Length)
            @decimal = hex.Length - 1;
        else if (@decimal < 0)
            @decimal = 0;

        return string.Empty + hex[@decimal];
    }

    /// <summary>
    /// Entry point for a use: clears the completion delay, snapshots caster and target, records the
    /// caster's last ability and weapon-ability mode, then starts the subclass Execute coroutine.
    /// Complete leaves weapon-ability mode again.
    /// </summary>
    public virtual void Execute(Character caster, Character target)
    {
        ResetCompleteDelay();

        SetCasterAndTarget(caster, target);

        if (caster)
        {
            caster.lastAbilityUsed = this;

            if (_useCasterWeapon)
                caster.SetIsUsingWeaponAbility(true);
        }

        StartCoroutine(Execute());
    }

    public virtual void CalculateSecondaryTargets(Character target)
    {

    }

    /// <summary>
    /// Slot 0 is fetched with an extra true argument; slots 1 to 4 use the default.
    /// </summary>
    public virtual void UpdateMobSlots()
    {
        if (!CombatManagerScript)
            CombatManagerScript = CombatManager.GetInstance();

        m0 = CombatManagerScript.GetMobInSlot(0, true);
        m1 = CombatManagerScript.GetMobInSlot(1);
        m2 = CombatManagerScript.GetMobInSlot(2);
        m3 = CombatManagerScript.GetMobInSlot(3);
        m4 = CombatManagerScript.GetMobInSlot(4);
    }

    public virtual int GetId()
    {
        return _id;
    }

    public virtual string GetIcon()
    {
        return _icon;
    }

    public virtual string GetName()
    {
        return _name;
    }

    /// <summary>
    /// Label written as a target's damage source by the damage methods.
    /// </summary>
    public virtual string GetSourceName()
    {
        return (sourceName == string.Empty) ? GetName() : sourceName;
    }

    /// <summary>
    /// A null or empty internal name falls back to the display name and is stored.
    /// </summary>
    public virtual string GetInternalName()
    {
        if(string.IsNullOrEmpty(_internalName))
            _internalName = GetName();
        if (_internalName == string.Empty)
            _internalName = GetName();

        return _internalName;
    }

    public virtual int GetCooldown()
    {
        return _cooldown;
    }

    /// <summary>
    /// Uses this ability's DamageType as the element.
    /// </summary>
    public virtual bool InflictDamage(Character target, Character caster, float damage, bool hitsShields = true, bool hitsArmor = true, bool hitsHealth = true)
    {
        return InflictDamage(target, caster, damage, hitsShields, hitsArmor, hitsHealth, DamageType);
    }

    public virtual bool InflictDamageOverTime(Character target, Character caster, float damage, bool hitsShields, bool hitsArmor, bool hitsHealth)
    {
        return InflictDamageOverTime(target, caster, damage, hitsShields, hitsArmor, hitsHealth, DamageType);
    }

    /// <summary>
    /// If the caster is null or dead, damage is inflicted with no caster, so CheckForCrit gets no
    /// caster crit chance and weapon-ability handling is skipped.
    /// </summary>
    public virtual bool InflictDamageOverTime(Character target, Character caster, float damage, bool hitsShields, bool hitsArmor, bool hitsHealth, ElementType type)
    {
        if (!caster)
            return InflictDamage(target, null, damage, hitsShields, hitsArmor, hitsHealth, type);
        else if (!caster.GetIsAlive())
            return InflictDamage(target, null, damage, hitsShields, hitsArmor, hitsHealth, type);
        else
            return InflictDamage(target, caster, damage, hitsShields, hitsArmor, hitsHealth, type);
    }

    /// <summary>
    /// Core damage path; returns true on a crit. The enum default and Null become Physical. A
    /// caster in weapon-ability mode forces Weapon and fires weapon OnHit mods; Weapon then becomes
    /// the caster weapon's element, or Physical with no caster. Pierce flags turn off shield or
    /// armor layers, and damage is floored at 1 before the crit roll. A null target logs and
    /// returns false.
    /// </summary>
    public virtual bool InflictDamage(Character target, Character caster, float damage, bool hitsShields, bool hitsArmor, bool hitsHealth, ElementType type)
    {
        bool isCrit = true;
        if (!target)
        {
            Debug.Log(this + " called InflictDamage with a null target");
            return false;
        }

        if (type == default(ElementType))
            type = ElementType.Physical;

        if (type == ElementType.Null)
            type = ElementType.Physical;

        if (caster && caster.IsUsingWeaponAbility())
        {
            type = ElementType.Weapon;
            UseWeapon_OnHit(target, damage);
        }
        
        if (Pierce_Armor)
            hitsArmor = false;
        if (Pierce_Shields)
            hitsShields = false;

        if (type == ElementType.Weapon)
        {
            if (caster)
                type = caster.Inventory.GetWeapon().GetElementType();
            else
                type = ElementType.Physical;
        }

        if (damage < 1)
            damage = 1;

        // Crit multiplier = Game's base crit amount + weapon Mod_CritDamage (player weapon
        // abilities only) + caster and ability crit damage mods + the target's crit damage taken +
        // each target effect's CritDamageCheck. Damage grows by that fraction: 20 with a total of
        // 0.5 → 30; a total at or below -1 clamps damage to 0.
        if (CheckForCrit(target, caster) == isCrit)
        {
            _dmgLastCrit = 0;
            float bonus = 0;
            if (caster && caster.GetIsPlayer() && caster.IsUsingWeaponAbility())
                    bonus += caster.Inventory.GetWeapon().Mod_CritDamage;

            float critAmount = Game.GetCritAmount() + bonus + (_casterCritDmgMod + _critDmgMod) + target.GetCritDamageTake();
            var effects = target.gameObject.GetComponents<Effect>();
            foreach (Effect e in effects)
                if (e)
                    critAmount += e.CritDamageCheck(target, caster);

            damage += damage * critAmount;
            if (damage < 0)
                damage = 0;

            if (_useCasterWeapon == isCrit)
                UseWeapon_OnCrit(target, damage);

            _dmgLastCrit = damage;
            
            // An earlier source such as "attack" or "Bomblet" is kept; only an empty source gets
            // this ability's name.
            if (target.GetDamageSource() == string.Empty)
                target.SetDamageSource(GetSourceName());

            // Damage lands through a coroutine on the target, so its results may arrive after this
            // method returns.
            StartCoroutine(target.TakeDamage(caster, damage, true, hitsShields, hitsArmor, hitsHealth, type));
            return true;
        }

        if (target.GetDamageSource() == string.Empty)
            target.SetDamageSource(GetSourceName());

        StartCoroutine(target.TakeDamage(caster, damage, false, hitsShields, hitsArmor, hitsHealth, type));
        return false;
    }

    /// <summary>
    /// Guaranteed crit with a fixed 0.5 base plus caster and ability crit damage mods: 20 damage
    /// with no mods → 30. It skips CheckForCrit, piercing and the damage floor, always overwrites
    /// the damage source, and needs a caster when type is Weapon.
    /// </summary>
    public virtual void InflictDamage_AlwaysCritical(Character target, Character caster, float damage, bool hitsShields, bool hitsArmor, bool hitsHealth, ElementType type)
    {
        bool isCrit = true;
        damage += damage * (0.5f + (_casterCritDmgMod + _critDmgMod));

        if (type == ElementType.Weapon)
        {
            type = caster.Inventory.GetWeapon().GetElementType();
            Debug.Log(this + " is using element " + type);
        }

        if (_useCasterWeapon == isCrit)
            UseWeapon_OnCrit(target, damage);

        target.SetDamageSource(GetSourceName());
        StartCoroutine(target.TakeDamage(caster, damage, true, hitsShields, hitsArmor, hitsHealth, type));
    }

    /// <summary>
    /// Integer Random.Range gives rolls from 1 to 99, so a chance of 99 or more always crits.
    /// Chance = round(caster crit × 100) + round(_critChanceMod × 100) + each target effect's
    /// CritCheck. A crit on a mob can be resisted: a second roll of 1 to 100 at or under
    /// round(resistance × 100) pushes roll to 10000 and logs it. Example: 0.2 and 0.05 → 25; a roll
    /// of 18 crits unless resisted.
    /// </summary>
    public virtual bool CheckForCrit(Character target, Character caster)
    {
        bool isCrit = true;
        if (!_abilityCanCrit)
            return false;

        float roll = Random.Range(1, 100);

        if (roll < 1)
            roll = 1;

        float critChance = 0;

        if (caster)
            critChance = Mathf.Round(caster.GetCritChance() * 100);
        else
            critChance = 0;

        if (_critChanceMod != 0)
            critChance += Mathf.Round(_critChanceMod * 100);

        if (target)
        {
            var effects = target.gameObject.GetComponents<Effect>();
            foreach (Effect e in effects)
                if (e)                    
                    critChance += e.CritCheck(target, caster);
        }

        if (roll <= critChance)
        {
            // Crit has been successful. See if target has ability to Resist Crits
            if (target && target.GetIsMob())
            {
                int resistChance = (int)Mathf.Round(target.GetCritResistance()*100);

                if (resistChance > 0)
                {
                    // Roll for crit resistance
                    int rroll = Random.Range(1, 101);

                    if (rroll <= resistChance)
                    {
                        // CRIT IS RESISTED
                        roll = 10000;
                        ShowCombatLog(target, "resisted a critical hit!");
                    }
                }
            }
        }

        if (roll <= critChance)
            isCrit = true;
        else
            isCrit = false;

        return isCrit;
    }

    /// <summary>
    /// Finishes a use: leaves weapon-ability mode, starts the cooldown unless
    /// Override_IgnoreCooldown is set, and reports to CombatManager unless Override_IgnoreComplete
    /// is set. Each override is spent on one call.
    /// </summary>
    public virtual void Complete(float timer)
    {
        bool truth = true;

        if (_caster && _caster.IsUsingWeaponAbility())
            _caster.SetIsUsingWeaponAbility(false);

        if (Override_IgnoreCooldown == truth)
            Override_IgnoreCooldown = false;
        else
            StartCooldown();

        if (Override_IgnoreComplete == truth)
            Override_IgnoreComplete = false;
        else
            CombatManagerScript.AbilityComplete(timer);
    }

    protected virtual void ApplyShieldDamage(Character target)
    {
        ApplyShieldDamage(target, 1);
    }

    /// <summary>
    /// Removes shieldDmg pips, plus the weapon's Mod_ShieldBreaker while the caster is in
    /// weapon-ability mode, then refreshes the tab. Example: 1 + ShieldBreaker 2 → 3 pips.
    /// </summary>
    protected virtual void ApplyShieldDamage(Character target, int shieldDmg)
    {
        if (target)
        {
            if (_caster && _caster.IsUsingWeaponAbility())
                shieldDmg += _caster.Inventory.GetWeapon().Mod_ShieldBreaker;
            target.RemoveShieldPips(shieldDmg);
            target.UpdateTab();
        }
    }

    protected virtual void TuChange(Character target, int amount)
    {
        CombatManagerScript.BI_Move(target, amount);
    }

    /// <summary>
    /// Starts CombatManager.BI_Push with its third argument false, then shows the daze particle and
    /// sound.
    /// </summary>
    public virtual void TuPush(Character t, int amount)
    {
        if (!CombatManagerScript)
            CombatManagerScript = CombatManager.GetInstance();

        StartCoroutine(CombatManagerScript.BI_Push(t, amount, false));
        DoDazeParticle(t, false);
    }

    public virtual void TuPushFast(Character t, int amount)
    {
        if (!t)
            return;

        if (!t.GetIsAlive())
            return;
     
        TuPushFast(t, amount, false);
    }

    /// <summary>
    /// Like TuPush but passes true to BI_Push; null or dead targets are skipped, and isSilent
    /// suppresses the sound.
    /// </summary>
    public virtual void TuPushFast(Character t, int amount, bool isSilent)
    {
        if (!t)
            return;

        if (!t.GetIsAlive())
            return;

        if (!CombatManagerScript)
            CombatManagerScript = CombatManager.GetInstance();

        StartCoroutine(CombatManagerScript.BI_Push(t, amount, true));
        DoDazeParticle(t, isSilent);
    }

    private void DoDazeParticle(Character t)
    {
        if (!t)
            return;

        if (!t.GetIsAlive())
            return;

        DoDazeParticle(t, false);
    }

    /// <summary>
    /// The impact particle appears only on mobs; the pushback sound plays unless isSilent.
    /// </summary>
    private void DoDazeParticle(Character t, bool isSilent)
    {
        bool truth = true;

        if (!t)
            return;

        if (!t.GetIsAlive())
            return;

        if (!dazeParticle)
            dazeParticle = (GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Engineer/WrenchSmack_Particle");

        if (t && t.GetIsMob() == truth)
            Instantiate(dazeParticle, t.myHitFx.transform.position, Quaternion.identity);

        if (!isSilent)
            PlaySound("event:/combat/general/timeline_pushback", t);
    }

    protected virtual void TuSet(Character target, int amount)
    {
        CombatManagerScript.BI_Set(target, amount);
    }

    /// <summary>
    /// Marks the ability unusable for this tooltip pass and shows the reason, wrapped in oC, on
    /// tooltipCreated.
    /// </summary>
    protected virtual void AbilityFail(string reason)
    {
        _useReqMet = false;
        tooltipCreated.SetAbilityFailText(oC + reason + lCe);
    }

    /// <summary>
    /// Finds a GameObject on the Character's body that matches the desired boneName.<br />
    /// If no match is found, the Character's hitFx object is used.
    /// </summary>
    /// <param name="boneName">The name of the bone we desire the GameObject for</param>
    /// <returns></returns>
    public virtual GameObject FindBoneByName(Character target, string boneName)
    {
        // Checks every Transform under the target, root included, for an exact name match and
        // returns the first; otherwise myHitFx.
        Component[] components = null;

        components = target.gameObject.GetComponentsInChildren(typeof(Transform));
        foreach (Transform t in components)
        {
            if (t.name == boneName)
            {
                return t.gameObject;
            }
        }

        return target.myHitFx;
    }

    /// <summary>
    /// Parents this particle to the character's Tab Icon UI object, for when you need gui icon effects
    /// </summary>
    /// <param name="part"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public virtual IEnumerator CreateParticleOnTab(GameObject part, Character target)
    {
        // Creates the particle at the tab, parents it, zeroes its local position and sets unit
        // scale, then waits one frame before activating it.
        CharacterTab tab = target.GetTab();
        if (tab)
        {
            GameObject particle = Instantiate(part, tab.transform.position, Quaternion.identity);

            if (particle)
            {
                particle.transform.parent = tab.transform;
                particle.transform.localPosition = Vector3.zero;
                particle.transform.localScale = Vector3.one;
                yield return null;
                particle.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Parents this particle to the character's Battle Icon UI object, for when you need gui icon effects
    /// </summary>
    /// <param name="part"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public virtual IEnumerator CreateParticleOnBattleIcon(GameObject part, Character target)
    {
        // Same steps as CreateParticleOnTab, on the battle icon.
        BattleIcon bi = target.GetBattleIcon();
        if (bi)
        {
            GameObject particle = Instantiate(part, bi.transform.position, Quaternion.identity);

            if (particle)
            {
                particle.transform.parent = bi.transform;
                particle.transform.localPosition = Vector3.zero;
                particle.transform.localScale = Vector3.one;
                yield return null;
                particle.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Overload roll for psykers, made only when Void Energy was gained this turn. The component's
    /// HeadExplodeCheck returns 0 for none, 1 for an overload and 2 for a fatal one. Any overload
    /// starts DoOverload, and the method returns true.
    /// </summary>
    protected virtual bool HeadExplodeCheck(Character psyker)
    {
        bool success = true;
        bool isOverload = false;
        int result = 0;
        bool fatal = false;

        if (!VoidEnergy)
            VoidEnergy = GetVoidEnergy(_caster);

        if (VoidEnergy._wasGainedThisTurn == false)
            isOverload = false;
        else
        {
            result = VoidEnergy.HeadExplodeCheck();

            switch (result)
            {
                case 0:
                    {
                        isOverload = false;
                        break;
                    }
                case 1:
                    {
                        isOverload = true;
                        fatal = false;
                        break;
                    }
                case 2:
                    {
                        isOverload = true;
                        fatal = true;
                        break;
                    }
            }
        }

        if (isOverload == success)
            StartCoroutine(DoOverload(psyker, fatal));

        return isOverload;
    }

    /// <summary>
    /// Lookup order: the given character, a Character on this GameObject, then _owner. The found
    /// character gets a PASSIVE_VoidEnergy added if missing, and the result is cached. If all three
    /// are null, the earlier cached value is returned.
    /// </summary>
    protected virtual PASSIVE_VoidEnergy GetVoidEnergy(Character character)
    {
        if (!character)
            character = this.gameObject.GetComponent<Character>();

        if (!character)
            character = _owner;

        if (character != null)
        {
            VoidEnergy = character.gameObject.GetComponent<PASSIVE_VoidEnergy>();
            if (VoidEnergy == null)
                VoidEnergy = character.gameObject.AddComponent<PASSIVE_VoidEnergy>();
        }

        return VoidEnergy;
    }

    /// <summary>
    /// Adds Void Energy to the caster's pool. When the source is a mob, one particle per point
    /// flies from the source to the meter label after a random delay of up to 0.5 s. The return
    /// value is 1 in every case.
    /// </summary>
    public virtual float AddVoidEnergy(int amount, Character source, bool safe)
    {
        bool successful = true;

        if (!voidParticle)
            voidParticle = (GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/VPsyker/VoidEnergy_Gain");

        if (!VoidEnergy)
            VoidEnergy = GetVoidEnergy(_caster);

        float energyAdded = 1;

        if (source)
        {
            GameObject particle = null;

            if (source.GetIsMob() == successful)
            {
                var pCount = 0;
                VoidPsyker_VoidEnergyGain_Controller script = null;
                var ms = MusicPlayer.GetInstance();
                while (pCount < amount)
                {
                    particle = Instantiate(voidParticle, source.myHitFx.transform.position, Quaternion.identity);
                    script = particle.GetComponent<VoidPsyker_VoidEnergyGain_Controller>();
                    script.MP = ms;
                    script.spawn = source.myHitFx;
                    script.target = GetVoidEnergy(_caster).myMeterScript.myLabel.gameObject;
                    pCount++;
                    script.delay = Random.Range(0f, 0.5f);

                    if (!CombatManagerScript)
                        CombatManagerScript = CombatManager.GetInstance();

                    particle.transform.parent = CombatManagerScript.BattleBox.transform;
                }
            }
        }

        // Make sure _caster is accurate - this is how we determine "safe"
        if (!_caster)
            _caster = _owner;

        // safe routes to SM_AddVoidEnergy_Safe, otherwise SM_AddVoidEnergy; _caster has just
        // fallen back to _owner if it was unset.
        if (!safe)
            VoidEnergy.SM_AddVoidEnergy(amount);
        else
            VoidEnergy.SM_AddVoidEnergy_Safe(amount);

        return energyAdded;
    }

    /// <summary>
    /// Finds PASSIVE_ForceEnergy on the character, adding it if missing; a null character logs an
    /// error and returns null.
    /// </summary>
    protected virtual PASSIVE_ForceEnergy GetForceEnergy(Character character)
    {
        PASSIVE_ForceEnergy FE = null;

        if (character == null)
            Debug.LogError("Owner is null!");
        else
        {
            FE = character.gameObject.GetComponent<PASSIVE_ForceEnergy>();
            if (FE == null)
                FE = character.gameObject.AddComponent<PASSIVE_ForceEnergy>();
        }

        return FE;
    }

    /// <summary>
    /// Plays out a Void overload in timed steps: message and shake, a 3 s wait, sound, an optional
    /// Ascendance buff, the shockwave, then damage. Each hit is average weapon damage ×
    /// overloadAmount / 100 to health only. Example: average 40 and overload 50 → 20 to each other
    /// valid target and 20 to the psyker. Every path ends in Complete: 2 when a crystal absorbs it,
    /// otherwise 0.
    /// </summary>
    public virtual IEnumerator DoOverload(Character psyker, bool isFatal)
    {
        bool success = true;
        PASSIVE_VoidEnergy VoidEnergy = GetVoidEnergy(psyker);

        int ve = VoidEnergy.overloadAmount;

        PlayerCharacter pc = psyker as PlayerCharacter;
        if (pc)
        {
            if (pc.GetIsFemale())
                CreateMessage(psyker.GetName() + " loses control of her Void Energy! ", 3);
            else
                CreateMessage(psyker.GetName() + " loses control of his Void Energy! ", 3);
        }
        else
            CreateMessage(psyker.GetName() + " loses control of their Void Energy! ", 3);

        DoOverloadShake(ve);

        yield return new WaitForSeconds(3);

        PlaySound("event:/combat/player/void_overload");

        // Look for an Ascension Ability
        PASSIVE_Ascendance ascendance = null;
        if (psyker)
        {
            // Ascendance with a positive team resist gives every other party member an
            // EFFECT_ModResistance Void buff; otherwise ascendance is set to null, so the death
            // prevention below is skipped.
            ascendance = psyker.gameObject.GetComponent<PASSIVE_Ascendance>();
            if (ascendance)
                if (ascendance.GetTeamResist() <= 0)
                    ascendance = null;
                else
                {
                    var party = CombatManagerScript.GetPlayerAndNpcArray();
                    foreach (Character c in party)
                        if (c && c != psyker)
                        {
                            EFFECT_ModResistance r = c.gameObject.AddComponent<EFFECT_ModResistance>();
                            r.Resist_Void = ascendance.GetTeamResist();
                            r.display_name = "Ascendance";
                            r.isBuff = true;
                            r.Init(c, psyker, 0, 1);
                        }
                }
        }

        Character[] tempCombined = CombatManagerScript.GetAllValidTargets();

        float avgDmg = psyker.Inventory.GetWeapon().GetAverageDamage();
        float damage = 0;
        float totalDamage = 0;

        // Do Effect Backlash damage 
        EFFECT_Backlash backlash = psyker.gameObject.GetComponent<EFFECT_Backlash>();
        // If the psyker carries Backlash, the Backlash on its victim decides where the damage
        // goes.
        EFFECT_Backlash vicBacklash = null;
        if (backlash)
            vicBacklash = backlash.victim.gameObject.GetComponent<EFFECT_Backlash>();

        //  Instantiate at 0,0,0 to find default scale
        GameObject wave = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/VPsyker/VoidPsyker_Overload"), new Vector3(0, 0, 0), Quaternion.identity);
        GameObject impact = (GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/VPsyker/VPsyker_Impact");

        ThunderclapController waveScript = wave.GetComponent<ThunderclapController>();
        if (waveScript)
        {
            yield return new WaitForSeconds(waveScript.slowTime + waveScript.idleTime);
        }
        else
            yield return new WaitForSeconds(1);

        // An attuned crystal absorbs the whole overload: no damage, a message naming the trinket
        // when present, then Complete(2).
        if (VoidEnergy && psyker && VoidEnergy.HasAttunedCrystal())
        {
            if (psyker.Inventory.GetItemWithTag("VOIDPSYKER_TRINKET_1A"))
                CreateMessage("The energy is absorbed by <color=#1170ff>" + psyker.Inventory.GetItemWithTag("VOIDPSYKER_TRINKET_1A").GetDisplayName() + "</color>!", 2);

            Complete(2);
            yield break;
        }

        foreach (Character victim in tempCombined)
        {
            if (victim != null)
            {

                if (victim && victim != psyker)
                {
                    if (victim.GetIsMob() == success)
                        Instantiate(impact, victim.myHitFx.transform.position, Quaternion.identity);

                    damage = avgDmg * (ve / 100f);
                    totalDamage += damage;

                    // With an active victim Backlash, normal overload damage to everyone, psyker
                    // included, is skipped and replaced by one hit on the victim.
                    if (!vicBacklash)
                    {
                        victim.SetDamageSource("Overload");
                        InflictDamage(victim, psyker, damage, false, false, true, ElementType.Void);
                    }
                }
            }
        }

        if (psyker)
        {
            damage = avgDmg * (ve / 100f);
            totalDamage += damage;

            if (!vicBacklash)
            {
                psyker.SetDamageSource("Overload");
                if(ascendance)
                    psyker.ActivatePreventEventDeath();
                InflictDamage(psyker, psyker, damage, false, false, true, ElementType.Void);
            }
        }

        if (vicBacklash)
        {
            damage = avgDmg * (ve / 100f);
            // Victim damage is boosted by detonate: 20 with detonate 0.5 → 30.
            damage += damage * vicBacklash.detonate;
            totalDamage += damage;
            vicBacklash.Backlash();
            vicBacklash.RemoveEffect();

            if (backlash)
                if (backlash.victim)
                {
                    backlash.victim.SetDamageSource("Overload");
                    InflictDamage(backlash.victim, psyker, damage, false, false, true, ElementType.Void);
                }
        }

        // If the psyker died, a random death message ends the sequence.
        if (!psyker.GetIsAlive())
        {
            DoHeadExplodeMessage(psyker.GetName());
            Complete(0);
            yield break;
        }

        if (psyker && psyker.GetIsAlive() == success)
        {
            yield return new WaitForSeconds(2);

            VoidEnergy.OverloadDrain();

            CreateMessage(psyker.GetName() + " faints... ", 2);

            // Stun length: overload / 5 (integer division), rounded, × 5, then × 3, at least 5.
            // Example: 52 → 10 → 50 → 150; 1 → 0 → 5.
            int overloadStun = (int)(Mathf.Round(ve / 5) * 5);
            overloadStun *= 3;
            if (overloadStun < 5)
                overloadStun = 5;

            EFFECT_Stun effect = psyker.gameObject.AddComponent<EFFECT_Stun>();
            effect.ignoreFirst = true;
            effect.Init(psyker, psyker, overloadStun);
        }

        Complete(0);
    }

    /// <summary>
    /// Caches the camera shaker found by GameObject name, then applies the intensity and duration
    /// and shakes.
    /// </summary>
    public virtual void DoScreenShake(float intensity, float duration)
    {
        if (!ShakerScript)
            ShakerScript = GameObject.Find("BattleBgCamera").GetComponent<BattleCamShaker>();

        if (ShakerScript)
        {
            ShakerScript.ShakeIntensity = intensity;
            ShakerScript.ShakeDuration = duration;
            ShakerScript.DoShake();
        }
    }

    /// <summary>
    /// Intensity grows with the overload: 60 → 0.02; below 1 gives 0. Duration is always 3.
    /// </summary>
    private void DoOverloadShake(int ve)
    {
        if (!ShakerScript)
            ShakerScript = GameObject.Find("BattleBgCamera").GetComponent<BattleCamShaker>();

        if (ShakerScript)
        {
            if (ve >= 1)
                ShakerScript.ShakeIntensity = ve / 3000f;
            else
                ShakerScript.ShakeIntensity = 0;
            ShakerScript.ShakeDuration = 3;
            ShakerScript.DoShake();
        }
    }

    /// <summary>
    /// Random.Range(1, 6) gives 1 to 5, one message for each.
    /// </summary>
    private void DoHeadExplodeMessage(string psykerName)
    {
        int rand = Random.Range(1, 6);
        switch (rand)
        {
            case 1:
                CreateMessage("The roiling energy rips " + psykerName + " to pieces! ", 2);
                break;
            case 2:
                CreateMessage("The raging energy tears " + psykerName + " to shreds! ", 2);
                break;
            case 3:
                CreateMessage(psykerName + "'s head explodes in a shower of gore and sparkles! ", 2);
                break;
            case 4:
                CreateMessage(psykerName + "'s head explodes in an epic display of fireworks! ", 2);
                break;
            case 5:
                CreateMessage(psykerName + " is going to be ok... Oh, nope - their head explodes! ", 3);
                break;
        }
    }

    public virtual void CreateMessage(string message, float timeDelay)
    {
        if (!CombatManagerScript)
            CombatManagerScript = CombatManager.GetInstance();

        CombatManagerScript.CreateMessage(message, timeDelay);
    }

    /// <summary>
    /// Returns the target's combo component, adding and initialising it with the caster when
    /// missing, so even reading points creates one.
    /// </summary>
    private EFFECT_ComboPoint ComboCheck(Character target, Character caster)
    {
        EFFECT_ComboPoint cP = null;

        if (target)
        {
            cP = target.gameObject.GetComponent<EFFECT_ComboPoint>();
            if (cP == null)
            {
                cP = target.gameObject.AddComponent<EFFECT_ComboPoint>();
                cP.Init(caster);
            }
        }
        else
            Debug.Log(_caster + " tried to check for combo " + this + " on a null target", this.gameObject);

        return cP;
    }

    /// <summary>
    /// Combo points on the target for this caster; a null target logs and gives 0.
    /// </summary>
    public virtual int GetComboPointsOnTarget(Character target, Character caster)
    {
        EFFECT_ComboPoint cP = ComboCheck(target, caster);
        int total = 0;

        if (cP)
            total = cP.GetComboPointsOnTarget(target, caster);
        else
        {
            Debug.Log("Something broke with combo points!");
            total = 0;
        }

        return total;
    }

    public virtual void AddComboPoint()
    {
        if (_target && _caster)
            AddComboPoint(_target, _caster, 1);
    }

    public virtual void AddComboPoint(Character target)
    {
        if (target && _caster)
            AddComboPoint(target, _caster, 1);
    }

    public virtual void AddComboPoints(Character target, int amount)
    {
        if (target && _caster)
            AddComboPoint(target, _caster, amount);
    }

    public virtual void AddComboPoint(Character target, Character caster, int amount)
    {
        EFFECT_ComboPoint cP = ComboCheck(target, caster);

        if (cP)
            cP.AddComboPoint(amount);
    }

    /// <summary>
    /// Points are consumed only from living targets.
    /// </summary>
    public virtual void ConsumeComboPoint(Character target, Character caster, int amount)
    {
        bool alive = true;
        if (target && target.GetIsAlive() == alive)
        {
            EFFECT_ComboPoint cP = ComboCheck(target, caster);

            if (cP)
                cP.ConsumeComboPoint(amount);
        }
    }

    /// <summary>
    /// Reports the flag from the last tooltip pass; no conditions are checked here.
    /// </summary>
    public virtual bool RequirementsAreMet(Character caster, Character target)
    {
        if (!_caster)
            _caster = caster;

        return _useReqMet;
    }

    /// <summary>
    /// Gets Ability Unlock Status, accounting for PointsInvested
    /// </summary>
    /// <returns>True, if the Tree this ability belongs to has enough points invested for this ability to be unlocked</returns>
    public virtual bool IsUnlocked()
    {
        // Compares required points with the tree's total minus this ability's own points, so an
        // ability cannot unlock itself. Example: needs 4, tree has 5, this one 2 → 3 < 4, locked.
        // No tree means locked.
        if (_tree != null && _tree.PointsRequiredFor(this) <= (_tree.PointsInvested() - _pointsInvested))
            return true;

        return false;
    }

    /// <summary>
    /// Gets the total number of points invested in this ability
    /// </summary>
    /// <returns></returns>
    public virtual int PointsInvested()
    {
        return _pointsInvested;
    }

    /// <summary>
    /// Adds a point to PointsInvested, if MAX_POINTS has not been met.<br />
    /// Will update local stats accordingly
    /// </summary>
    public virtual bool AddPoint(bool playSound)
    {
        int result;
        // Capped at MAX_POINTS; the UI sound plays only when a point was added.
        if (_pointsInvested < MAX_POINTS)
        {
            SetPointsInvested(_pointsInvested + 1);
            if (playSound)
                MusicPlayer.GetInstance().PlayUiSound("event:/ui/hud_ability_set");

            result = 1;
        }
        else
        {
            result = 0;
        }
        return result != 0;
    }

    /// <summary>
    /// Removes a point to PointsInvested, if PointsInvested is above 0.<br />
    /// Will update local stats accordingly
    /// </summary>
    public virtual bool RemovePoint()
    {
        return RemovePoint(false);
    }

    /// <summary>
    /// Removes a point to PointsInvested, if PointsInvested is above 0.<br />
    /// Will update local stats accordingly
    /// </summary>
    public virtual bool RemovePoint(bool isSilent)
    {
        int result;
        if (_pointsInvested > 0)
        {
            SetPointsInvested(_pointsInvested - 1);
            if(!isSilent)
                MusicPlayer.GetInstance().PlayUiSound("event:/ui/hud_ability_remove");

            result = 1;
        }
        else
        {
            result = 0;
        }
        return result != 0;
    }

    /// <summary>
    /// Sets the amount of points invested in this ability <br/>
    /// 0 <= points <= MAX_POINTS
    /// </summary>
    /// <param name="points"></param>
    public virtual bool SetPointsInvested(int points)
    {
        // Valid range is 0 to MAX_POINTS. Valid values rebuild stats through SetStats; others log
        // a warning and leave rank and stats unchanged.
        int result;
        if (points >= 0 && points <= MAX_POINTS)
        {
            _pointsInvested = points;
            SetStats(points);
            result = 1;
        }
        else
        {
            Debug.LogWarning("Attempted to set points invested in ability [" + this + "] to an invalid amount [" + points + "]!  This ability can be level [0] - [" + MAX_POINTS + "].");
            result = 0;
        }
        return result != 0;
    }

    /// <summary>
    /// Inheriters need to override this
    /// </summary>
    /// <param name="level"></param>
    protected virtual void SetStats(int level)
    {
        Init();
    }

    public virtual bool IsCooled()
    {
        if (_cooldownRemaining > 0)
            return false;

        return true;
    }

    public virtual int CooldownRemaining()
    {
        return _cooldownRemaining;
    }

    /// <summary>
    /// Debug helper that zeroes both cooldown fields and, for Ability_CosmicHorror, sets charges to
    /// 100.
    /// </summary>
    public virtual void DEBUG_OverrideCooldownRemaining()
    {
        _cooldown = 0;
        _cooldownRemaining = 0;

        if (this as Ability_CosmicHorror)
        {
            Debug.Log("Unlimited tentacles!");
            (this as Ability_CosmicHorror).charges = 100;
        }
    }

    public virtual void SetCooldownRemaining(int amount)
    {
        _cooldownRemaining = amount;
    }

    public virtual void StartCooldown()
    {
        SetCooldownRemaining(_cooldown);
    }

    public virtual void AbilityIcon_Exit(AbilityIcon aI)
    {

    }

    public virtual void AbilityIcon_Enter(AbilityIcon aI)
    {

    }

    public virtual void AbilityIcon_Enable(AbilityIcon aI)
    {

    }

    /// <summary>
    /// Resets the Prototype malfunction meter when the caster has that passive.
    /// </summary>
    protected virtual void ResetMalfunctionChance()
    {
        Proto();
        if (proto)
            proto.ResetMalMeter();
    }

    /// <summary>
    /// Caches PASSIVE_Prototype from the caster on the first successful lookup.
    /// </summary>
    protected virtual PASSIVE_Prototype Proto()
    {
        if (!proto && _caster)
            proto = _caster.gameObject.GetComponent<PASSIVE_Prototype>();

        return proto;
    }

    protected virtual int MalfunctionCount()
    {
        int c = 0;

        if (_caster)
        {
            EFFECT_Malfunction m = _caster.gameObject.GetComponent<EFFECT_Malfunction>();
            if (m)
                c = m.GetMalfunctionCount();
        }
        else
            Debug.Log("MalfunctionCount() requested but no _caster is defined - returning 0");

        return c;
    }

    public virtual EFFECT_ProtoBerserk GetProtoBerserk()
    {
        if (_caster)
        {
            var effect = _caster.gameObject.GetComponent<EFFECT_ProtoBerserk>();
            if (effect)
                return effect;
        }

        return null;
    }

    /// <summary>
    /// Berserk with MalProof makes MalfunctionCheck return false before rolling.
    /// </summary>
    protected virtual bool IsMalProof()
    {
        if (GetProtoBerserk() && GetProtoBerserk().GetMalProof())
            return true;

        return false;
    }

    protected virtual bool IsArmEnhanced()
    {
        return GetProtoBerserk() && GetProtoBerserk().GetArmEnhanced();
    }

    protected virtual bool IsThunderEnhanced()
    {
        return GetProtoBerserk() && GetProtoBerserk().GetThunderEnhanced();
    }

    /// <summary>
    /// When CombatManager reports a prototype malfunction, announces it and returns 0; otherwise
    /// returns _errorResolveTime.
    /// </summary>
    public virtual float GetErrorResolveTime()
    {
        if (CombatManagerScript && CombatManagerScript.GetProtoMal())
        {
            if (_caster)
                CombatManagerScript.CreateMessage(_caster.GetName() + " has malfunctioned!", 1);
            else
                CombatManagerScript.CreateMessage("The Prototype has malfunctioned!", 1);
            return 0;
        }
        else
            return _errorResolveTime;
    }

    /// <summary>
    /// Malfunction roll: chance = global malfunction + amount, against a roll of 0 to 100
    /// inclusive. Example: 10 + 5 = 15 → rolls 0 to 15 fail, 16 of 101 outcomes. A failure counts a
    /// crash, sets the label text and resets the global value. The chance is kept in error for
    /// MalfunctionResolution, so this must run first.
    /// </summary>
    protected virtual bool MalfunctionCheck(int amount)
    {
        Proto();

        if (proto)
        {
            if (IsMalProof())
                return false;

            error = proto.GetGlobalMalfunction();
            error += amount;

            int roll = Random.Range(0, 101);

            if (roll <= error)
            {
                proto.CrashCount();
                proto.SetLabelText("ERR0R");
                proto.ResetGlobalMalfunction();
                return true;
            }
            else
                return false;
        }

        return false;
    }

    /// <summary>
    /// Passes the stored chance to the Prototype's resolution; returns false.
    /// </summary>
    protected virtual bool MalfunctionResolution(Ability ability)
    {
        Proto();
        if (proto)
            proto.MalfunctionResolution(ability, error);

        return false;
    }

    public virtual void MalfunctionConfirmed()
    {

    }

    public virtual void CreateProtoErrorEvent(string @string, bool isError)
    {
        CreateProtoErrorEvent(@string, isError, false);
    }

    /// <summary>
    /// Plays the malfunction sound when isError, then starts the prototype cutscene text with
    /// bypass passed through.
    /// </summary>
    public virtual void CreateProtoErrorEvent(string @string, bool isError, bool bypass)
    {
        if (isError)
            PlaySound("event:/abilities/prototype/malfunction");

        CombatManager.GetInstance().DoProtoCine(@string, bypass);
    }

    public virtual void PrototypeMalfunctionShutdown()
    {
        // Random.Range(1, 5) gives 1 to 4, one line each.
        int rng = Random.Range(1, 5);
        switch (rng)
        {
            case 1:
                CreateProtoErrorEvent("Error! Please stand by...\nThis unit is shutting down.\nPlease do save your work!", true, true);
                break;
            case 2:
                CreateProtoErrorEvent("Error! Please stand by...\nThis unit is shutting down.\nHope you saved your work.", true, true);
                break;
            case 3:
                CreateProtoErrorEvent("Error! Please stand by...\nThis unit is shutting down.\nBee Ess Ohh Dee Meeee!", true, true);
                break;
            case 4:
                CreateProtoErrorEvent("Error! Please stand by...\nThis unit is shutting down.\nYou really messed up.", true, true);
                break;
        }
    }

    /// <summary>
    /// Applies Optimization to every player and NPC: existing effects gain a stack, new ones get
    /// the Timed Release duration bonus first and start with optiAmount.
    /// </summary>
    public virtual void HackerOptimization()
    {
        if (_caster)
            _caster.gameObject.SendMessage("SM_OptimizationApplied", SendMessageOptions.DontRequireReceiver);

        Character[] chars = CombatManager.GetInstance().GetPlayerAndNpcArray();
        EFFECT_Optimization opti;

        foreach (Character c in chars)
            if (c)
            {
                opti = c.gameObject.GetComponent<EFFECT_Optimization>();
                if (opti)
                    opti.Stack();
                else
                {
                    opti = c.gameObject.AddComponent<EFFECT_Optimization>();
                    SetHackerDurationRefresh(opti);
                    opti.Init(c, _caster, optiAmount);
                }
            }
    }

    /// <summary>
    /// Delegates to the owner's Ability_TimedRelease when present; this owner fallback looks only
    /// at the direct parent.
    /// </summary>
    public virtual void SetHackerDurationRefresh(Effect e)
    {
        if (!_owner)
            _owner = this.gameObject.transform.parent.gameObject.GetComponent<Character>();

        if (_owner)
        {
            var a = _owner.gameObject.GetComponentInChildren<Ability_TimedRelease>();
            if (a)
                a.SetHackerDurationRefresh(e);
        }
    }

    /// <summary>
    /// Extra buff turns from Timed Release, or 0 without it.
    /// </summary>
    public virtual int GetHackerBuffDuration()
    {
        if (!_owner)
            _owner = this.gameObject.transform.parent.gameObject.GetComponent<Character>();

        if (_owner)
        {
            var a = _owner.gameObject.GetComponentInChildren<Ability_TimedRelease>();
            if (a)
                return a.GetBuffBoost();
        }

        return 0;
    }

    public virtual int GetHackerDebuffDuration()
    {
        if (!_owner)
            _owner = this.gameObject.transform.parent.gameObject.GetComponent<Character>();

        if (_owner)
        {
            var a = _owner.gameObject.GetComponentInChildren<Ability_TimedRelease>();
            if (a)
                return a.GetDebuffBoost();
        }

        return 0;
    }

    /// <summary>
    /// Like GetTuCost without the caster modifier: round(weapon TU / 5 × mod) × 5, at least 5.
    /// Example: TU 60, mod 0.5 → 12 × 0.5 = 6 → 30; mod 0.2 → 2.4 → 2 → 10.
    /// </summary>
    public virtual int GetTuModAmount(float mod)
    {
        int tuCost = (int)(Mathf.Round((_casterWeapon.TUCost / 5) * mod) * 5);

        if (tuCost < 5)
            tuCost = 5;

        return tuCost;
    }

    /// <summary>
    /// Needs a living target and caster; tells the caster through SM_SoldierTaunt and adds a new
    /// taunt on every call, without merging.
    /// </summary>
    public virtual void ApplyTaunt(Character t, Character c, int d)
    {
        if (!t)
            return;

        if (!t.GetIsAlive())
            return;

        if (!c)
            return;

        if (!c.GetIsAlive())
            return;

        c.gameObject.SendMessage("SM_SoldierTaunt", SendMessageOptions.DontRequireReceiver);
        EFFECT_Taunt tau = t.gameObject.AddComponent<EFFECT_Taunt>();
        tau.targets.Add(t);
        tau.caster = c;
        tau.target = t;
        tau.duration = d;
        tau.Init();
    }

    public virtual void ApplyRegen(Character t, Character c)
    {
        ApplyRegen(t, c, 0.05f);
    }

    /// <summary>
    /// Regeneration heals ceil(max health × regenHealing), e.g. 130 × 0.05 = 6.5 → 7. Only one is
    /// kept per target: an existing regen that heals as much or more makes this call return, and a
    /// weaker one is removed first. The new effect has duration 1.
    /// </summary>
    public virtual void ApplyRegen(Character t, Character c, float regenHealing)
    {
        if (!t)
            return;

        if (!t.GetIsAlive())
            return;

        // Check for pre-existing regen played by anyone
        EFFECT_Heal[] healers = t.gameObject.GetComponents<EFFECT_Heal>();
        foreach (EFFECT_Heal e in healers)
            if (e && e.internal_name == "REGENERATION_HEALING")
                if (Mathf.Ceil(t.GetMaxHealth() * regenHealing) > e.heal)
                    e.RemoveEffect();
                else
                    return;

        EFFECT_Heal effect = t.gameObject.AddComponent<EFFECT_Heal>();
        effect.internal_name = "REGENERATION_HEALING";
        effect.display_name = "Regeneration";
        effect.target = t;
        effect.caster = c;
        effect.duration = 1;
        effect.display_description = "Healing " + Mathf.Ceil(t.GetMaxHealth() * regenHealing) + " damage at start of turn.\nMaximum of 1 Regeneration effect on a target.";
        effect.heal = Mathf.Ceil(t.GetMaxHealth() * regenHealing);
    }

    /// <summary>
    /// Haste lowers TU costs, so positive amounts are negated. Existing Haste is compared by amount
    /// × duration, both negative: existing -10 for 3 = -30 against new -5 for 4 = -20 keeps the old
    /// one and returns null; new -10 for 4 = -40 replaces it.
    /// </summary>
    public virtual EFFECT_ModTuCosts ApplyHaste(Character t, Character c, int amount, int duration)
    {
        if (!t)
            return null;

        if (!t.GetIsAlive())
            return null;

        if (!c)
            return null;

        if (amount > 0)
            amount = -amount;

        EFFECT_ModTuCosts[] effects = t.gameObject.GetComponents<EFFECT_ModTuCosts>();
        foreach (EFFECT_ModTuCosts ef in effects)
            if (ef && ef.effectType == EffectType.Haste)
            {
                int prevCost = (int)(ef.amount * ef.duration);
                int newCost = amount * duration;

                if (prevCost < newCost)
                    return null;

                ef.RemoveEffect();
            }

        EFFECT_ModTuCosts effect = t.gameObject.AddComponent<EFFECT_ModTuCosts>();
        effect.Init(t, c, amount, duration);
        effect.effectType = EffectType.Haste;
        effect.internal_name = "HASTE";
        effect.display_name = "Haste";
        effect.isBuff = true;

        return effect;
    }

    /// <summary>
    /// Merges Death Notes: existing stacks plus one, capped at 10, replace all current ones. Rare,
    /// elite and boss targets get bossMode. Caster and target must be alive, and the target a mob.
    /// </summary>
    public virtual void ApplyDeathNote(Character t, Character c, Ability refAbility)
    {
        if (!c)
            return;

        if (!c.GetIsAlive())
            return;

        if (!t)
            return;

        if (!t.GetIsAlive())
            return;

        if (!t.GetIsMob())
            return;

        c.gameObject.SendMessage("SM_DeathNote", t, SendMessageOptions.DontRequireReceiver);

        int stack = 1;

        EFFECT_DeathNote[] effects = t.gameObject.GetComponents<EFFECT_DeathNote>();
        foreach (EFFECT_DeathNote ef in effects)
            if (ef)
            {
                stack += ef.GetStackCount();
                ef.RemoveEffect();
            }

        if (stack > 10)
            stack = 10;

        EFFECT_DeathNote dn = t.gameObject.AddComponent<EFFECT_DeathNote>();
        dn.SetStackCount(stack);
        dn.internal_name = "DEATHNOTE";
        dn.display_name = "Death Note " + TextFormatter.IntToNumeral(dn.GetStackCount());
        dn.caster = c;
        dn.target = t;
        dn.refAbility = refAbility;


        EFFECT_Rare r = t.gameObject.GetComponent<EFFECT_Rare>();
        if (r)
            dn.bossMode = true;

        EFFECT_Elite e = t.gameObject.GetComponent<EFFECT_Elite>();
        if (e)
            dn.bossMode = true;

        if (t.GetIsBoss())
            dn.bossMode = true;
    }

    /// <summary>
    /// Instant-kill roll: never on rare, elite or boss targets; otherwise true when a roll of 1 to
    /// 100 is at most chance.
    /// </summary>
    public virtual bool DeathBlowCheck(Character t, int chance)
    {
        if (!t)
            return false;

        if (!t.GetIsAlive())
            return false;

        EFFECT_Rare r = t.gameObject.GetComponent<EFFECT_Rare>();
        if (r)
            return false;

        EFFECT_Elite e = t.gameObject.GetComponent<EFFECT_Elite>();
        if (e)
            return false;

        if (t.GetIsBoss())
            return false;

        int roll = Random.Range(1, 101);

        if (roll > chance)
            return false;

        return true;
    }

    /// <summary>
    /// Merges with existing Blind: penalties add, stack counts add and cap at 10 before this
    /// application's +1, and the shortest duration wins. The penalty caps at -50. Example: existing
    /// -10, 2 stacks, 2 turns → -15, stack 3, 2 turns.
    /// </summary>
    public virtual void ApplyBlind(Character t, Character c)
    {
        if (!t)
            return;

        if (!t.GetIsAlive())
            return;


        int amount = -blindAmount;
        int stack = 0;
        int duration = blindDuration;

        EFFECT_ModHitChance[] effects = t.gameObject.GetComponents<EFFECT_ModHitChance>();
        foreach (EFFECT_ModHitChance ef in effects)
            if (ef && ef.effectType == EffectType.Blind)
            {
                amount += (int)ef.amount;
                stack += ef.GetStackCount();

                if (ef.duration < duration)
                    duration = ef.duration;

                ef.RemoveEffect();
            }

        if (amount < -50)
            amount = -50;

        if (stack > 10)
            stack = 10;

        if (c)
            c.gameObject.SendMessage("SM_ApplyBlind", t, SendMessageOptions.DontRequireReceiver);

        EFFECT_ModHitChance mhc = t.gameObject.AddComponent<EFFECT_ModHitChance>();
        mhc.SetStackCount(stack + 1);
        mhc.internal_name = "BLIND";
        mhc.effectType = EffectType.Blind;
        mhc.display_name = "Blind " + TextFormatter.IntToNumeral(mhc.GetStackCount());
        mhc.display_description = "Hit chance decreased " + Mathf.Abs(amount) + "%.\nBlind can stack to reduce hit chance by up to 50%.";
        mhc.Init(t, c, amount, duration);

        if (t.GetIsMob())
            mhc.SpawnParticle(Resources.Load("Prefabs/EFX/Effects/Other/Generic_BlindEffectParticle") as GameObject, mhc.FindBone("Eye").transform);
    }

    public virtual bool HasBlind(Character t)
    {
        if (!t)
            return false;

        if (!t.GetIsAlive())
            return false;

        EFFECT_ModHitChance[] effects = t.gameObject.GetComponents<EFFECT_ModHitChance>();
        foreach (EFFECT_ModHitChance ef in effects)
            if (ef && ef.effectType == EffectType.Blind)
                return true;

        return false;
    }

    public virtual void ApplyCorrupt(Character t, Character c)
    {
        if (!corruptParticle)
            corruptParticle = Resources.Load("Prefabs/EFX/Effects/Other/Generic_Corruption_Particle") as GameObject;

        ApplyCorrupt(t, c, corruptParticle);
    }

    /// <summary>
    /// An existing Corrupt is refreshed with corruptDuration instead of stacking; a new one spawns
    /// its particle only on mobs.
    /// </summary>
    public virtual void ApplyCorrupt(Character t, Character c, GameObject useThisParticle)
    {
        if (!t)
            return;

        if (!t.GetIsAlive())
            return;

        if (!c)
            return;

        if (c)
            c.gameObject.SendMessage("SM_ApplyCorrupt", t, SendMessageOptions.DontRequireReceiver);

        EFFECT_Corrupt existing = t.gameObject.GetComponent<EFFECT_Corrupt>();
        if (existing)
            existing.RefreshDuration(corruptDuration);
        else
        {
            EFFECT_Corrupt co = t.gameObject.AddComponent<EFFECT_Corrupt>();
            if (t.GetIsMob())
                co.SpawnParticle(useThisParticle);
            co.Init(t, c);
        }
    }

    public virtual bool HasCorrupt(Character t)
    {
        if (!t)
            return false;

        if (!t.GetIsAlive())
            return false;

        EFFECT_Corrupt c = t.gameObject.GetComponent<EFFECT_Corrupt>();

        if (c)
            return true;

        return false;
    }

    /// <summary>
    /// An existing Soaked is returned unchanged; only a new one spawns a particle and makes the
    /// target flinch.
    /// </summary>
    public virtual EFFECT_Soaked ApplySoaked(Character t, Character c)
    {
        if (!t)
            return null;

        if (!t.GetIsAlive())
            return null;

        if (!c)
            return null;

        EFFECT_Soaked existing = t.gameObject.GetComponent<EFFECT_Soaked>();
        if (existing)
            return existing;
        else
        {
            EFFECT_Soaked s = t.gameObject.AddComponent<EFFECT_Soaked>();
            s.target = t;
            s.caster = c;

            if (!soakParticle)
                soakParticle = (GameObject)Resources.Load("Prefabs/EFX/Effects/Other/Soaked_Particle");

            if (soakParticle && t.GetIsMob())
                s.SpawnParticle(soakParticle);

            t.DoFlinch();

            return s;
        }
    }

    /// <summary>
    /// Adds a new stun on every call, without merging.
    /// </summary>
    public virtual EFFECT_Stun ApplyStun(Character t, Character c, int amount)
    {
        if (!t)
            return null;

        if(!t.GetIsAlive())
            return null;

        if (!c)
            return null;

        EFFECT_Stun s = t.gameObject.AddComponent<EFFECT_Stun>();
        s.Init(t, c, amount);

        return s;
    }

    public virtual void ApplyStun(Character target, int amount) {}

    /// <summary>
    /// Accepts either sign and caps at 0.25. An existing Vulnerable of equal or greater amount
    /// makes this call return; a weaker one is replaced. The cap is applied after that comparison,
    /// and the effect lasts 1.
    /// </summary>
    public virtual void ApplyVulnerable(Character t, Character c, float amount)
    {
        if (amount == 0)
            return;

        if (!t)
            return;

        if (!t.GetIsAlive())
            return;

        if (amount < 0)
            amount = Mathf.Abs(amount);

        if (c)
            c.gameObject.SendMessage("SM_ApplyVulnerable", t, SendMessageOptions.DontRequireReceiver);

        EFFECT_ModDamageTaken[] effects = t.gameObject.GetComponents<EFFECT_ModDamageTaken>();
        foreach (EFFECT_ModDamageTaken ef in effects)
            if (ef && ef.effectType == EffectType.Vulnerable)
                if (ef.amount < amount)
                    ef.RemoveEffect();
                else
                    return;

        if (amount > 0.25f)
            amount = 0.25f;

        EFFECT_ModDamageTaken vulnerable = t.gameObject.AddComponent<EFFECT_ModDamageTaken>();
        vulnerable.internal_name = "VULNERABLE";
        vulnerable.isDebuff = true;
        vulnerable.effectType = EffectType.Vulnerable;
        vulnerable.display_name = "Vulnerable";
        vulnerable.display_description = "Damage taken boosted " + Mathf.Round(Mathf.Abs(amount) * 100) + "% until end of turn.\nVulnerability cannot exceed 25% bonus damage.";
        vulnerable.Init(t, c, amount, 1);
    }

    public virtual bool HasVulnerable(Character t)
    {
        if (!t)
            return false;

        if (!t.GetIsAlive())
            return false;

        EFFECT_ModDamageTaken[] effects = t.gameObject.GetComponents<EFFECT_ModDamageTaken>();
        foreach (EFFECT_ModDamageTaken ef in effects)
            if (ef && ef.effectType == EffectType.Vulnerable)
                return true;

        return false;
    }

    /// <summary>
    /// Checks both the component type and the Burn effect type.
    /// </summary>
    public virtual bool HasBurn(Character t)
    {
        if (!t)
            return false;

        if (!t.GetIsAlive())
            return false;

        EFFECT_Burn[] effects = t.gameObject.GetComponents<EFFECT_Burn>();
        foreach (EFFECT_Burn ef in effects)
            if (ef && ef.effectType == EffectType.Burn)
                return true;

        return false;
    }

    public virtual EFFECT_Burn ApplyBurn(Character t, Character c, float dmg, int d)
    {
        return ApplyBurn(t, c, dmg, d, null);
    }

    /// <summary>
    /// Burns compare totals, dmg × d with dmg floored at 1: a new 4 × 3 = 12 replaces an existing 3
    /// × 3 = 9; otherwise the existing Burn's duration is refreshed and null is returned.
    /// </summary>
    public virtual EFFECT_Burn ApplyBurn(Character t, Character c, float dmg, int d, GameObject particleOverride)
    {
        if (!t)
            return null;

        if (!t.GetIsAlive())
            return null;

        if (!c)
        {
            return null;
        }

        if (dmg < 1)
            dmg = 1;

        float damage = dmg * d;

        EFFECT_Burn[] burns = t.gameObject.GetComponents<EFFECT_Burn>();
        foreach (EFFECT_Burn ef in burns)
            if (ef && ef.effectType == EffectType.Burn && ef.internal_name == "BURN")
            {
                float existing = ef.amount * ef.duration;

                // Are the new value higher than the previous
                if (damage > existing)
                {
                    ef.RemoveEffect();
                }
                // If not, ignore this burn altogether
                else
                {
                    ef.RefreshDuration();
                    return null;
                }
            }

        EFFECT_Burn b = t.gameObject.AddComponent<EFFECT_Burn>();
        b.internal_name = "BURN";
        b.effectType = EffectType.Burn;
        b.display_name = "Burn";
        b.elementType = ElementType.Fire;
        b.particleOverride = particleOverride;
        b.Init(t, c, dmg, d);

        return b;
    }

    /// <summary>
    /// Adds another poison on every call, without merging; dmg is floored at 1.
    /// </summary>
    public virtual void ApplyPoison(Character t, Character c, float dmg, int d)
    {
        if (!t)
            return;

        if (!t.GetIsAlive())
            return;

        if (!c)
            return;

        if (dmg < 1)
            dmg = 1;

        EFFECT_Generic_DoT p = t.gameObject.AddComponent<EFFECT_Generic_DoT>();
        p.internal_name = "POISON";
        p.effectType = EffectType.Poison;
        p.display_name = "POISON";
        p.elementType = ElementType.Chemical;
        p.Init(t, c, dmg, d);
    }

    /// <summary>
    /// Area attack on every mob: the damage range is computed once from amount, then each mob gets
    /// its own roll and hit check. Hits strike health only, skipping shields and armor. _target is
    /// left on the last mob processed.
    /// </summary>
    public virtual void ApplyAOEDamage(Character c, float amount, ElementType type)
    {
        if (!c)
            return;

        if (!c.GetIsAlive())
            return;

        if (!CombatManagerScript)
            CombatManagerScript = CombatManager.GetInstance();

        SetCasterAndTarget(c, null);
        CalculateDamageRange(amount);

        Character[] mobs = CombatManagerScript.GetMobArray();
        foreach (Character m in mobs)
            if (m)
            {
                SetCasterAndTarget(_caster, m);
                var damage = Random.Range(dmgMin, dmgMax);

                if (CombatManagerScript.HitCheck(_caster, _target, _hitMod))
                    InflictDamage(_target, _caster, damage, false, false, true, type);
                else
                    DoAbility_Miss(_target, (int)damage);
            }
    }

    /// <summary>
    /// Chance = base minus elite and rare charm mods minus 30 per earlier charm or confusion.
    /// Example: 80 - 20 (elite) - 30 (one earlier) = 30. At 0 or below the target shows IMMUNE
    /// without a roll. A successful roll on a target that is already confused changes nothing.
    /// </summary>
    public virtual void ApplyConfusion(Character t, Character c, int chance, int duration)
    {
        if (!t)
            return;

        if (!t.GetIsAlive())
            return;

        if (!t.GetIsMob())
            return;

        if (!c)
            return;

        if (!con)
            con = (GameObject)Resources.Load("Prefabs/EFX/Effects/Other/Generic_Confuse_Particle");

        int charmChance = chance;

        // Check for Charme Mods
        EFFECT_Elite elit = t.gameObject.GetComponent<EFFECT_Elite>();
        if (elit)
            charmChance -= elit._charmMod;
        EFFECT_Rare rare = t.gameObject.GetComponent<EFFECT_Rare>();
        if (rare)
            charmChance -= rare._charmMod;

        charmChance -= t.GetCharmCount() * 30;

        if (charmChance > 0)
            if (Random.Range(1, 101) <= charmChance)
            {
                EFFECT_Confusion confusion = t.gameObject.GetComponent<EFFECT_Confusion>();
                if (!confusion)
                {
                    t.ModCharmCount(1);
                    confusion = t.gameObject.AddComponent<EFFECT_Confusion>();
                    confusion.Init(t, c, duration, false);  //confused
                    confusion.SpawnParticle(con);
                }
            }
            else
            {
                CombatManagerScript.CreatePopUpMessageFloating(t, "RESIST");
                ShowCombatLog(t, "resisted Confusion!");
            }
        else
        {
            CombatManagerScript.CreatePopUpMessageFloating(t, "IMMUNE");
            ShowCombatLog(t, "is immune to Confusion!");
        }
    }

    /// <summary>
    /// Same as ApplyConfusion but without the per-charm penalty; success adds EFFECT_Confusion with
    /// the charmed flag set.
    /// </summary>
    public virtual void ApplyCharm(Character t, Character c, int chance, int duration)
    {
        if (!t)
            return;

        if (!t.GetIsAlive())
            return;

        if (!t.GetIsMob())
            return;

        if (!c)
            return;

        if (!charmParticle)
            charmParticle = (GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Hacker/RootHack/Hacker_charmedEffect");

        int charmChance = chance;

        // Check for Charme Mods
        EFFECT_Elite elit = t.gameObject.GetComponent<EFFECT_Elite>();
        if (elit)
            charmChance -= elit._charmMod;
        EFFECT_Rare rare = t.gameObject.GetComponent<EFFECT_Rare>();
        if (rare)
            charmChance -= rare._charmMod;

        if (charmChance > 0)
            if (Random.Range(1, 101) <= charmChance)
            {
                EFFECT_Confusion confusion = t.gameObject.GetComponent<EFFECT_Confusion>();
                if (!confusion)
                {
                    t.ModCharmCount(1);
                    confusion = t.gameObject.AddComponent<EFFECT_Confusion>();
                    confusion.Init(t, c, duration, true);  //charmed
                    confusion.SpawnParticle(charmParticle);
                }
            }
            else
            {
                CombatManagerScript.CreatePopUpMessageFloating(t, "RESIST");
                ShowCombatLog(t, "resisted Charm!");
            }
        else
        {
            CombatManagerScript.CreatePopUpMessageFloating(t, "IMMUNE");
            ShowCombatLog(t, "is immune to Charm!");
        }
    }

    /// <summary>
    /// Mob and non-mob names get different color tags in the combat log.
    /// </summary>
    public virtual void ShowCombatLog(Character t, string message)
    {
        if (!t)
            return;

        string name = string.Empty;
        name = t.GetName();
        if (t.GetIsMob())
            name = "<color=#D03536>" + name + "</color>";
        else
            name = "<color=#72caee>" + name + "</color>";

        CombatLog.Log(name + " " + message, CombatLogType.Misc);
    }

    /// <summary>
    /// Merges Shock: existing resistance penalties add to -shockAmount, stacks cap at 9 before this
    /// +1, so at most 10, and the penalty caps at -1. Example: two stacks totalling -0.2 → -0.3,
    /// stack 3. Duration resets to shockDuration.
    /// </summary>
    public virtual void ApplyShock(Character t, Character c)
    {
        if (!t)
            return;

        if (!t.GetIsAlive())
            return;

        if (!c)
            return;

        float amount = -shockAmount;
        int stack = 0;

        EFFECT_ModResistance[] effects = t.gameObject.GetComponents<EFFECT_ModResistance>();
        foreach (EFFECT_ModResistance ef in effects)
            if (ef && ef.effectType == EffectType.Shock)
            {
                amount += ef.amount;
                stack += ef.GetStackCount();
                ef.RemoveEffect();
            }

        if (stack > 9)
            stack = 9;

        if (amount < -1)
            amount = -1;

        EFFECT_ModResistance mr = t.gameObject.AddComponent<EFFECT_ModResistance>();
        mr.SetStackCount(stack + 1);
        mr.internal_name = "SHOCK";
        mr.isDebuff = true;
        mr.effectType = EffectType.Shock;
        mr.display_name = "Shock " + TextFormatter.IntToNumeral(mr.GetStackCount());
        mr.Resist_Energy = amount;
        mr.duration = shockDuration;

        if (t.GetIsMob())
        {
            t.DoFlinch();
            if (!shockParticle)
                shockParticle = Resources.Load("Prefabs/EFX/Effects/Other/Generic_Shock_Particle") as GameObject;
            if (shockParticle != null && mr.GetSpawnedParticle() == null)
                mr.SpawnParticle(shockParticle);
        }

        PlaySound("event:/combat/general/dot_energy", t);

        mr.Init(t, c, amount, shockDuration);

        t.gameObject.SendMessage("SM_ShockApplied", c, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Adds the shock particle to an effect that has none (mobs only) and plays the shock sound.
    /// </summary>
    protected virtual void ApplyShockParticle(Character t, Effect e)
    {
        if (t == null)
            return;

        if (e == null)
            return;

        if (t.GetIsMob())
        {
            if (!shockParticle)
                shockParticle = Resources.Load("Prefabs/EFX/Effects/Other/Generic_Shock_Particle") as GameObject;
            if (shockParticle != null && e.GetSpawnedParticle() == null)
                e.SpawnParticle(shockParticle);
        }

        PlaySound("event:/combat/general/dot_energy", t);
    }

    public virtual bool HasShock(Character t)
    {
        if (!t)
            return false;

        if (!t.GetIsAlive())
            return false;

        EFFECT_ModResistance[] effects = t.gameObject.GetComponents<EFFECT_ModResistance>();
        foreach (EFFECT_ModResistance ef in effects)
            if (ef && ef.effectType == EffectType.Shock)
                return true;

        return false;
    }

    /// <summary>
    /// Chains shock damage to living neighbours of t by slot: 0 → 1 and 2, 1 → 3 and 0, 2 → 0 and
    /// 4, 3 → 1, 4 → 2. Each neighbour gets its own roll scaled by shockDmg and a hit check with no
    /// hit modifier; hits deal Energy damage to every layer.
    /// </summary>
    protected virtual void AdjacentShock(Character t, float shockDmg)
    {
        bool truth = true;

        if (!_caster)
            return;

        if (!t)
            return;

        if (!t.GetIsAlive())
            return;

        Character e = null;
        Character w = null;
        Character n = null;

        UpdateMobSlots();

        e = t;

        int id = t.GetSlotId();

        e = t;
        w = null;
        n = null;

        switch (id)
        {
            case 0:
                {
                    n = m1;
                    w = m2;
                    break;
                }
            case 1:
                {
                    n = m3;
                    w = m0;
                    break;
                }
            case 2:
                {
                    n = m0;
                    w = m4;
                    break;
                }
            case 3:
                {
                    w = m1;
                    break;
                }
            case 4:
                {
                    n = m2;
                    break;
                }
        }

        DoScreenShake(.01f, 1);

        if (n != null && !n.GetIsAlive())
            n = null;

        if (w != null && !w.GetIsAlive())
            w = null;

        float damage;

        CalculateDamageRange(shockDmg);
        damage = Random.Range(dmgMin, dmgMax);

        if (w != null)
            if (CombatManagerScript.HitCheck(_caster, w, 0) == truth)
                InflictDamage(w, _caster, damage, truth, truth, truth, ElementType.Energy);
            else
                CombatManagerScript.CreatePopUpMessageFloating(w, "MISS");

        CalculateDamageRange(shockDmg);
        damage = Random.Range(dmgMin, dmgMax);

        if (n != null)
            if (CombatManagerScript.HitCheck(_caster, n, 0) == truth)
                InflictDamage(n, _caster, damage, truth, truth, truth, ElementType.Energy);
            else
                CombatManagerScript.CreatePopUpMessageFloating(n, "MISS");
    }

    /// <summary>
    /// Drops one bomblet, and a second when Boom King reports an extra drop.
    /// </summary>
    public virtual void SoldierBomblets()
    {
        // Boom King Mod
        SoldierBomblets(null);
        if (IsBoomKing() && IsBoomKing().DropXtraBomb())
            SoldierBomblets(null);
    }

    /// <summary>
    /// Places a bomblet at a random mob slot, offset up to bombRange on x and z, and parents it to
    /// the battle box. Its damage comes from GetBombletDamage, and it mirrors the slot's x flip.
    /// Without a BombletControl the clone is destroyed.
    /// </summary>
    private void SoldierBomblets(Character bombChar)
    {
        GameObject target = CombatManager.GetInstance().GetRandomMobSlot().gameObject;
        if (target)
        {
            Vector3 randomOffset = new Vector3(Random.Range(-bombRange, bombRange), 0, Random.Range(-bombRange, bombRange));

            if (!bombaPrefab)
                bombaPrefab = (GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Bomblet/Soldier_Bomblet");

            var clone = Instantiate(bombaPrefab, target.transform.position + randomOffset, Quaternion.identity);
            clone.name = "Bomblet_" + _name + "_" + bombDebugCount;
            bombDebugCount++;
            clone.transform.parent = CombatManager.GetInstance().BattleBox.transform;
            clone.transform.position = target.transform.position + randomOffset;

            Bomblet bomb = clone.GetComponent<Bomblet>();
            if (bomb)
            {
                bomb.bombDmg = GetBombletDamage();

                if (target.transform.localScale.x < 0)
                {
                    float flippedX = -bomb.gameObject.transform.localScale.x; ;
                    Vector3 temp = bomb.gameObject.transform.localScale;
                    temp.x = flippedX;
                    bomb.gameObject.transform.localScale = temp;
                }

                if (Bomba())
                {
                    Bomba().RegisterBomblet(bomb);
                    PlaySound("event:/abilities/soldier/bomblet_throw");
                }
                else
                    Destroy(clone);
            }
            else
                Debug.Log("NO BOMBLET COMPONENT");
        }
    }

    /// <summary>
    /// Base bomblet damage for Soldier, plus the BoomKing damage bonus
    /// </summary>
    /// <returns></returns>
    protected virtual float GetBombletDamage()
    {
        // 0.25 plus Boom King's bonus; a bonus of 0.1 gives 0.35.
        float i = bombDmg;

        if (IsBoomKing())
            i += IsBoomKing().GetBombletBonusDamage();

        return i;
    }

    /// <summary>
    /// Base bomblet crit bonus for soldier, plus the BoomKing crit bonus
    /// </summary>
    /// <returns></returns>
    protected virtual float GetBombletCrit()
    {
        float f = 0;

        if (IsBoomKing())
            f += IsBoomKing().GetBombletCrit();

        return f;
    }

    /// <summary>
    /// Determines the bomblet-boosting status of the BoomKing Ability on the parent character.
    /// </summary>
    /// <returns>The BoomKing Ability if present and above level 0 so buffs are applied, otherwise null.</returns>
    protected virtual Ability_BoomKing IsBoomKing()
    {
        // Boom King counts only with at least one point invested; this owner fallback looks only
        // at the direct parent.
        if (!_owner)
            _owner = this.gameObject.transform.parent.gameObject.GetComponent<Character>();

        if (_owner)
        {
            var boom = _owner.gameObject.GetComponentInChildren<Ability_BoomKing>();
            if (boom && boom.PointsInvested() > 0)
            {
                return boom;
            }
        }

        return null;
    }

    /// <summary>
    /// Base explodine damage for Trapper - boosted by Trap Card
    /// </summary>
    /// <returns></returns>
    protected virtual float GetTrapCardDamage()
    {
        // 0 without an active Trap Card, otherwise its GetDmgMod.
        float damageValue = 0;
        if (IsTrapCard() != null) damageValue = IsTrapCard().GetDmgMod(); 
        return damageValue;
    }

    /// <summary>
    /// Base explodine crit bonus for Trapper - boosted by Trap Card
    /// </summary>
    /// <returns></returns>
    protected virtual float GetTrapCardCrit()
    {float damageValue = 0;
        if (IsTrapCard() != null) damageValue = IsTrapCard().GetDmgBoost();
        return damageValue;
    }

    /// <summary>
    /// Notifies the Trap Card Ability on the parent character that a trap was deployed.
    /// </summary>
    protected virtual void DeployedTrap()
    {

        if (IsTrapCard()) IsTrapCard().DeployTrap();
    }

    /// <summary>
    /// Determines the damage-boosting status of the Trap Card Ability on the parent character.
    /// </summary>
    /// <returns>The Trap Card Ability if present and above level 0 so buffs are applied, otherwise null.</returns>
    protected virtual Ability_TrapCard IsTrapCard()
    {
        // Trap Card counts only with at least one point invested.
        if (!_owner)
            _owner = this.gameObject.transform.parent.gameObject.GetComponent<Character>();

        if (_owner)
        {
            var cardTrap = _owner.gameObject.GetComponentInChildren<Ability_TrapCard>();
            if (cardTrap && cardTrap.PointsInvested() > 0)
            {
                return cardTrap;
            }
        }

        return null;
    }

    /// <summary>
    /// Captures all valid targets and stores them in _targets, then displays targetting for each enemy target
    /// </summary>
    protected virtual void TargetAllMobs()
    {
        // Collects every mob that has not vanished into a fresh _targets list and draws a target
        // ellipse on each.
        if (!CombatManagerScript)
            CombatManagerScript = CombatManager.GetInstance();

        if (CombatManagerScript)
        {
            if (!CombatTargetingScript)
                CombatTargetingScript = CombatTargeting.GetInstance();

            if (CombatTargetingScript)
            {
                Character[] mobs = CombatManagerScript.GetMobArray();
                _targets = new List<Character>();
                foreach (Character m in mobs)
                    if (m && !m.GetIsVanish())
                    {
                        _targets.Add(m);
                        CombatTargetingScript.CreateElipse(m, false);
                    }
            }
        }
    }

    protected virtual void ShowRandomTargeting()
    {
        ShowRandomTargeting(true);
    }

    protected virtual void ShowRandomTargeting(bool useSlots)
    {
        if (!CombatManagerScript)
            CombatManagerScript = CombatManager.GetInstance();

        if (CombatManagerScript)
        {
            if (!CombatTargetingScript)
                CombatTargetingScript = CombatTargeting.GetInstance();

            if (CombatTargetingScript)
                CombatTargetingScript.CreateRandomElipses(useSlots);
        }
    }

    /// <summary>
    /// Swaps each position with a random index anywhere in the list.
    /// </summary>
    protected virtual void ShuffleTargets()
    {
        for (int i = 0; i < _targets.Count; i++)
        {
            int rnd = Random.Range(0, _targets.Count);
            Character tempGO = _targets[rnd];
            _targets[rnd] = _targets[i];
            _targets[i] = tempGO;
        }
    }

    /// <summary>
    /// Collects every mob, vanished ones included, into a fresh _targets list without drawing
    /// ellipses.
    /// </summary>
    protected virtual void TargetAllMobs(bool noRings)
    {
        if (!CombatManagerScript)
            CombatManagerScript = CombatManager.GetInstance();

        if (CombatManagerScript)
        {
            Character[] mobs = CombatManagerScript.GetMobArray();
            _targets = new List<Character>();
            foreach (Character m in mobs)
                if (m)
                    _targets.Add(m);
        }
    }

    /// <summary>
    /// Performs inflict damage from bomblets - called from the Bomblet script
    /// </summary>
    /// <returns>True if the attack criticals</returns>
    public virtual bool DoBombletAttack(float d, Character c, Character t, Bomblet b)
    {
        // Bomblet hit: raw weapon roll × d, plus the caster damage mod, rounded. Example: 40 ×
        // 0.25 = 10, mod 0.2 → 12. Boom King's crit bonus is added to _critChanceMod for this hit
        // only. Fire damage strikes every layer. Returns whether it crit; a null or dead target or
        // a missing caster gives false.
        bool truth = true;

        if (t && t.GetIsAlive() == truth && c)
        {
            SetCasterAndTarget(c, t);

            dmgMin = _casterWeapon.DamageMin;
            dmgMax = _casterWeapon.DamageMax;

            float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
            damage *= d;

            damage += damage * _casterDmgMod;
            damage = Mathf.Round(damage);

            bombDmgDealt = damage;

            DoScreenShake(.02f, .5f);

            DoChromaEffect("RandomKey_RandomRedOrange");

            float prev = _critChanceMod;
            _critChanceMod += GetBombletCrit();
            _target.SetDamageSource("Bomblet");
            var isCrit = InflictDamage(_target, _caster, damage, truth, truth, truth, ElementType.Fire);

            if (b)
                if (b.UXO) b.UXO.BombletExplodedOn(_target, damage);
            _critChanceMod = prev;

            // Boom King Mod
            if (IsBoomKing() && _target && _target.GetIsAlive())
                IsBoomKing().BoomKingBomblet(_target);

            return isCrit;
        }

        return false;
    }

    /// <summary>
    /// Finds the bomblet controller: the singleton if present; otherwise a component on the caster,
    /// added if missing and set up from this ability's bomb values. With neither it returns null.
    /// When SoldierBomba was already cached, or after setup, the singleton lookup is what gets
    /// returned.
    /// </summary>
    protected virtual BombletControl Bomba()
    {
        if (!SoldierBomba)
        {
            SoldierBomba = BombletControl.GetInstance();
            if (SoldierBomba)
                return SoldierBomba;
            else if (_caster)
            {
                SoldierBomba = _caster.gameObject.GetComponent<BombletControl>();
                if (!SoldierBomba)
                    SoldierBomba = _caster.gameObject.AddComponent<BombletControl>();

                SoldierBomba.caster = _caster;
                SoldierBomba.bombMin = bombMin;
                SoldierBomba.bombMax = bombMax;
                SoldierBomba.bombDmg = bombDmg;
                SoldierBomba.bombRange = bombRange;
                SoldierBomba.bombDmgRange = bombDmgRange;
                SoldierBomba.reference = this;
            }
            else
                return null;
        }
        return BombletControl.GetInstance();
    }

    /// <summary>
    /// Stacks an existing Setup or starts a new one with setupAmount.
    /// </summary>
    public virtual void NinjaSetup(Character c)
    {
        bool alive = true;
        if (c && c.GetIsAlive() == alive)
        {
            EFFECT_Setup s = c.gameObject.GetComponent<EFFECT_Setup>();
            if (s)
                s.Stack();
            else
            {
                s = c.gameObject.AddComponent<EFFECT_Setup>();
                s.Init(c, _caster, setupAmount);
            }
        }
    }

    /// <summary>
    /// Combo damage for 1 to 5 points: 0.1, 0.2, 0.3, 0.5, 0.8, each × mod × modB. Example: mod 2
    /// and modB 1 → 0.2, 0.4, 0.6, 1.0, 1.6.
    /// </summary>
    protected virtual float[] ComboPointDamage(float mod, float modB)
    {
        float[] d = new float[5];

        //Noob
        d[0] = 1 * (0.10f * mod * modB);

        //Entry
        d[1] = 1 * (0.20f * mod * modB);

        //Prime
        d[2] = 1 * (0.30f * mod * modB);

        //Epic
        d[3] = 1 * (0.50f * mod * modB);

        //Legend
        d[4] = 1 * (0.80f * mod * modB);

        return d;
    }

    /// <summary>
    /// Gets appropriate damage mod when provided with combo point value.
    /// </summary>
    /// <param name="mod">A multiplier on the base values of the cp dmg values. When mod is 1, cp dmg display values match in-battle values.</param>
    /// <param name="modB">A second multiplier on the base values of the cp dmg values.</param>
    /// <param name="cp">The number of combo points</param>
    /// <returns>The % damage mod for that cp == cp_value * mod * modB</returns>
    protected virtual float ComboPointDamageFor(float mod, float modB, int cp)
    {
        // cp of 0 or less gives 0; cp must not exceed 5, the table length.
        float f;

        if (cp <= 0)
            f = 0;
        else
        {
            float[] d = ComboPointDamage(mod, modB);
            f = d[cp - 1];
        }
        return f;
    }

    /// <summary>
    /// Returns a string of all the combo point damage levels to display combo point damage.
    /// </summary>
    /// <param name="mod">A multiplier on the base values of the cp dmg values. When mod is 1, cp dmg display values match in-battle values. </param>
    /// <param name="modB">A second multiplier on the base values of the cp dmg values.</param>
    /// <returns>A string containing Cp Damage for all 5 values in "Noob / Entry / Prime / Epic / Legend" format</returns>
    protected virtual string ComboPointDamageDisplay(float mod, float modB)
    {
        // Percents are rounded up with Mathf.Ceil.
        float[] d = ComboPointDamage(mod, modB);
        return Mathf.Ceil(d[0] * 100).ToString() + "/" + Mathf.Ceil(d[1] * 100).ToString() + "/" + Mathf.Ceil(d[2] * 100).ToString() + "/" + Mathf.Ceil(d[3] * 100).ToString() + "/" + Mathf.Ceil(d[4] * 100).ToString() + "%";
    }

    /// <summary>
    /// "(X COMBO POINT" + "S" + ")"
    /// </summary>
    /// <param name="p">The number of combo points</param>
    /// <returns>returns a string of the combo point amount</returns>
    protected virtual string ComboPointDamageText(int p)
    {
        // Singular for 0 or 1.
        if (p <= 1)
            return "(" + p + " COMBO POINT" + ")";
        else
            return "(" + p + " COMBO POINTS" + ")";
    }

    public virtual void BrokeStealth()
    {

    }

    public virtual void DeathBlow()
    {

    }

    public virtual void ConstructEnded()
    {

    }

    /// <summary>
    /// Adds the amount to Warden's Wrath as well.
    /// </summary>
    public virtual void CreateBarrierOn(Character t, Character c, int a)
    {
        CreateBarrierOn(t, c, a, true);
    }

    /// <summary>
    /// Manifest Destiny adds round(caster max health × permBarrier), e.g. 20 + round(200 × 0.1) =
    /// 40, and is told a barrier was made. An existing barrier grows by the amount; a new one plays
    /// the form sound. Each call resets fade and sets dmgBoost from Spirit Link. Warden's Wrath is
    /// added to the caster if missing and credited when addToWW.
    /// </summary>
    public virtual void CreateBarrierOn(Character t, Character c, int a, bool addToWW)
    {
        if (!t)
            Debug.LogError("Could not create barrier - target is null");
        else if (!c)
            Debug.LogError("Could not create barrier on " + t + " - no caster defined.");
        else
        {
            if (!md)
                md = c.gameObject.GetComponent<PASSIVE_ManifestDestiny>();

            if (md)
            {
                if (md.permBarrier > 0)
                    a += (int)(Mathf.Round(c.GetMaxHealth() * md.permBarrier));
                md.BarrierCreated();
            }

            EFFECT_Barrier barrier = t.gameObject.GetComponent<EFFECT_Barrier>();

            if (barrier)
                barrier.amount += a;
            else
            {
                barrier = t.gameObject.AddComponent<EFFECT_Barrier>();
                PlaySound("event:/abilities/force_psyker/barrier_form");
                barrier.amount = a;
            }

            barrier.isForcePsyker = true;
            barrier.barrierFade = barrierFade;

            float dmgBoost = 0;

            PASSIVE_SpiritLink SL = c.gameObject.GetComponent<PASSIVE_SpiritLink>();
            if (SL)
                if(SL.damageBoost > 0)
                dmgBoost += SL.damageBoost;

            barrier.dmgBoost = dmgBoost;

            barrier.caster = c;
            barrier.Init();

            EFFECT_WardensWrath ward = c.gameObject.GetComponent<EFFECT_WardensWrath>();
            if (!ward)
                ward = c.gameObject.AddComponent<EFFECT_WardensWrath>();

            if(addToWW && ward)
                ward.BarrierCreated(a);
        }
    }

    /// <summary>
    /// Void cost is voidCost unless the caster has Power Overwhelming at level 2 or higher, which
    /// makes it 0.
    /// </summary>
    protected virtual int VoidCost()
    {
        EFFECT_PowerOverwhelming power;
        if (_caster)
        {
            power = _caster.gameObject.GetComponent<EFFECT_PowerOverwhelming>();
            if (power && power.lvl >= 2)
            {
                return 0;
            }
        }

        return voidCost;
    }

    public virtual void TrackDamageSpecial(Character master, float damage, bool isCritical, Character victim)
    {

    }

    public virtual void MobAdded(Character m)
    {

    }

    /// <summary>
    /// Empty hooks for specific abilities; the base versions do nothing, return 0 or false, or end
    /// their coroutine at once.
    /// </summary>
    public virtual void AddCharge(int i) {}
    public virtual IEnumerator ApplyCharmEffect(Character t) { yield break; }
    public virtual void ApplyEffect(Character target) {}
    public virtual void ApplyVirus(Character target) {}
    public virtual void BerserkEnded() {}
    public virtual bool BoltyCheck() { return false; }
    public virtual void BoltyDied() {}
    public virtual void CreateParticle(bool isHit) {}
    public virtual void DoAttackParticle(Character victim, Vector3 spawnPoint, Vector3 targetLoc, bool isHit, bool isBounce) {}
    public virtual IEnumerator DoAttackParticle(Vector3 startPos) { yield break; }
    public virtual void DoAttackParticle(bool isHit) {}
    public virtual IEnumerator DoAttackParticle(bool isHit, Vector3 startPos, bool isInitial) { yield break; }
    public virtual void DoAttackParticle() {}
    public virtual void DoHitShake() {}
    public virtual void DoImpactParticle(Vector3 impactPosition) {}
    public virtual void DoMissShake() {}
    public virtual void EffectEnded() {}
    public virtual int GetDazeAmount() { return 0; }
    public virtual int GetSummonCost() { return 0; }
    public virtual int GetSummonTuCost() { return 0; }
    public virtual int GetTuBoost(float mod) { return 0; }
    public virtual int GetTuDaze() { return 0; }
    public virtual int GetTuPenalty(float tuPenalty) { return 0; }
    public virtual void GotJunk(int amount) {}
    public virtual void HotLinkTriggered(Character target) {}
    public virtual void PrototypeMalfunctionOverload() {}
    public virtual void SM_AbilityUse(Ability ability) {}
    public virtual void SM_CombatStart() {}
    public virtual void SM_SlerpControlComplete(SlerpControl slerp) {}
    public virtual void SM_StunInflicted() {}
    public virtual void SetAutoroboto(bool on) {}
    public virtual void TrapNotTripped(int chance) {}
    public virtual void TriggerTrapCard(Character c) {}
    public virtual void TripTheTrap(Character target) {}
    public virtual void UpdatePassive() {}

    #endregion
}
