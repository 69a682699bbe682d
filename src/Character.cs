/*
 * Models one combatant as a Unity component. It holds health, turn units, stat modifiers,
 * resistances, tags and status flags, and it derives combat figures by adding its own fields to
 * the equipped weapon, armor, shield and gear in its CharacterInventory. Awake finds the ability
 * set, passive energy effects, speech bubble and inventory. Start then levels mobs, NPCs and hack
 * programs once through InitMobLeveling and picks a matching random mesh texture and battle
 * sprite. Incoming hits go through the TakeDamage coroutine, which may forward them to a guardian,
 * lets effects adjust them, and peels damage off overshield, shield, damage-take modifier, armor
 * and resistance before ApplyHealthDamage and CheckForDeath. Gear, Effect components and other
 * scripts learn of each step through ItemEvent calls and SendMessage names starting with SM_, and
 * UpdateTab refreshes the tab, battle icon and crew monitor afterwards.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;

[Serializable]
public class Character : MonoBehaviour
{
    /// <summary>
    /// Tier assigned per character in the inspector; the constructor sets Normal as the default.
    /// </summary>
    [Serializable]
    public enum MobPowerLevel
    {
        None = 0,
        VeryEasy = 1,
        Easy = 2,
        Normal = 3,
        Hard = 4,
        VeryHard = 5
    }

    /// <summary>
    /// Shown name. GetName returns NameOverride instead whenever that is non-empty, and
    /// GetInternalName copies this value the first time InternalName is empty.
    /// </summary>
    public string DisplayName;

    /// <summary>
    /// Identifier filled lazily from DisplayName by GetInternalName when it is still empty.
    /// </summary>
    public string InternalName;

    public Sprite BattleSprite;

    public Sprite EventSprite;

    public GameObject OnDeathExplosion;

    public GameObject OnDeathSmoke;

    public GameObject OnDeathSpark;

    /// <summary>
    /// Each non-null prefab in this array is spawned at the Hit_FX child during DoDeath, so mobs
    /// that use it need that child.
    /// </summary>
    public GameObject[] OnDeathParticles;

    public GameObject OnDeathBlast;

    /// <summary>
    /// UI tab bound by SetTab; UpdateTab, ShakeTab and DoDeath check it for null before use.
    /// </summary>
    protected CharacterTab _tab;

    public string Gender;

    public Color BloodColor;

    private GameObject _battleIcon;

    /// <summary>
    /// Battle icon UI, set through either SetBattleIcon overload; UpdateTab and the stun, death and
    /// position methods push state into it.
    /// </summary>
    public BattleIcon _battleIconScript;

    [HideInInspector]
    public CrewMonitor crewMonitor;

    /// <summary>
    /// Stays -1 until SetBattlePosition assigns a position.
    /// </summary>
    private int _battlePosition;

    [HideInInspector]
    public bool inCombat;

    /// <summary>
    /// Death guard: CheckForDeath and DoDeath return at once when it is false, and DoDeath and Die
    /// clear it. Revive and NewGameRevive set it again.
    /// </summary>
    public bool _isAlive;

    /// <summary>
    /// When set, CheckForDeath and DoDeath put health back to 1 instead of letting the character
    /// die.
    /// </summary>
    public bool isImmortal;

    [HideInInspector]
    public bool hasElementalArmor;

    [HideInInspector]
    public bool isStunned;

    /// <summary>
    /// Accumulated stun amount changed by SetIsStunned; it is floored at 0, and any positive value
    /// counts as stunned.
    /// </summary>
    [HideInInspector]
    public int stunPenalty;

    public bool isVanish;

    [HideInInspector]
    public bool isDeflecting;

    [HideInInspector]
    public bool isConfused;

    [HideInInspector]
    public bool isVeryConfused;

    [HideInInspector]
    public bool isCCImmune;

    [HideInInspector]
    public bool isTempConfused;

    [HideInInspector]
    public bool IgnoreAttackerNotify;

    [HideInInspector]
    public BattleCamShaker camShaker;

    public bool isCombatClone;

    public CharacterSpeechBubble SpeechBubble;

    public AI_Battle battleAi;

    public bool isNpc;

    public bool NPC_isValidTarget;

    public bool NPC_countAsPlayer;

    /// <summary>
    /// Music player cached in Awake; the sound methods fetch it again if the reference was lost.
    /// </summary>
    private MusicPlayer MP;

    public string FMOD_alertEvent;

    public string FMOD_deployEvent;

    public string FMOD_deathEvent;

    public string FMOD_flinchLeftEvent;

    public string FMOD_flinchRightEvent;

    public string FMOD_moveEvent;

    public string FMOD_alertEventExplore;

    /// <summary>
    /// One live FMOD event per character: each new positional or explore event first stops the
    /// previous one with fade-out and releases it, and OnDestroy does the same.
    /// </summary>
    private FMOD.Studio.EventInstance FMODevent;

    /// <summary>
    /// The event's "position" parameter, set by PlayPositionalFMODEvent from the mob slot.
    /// </summary>
    private FMOD.Studio.ParameterInstance FMODeventParam;

    private FMOD.ATTRIBUTES_3D eventAttributes;

    public string unitDescription;

    public MobPowerLevel PowerLevel;

    /// <summary>
    /// Level used for scaling. SetMobLevel and InitMobLeveling replace values of 0 or less with the
    /// mission's mob level.
    /// </summary>
    public int _mobLevel;

    /// <summary>
    /// Indexed with the same random index as myMeshTextures in Start, so the sprite matches the
    /// chosen texture.
    /// </summary>
    public Sprite[] mobBattleSprites;

    public Texture myDeathTexture;

    /// <summary>
    /// For mobs, Start picks one entry at random and applies it to the first skinned mesh renderer.
    /// </summary>
    public Texture[] myMeshTextures;

    public SkinnedMeshRenderer mySkinnedMesh;

    /// <summary>
    /// Per-renderer material instance captured by SetMeshTexture; DoDeath gives it the death
    /// texture and OnDestroy destroys it.
    /// </summary>
    public Material myMaterial;

    [HideInInspector]
    public Enemy_AI_Battle mobBattleAi;

    [HideInInspector]
    public Enemy_AI_Explore mobExploreAi;

    public bool isMob;

    public bool isBoss;

    public bool preventsFlee;

    public LootTable mobLoot;

    /// <summary>
    /// Percent chance from 1 to 100. When it is positive, GetMobLoot uses it in place of the
    /// game-wide mob drop chance.
    /// </summary>
    public int customDropChance;

    public bool mobDropsLoot;

    /// <summary>
    /// Every entry is instantiated into each loot list that GetMobLoot builds while mobDropsLoot is
    /// set.
    /// </summary>
    public List<InventoryItem> MobAlwaysDrops;

    [HideInInspector]
    public MobCombatAnimController mobAnimControllerScript;

    public int mobSiteRadius;

    public float preCombatDelay;

    public float combatStartDelay;

    public float combatEndDelay;

    public bool canMoveInExplore;

    public bool canFightInExplore;

    public bool MobIsFastMover;

    public bool MobIsSlowMover;

    public bool MobIsStalker;

    public bool canOpenDoors;

    public bool stealthInExplore;

    public Vector3 mobExploreScalar;

    /// <summary>
    /// Besides its own use, it serves as the base for GetHealthBarOffset while healthBarOffset is
    /// left at 0.
    /// </summary>
    public float comboPointOffset;

    public float healthBarOffset;

    /// <summary>
    /// Reset to mobBattleScalar by GetMobBattleScalar and grown in place by AdjustMobBattleScalar.
    /// </summary>
    [HideInInspector]
    public Vector3 baseCombatScale;

    [HideInInspector]
    public Vector3 mobExploreYOffset;

    public Vector3 mobBattleScalar;

    public Vector3 mobBattleOffset;

    public Vector3 targeterScalar;

    public Vector3 shieldScalar;

    [HideInInspector]
    public GameObject myHitFx;

    [HideInInspector]
    public GameObject myShieldFx;

    [HideInInspector]
    public GameObject myShieldEffect;

    public float mobTargeterYOffset;

    public RuntimeAnimatorController mobCombatAnimController;

    [HideInInspector]
    public EFFECT_Armored mobArmor;

    private FloatingCombatTextManager fctManager;

    private ParticleManager particleManager;

    /// <summary>
    /// A value of -1 means nothing is cached; SetHealthFromCache applies the value and sets it back
    /// to -1.
    /// </summary>
    public int PlayerCachedHealth;

    /// <summary>
    /// The base_ fields are flat bonuses added on top of the matching stat in GetAccuracy,
    /// GetCritChance, GetDodgeChance, GetDamageMod and the turn-unit cost getters.
    /// </summary>
    public int base_hit;

    public float base_crit;

    public int base_dodge;

    public float base_dmg;

    public int base_tuMod;

    public float base_healthMod;

    private BattleCamShaker ShakerScript;

    /// <summary>
    /// Pool that takes damage before shields in TakeDamage. When OvershieldDamageAbsorbed drains it
    /// to 0, overshieldEffect is shattered, so that effect has to be set whenever the pool is
    /// filled.
    /// </summary>
    [HideInInspector]
    public int overshieldAmount;

    [HideInInspector]
    public EFFECT_Overshield overshieldEffect;

    /// <summary>
    /// Base health. InitMobLeveling recomputes it for mobs and hack programs and copies it into
    /// hP_max and hP_current.
    /// </summary>
    public int hP_base;

    public int hP_current;

    public int hP_max;

    /// <summary>
    /// Turn-unit count; AdjustTu keeps it at 0 or above, while SetTu writes it unchecked.
    /// </summary>
    public int tu;

    /// <summary>
    /// Reported to the equipped shield through SM_Action when positive.
    /// </summary>
    public int usedTu;

    public float Accuracy;

    public float CriticalChance;

    public float CounterChance;

    public float DodgeChance;

    /// <summary>
    /// Passed to LevelScaling.ScaleResistance while resistances are scaled; the constructor default
    /// is 3.
    /// </summary>
    public int MobResistCapMod;

    /// <summary>
    /// Base elemental resistances. GetResistance adds the matching ModResist field, gear for
    /// non-mobs and effects, then clamps the total to -1..1. InitMobLeveling rescales them with
    /// level, or zeroes them on negative difficulty.
    /// </summary>
    public float Resist_Energy;

    public float Resist_Fire;

    public float Resist_Cryo;

    public float Resist_Chemical;

    public float Resist_Nanite;

    public float Resist_Void;

    [HideInInspector]
    public Vector3 myShieldLocator;

    [HideInInspector]
    public GameObject slotGameObject;

    [HideInInspector]
    public int slotId;

    /// <summary>
    /// Running modifiers changed through the Update... methods. Each getter adds them to the values
    /// from items, so buffs and debuffs have to apply and later undo their deltas symmetrically.
    /// </summary>
    public float hitChanceMod;

    public float critChanceMod;

    public float critDmgMod;

    public float critResistanceMod;

    public float critDamageTake;

    public float damageMod;

    /// <summary>
    /// Fraction applied in TakeDamage to damage that gets past shields, together with each gear's
    /// Mod_DamageResist.
    /// </summary>
    public float damageTakeMod;

    /// <summary>
    /// Fraction of the armor's reduction added by GetDamageReduction; values below -1 are treated
    /// as -1 there.
    /// </summary>
    public float armorMod;

    public int tuCostMod;

    public float dodgeMod;

    public float ModResist_Energy;

    public float ModResist_Fire;

    public float ModResist_Cryo;

    public float ModResist_Chemical;

    public float ModResist_Nanite;

    public float ModResist_Void;

    public int ModResist_Fear;

    public float ModResist_Security;

    public float ModResist_Corruption;

    public float ModResist_Deception;

    /// <summary>
    /// Starts at 1 and is changed only by adding through UpdateItemTriggerMod.
    /// </summary>
    [HideInInspector]
    public float itemTriggerMod;

    /// <summary>
    /// Fraction that threat calculations add to and consume: ApplyOnHitEffects and AddThreat scale
    /// one threat amount by it and then reset it to 0.
    /// </summary>
    [HideInInspector]
    public float threatBoost;

    /// <summary>
    /// Shield, armor and health damage from the most recent TakeDamage run, added together.
    /// </summary>
    [HideInInspector]
    public int _damageTakenAll;

    public MobAbility_Combat charmPreferAbility;

    /// <summary>
    /// Kept within 0..100 by ModCharmCount.
    /// </summary>
    public int charmCount;

    [HideInInspector]
    public bool isGuarding;

    /// <summary>
    /// While this guardian is alive, TakeDamage forwards hits to it instead of applying them here.
    /// </summary>
    public Character myGuardian;

    /// <summary>
    /// Set by RedirectDamage so that the forwarded hit is not forwarded a second time; TakeDamage
    /// clears it.
    /// </summary>
    private bool DmgRedirect;

    /// <summary>
    /// One-shot skip of the guardian: the next TakeDamage that finds a guardian takes the hit
    /// itself and resets this flag.
    /// </summary>
    public bool ignoreGuardian;

    public bool cannotBeGuarded;

    private bool ignoreThreat;

    [HideInInspector]
    public Character lastAttacker;

    /// <summary>
    /// Name of the current damage source, used in combat log lines; TakeDamage resets it to empty
    /// on each exit path shown below.
    /// </summary>
    private string lastDamageSource;

    [HideInInspector]
    public Ability lastAbilityUsed;

    [HideInInspector]
    public int last_healthDamage;

    [HideInInspector]
    public int last_damage;

    public CharacterInventory Inventory;

    public AbilitySet Abilities;

    [HideInInspector]
    public PASSIVE_VoidEnergy VoidEnergyEffect;

    [HideInInspector]
    public PASSIVE_ForceEnergy ForceEnergyEffect;

    public int FlatXp;

    public float MobXPMod;

    [HideInInspector]
    public List<ExploreModeEffect> ExploreEffects;

    public bool isHackProgram;

    /// <summary>
    /// textureSet and spriteSet make the random texture and sprite choice happen only once per
    /// character.
    /// </summary>
    private bool textureSet;

    private bool spriteSet;

    /// <summary>
    /// Cached child transform named Root, found by GetRoot.
    /// </summary>
    private Transform rootBone;

    [HideInInspector]
    public string NameOverride;

    /// <summary>
    /// Makes InitMobLeveling run only once, whether it is reached from Start or called directly.
    /// </summary>
    private bool initiatedMobLeveling;

    public bool deployed;

    /// <summary>
    /// Created lazily by AddTag, RemoveTag and HasTag when null.
    /// </summary>
    public List<string> tags;

    /// <summary>
    /// One-shot flag: the next positive ApplyHealthDamage that would bring health to 0 or below
    /// leaves 1 HP instead; any positive hit clears it.
    /// </summary>
    private bool preventEventDeath;

    [HideInInspector]
    public bool ignoreAfflicted;

    /// <summary>
    /// Set while a weapon ability is in use; it gates weapon mods such as shield pierce, armor
    /// pierce, armor destroy and zeroing in TakeDamage and the SM_ hit and miss handlers.
    /// </summary>
    private bool isUsingWeaponAbility;

    private CrewStatus crewStatus;

    /// <summary>
    /// Name and type of the debuff removed by the latest successful CleanseDebuff.
    /// </summary>
    public EffectType lastCleanseEffectType;

    public string lastCleanseTitle;

    /// <summary>
    /// Sets field defaults when the component is created. Unity applies serialized inspector values
    /// after construction, so these defaults matter only for fields the prefab leaves unset. Health
    /// starts at 1, which keeps GetHealthPercent from dividing by zero before scaling runs.
    /// </summary>
    public Character()
    {
        InternalName = string.Empty;
        Gender = "Neutral";
        BloodColor = Color.red;
        _battlePosition = -1;
        _isAlive = true;
        isCombatClone = true;
        unitDescription = string.Empty;
        PowerLevel = MobPowerLevel.Normal;
        mobDropsLoot = true;
        MobAlwaysDrops = new List<InventoryItem>();
        mobSiteRadius = 600;
        canMoveInExplore = true;
        canFightInExplore = true;
        mobExploreScalar = new Vector3(40f, 40f, 200f);
        comboPointOffset = 0.2f;
        baseCombatScale = new Vector3(0f, 0f, 0f);
        mobExploreYOffset = new Vector3(0f, 0f, 0f);
        mobBattleScalar = new Vector3(1f, 1f, 1f);
        mobBattleOffset = new Vector3(0f, 0f, 0f);
        targeterScalar = new Vector3(0.5f, 0.3f, 0.5f);
        shieldScalar = new Vector3(1f, 1f, 1f);
        PlayerCachedHealth = -1;
        hP_base = 1;
        hP_current = 1;
        hP_max = 1;
        CounterChance = 15f;
        MobResistCapMod = 3;
        myShieldLocator = new Vector3(0f, 0f, 0f);
        slotId = -1;
        itemTriggerMod = 1f;
        lastDamageSource = string.Empty;
        FlatXp = -1;
        ExploreEffects = new List<ExploreModeEffect>();
        NameOverride = string.Empty;
        lastCleanseEffectType = EffectType.None;
        lastCleanseTitle = string.Empty;
    }

    /// <summary>
    /// Copies DisplayName into InternalName the first time it is empty and keeps it, so a later
    /// SetName does not change the value returned here.
    /// </summary>
    public virtual string GetInternalName()
    {
        if (InternalName == string.Empty)
        {
            InternalName = DisplayName;
        }
        return InternalName;
    }

    public virtual bool GetInCombat()
    {
        return inCombat;
    }

    public virtual void SetBattleAi(AI_Battle ai)
    {
        battleAi = ai;
    }

    /// <summary>
    /// When no AI was assigned, it looks up the AI_Battle component on this object and caches it;
    /// the result can still be null.
    /// </summary>
    public virtual AI_Battle GetBattleAi()
    {
        if (!battleAi)
        {
            battleAi = gameObject.GetComponent<AI_Battle>();
        }
        return battleAi;
    }

    /// <summary>
    /// A stored offset of exactly 0 counts as unset and is replaced once by comboPointOffset minus
    /// 0.05 and cached. With the default 0.2 that gives 0.15.
    /// </summary>
    public virtual float GetHealthBarOffset()
    {
        if (healthBarOffset == 0f)
        {
            healthBarOffset = comboPointOffset - 0.05f;
        }
        return healthBarOffset;
    }

    /// <summary>
    /// Applies the cached value through SetHealth, which caps it at max health, then marks the
    /// cache empty again with -1.
    /// </summary>
    public virtual void SetHealthFromCache()
    {
        SetHealth(PlayerCachedHealth);
        PlayerCachedHealth = -1;
    }

    /// <summary>
    /// Non-mobs can open doors in every case; mobs can only when canOpenDoors is set.
    /// </summary>
    public virtual bool CanOpenDoors()
    {
        return !GetIsMob() || canOpenDoors;
    }

    /// <summary>
    /// Looks up the BattleBgCamera object by name only until a shaker is found, then reuses it. If
    /// the camera object is absent, nothing happens.
    /// </summary>
    protected virtual void DoScreenShake(float intensity, float duration)
    {
        if (!ShakerScript && (bool)GameObject.Find("BattleBgCamera"))
        {
            ShakerScript = GameObject.Find("BattleBgCamera").GetComponent<BattleCamShaker>();
        }
        if (ShakerScript)
        {
            ShakerScript.ShakeIntensity = intensity;
            ShakerScript.ShakeDuration = duration;
            ShakerScript.DoShake();
        }
    }

    public virtual int GetCharmCount()
    {
        return charmCount;
    }

    /// <summary>
    /// Adds and clamps to 0..100: 98 plus 5 gives 100, and 3 minus 10 gives 0.
    /// </summary>
    public virtual void ModCharmCount(int i)
    {
        charmCount += i;
        charmCount = Mathf.Clamp(charmCount, 0, 100);
    }

    public virtual void SetTextureTo(bool b)
    {
        textureSet = b;
    }

    public virtual void SetSpriteSetTo(bool b)
    {
        spriteSet = b;
    }

    /// <summary>
    /// Hack player cores are leveled and skip texture and sprite setup. Mobs and NPCs are leveled,
    /// and only mobs go on to the random texture and sprite choice.
    /// </summary>
    public virtual void Start()
    {
        if (HasTag("HACK_PLAYER_CORE"))
        {
            InitMobLeveling();
            return;
        }
        if (isMob || isNpc)
        {
            InitMobLeveling();
        }
        if (!isMob)
        {
            return;
        }
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Length-1,
        // and 0 when there are no textures. This single index picks both texture and sprite so the
        // two match.
        float index = UnityEngine.Random.Range(0, myMeshTextures.Length);
        if (!textureSet)
        {
            textureSet = true;
            if (myMeshTextures.Length > 0)
            {
                SetMeshTexture((Texture2D)myMeshTextures[(int)index]);
            }
        }
        // The sprite array is read with the texture index, so when it is non-empty it needs at
        // least as many entries as myMeshTextures.
        GetBattleSprite((int)index);
    }

    /// <summary>
    /// Runs before Start, so the inventory and equipment set up here are what InitMobLeveling later
    /// scales. Mobs that are not hack programs do not look up an AbilitySet.
    /// </summary>
    public virtual void Awake()
    {
        MP = MusicPlayer.GetInstance();
        if (!isMob || isHackProgram)
        {
            Abilities = gameObject.GetComponentInChildren<AbilitySet>();
            if (Abilities != null)
            {
                Abilities.SetOwner(this);
            }
        }
        VoidEnergyEffect = gameObject.GetComponent<PASSIVE_VoidEnergy>();
        ForceEnergyEffect = gameObject.GetComponent<PASSIVE_ForceEnergy>();
        if (!SpeechBubble)
        {
            // The search includes inactive children, so a bubble that starts disabled is still
            // found; the first one found is used.
            CharacterSpeechBubble[] speechBubbles = gameObject.GetComponentsInChildren<CharacterSpeechBubble>(true);
            if (speechBubbles.Length > 0 && (bool)speechBubbles[0])
            {
                SpeechBubble = speechBubbles[0];
            }
        }
        SetInventory();
    }

    /// <summary>
    /// Checks Syndrome components on this object only, not on children, matching by internal_name.
    /// </summary>
    public virtual bool HasSyndrome(string s)
    {
        Syndrome[] syndromes = gameObject.GetComponents<Syndrome>();
        for (int i = 0; i < syndromes.Length; i++)
        {
            Syndrome syndrome = syndromes[i];
            if ((bool)syndrome && syndrome.internal_name == s)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A level of 0 or less means the mission's mob level is used.
    /// </summary>
    public virtual void SetMobLevel(int i)
    {
        _mobLevel = i;
        if (_mobLevel <= 0)
        {
            _mobLevel = Game.GetMission().GetMobLevel();
        }
    }

    public virtual int GetLevel()
    {
        return _mobLevel;
    }

    /// <summary>
    /// Builds a new list on every call. While mobDropsLoot is set it adds at most one random table
    /// item when the roll succeeds, plus a fresh instance of every always-drop item. With
    /// mobDropsLoot off the list is empty.
    /// </summary>
    public virtual List<InventoryItem> GetMobLoot()
    {
        List<InventoryItem> list = new List<InventoryItem>();
        int dropChance = 0;
        if (customDropChance > 0)
        {
            dropChance = customDropChance;
        }
        else
        {
            dropChance = Game.GetMobDropLootChance();
        }
        if (mobDropsLoot)
        {
            // Random.Range(1, 101) yields 1..100, so a chance of 25 succeeds on 25 of the 100
            // values, and a chance of 100 or more succeeds every time.
            if ((bool)mobLoot && UnityEngine.Random.Range(1, 101) <= dropChance)
            {
                InventoryItem randomItem = mobLoot.GetRandomItem();
                if ((bool)randomItem)
                {
                    list.Add(randomItem);
                }
            }
            if (MobAlwaysDrops.Count > 0)
            {
                IEnumerator enumerator = default(IEnumerator);
                try
                {
                    enumerator = UnityRuntimeServices.GetEnumerator(MobAlwaysDrops);
                    while (enumerator.MoveNext())
                    {
                        InventoryItem item = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                        if ((bool)item)
                        {
                            // Instantiate returns copies, so the list hands out new items rather
                            // than the configured entries.
                            list.Add(UnityEngine.Object.Instantiate(item));
                            UnityRuntimeServices.Update(enumerator, item);
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Reports the turn units spent to the equipped shield through TuUsed, and only when some were
    /// spent and a shield exists.
    /// </summary>
    public virtual void SM_Action()
    {
        if (usedTu > 0 && (bool)Inventory.GetShield())
        {
            Inventory.GetShield().TuUsed(usedTu, this);
        }
    }

    /// <summary>
    /// Only mobs have a root lookup; other characters get null. Inactive children are searched too,
    /// and the first transform named Root is cached. When none is found, it logs and returns null,
    /// and the search runs again on the next call.
    /// </summary>
    public virtual Transform GetRoot()
    {
        if (!GetIsMob())
        {
            return null;
        }
        if ((bool)rootBone)
        {
            return rootBone;
        }
        Transform[] children = GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < children.Length; i++)
        {
            Transform child = children[i];
            if (child.name == "Root")
            {
                rootBone = child;
                return rootBone;
            }
        }
        Debug.Log(this + " has no Root bone!", gameObject);
        return null;
    }

    /// <summary>
    /// Finds or creates the inventory, parents it under this character and binds the owner. For
    /// mobs, NPCs and hack programs it then equips the first weapon, shield, armor and accessory
    /// found among the children and records the shieldFx and Hit_FX child objects.
    /// </summary>
    public virtual void SetInventory()
    {
        if (Inventory == null)
        {
            Inventory = gameObject.GetComponentInChildren<CharacterInventory>();
        }
        if (Inventory == null)
        {
            GameObject inventoryObject = new GameObject("Inventory");
            Inventory = inventoryObject.AddComponent<CharacterInventory>();
        }
        // Parents the found or newly created inventory under this character so it follows this
        // object's transform.
        if (Inventory.transform != transform)
        {
            Inventory.transform.parent = base.transform;
        }
        Inventory.SetOwner(this);
        if (!(isMob || isNpc || isHackProgram))
        {
            return;
        }
        Item_Weapon weapon = gameObject.GetComponentInChildren<Item_Weapon>();
        Item_Shield shield = gameObject.GetComponentInChildren<Item_Shield>();
        Item_Armor armor = gameObject.GetComponentInChildren<Item_Armor>();
        Item_Accessory accessory = gameObject.GetComponentInChildren<Item_Accessory>();
        // If several children share one of these names, the last one in traversal order is kept.
        Transform[] children = gameObject.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < children.Length; i++)
        {
            Transform child = children[i];
            if (child.name == "shieldFx")
            {
                myShieldFx = child.gameObject;
            }
            if (child.name == "Hit_FX")
            {
                myHitFx = child.gameObject;
            }
        }
        if (weapon != null)
        {
            Inventory.Equip(weapon, false, true);
        }
        if (shield != null)
        {
            Inventory.Equip(shield, false, true);
        }
        if (armor != null)
        {
            Inventory.Equip(armor, false, true);
        }
        if (accessory != null)
        {
            Inventory.Equip(accessory, false, true);
        }
    }

    /// <summary>
    /// Weapon TU cost plus armor TU modifier, with a floor of 5. For example, cost 4 and modifier
    /// -2 give 2, which is raised to 5.
    /// </summary>
    public virtual int GetTuSpeed()
    {
        int tuSpeed = 0;
        if (Inventory.GetWeapon() != null)
        {
            tuSpeed += Inventory.GetWeapon().TUCost;
        }
        if (Inventory.GetArmor() != null)
        {
            tuSpeed += Inventory.GetArmor().TUModifier;
        }
        if (tuSpeed < 5)
        {
            tuSpeed = 5;
        }
        return tuSpeed;
    }

    /// <summary>
    /// Heavier equipment raises the value. Weapon category adds 1 to 5, and melee adds 1 for Basic
    /// or Multishot subtypes and 3 otherwise. Lite, Medium and Heavy armor add 2, 3 and 5. A Rifle
    /// with Medium armor gives 4 + 3 = 7. Both a weapon and an armor have to be equipped.
    /// </summary>
    public virtual int GetFleeMod()
    {
        int fleeMod = 0;
        Item_Weapon.WeaponCategory weaponCategory = Inventory.GetWeapon().Category;
        if (weaponCategory == Item_Weapon.WeaponCategory.Pistol)
        {
            fleeMod++;
        }
        else if (weaponCategory == Item_Weapon.WeaponCategory.SMG)
        {
            fleeMod += 2;
        }
        else if (weaponCategory == Item_Weapon.WeaponCategory.Shotgun)
        {
            fleeMod += 3;
        }
        else if (weaponCategory == Item_Weapon.WeaponCategory.Rifle)
        {
            fleeMod += 4;
        }
        else if (weaponCategory == Item_Weapon.WeaponCategory.Heavy)
        {
            fleeMod += 5;
        }
        else if (weaponCategory == Item_Weapon.WeaponCategory.Melee)
        {
            Item_Weapon.SubTypeCategory subType = Inventory.GetWeapon().SubType;
            if (subType == Item_Weapon.SubTypeCategory.Basic || subType == Item_Weapon.SubTypeCategory.Multishot)
            {
                fleeMod++;
            }
            else
            {
                fleeMod += 3;
            }
        }
        Item_Armor.ArmorCategory armorCategory = Inventory.GetArmor().Category;
        if (armorCategory == Item_Armor.ArmorCategory.Lite)
        {
            fleeMod += 2;
        }
        else if (armorCategory == Item_Armor.ArmorCategory.Medium)
        {
            fleeMod += 3;
        }
        else if (armorCategory == Item_Armor.ArmorCategory.Heavy)
        {
            fleeMod += 5;
        }
        return fleeMod;
    }

    /// <summary>
    /// Starts from weapon TU cost plus armor TU modifier. Then it adds every flat ModTuCosts
    /// amount, scales by each ModInitiative fraction and takes off each gear Mod_Initiative
    /// fraction. A ShootFirst passive may adjust the result, and the final value is floored at 1.
    /// </summary>
    public virtual int GetInitiative()
    {
        int initiative = 0;
        if (Inventory.GetWeapon() != null)
        {
            initiative += Inventory.GetWeapon().TUCost;
        }
        if (Inventory.GetArmor() != null)
        {
            initiative += Inventory.GetArmor().TUModifier;
        }
        // Effects from every equipped gear item and from this object go into one list, which both
        // passes below walk.
        IU_Effect[] ownEffects = gameObject.GetComponents<IU_Effect>();
        List<IU_Effect> list = new List<IU_Effect>();
        InventoryItem gear = null;
        IEnumerator enumerator = default(IEnumerator);
        try
        {
            enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
            while (enumerator.MoveNext())
            {
                gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                if ((bool)gear)
                {
                    IU_Effect[] gearEffects = gear.gameObject.GetComponents<IU_Effect>();
                    UnityRuntimeServices.Update(enumerator, gear);
                    if (gearEffects.Length > 0)
                    {
                        int j = 0;
                        int gearEffectCount = gearEffects.Length;
                        while (j < gearEffectCount)
                        {
                            list.Add(gearEffects[j]);
                            j++;
                        }
                    }
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        int i = 0;
        int ownEffectCount = ownEffects.Length;
        while (i < ownEffectCount)
        {
            IU_Effect effect = ownEffects[i];
            if ((bool)effect)
            {
                list.Add(effect);
            }
            i++;
        }
        // All flat TU modifiers are added before any fractional scaling, so a +2 here is also
        // scaled by the multipliers that follow.
        IU_EFFECT_ModTuCosts iU_EFFECT_ModTuCosts = null;
        IEnumerator tuCostEnumerator = UnityRuntimeServices.GetEnumerator(list);
        while (tuCostEnumerator.MoveNext())
        {
            IU_Effect effect = (IU_Effect)RuntimeServices.Coerce(tuCostEnumerator.Current, typeof(IU_Effect));
            iU_EFFECT_ModTuCosts = (effect as IU_EFFECT_ModTuCosts);
            UnityRuntimeServices.Update(tuCostEnumerator, effect);
            if ((bool)iU_EFFECT_ModTuCosts)
            {
                initiative += iU_EFFECT_ModTuCosts.Amount;
            }
        }
        IU_EFFECT_ModInitiative iU_EFFECT_ModInitiative = null;
        IEnumerator initiativeEnumerator = UnityRuntimeServices.GetEnumerator(list);
        while (initiativeEnumerator.MoveNext())
        {
            IU_Effect effect = (IU_Effect)RuntimeServices.Coerce(initiativeEnumerator.Current, typeof(IU_Effect));
            iU_EFFECT_ModInitiative = (effect as IU_EFFECT_ModInitiative);
            UnityRuntimeServices.Update(initiativeEnumerator, effect);
            if ((bool)iU_EFFECT_ModInitiative)
            {
                // Each multiplier compounds and truncates to int: 10 with two +0.5 modifiers
                // becomes 15 and then 22.
                initiative = (int)(initiative + initiative * iU_EFFECT_ModInitiative.Amount);
            }
        }
        IEnumerator gearEnumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
        while (gearEnumerator.MoveNext())
        {
            gear = (InventoryItem)RuntimeServices.Coerce(gearEnumerator.Current, typeof(InventoryItem));
            if ((bool)gear && gear.Mod_Initiative != 0f)
            {
                // Gear Mod_Initiative takes away a fraction: 20 with 0.25 becomes 15.
                initiative = (int)(initiative - initiative * gear.Mod_Initiative);
                UnityRuntimeServices.Update(gearEnumerator, gear);
            }
        }
        // With a ShootFirst passive, a character that is not alive gets 100000 added. A living one
        // with ability level above 0 is scaled by InitMod instead.
        PASSIVE_ShootFirst component = gameObject.GetComponent<PASSIVE_ShootFirst>();
        if ((bool)component)
        {
            if (!_isAlive)
            {
                initiative += 100000;
            }
            else if (component.abilityLevel > 0)
            {
                initiative = (int)(initiative + initiative * component.InitMod);
            }
        }
        // The floor of 1 means that stacked negative modifiers never produce zero or negative
        // initiative.
        if (initiative < 1)
        {
            initiative = 1;
        }
        return initiative;
    }

    public virtual void SetIgnoreGuardian(bool b)
    {
        ignoreGuardian = b;
    }

    public virtual void SetIgnoreThreat(bool b)
    {
        ignoreThreat = b;
    }

    /// <summary>
    /// Resets guarding and last-hit state for a new fight and fetches the floating text and
    /// particle managers. A BattleBits object carrying both must exist in the scene when this is
    /// called.
    /// </summary>
    public virtual void Init()
    {
        myGuardian = null;
        isGuarding = false;
        if (Abilities != null)
        {
            Abilities.Init();
        }
        last_damage = 0;
        lastAttacker = null;
        fctManager = GameObject.Find("BattleBits").GetComponent<FloatingCombatTextManager>();
        particleManager = GameObject.Find("BattleBits").GetComponent<ParticleManager>();
    }

    public virtual void SetUnitDescription(string s)
    {
        unitDescription = s;
    }

    /// <summary>
    /// Draws the index from the texture count, not the sprite count; once spriteSet is true the
    /// index makes no difference.
    /// </summary>
    public virtual Sprite GetBattleSprite()
    {
        float index = UnityEngine.Random.Range(0, myMeshTextures.Length);
        return GetBattleSprite((int)index);
    }

    /// <summary>
    /// Picks a sprite only on the first call. Later calls return BattleSprite unchanged, whatever
    /// index is passed.
    /// </summary>
    public virtual Sprite GetBattleSprite(int rando)
    {
        if (!spriteSet)
        {
            spriteSet = true;
            if (mobBattleSprites.Length > 0)
            {
                BattleSprite = mobBattleSprites[rando];
            }
        }
        return BattleSprite;
    }

    /// <summary>
    /// Reading Renderer.material gives the renderer its own material instance. That instance is
    /// kept in myMaterial so that DoDeath can retexture it and OnDestroy can destroy it. Only the
    /// first skinned renderer found is changed.
    /// </summary>
    public virtual void SetMeshTexture(Texture2D texture)
    {
        SkinnedMeshRenderer[] componentsInChildren = GetComponentsInChildren<SkinnedMeshRenderer>();
        if (componentsInChildren.Length > 0)
        {
            componentsInChildren[0].material.mainTexture = texture;
            mySkinnedMesh = componentsInChildren[0];
            myMaterial = componentsInChildren[0].material;
        }
    }

    public virtual void SetDeathTexture(Texture2D t)
    {
        myDeathTexture = t;
    }

    public virtual void SetName(string @string)
    {
        DisplayName = @string;
    }

    public virtual void SetNameOverride(string s)
    {
        NameOverride = s;
    }

    /// <summary>
    /// A non-empty NameOverride wins over DisplayName.
    /// </summary>
    public virtual string GetName()
    {
        return NameOverride != string.Empty ? NameOverride : DisplayName;
    }

    public virtual bool GetIsNpc()
    {
        return isNpc;
    }

    /// <summary>
    /// Player means neither NPC nor mob, so hack programs with both flags clear also count as
    /// players.
    /// </summary>
    public virtual bool GetIsPlayer()
    {
        return ((!isNpc && !isMob) ? 1 : 0) != 0;
    }

    public virtual bool GetIsMob()
    {
        return isMob;
    }

    public virtual bool GetIsBoss()
    {
        return isBoss;
    }

    public virtual void SetIsBoss(bool t)
    {
        isBoss = t;
    }

    public virtual void SetIsMob(bool mob)
    {
        isMob = mob;
    }

    public virtual Vector3 GetMobExploreScalar()
    {
        return mobExploreScalar;
    }

    /// <summary>
    /// Side effect: it resets baseCombatScale to the configured scalar, which discards any growth
    /// made by AdjustMobBattleScalar.
    /// </summary>
    public virtual Vector3 GetMobBattleScalar()
    {
        baseCombatScale = mobBattleScalar;
        return mobBattleScalar;
    }

    /// <summary>
    /// Grows the scale by a fraction of itself: (1,1,1) with 0.2 becomes (1.2,1.2,1.2), and
    /// repeated calls compound.
    /// </summary>
    public virtual void AdjustMobBattleScalar(float f)
    {
        baseCombatScale += baseCombatScale * f;
    }

    public virtual Vector3 GetMobBattleOffset()
    {
        return mobBattleOffset;
    }

    public virtual RuntimeAnimatorController GetBattleAnimController()
    {
        return mobCombatAnimController;
    }

    public virtual float GetTargeterYOffset()
    {
        return mobTargeterYOffset;
    }

    public virtual void SetMobBattleAi(Enemy_AI_Battle ai)
    {
        mobBattleAi = ai;
    }

    public virtual Enemy_AI_Battle GetMobBattleAi()
    {
        return mobBattleAi;
    }

    public virtual Enemy_AI_Explore GetExploreAi()
    {
        return mobExploreAi;
    }

    /// <summary>
    /// Records the battle slot object and its id; slotId stays -1 until this is called.
    /// </summary>
    public virtual void SetSlotGameObject(GameObject @object, int id)
    {
        slotGameObject = @object;
        slotId = id;
    }

    public virtual GameObject GetSlotGameObject()
    {
        return slotGameObject;
    }

    public virtual int GetSlotId()
    {
        return slotId;
    }

    /// <summary>
    /// Runs once per character. Hack programs get a level from mission level and node security,
    /// clamped to 1..35, and health from HackingControl. Everyone else gets a level (bosses catch
    /// up on harder difficulty), and mobs get health from LevelScaling. Characters other than NPCs
    /// then receive difficulty health and damage changes and level-scaled resistances, shield and
    /// armor.
    /// </summary>
    public virtual void InitMobLeveling()
    {
        if (initiatedMobLeveling)
        {
            return;
        }
        initiatedMobLeveling = true;
        if (isHackProgram)
        {
            _mobLevel = Game.GetMission().GetMobLevel();
            HackNode currentHackNode = CombatManager.GetInstance().GetCurrentHackNode();
            if (currentHackNode != null)
            {
                // For example, mission level 12 and node security 3 give 15. On playthrough index
                // 2 the result becomes -15 and is then clamped up to 1.
                _mobLevel += currentHackNode.securityLevel;
            }
            PlayerInfo playerInfo = Game.GetPlayerInfo();
            if (playerInfo.GetPlaythroughIndex() == 2)
            {
                _mobLevel -= 30;
            }
            if (playerInfo.GetPlaythroughIndex() == 3)
            {
                _mobLevel -= 60;
            }
            _mobLevel = Mathf.Clamp(_mobLevel, 1, 35);
            // The damage modifier of a hack program starts from 0, which discards any inspector
            // value.
            damageMod = 0f;
            if (CombatManager.GetInstance().GetCurrentHackNode() != null)
            {
                // Health is the level times the per-level value for the node's security. An
                // EFFECT_ModHealth boost then scales it: 300 with a boost of -0.5 becomes 150,
                // with a floor of 1.
                hP_base = _mobLevel * HackingControl.GetMobHp(CombatManager.GetInstance().GetCurrentHackNode().securityLevel);
                EFFECT_ModHealth component = gameObject.GetComponent<EFFECT_ModHealth>();
                if (component != null && component.healthBoost != 0f)
                {
                    hP_base = (int)(hP_base + component.healthBoost * hP_base);
                    if (hP_base < 1)
                    {
                        hP_base = 1;
                    }
                }
                hP_max = hP_base;
                hP_current = hP_base;
            }
            // Hack programs stop here, so none of the difficulty, resistance or armor scaling
            // below applies to them and UpdateTab is not called.
            return;
        }
        if (_mobLevel <= 0)
        {
            _mobLevel = Game.GetMission().GetMobLevel();
        }
        // On difficulty 1 or higher, a boss below the highest selected party level is raised to
        // that level.
        if (GetIsBoss() && Game.GetDifficulty() >= 1 && _mobLevel < Game.GetPlayerInfo().Party.HighestLevel_Selected())
        {
            Debug.Log("Boss mob detected on CHALLENGE+ difficulty - boosting mob level from " + _mobLevel + " to " + Game.GetPlayerInfo().Party.HighestLevel_Selected());
            _mobLevel = Game.GetPlayerInfo().Party.HighestLevel_Selected();
        }
        if (_mobLevel < 1)
        {
            _mobLevel = 1;
        }
        // Every character that reaches this point gets an EFFECT_ModHealth component, added if
        // missing, so the difficulty boost below has a component to go on.
        EFFECT_ModHealth eFFECT_ModHealth = null;
        eFFECT_ModHealth = gameObject.GetComponent<EFFECT_ModHealth>();
        if (!eFFECT_ModHealth)
        {
            eFFECT_ModHealth = gameObject.AddComponent<EFFECT_ModHealth>();
        }
        // Only mobs recompute hP_base; NPCs keep their configured base health, which is then
        // copied into max and current health.
        if (GetIsMob())
        {
            hP_base = (int)LevelScaling.CalculateMobHp(_mobLevel, this);
        }
        hP_max = hP_base;
        hP_current = hP_base;
        if (!isNpc)
        {
            int boostSteps = 0;
            int difficulty = Game.GetDifficulty();
            // Difficulty 1 gives 2 boost steps, difficulty 2 gives 3, and any other value gives 0.
            boostSteps = ((difficulty == 1) ? (boostSteps + 2) : ((difficulty != 2) ? boostSteps : (boostSteps + 3)));
            if ((bool)eFFECT_ModHealth)
            {
                // On negative difficulty, health, damage and dodge are shifted by the LevelScaling
                // easy values, and the health boost is floored at -0.9. Otherwise each step adds
                // the per-step health and damage boosts; with a per-step value of 0.1, three steps
                // add 0.3.
                if (Game.GetDifficulty() < 0)
                {
                    eFFECT_ModHealth.healthBoost += LevelScaling.EasyDiff_MobHpNerf;
                    if (!(eFFECT_ModHealth.healthBoost >= -0.9f))
                    {
                        eFFECT_ModHealth.healthBoost = -0.9f;
                    }
                    damageMod += LevelScaling.EasyDiff_MobDmgNerf;
                    dodgeMod += LevelScaling.EasyDiff_MobDodge;
                }
                else if (boostSteps != 0)
                {
                    eFFECT_ModHealth.healthBoost += boostSteps * LevelScaling.GetInstance().Mob_Mission_hpBoost;
                    damageMod += boostSteps * LevelScaling.GetInstance().Mob_Mission_dmgBoost;
                }
                // ActivateHealthMod runs once the boost is final, even when no boost was added.
                eFFECT_ModHealth.ActivateHealthMod();
            }
            // Resistances of exactly 0 stay 0; only non-zero ones are scaled with level.
            if (Game.GetDifficulty() >= 0)
            {
                if (Resist_Energy != 0f)
                {
                    Resist_Energy = LevelScaling.ScaleResistance(Resist_Energy, MobResistCapMod, _mobLevel, this, ElementType.Energy);
                }
                if (Resist_Fire != 0f)
                {
                    Resist_Fire = LevelScaling.ScaleResistance(Resist_Fire, MobResistCapMod, _mobLevel, this, ElementType.Fire);
                }
                if (Resist_Cryo != 0f)
                {
                    Resist_Cryo = LevelScaling.ScaleResistance(Resist_Cryo, MobResistCapMod, _mobLevel, this, ElementType.Cryo);
                }
                if (Resist_Chemical != 0f)
                {
                    Resist_Chemical = LevelScaling.ScaleResistance(Resist_Chemical, MobResistCapMod, _mobLevel, this, ElementType.Chemical);
                }
                if (Resist_Nanite != 0f)
                {
                    Resist_Nanite = LevelScaling.ScaleResistance(Resist_Nanite, MobResistCapMod, _mobLevel, this, ElementType.Nanite);
                }
                if (Resist_Void != 0f)
                {
                    Resist_Void = LevelScaling.ScaleResistance(Resist_Void, MobResistCapMod, _mobLevel, this, ElementType.Void);
                }
            }
            else
            {
                // Negative difficulty wipes all six elemental resistances and their modifiers, so
                // these characters take elemental damage unchanged until effects or gear alter it.
                Resist_Energy = 0f;
                ModResist_Energy = 0f;
                Resist_Fire = 0f;
                ModResist_Fire = 0f;
                Resist_Cryo = 0f;
                ModResist_Cryo = 0f;
                Resist_Chemical = 0f;
                ModResist_Chemical = 0f;
                Resist_Nanite = 0f;
                ModResist_Nanite = 0f;
                Resist_Void = 0f;
                ModResist_Void = 0f;
            }
            // Shields with positive reduction are rescaled for level; on negative difficulty the
            // base reduction is halved before scaling.
            if (Inventory.GetShield() != null && !(Inventory.GetShield().DamageReduction <= 0f))
            {
                if (Game.GetDifficulty() < 0)
                {
                    Inventory.GetShield().SetDamageReduction(LevelScaling.CalculateMobShieldReduction(Inventory.GetShield().DamageReduction * 0.5f, _mobLevel, this));
                }
                else
                {
                    Inventory.GetShield().SetDamageReduction(LevelScaling.CalculateMobShieldReduction(Inventory.GetShield().DamageReduction, _mobLevel, this));
                }
            }
            // Armor on negative difficulty, or armor without positive reduction, is set to
            // category Null, which skips the level scaling and the EFFECT_Armored component below.
            if (Game.GetDifficulty() < 0 && Inventory.GetArmor() != null)
            {
                Inventory.GetArmor().Category = Item_Armor.ArmorCategory.Null;
            }
            if (Inventory.GetArmor() != null)
            {
                if (!(Inventory.GetArmor().DamageReduction > 0f))
                {
                    Inventory.GetArmor().Category = Item_Armor.ArmorCategory.Null;
                }
                if (Inventory.GetArmor().Category != Item_Armor.ArmorCategory.Null)
                {
                    Inventory.GetArmor().InitDamageReduction(LevelScaling.CalculateMobArmorReduction(Inventory.GetArmor().DamageReduction, _mobLevel, this, Inventory.GetArmor()));
                    if (!mobArmor)
                    {
                        mobArmor = gameObject.AddComponent<EFFECT_Armored>();
                    }
                }
            }
        }
        // A PlayerCharacter flagged isNPC also rebuilds its health through InitHp after this
        // scaling.
        PlayerCharacter playerCharacter = this as PlayerCharacter;
        if ((bool)playerCharacter && playerCharacter.isNPC)
        {
            playerCharacter.InitHp();
        }
        UpdateTab();
    }

    /// <summary>
    /// Binds the tab, and the battle icon when present, to this character; the tab must not be
    /// null.
    /// </summary>
    public virtual void SetTab(CharacterTab tab)
    {
        _tab = tab;
        _tab.SetCharacter(this);
        if ((bool)_battleIconScript)
        {
            _battleIconScript.SetCharacter(this);
        }
    }

    public virtual CharacterTab GetTab()
    {
        return _tab;
    }

    /// <summary>
    /// Pushes health and shield into the tab and battle icon. It makes sure mobs with positive
    /// armor reduction have an initialized EFFECT_Armored and refreshes it, and it shows the icon's
    /// death state for dead mobs. For non-mobs it updates the crew monitor.
    /// </summary>
    public virtual void UpdateTab()
    {
        Item_Shield shield = Inventory.GetShield();
        if (_tab != null)
        {
            _tab.SetHealthMax(hP_max);
            _tab.SetHealth(hP_current);
            if (shield != null)
            {
                _tab.SetShieldMax(shield.MaxCapacity);
                _tab.SetShield(shield.CurrentCapacity);
            }
        }
        if (isMob && Inventory.GetArmor() != null && !(Inventory.GetArmor().DamageReduction <= 0f))
        {
            if (!mobArmor)
            {
                mobArmor = gameObject.AddComponent<EFFECT_Armored>();
                mobArmor.SM_Init();
            }
            if ((bool)mobArmor)
            {
                mobArmor.RefreshArmorRating();
            }
        }
        if ((bool)_battleIconScript)
        {
            _battleIconScript.SetName(GetName(), this);
            _battleIconScript.SetHealthMax(hP_max);
            _battleIconScript.SetHealth(hP_current);
            if (GetIsMob() && !GetIsAlive())
            {
                _battleIconScript.HealthWidetDie();
            }
            if (shield != null)
            {
                _battleIconScript.SetShieldMax(shield.MaxCapacity);
                _battleIconScript.SetShield(shield.CurrentCapacity);
            }
        }
        if (!GetIsMob() && crewMonitor != null)
        {
            crewMonitor.UpdateStatus(this);
        }
    }

    /// <summary>
    /// Runs the normal update and then repeats the icon part, setting health without animation and
    /// refreshing the effect icons.
    /// </summary>
    public virtual void UpdateTabImmediate()
    {
        UpdateTab();
        if ((bool)_battleIconScript)
        {
            _battleIconScript.SetName(GetName(), this);
            _battleIconScript.SetHealthMax(hP_max);
            _battleIconScript.SetHealthInstantly(hP_current);
            _battleIconScript.UpdateEffects();
            Item_Shield shield = Inventory.GetShield();
            if (shield != null)
            {
                _battleIconScript.SetShieldMax(shield.MaxCapacity);
                _battleIconScript.SetShield(shield.CurrentCapacity);
            }
        }
    }

    public virtual void ShakeTab()
    {
        if (_tab != null)
        {
            _tab.DoShake();
        }
    }

    public virtual void SetBattleIcon(GameObject icon)
    {
        _battleIconScript = icon.GetComponent<BattleIcon>();
        _battleIconScript.SetCharacter(this);
    }

    public virtual void SetBattleIcon(BattleIcon b)
    {
        _battleIconScript = b;
    }

    public virtual BattleIcon GetBattleIcon()
    {
        return _battleIconScript;
    }

    public virtual BattleIcon GetBattleIconScript()
    {
        return _battleIconScript;
    }

    public virtual void SetBattleSprite(Sprite sprite)
    {
        BattleSprite = sprite;
    }

    /// <summary>
    /// The battle icon has to be set before this is called, because the current tu is pushed into
    /// it.
    /// </summary>
    public virtual void SetBattlePosition(int position)
    {
        _battlePosition = position;
        _battleIconScript.SetTu(tu);
    }

    public virtual int GetBattlePosition()
    {
        return _battlePosition;
    }

    public virtual bool GetIsAlive()
    {
        return _isAlive;
    }

    public virtual void SetIsAlive(bool isAlive)
    {
        _isAlive = isAlive;
    }

    public virtual int GetTu()
    {
        return tu;
    }

    public virtual void SetTu(int amount)
    {
        tu = amount;
    }

    /// <summary>
    /// Adds and floors at 0: tu 3 adjusted by -5 becomes 0. The tab is refreshed afterwards.
    /// </summary>
    public virtual void AdjustTu(int amount)
    {
        tu += amount;
        if (tu < 0)
        {
            tu = 0;
        }
        UpdateTab();
    }

    public virtual Item_Weapon.WeaponCategory GetEquippedWeapon_Class()
    {
        return Inventory.GetWeapon().Category;
    }

    public virtual int GetEquippedWeaponDmg_Min()
    {
        return Inventory.GetWeapon().DamageMin;
    }

    public virtual int GetEquippedWeaponDmg_Max()
    {
        return Inventory.GetWeapon().DamageMax;
    }

    /// <summary>
    /// Adds up Mod_Damage over all gear and scales the weapon minimum by the total: 10 with +0.25
    /// gives 12 after truncation. A total of exactly 0 returns the raw minimum.
    /// </summary>
    public virtual int GetEquippedWeaponDmg_Min_Modded()
    {
        float gearDamageMod = 0f;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
        while (enumerator.MoveNext())
        {
            InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
            if ((bool)gear)
            {
                gearDamageMod += gear.Mod_Damage;
                UnityRuntimeServices.Update(enumerator, gear);
            }
        }
        return (!(gearDamageMod != 0f)) ? Inventory.GetWeapon().DamageMin : ((int)(Inventory.GetWeapon().DamageMin + Inventory.GetWeapon().DamageMin * gearDamageMod));
    }

    /// <summary>
    /// Same calculation as the minimum version, applied to the weapon maximum.
    /// </summary>
    public virtual int GetEquippedWeaponDmg_Max_Modded()
    {
        float gearDamageMod = 0f;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
        while (enumerator.MoveNext())
        {
            InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
            if ((bool)gear)
            {
                gearDamageMod += gear.Mod_Damage;
                UnityRuntimeServices.Update(enumerator, gear);
            }
        }
        return (!(gearDamageMod != 0f)) ? Inventory.GetWeapon().DamageMax : ((int)(Inventory.GetWeapon().DamageMax + Inventory.GetWeapon().DamageMax * gearDamageMod));
    }

    public virtual int GetEquippedWeapon_TUCost()
    {
        return Inventory.GetWeapon().TUCost;
    }

    /// <summary>
    /// Adds to the current capacity. Without limitBreak it caps at max; with limitBreak the
    /// overflow raises the max, so max 10, current 8 and +5 give 13 and 13. Gear OnAddPips hooks
    /// receive the requested amount, not the amount actually gained. Nothing happens without a
    /// shield.
    /// </summary>
    public virtual void RestoreShields(float amount, bool limitBreak)
    {
        Character character = this;
        Item_Shield shield = Inventory.GetShield();
        if (shield != null)
        {
            character.PlaySound("event:/combat/general/shield_gained");
            // The sum is truncated to int, so 5 + 2.7 leaves a capacity of 7.
            shield.CurrentCapacity = (int)(shield.CurrentCapacity + amount);
            if (!limitBreak && shield.CurrentCapacity > shield.MaxCapacity)
            {
                shield.CurrentCapacity = shield.MaxCapacity;
            }
            else if (limitBreak && shield.CurrentCapacity > shield.MaxCapacity)
            {
                shield.MaxCapacity += Mathf.Abs(shield.CurrentCapacity - shield.MaxCapacity);
                shield.CurrentCapacity = shield.MaxCapacity;
            }
            InventoryItem gear = default(InventoryItem);
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
            while (enumerator.MoveNext())
            {
                gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                if ((bool)gear)
                {
                    gear.ItemEvent_OnAddPips(this, amount);
                    UnityRuntimeServices.Update(enumerator, gear);
                }
            }
            UpdateTab();
        }
    }

    public virtual void AddOverShield(int amount)
    {
        overshieldAmount += amount;
    }

    /// <summary>
    /// True only while an equipped shield has capacity above 0.
    /// </summary>
    public virtual bool GetIsShielded()
    {
        bool result = false;
        Item_Shield shield = Inventory.GetShield();
        if (shield != null && shield.CurrentCapacity > 0)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Counts as armored when the total reduction is at least 1 point, so 0.5 is not armored.
    /// GetDamageReduction may add EFFECT_Armored to a mob as a side effect.
    /// </summary>
    public virtual bool GetIsArmored()
    {
        return ((!(GetDamageReduction() < 1f)) ? 1 : 0) != 0;
    }

    /// <summary>
    /// Marks the mob deployed at once so a second start does nothing, waits one frame and then
    /// plays the deploy animation; mobAnimControllerScript has to be linked.
    /// </summary>
    public virtual IEnumerator DoMobDeploy()
    {
        if (!deployed)
        {
            deployed = true;

            yield return null;

            mobAnimControllerScript.PlayAnim("doDeploy");
        }
    }

    /// <summary>
    /// This and the other event helpers play their FMOD path only when the string is non-empty.
    /// </summary>
    public virtual void DeployEvent()
    {
        if (FMOD_deployEvent != string.Empty)
        {
            PlayPositionalFMODEvent(FMOD_deployEvent);
        }
    }

    public virtual void DeathEvent()
    {
        if (FMOD_deathEvent != string.Empty)
        {
            PlayPositionalFMODEvent(FMOD_deathEvent);
        }
    }

    public virtual void FlinchOneEvent()
    {
        if (FMOD_flinchLeftEvent != string.Empty)
        {
            PlayPositionalFMODEvent(FMOD_flinchLeftEvent);
        }
    }

    public virtual void FlinchTwoEvent()
    {
        if (FMOD_flinchRightEvent != string.Empty)
        {
            PlayPositionalFMODEvent(FMOD_flinchRightEvent);
        }
    }

    /// <summary>
    /// Places the event at this object's world position and plays it at the ambient volume, whereas
    /// PlayPositionalFMODEvent sets a slot parameter and uses the effect volume.
    /// </summary>
    private void PlayExploreFMODEvent(string s)
    {
        if (FMODevent != null)
        {
            FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }
        FMODevent = FMODUnity.RuntimeManager.CreateInstance(s);
        if (FMODevent != null)
        {
            FMODevent.get3DAttributes(ref eventAttributes);
            eventAttributes.position = FMODUnity.RuntimeUtils.ToFMODVector(base.gameObject.transform.position);
            FMODevent.set3DAttributes(eventAttributes);
            if (!MP)
            {
                MP = MusicPlayer.GetInstance();
            }
            FMODevent.setVolume(MP.Get_AmbientVolume());
            FMODevent.start();
        }
    }

    private void PlaySound(string s)
    {
        PlaySound(s, null);
    }

    /// <summary>
    /// With a character argument the sound plays positionally through the music player, otherwise
    /// as a plain sound. Nothing plays if no music player can be found.
    /// </summary>
    private void PlaySound(string s, Character c)
    {
        if (!MP)
        {
            MP = MusicPlayer.GetInstance();
        }
        if ((bool)MP)
        {
            if ((bool)c)
            {
                MP.PlayPositionalFMODEvent(s, c);
            }
            else
            {
                MP.PlaySound(s);
            }
        }
    }

    /// <summary>
    /// Maps the mob slot to the "position" parameter: slot 0 gives 2, 1 gives 3, 2 gives 1, 3 gives
    /// 4 and 4 gives 0. Outside combat, or when this character holds no mob slot, slot 0 is used
    /// and the value is 2.
    /// </summary>
    public virtual void PlayPositionalFMODEvent(string @event)
    {
        if (FMODevent != null)
        {
            FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }
        FMODevent = FMODUnity.RuntimeManager.CreateInstance(@event);
        FMODevent.getParameter("position", out FMODeventParam);
        if (FMODeventParam != null)
        {
            int value = 0;
            int d = 0;
            if (CombatManager.GetInstance().InCombat && (bool)CombatManager.GetInstance().GetMobSlotByOccupant(this))
            {
                d = CombatManager.GetInstance().GetMobSlotByOccupant(this).SlotID;
            }
            if (d == 0)
            {
                d = 0;
            }
            if (d == 0)
            {
                value = 2;
            }
            else if (d == 1)
            {
                value = 3;
            }
            else if (d == 2)
            {
                value = 1;
            }
            else if (d == 3)
            {
                value = 4;
            }
            else if (d == 4)
            {
                value = 0;
            }
            FMODeventParam.setValue(value);
        }
        if (!MP)
        {
            MP = MusicPlayer.GetInstance();
        }
        FMODevent.setVolume(MP.EffectVolume);
        FMODevent.start();
    }

    /// <summary>
    /// Skipped while the game is quitting. Otherwise it stops the last FMOD event and destroys the
    /// material instance made by SetMeshTexture.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (Game.IsQuitting)
        {
            return;
        }
        if (FMODevent != null)
        {
            FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }
        if ((bool)myMaterial)
        {
            UnityEngine.Object.DestroyImmediate(myMaterial);
        }
    }

    /// <summary>
    /// The animation helpers forward to the linked mob animation controller, so
    /// LinkMobCombatAnimControllerScript has to have run first.
    /// </summary>
    public virtual Animator GetAnim()
    {
        return mobAnimControllerScript.anim;
    }

    public virtual void PlayAnimImmediate(string animName)
    {
        mobAnimControllerScript.anim.Play(animName);
    }

    public virtual void PlayAnim(string animName)
    {
        mobAnimControllerScript.PlayAnim(animName);
    }

    public virtual void SetAnimTrigger(string tName)
    {
        mobAnimControllerScript.SetTrigger(tName);
    }

    public virtual void SetAnimState(string state)
    {
        mobAnimControllerScript.SetAnimState(state);
    }

    public virtual void LinkMobCombatAnimControllerScript(MobCombatAnimController script)
    {
        mobAnimControllerScript = script;
    }

    /// <summary>
    /// Only a player's gear hears about incoming debuffs; a null effect is ignored.
    /// </summary>
    public virtual void SM_IncomingDebuff(Effect e)
    {
        if (!GetIsPlayer() || !e)
        {
            return;
        }
        IEnumerator enumerator = default(IEnumerator);
        try
        {
            enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
            while (enumerator.MoveNext())
            {
                InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                if ((bool)gear)
                {
                    gear.ItemEvent_OnDebuffed(this, e);
                    UnityRuntimeServices.Update(enumerator, gear);
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    public virtual void SetStunPenalty(int i)
    {
        stunPenalty = i;
    }

    /// <summary>
    /// Adds to the stun count instead of setting a flag, and a negative amount removes stun.
    /// Penalty 1 with amount -1 gives 0, so stun ends and SM_StunRemoved is sent. Any positive
    /// result sends SM_StunInflicted and replays the stun animation, even if the character was
    /// already stunned.
    /// </summary>
    public virtual void SetIsStunned(int amount)
    {
        stunPenalty += amount;
        if (stunPenalty < 0)
        {
            stunPenalty = 0;
        }
        if (stunPenalty > 0)
        {
            isStunned = true;
            gameObject.SendMessage("SM_StunInflicted", SendMessageOptions.DontRequireReceiver);
            if ((bool)_battleIconScript)
            {
                _battleIconScript.SetStun(true);
            }
            if ((bool)mobAnimControllerScript)
            {
                mobAnimControllerScript.PlayAnim("stunned");
                if ((bool)mobBattleAi)
                {
                    // The battle AI receives the delta passed in, not the new total.
                    mobBattleAi.SetIsStunned(amount);
                }
            }
        }
        else
        {
            isStunned = false;
            gameObject.SendMessage("SM_StunRemoved", SendMessageOptions.DontRequireReceiver);
            if ((bool)_battleIconScript)
            {
                _battleIconScript.SetStun(false);
            }
            if ((bool)mobAnimControllerScript)
            {
                mobAnimControllerScript.SetBool("isStunned", false);
                mobAnimControllerScript.ExitState("stunned");
                if ((bool)mobBattleAi)
                {
                    mobBattleAi.SetIsStunned(amount);
                }
            }
        }
    }

    public virtual void SM_ShockApplied()
    {
        if (GetIsMob() && (bool)mobAnimControllerScript)
        {
            mobAnimControllerScript.PlayAnim("stunned");
            mobAnimControllerScript.SetBool("isStunned", true);
        }
    }

    /// <summary>
    /// Clears the stunned animation flag only when the mob can act, so a real stun keeps its pose
    /// after shock ends.
    /// </summary>
    public virtual void ShockEnded()
    {
        if (GetIsMob() && (bool)mobAnimControllerScript && CanAct())
        {
            mobAnimControllerScript.SetBool("isStunned", false);
        }
    }

    /// <summary>
    /// Alive and not stunned; the shock flags above do not count.
    /// </summary>
    public virtual bool CanAct()
    {
        return GetIsAlive() && !GetIsStunned();
    }

    public virtual bool GetIsStunned()
    {
        return isStunned;
    }

    public virtual EFFECT_Stun GetStunEffect()
    {
        return gameObject.GetComponent<EFFECT_Stun>();
    }

    public virtual int GetStunPenalty()
    {
        return stunPenalty;
    }

    public virtual void SetCCImmune(bool b)
    {
        isCCImmune = b;
    }

    public virtual bool GetCCImmune()
    {
        return isCCImmune;
    }

    public virtual bool GetIsConfused()
    {
        return isConfused;
    }

    public virtual bool GetIsVeryConfused()
    {
        return isVeryConfused;
    }

    /// <summary>
    /// This and the two setters that follow forward the flag to the battle AI for mobs, so a mob
    /// must have mobBattleAi set.
    /// </summary>
    public virtual void SetIsConfused(bool confused)
    {
        isConfused = confused;
        if (isMob)
        {
            mobBattleAi.SetIsConfused(confused);
        }
    }

    public virtual void SetIsVeryConfused(bool confused)
    {
        isVeryConfused = confused;
        if (isMob)
        {
            mobBattleAi.SetIsVeryConfused(confused);
        }
    }

    public virtual void SetIsTempConfused(bool confused)
    {
        isTempConfused = confused;
        if (isMob)
        {
            mobBattleAi.SetIsTempConfused(confused);
        }
    }

    /// <summary>
    /// Only mobs report "mob"; NPCs and hack programs report "player".
    /// </summary>
    public virtual string GetCharacterType()
    {
        string result = null;
        if (isMob)
        {
            result = "mob";
        }
        else
        {
            result = "player";
        }
        return result;
    }

    /// <summary>
    /// Returns 0 without a weapon; gear and modifiers are not included.
    /// </summary>
    public virtual float GetMinDamage()
    {
        float minDamage = 0f;
        Item_Weapon weapon = Inventory.GetWeapon();
        if (weapon != null)
        {
            minDamage += weapon.DamageMin;
        }
        return minDamage;
    }

    public virtual float GetMaxDamage()
    {
        float maxDamage = 0f;
        Item_Weapon weapon = Inventory.GetWeapon();
        if (weapon != null)
        {
            maxDamage += weapon.DamageMax;
        }
        return maxDamage;
    }

    public virtual float GetAttackSpeed()
    {
        float attackSpeed = 0f;
        Item_Weapon weapon = Inventory.GetWeapon();
        if (weapon != null)
        {
            attackSpeed += weapon.TUCost;
        }
        return attackSpeed;
    }

    /// <summary>
    /// Adds base Accuracy, base_hit, hitChanceMod, weapon accuracy and each gear Mod_Accuracy,
    /// without clamping.
    /// </summary>
    public virtual float GetAccuracy()
    {
        float accuracy = Accuracy + base_hit;
        accuracy += hitChanceMod;
        Item_Weapon weapon = Inventory.GetWeapon();
        if (weapon != null)
        {
            accuracy += weapon.Accuracy;
        }
        IEnumerator enumerator = default(IEnumerator);
        try
        {
            enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
            while (enumerator.MoveNext())
            {
                InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                if ((bool)gear)
                {
                    accuracy += gear.Mod_Accuracy;
                    UnityRuntimeServices.Update(enumerator, gear);
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return accuracy;
    }

    public virtual bool HasItemTag(string s)
    {
        IEnumerator enumerator = default(IEnumerator);
        try
        {
            enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
            while (enumerator.MoveNext())
            {
                InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                if ((bool)gear && gear.HasTag(s))
                {
                    return true;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return false;
    }

    public virtual bool AddTag(string s)
    {
        return AddTag(s, allowRepeats: false);
    }

    /// <summary>
    /// Returns true only when something was added; without allowRepeats, a tag that is already
    /// present is left alone and false is returned.
    /// </summary>
    public virtual bool AddTag(string s, bool allowRepeats)
    {
        if (tags == null)
        {
            tags = new List<string>();
        }
        if (!allowRepeats)
        {
            if (!tags.Contains(s))
            {
                tags.Add(s);
                return true;
            }
        }
        else
        {
            tags.Add(s);
            return true;
        }
        return false;
    }

    /// <summary>
    /// List.Remove drops the first occurrence only, so duplicates added with allowRepeats remain.
    /// </summary>
    public virtual bool RemoveTag(string s)
    {
        if (tags == null)
        {
            tags = new List<string>();
        }
        if (tags.Contains(s))
        {
            tags.Remove(s);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Null or empty stored tags never match, so asking for an empty string returns false.
    /// </summary>
    public virtual bool HasTag(string s)
    {
        if (tags == null)
        {
            tags = new List<string>();
        }
        IEnumerator enumerator = default(IEnumerator);
        try
        {
            enumerator = UnityRuntimeServices.GetEnumerator(tags);
            while (enumerator.MoveNext())
            {
                string text = (string)RuntimeServices.Coerce(enumerator.Current, typeof(string));
                if (!string.IsNullOrEmpty(text) && text == s)
                {
                    return true;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return false;
    }

    /// <summary>
    /// Every non-empty requested tag must be present. Null or empty entries are skipped, so an
    /// empty array returns true.
    /// </summary>
    public virtual bool HasTags(string[] s)
    {
        for (int i = 0; i < s.Length; i++)
        {
            string text = s[i];
            if (!string.IsNullOrEmpty(text) && !HasTag(text))
            {
                return false;
            }
        }
        return true;
    }

    public virtual float GetCritDamageTake()
    {
        return critDamageTake;
    }

    public virtual void UpdateCritDamageTake(float a)
    {
        critDamageTake += a;
    }

    /// <summary>
    /// Units are mixed: the weapon's CriticalChance is divided by 100 while gear Mod_Crit is added
    /// as it stands, so a weapon value of 5 adds 0.05. Hack program players replace all of this
    /// with critChanceMod plus the HACK_CR rating for the deck level divided by 100.
    /// </summary>
    public virtual float GetCritChance()
    {
        float critChance = CriticalChance + critChanceMod + base_crit;
        if (isHackProgram && !isMob)
        {
            critChance = critChanceMod + HackingControl.GetInstance().GetRating(Game.GetPlayerInfo().GetKey("HACK_CR"), HackingControl.GetLevel()) / 100f;
            return critChance;
        }
        Item_Weapon weapon = Inventory.GetWeapon();
        if (weapon != null)
        {
            critChance += weapon.CriticalChance / 100f;
        }
        IEnumerator enumerator = default(IEnumerator);
        try
        {
            enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
            while (enumerator.MoveNext())
            {
                InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                if ((bool)gear)
                {
                    critChance += gear.Mod_Crit;
                    UnityRuntimeServices.Update(enumerator, gear);
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return critChance;
    }

    /// <summary>
    /// Capped at 1 from above only; negative totals are passed through.
    /// </summary>
    public virtual float GetCritResistance()
    {
        float critResistance = critResistanceMod;
        Item_Armor armor = Inventory.GetArmor();
        if (armor != null)
        {
            critResistance += armor.CritResistance;
        }
        IEnumerator enumerator = default(IEnumerator);
        try
        {
            enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
            while (enumerator.MoveNext())
            {
                InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                if ((bool)gear)
                {
                    critResistance += gear.Mod_CritResist;
                    UnityRuntimeServices.Update(enumerator, gear);
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        if (critResistance > 1f)
        {
            critResistance = 1f;
        }
        return critResistance;
    }

    public virtual void UpdateCritResistanceMod(float amount)
    {
        critResistanceMod += amount;
    }

    public virtual float GetCurrentHealth()
    {
        return hP_current;
    }

    public virtual float GetHealth()
    {
        return hP_current;
    }

    /// <summary>
    /// Truncates and caps at max health with no lower bound; it runs no death check, so a value of
    /// 0 or less does not kill.
    /// </summary>
    public virtual void SetHealth(float f)
    {
        hP_current = (int)f;
        if (hP_current > GetMaxHealth())
        {
            hP_current = (int)GetMaxHealth();
        }
    }

    public virtual void SetHealth(int h)
    {
        hP_current = h;
        if (hP_current > GetMaxHealth())
        {
            hP_current = (int)GetMaxHealth();
        }
    }

    /// <summary>
    /// Does not lower current health, so current health may stay above a reduced max until the next
    /// SetHealth.
    /// </summary>
    public virtual void SetMaxHealth(int h)
    {
        hP_max = h;
    }

    public virtual float GetMaxHealth()
    {
        return hP_max;
    }

    /// <summary>
    /// Current over max as a fraction: 30 of 120 gives 0.25.
    /// </summary>
    public virtual float GetHealthPercent()
    {
        return hP_current * 1f / (hP_max * 1f);
    }

    /// <summary>
    /// Adds to armorMod rather than setting it. The GetDamageReduction call lets a mob gain
    /// EFFECT_Armored if its reduction became positive, and the refresh then updates the shown
    /// rating.
    /// </summary>
    public virtual void SetArmorMod(float amount)
    {
        armorMod += amount;
        GetDamageReduction();
        if ((bool)mobArmor)
        {
            mobArmor.RefreshArmorRating();
        }
    }

    public virtual float GetArmorMod()
    {
        return armorMod;
    }

    /// <summary>
    /// Starts from the given element and moves to Energy, Fire, Chemical, Nanite or Void when one
    /// of them is strictly lower; on ties the earlier choice stays. Given Fire at 0.2 and Void at
    /// -0.1, Void is returned.
    /// </summary>
    public virtual ElementType GetWeakestElement(ElementType e)
    {
        ElementType result = e;
        float lowestResistance = GetResistance(e);
        if (!(GetResistance(ElementType.Energy) >= lowestResistance))
        {
            result = ElementType.Energy;
            lowestResistance = GetResistance(ElementType.Energy);
        }
        if (!(GetResistance(ElementType.Fire) >= lowestResistance))
        {
            result = ElementType.Fire;
            lowestResistance = GetResistance(ElementType.Fire);
        }
        if (!(GetResistance(ElementType.Chemical) >= lowestResistance))
        {
            result = ElementType.Chemical;
            lowestResistance = GetResistance(ElementType.Chemical);
        }
        if (!(GetResistance(ElementType.Nanite) >= lowestResistance))
        {
            result = ElementType.Nanite;
            lowestResistance = GetResistance(ElementType.Nanite);
        }
        if (!(GetResistance(ElementType.Void) >= lowestResistance))
        {
            result = ElementType.Void;
            GetResistance(ElementType.Void);
        }
        return result;
    }

    /// <summary>
    /// Security, Deception and Corruption start at -0.3 for characters tagged TYPE_CORRUPTION,
    /// TYPE_SECURITY and TYPE_DECEPTION respectively, then add their modifier. Elemental types add
    /// base plus modifier. Non-mobs add gear resistances, all characters add effect resistances,
    /// and the total is clamped to -1..1.
    /// </summary>
    public virtual float GetResistance(ElementType type)
    {
        float resistance = 0f;
        if (type == ElementType.Security)
        {
            if (HasTag("TYPE_CORRUPTION"))
            {
                resistance = -0.3f;
            }
            resistance += ModResist_Security;
        }
        else if (type == ElementType.Deception)
        {
            if (HasTag("TYPE_SECURITY"))
            {
                resistance = -0.3f;
            }
            resistance += ModResist_Deception;
        }
        else if (type == ElementType.Corruption)
        {
            if (HasTag("TYPE_DECEPTION"))
            {
                resistance = -0.3f;
            }
            resistance += ModResist_Corruption;
        }
        else if (type == ElementType.Energy)
        {
            resistance += Resist_Energy + ModResist_Energy;
        }
        else if (type == ElementType.Fire)
        {
            resistance += Resist_Fire + ModResist_Fire;
        }
        else if (type == ElementType.Cryo)
        {
            resistance += Resist_Cryo + ModResist_Cryo;
        }
        else if (type == ElementType.Chemical)
        {
            resistance += Resist_Chemical + ModResist_Chemical;
        }
        else if (type == ElementType.Nanite)
        {
            resistance += Resist_Nanite + ModResist_Nanite;
        }
        else if (type == ElementType.Void)
        {
            resistance += Resist_Void + ModResist_Void;
        }
        InventoryItem gear;
        // Mobs skip gear resistances here; only their own fields and effects count.
        if (!isMob)
        {
            IEnumerator enumerator = default(IEnumerator);
            try
            {
                enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
                while (enumerator.MoveNext())
                {
                    gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                    if ((bool)gear)
                    {
                        resistance += gear.GetResistance(type);
                        UnityRuntimeServices.Update(enumerator, gear);
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        Effect effect = default(Effect);
        IEnumerator effectEnumerator = UnityRuntimeServices.GetEnumerator(GetEffects());
        while (effectEnumerator.MoveNext())
        {
            effect = (Effect)RuntimeServices.Coerce(effectEnumerator.Current, typeof(Effect));
            if ((bool)effect)
            {
                resistance += effect.GetResistance(type);
                UnityRuntimeServices.Update(effectEnumerator, effect);
            }
        }
        // For example, base 0.8, modifier 0.3 and effect 0.1 sum to 1.2 and clamp to 1, which
        // TakeDamage turns into full negation. A clamp at -1 doubles the damage.
        resistance = Mathf.Clamp(resistance, -1f, 1f);
        return resistance;
    }

    /// <summary>
    /// Adds the amount to the matching ModResist field; element types without a case here are
    /// ignored.
    /// </summary>
    public virtual void ModResistance(ElementType type, float amount)
    {
        if (type == ElementType.Energy)
        {
            ModResist_Energy += amount;
        }
        else if (type == ElementType.Fire)
        {
            ModResist_Fire += amount;
        }
        else if (type == ElementType.Cryo)
        {
            ModResist_Cryo += amount;
        }
        else if (type == ElementType.Chemical)
        {
            ModResist_Chemical += amount;
        }
        else if (type == ElementType.Nanite)
        {
            ModResist_Nanite += amount;
        }
        else if (type == ElementType.Void)
        {
            ModResist_Void += amount;
        }
        else if (type == ElementType.Corruption)
        {
            ModResist_Corruption += amount;
        }
        else if (type == ElementType.Deception)
        {
            ModResist_Deception += amount;
        }
        else if (type == ElementType.Security)
        {
            ModResist_Security += amount;
        }
    }

    /// <summary>
    /// Flat points blocked per hit. Hack program players use the HACK_DR rating for the deck level
    /// divided by 100. Otherwise the armor's reduction is raised by each gear Mod_ArmorBlock
    /// fraction of it and changed by armorMod times it, with a floor of 0. Without armor the result
    /// is 0.
    /// </summary>
    public virtual float GetDamageReduction()
    {
        float damageReduction = 0f;
        if (isHackProgram && !isMob)
        {
            damageReduction = HackingControl.GetInstance().GetRating(Game.GetPlayerInfo().GetKey("HACK_DR"), HackingControl.GetLevel()) / 100f;
            Debug.Log(this + " has " + Mathf.Round(damageReduction * 100f) + "% damage reduction w. HACK_DR rating of " + Game.GetPlayerInfo().GetKey("HACK_DR") + " at deck level " + HackingControl.GetLevel());
            return damageReduction;
        }
        Item_Armor armor = Inventory.GetArmor();
        if (armor != null)
        {
            damageReduction = armor.GetDamageReduction();
            InventoryItem gear = default(InventoryItem);
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
            while (enumerator.MoveNext())
            {
                gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                if ((bool)gear)
                {
                    // For example, armor 10 with Mod_ArmorBlock 0.2 and armorMod -0.5 gives 10 + 2
                    // - 5 = 7.
                    damageReduction += gear.Mod_ArmorBlock * armor.GetDamageReduction();
                    UnityRuntimeServices.Update(enumerator, gear);
                }
            }
            float clampedArmorMod = armorMod;
            if (!(clampedArmorMod >= -1f))
            {
                clampedArmorMod = -1f;
            }
            float armorModReduction = clampedArmorMod * armor.GetDamageReduction();
            damageReduction += armorModReduction;
            if (!(damageReduction >= 0f))
            {
                damageReduction = 0f;
            }
            // Adds EFFECT_Armored to a mob lazily once its reduction turns positive, so getters
            // that call this method can add components.
            if (GetIsMob() && damageReduction > 0f && !mobArmor)
            {
                mobArmor = gameObject.AddComponent<EFFECT_Armored>();
                mobArmor.SM_Init();
            }
        }
        return damageReduction;
    }

    /// <summary>
    /// Stunned characters have 0 dodge. Hack program players add the raw HACK_EV rating to dodgeMod
    /// with no division by 100. Everyone else sums base, modifiers, armor and gear without
    /// clamping.
    /// </summary>
    public virtual float GetDodgeChance()
    {
        float result = default(float);
        if (GetIsStunned())
        {
            result = 0f;
        }
        else if (isHackProgram && !isMob)
        {
            result = dodgeMod + HackingControl.GetInstance().GetRating(Game.GetPlayerInfo().GetKey("HACK_EV"), HackingControl.GetLevel());
        }
        else
        {
            float dodgeChance = DodgeChance + dodgeMod + base_dodge;
            Item_Armor armor = Inventory.GetArmor();
            if (armor != null)
            {
                dodgeChance += armor.DodgeChance;
            }
            IEnumerator enumerator = default(IEnumerator);
            try
            {
                enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
                while (enumerator.MoveNext())
                {
                    InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                    if ((bool)gear)
                    {
                        dodgeChance += gear.Mod_Dodge;
                        UnityRuntimeServices.Update(enumerator, gear);
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            result = dodgeChance;
        }
        return result;
    }

    /// <summary>
    /// Adds each gear Mod_ShieldCharge on top of the shield's max capacity, and counts it even
    /// without a shield.
    /// </summary>
    public virtual float GetShieldMaxCapacity()
    {
        float maxCapacity = 0f;
        Item_Shield shield = Inventory.GetShield();
        if (shield != null)
        {
            maxCapacity += shield.MaxCapacity;
        }
        IEnumerator enumerator = default(IEnumerator);
        try
        {
            enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
            while (enumerator.MoveNext())
            {
                InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                if ((bool)gear)
                {
                    maxCapacity += gear.Mod_ShieldCharge;
                    UnityRuntimeServices.Update(enumerator, gear);
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return maxCapacity;
    }

    public virtual float GetShieldCapacity()
    {
        float capacity = 0f;
        Item_Shield shield = Inventory.GetShield();
        if (shield != null)
        {
            capacity += shield.CurrentCapacity;
        }
        return capacity;
    }

    public virtual void UpdateDamageMod(float amount)
    {
        damageMod += amount;
    }

    /// <summary>
    /// Hack program players use damageMod alone. Everyone else adds base_dmg and every non-zero
    /// gear Mod_Damage.
    /// </summary>
    public virtual float GetDamageMod()
    {
        float result = default(float);
        if (!isMob && isHackProgram)
        {
            result = damageMod;
        }
        else
        {
            float totalDamageMod = damageMod + base_dmg;
            IEnumerator enumerator = default(IEnumerator);
            try
            {
                enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
                while (enumerator.MoveNext())
                {
                    InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                    if ((bool)gear && gear.Mod_Damage != 0f)
                    {
                        totalDamageMod += gear.Mod_Damage;
                        UnityRuntimeServices.Update(enumerator, gear);
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            result = totalDamageMod;
        }
        return result;
    }

    /// <summary>
    /// Sums damageTakeMod with each gear Mod_DamageResist; TakeDamage multiplies damage by this
    /// fraction and adds the result.
    /// </summary>
    public virtual float GetDamageTakeMod()
    {
        float totalDamageTakeMod = damageTakeMod;
        IEnumerator enumerator = default(IEnumerator);
        try
        {
            enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
            while (enumerator.MoveNext())
            {
                InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                if ((bool)gear)
                {
                    totalDamageTakeMod += gear.Mod_DamageResist;
                    UnityRuntimeServices.Update(enumerator, gear);
                }
            }
            return totalDamageTakeMod;
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    public virtual void UpdateDamageTakenMod(float amount)
    {
        damageTakeMod += amount;
    }

    public virtual void UpdateItemTriggerMod(float amount)
    {
        itemTriggerMod += amount;
    }

    public virtual float GetItemTriggerMod()
    {
        return itemTriggerMod;
    }

    /// <summary>
    /// Adds the armor TUModifier and each gear Mod_TU to the raw modifier; GetTuCostMod_Raw leaves
    /// the equipment out.
    /// </summary>
    public virtual int GetTuCostMod()
    {
        int totalTuCostMod = tuCostMod + base_tuMod;
        Item_Armor armor = Inventory.GetArmor();
        if (armor != null)
        {
            totalTuCostMod += armor.TUModifier;
        }
        IEnumerator enumerator = default(IEnumerator);
        try
        {
            enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
            while (enumerator.MoveNext())
            {
                InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                if ((bool)gear)
                {
                    totalTuCostMod += gear.Mod_TU;
                    UnityRuntimeServices.Update(enumerator, gear);
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return totalTuCostMod;
    }

    public virtual int GetTuCostMod_Raw()
    {
        return tuCostMod + base_tuMod;
    }

    public virtual void UpdateTuCostMod(int amount)
    {
        tuCostMod += amount;
    }

    public virtual void UpdateDodgeMod(float amount)
    {
        dodgeMod += amount;
    }

    public virtual void UpdateHitChanceMod(float amount)
    {
        hitChanceMod += amount;
    }

    public virtual void UpdateCritMod(float cM)
    {
        critChanceMod += cM;
    }

    public virtual void UpdateCritMod(float cM, float cDm)
    {
        critChanceMod += cM;
        critDmgMod += cDm;
    }

    public virtual void UpdateCritDmgMod(float cDm)
    {
        critDmgMod += cDm;
    }

    public virtual float GetCritDmgMod()
    {
        return critDmgMod;
    }

    public virtual void SetIsVanish(bool vanish)
    {
        isVanish = vanish;
    }

    public virtual bool GetIsVanish()
    {
        return isVanish;
    }

    public virtual float GetCurrentHp()
    {
        return hP_current;
    }

    public virtual void SetCurrentHp(float amount)
    {
        hP_current = (int)amount;
    }

    /// <summary>
    /// Unattributed event damage that bypasses shields and armor: the coroutine gets no attacker,
    /// hitsShields false and hitsArmor false.
    /// </summary>
    public virtual void EVENT_DamageHealth(int damage, ElementType type)
    {
        SetDamageSource(string.Empty);
        StartCoroutine(TakeDamage(null, damage, false, false, false, true, type));
    }

    /// <summary>
    /// Same as EVENT_DamageHealth, but preventEventDeath is set first, so this hit cannot bring
    /// health below 1.
    /// </summary>
    public virtual void EVENT_SAFE_DamageHealth(int damage, ElementType type)
    {
        SetDamageSource(string.Empty);

        preventEventDeath = true;

        StartCoroutine(TakeDamage(null, damage, false, false, false, true, type));
    }

    public virtual void ActivatePreventEventDeath()
    {
        preventEventDeath = true;
    }

    /// <summary>
    /// Full reset for a new game: every Syndrome, including those on inactive children, is
    /// destroyed, the death count goes back to 0 and health is set to max.
    /// </summary>
    public virtual void NewGameRevive()
    {
        SetIsAlive(true);
        Syndrome[] syndromes = gameObject.GetComponentsInChildren<Syndrome>(true);
        int i = 0;
        int length = syndromes.Length;
        while (i < length)
        {
            Syndrome syndrome = syndromes[i];
            if ((bool)syndrome)
            {
                UnityEngine.Object.Destroy(syndrome);
            }
            i++;
        }
        PlayerCharacter playerCharacter = this as PlayerCharacter;
        if ((bool)playerCharacter)
        {
            playerCharacter.DeathCount = 0;
        }
        hP_current = hP_max;
    }

    /// <summary>
    /// Purges only DEATH syndromes on this object and counts one more death. On difficulty above 0
    /// the new count goes to the grievous wound check. Health is not restored here.
    /// </summary>
    public virtual void Revive()
    {
        SetIsAlive(true);
        if ((bool)PopupMessage.GetInstance())
        {
            PopupMessage.GetInstance().ShowMessage(GetName() + " has been revived!");
        }
        Syndrome[] syndromes = gameObject.GetComponents<Syndrome>();
        int i = 0;
        int length = syndromes.Length;
        while (i < length)
        {
            Syndrome syndrome = syndromes[i];
            if ((bool)syndrome && syndrome.internal_name == "DEATH")
            {
                syndrome.Purge();
            }
            i++;
        }
        PlayerCharacter playerCharacter = this as PlayerCharacter;
        if ((bool)playerCharacter)
        {
            playerCharacter.DeathCount++;
            if (Game.GetDifficulty() > 0 && (bool)SyndromeManager.GetInstance())
            {
                SyndromeManager.GetInstance().GrievousWoundCheck(playerCharacter, playerCharacter.DeathCount);
            }
        }
    }

    /// <summary>
    /// Masking points live in the player info key HACK_MP, shared rather than held per character.
    /// The sum is clamped to 0..HACK_MP_MAX and saved. NPCs are skipped.
    /// </summary>
    public virtual void RestoreMasking(float amount)
    {
        if (isNpc)
        {
            return;
        }
        int masking = Game.GetPlayerInfo().GetKey("HACK_MP");
        masking = (int)(masking + amount);
        Debug.Log("Restore " + amount + " MP");
        CombatLog.Log("\t<color=#34fe57><color=#72caee>" + GetName() + "</color> regenerates " + amount + " MP!</color>", CombatLogType.Healing);
        masking = Mathf.Clamp(masking, 0, Game.GetPlayerInfo().GetKey("HACK_MP_MAX"));
        Game.GetPlayerInfo().SetKey("HACK_MP", masking);
        UpdateTab();
    }

    public virtual void RestoreHealth()
    {
        RestoreHealth(Mathf.Abs(hP_max - hP_current), null);
    }

    public virtual void RestoreHealth(int amount)
    {
        RestoreHealth(amount, null);
    }

    public virtual void RestoreHealth(float amount)
    {
        RestoreHealth((int)amount, null);
    }

    /// <summary>
    /// Does nothing at all when health is already at max, not even gear or effect hooks. Otherwise
    /// it adds and caps, and logs and passes the requested amount rather than the gain: 95 of 100
    /// healed by 20 ends at 100, but the hooks receive 20.
    /// </summary>
    public virtual void RestoreHealth(int amount, string healSource)
    {
        Character character = this;
        if (hP_current >= hP_max)
        {
            return;
        }
        hP_current += amount;
        if (hP_current >= hP_max)
        {
            hP_current = hP_max;
        }
        if (amount > 0)
        {
            // Checks the Unity object has not been destroyed before touching animation and UI.
            if ((bool)this)
            {
                if ((bool)mobAnimControllerScript)
                {
                    // At or below 20% of max, rounded, mobs keep the afflicted animation flag: a
                    // max of 47 gives a threshold of 9.
                    if (hP_current <= Mathf.Round(hP_max * 0.2f))
                    {
                        if (!ignoreAfflicted)
                        {
                            mobAnimControllerScript.SetBool("isAfflicted", true);
                        }
                    }
                    else
                    {
                        mobAnimControllerScript.SetBool("isAfflicted", false);
                    }
                }
                if ((bool)GetBattleIcon())
                {
                    MusicPlayer.GetInstance().PlayUiSound("event:/combat/general/heal", this);
                    GameObject healParticle = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/EFX/Effects/Other/Generic_Heal_BattleIcon_Particle"), GetBattleIcon().gameObject.transform.position, Quaternion.identity);
                    healParticle.transform.parent = GetBattleIcon().transform;
                    healParticle.transform.localPosition = Vector3.zero;
                    healParticle.transform.localScale = Vector3.one;
                }
            }
            if (!string.IsNullOrEmpty(healSource) && healSource != string.Empty)
            {
                string text = GetName();
                text = ((!GetIsMob()) ? ("<color=#72caee>" + text) : ("<color=#D03536>" + text));
                CombatLog.Log("\t<color=#34fe57>" + healSource + "</color> restores " + amount + " health to " + text + "</color>.", CombatLogType.Healing);
            }
            // Effects on inactive children are told about the heal too.
            Effect[] effects = gameObject.GetComponentsInChildren<Effect>(true);
            int i = 0;
            int length = effects.Length;
            while (i < length)
            {
                Effect effect = effects[i];
                if ((bool)effect)
                {
                    effect.ReceivedHeal(amount);
                }
                i++;
            }
        }
        IEnumerator enumerator = default(IEnumerator);
        try
        {
            enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
            while (enumerator.MoveNext())
            {
                InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                if ((bool)gear)
                {
                    gear.ItemEvent_OnHeal(this, amount);
                    UnityRuntimeServices.Update(enumerator, gear);
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // Hack programs mirror health into the player key through UpdateCoreHealth.
        if (isHackProgram)
        {
            character.UpdateCoreHealth();
        }
        UpdateTab();
    }

    /// <summary>
    /// Event healing with a cap at max but no effects, log lines or gear hooks. A negative amount
    /// lowers health without any death check.
    /// </summary>
    public virtual void EVENT_RestoreHealth(int amount)
    {
        Character character = this;
        hP_current += amount;
        if (hP_current >= hP_max)
        {
            hP_current = hP_max;
        }
        if (isHackProgram)
        {
            character.UpdateCoreHealth();
        }
        UpdateTab();
    }

    /// <summary>
    /// Adds and caps at max capacity without calling UpdateTab, so the UI shows the change only at
    /// the next refresh.
    /// </summary>
    public virtual void EVENT_RestoreShields(int amount)
    {
        Item_Shield shield = Inventory.GetShield();
        if (shield != null)
        {
            shield.CurrentCapacity += amount;
            MonoBehaviour.print(GetName() + " was healed for " + amount + " shields by an event!");
            if (shield.CurrentCapacity >= shield.MaxCapacity)
            {
                shield.CurrentCapacity = shield.MaxCapacity;
            }
        }
    }

    public virtual void MissionStart()
    {
    }

    /// <summary>
    /// Passes the explore turn to the void and force energy passives only while the character is
    /// alive.
    /// </summary>
    public virtual void ExploreTurnOver()
    {
        if (_isAlive)
        {
            if ((bool)VoidEnergyEffect)
            {
                VoidEnergyEffect.ExploreTurnOver();
            }
            if ((bool)ForceEnergyEffect)
            {
                ForceEnergyEffect.ExploreTurnOver();
            }
        }
    }

    /// <summary>
    /// Plays the alert sound and shows the speech bubble cue when each is configured.
    /// </summary>
    public virtual void SpeechBubbleCue()
    {
        if (FMOD_alertEvent != string.Empty)
        {
            PlayPositionalFMODEvent(FMOD_alertEvent);
        }
        if ((bool)SpeechBubble)
        {
            SpeechBubble.SpeechBubbleCue();
        }
    }

    public virtual void AlertEvent()
    {
        if (FMOD_alertEvent != string.Empty)
        {
            PlayPositionalFMODEvent(FMOD_alertEvent);
        }
    }

    /// <summary>
    /// Unlike the other event helpers, this one uses the explore variant with world position and
    /// ambient volume.
    /// </summary>
    public virtual void DoAwakeBark()
    {
        Character character = this;
        if (FMOD_alertEventExplore != string.Empty)
        {
            character.PlayExploreFMODEvent(FMOD_alertEventExplore);
        }
    }

    /// <summary>
    /// Runs the effect's InitialExecute as soon as it is added. The list does not reject
    /// duplicates.
    /// </summary>
    public virtual void AddExploreModeEffect(ExploreModeEffect effect)
    {
        ExploreEffects.Add(effect);
        effect.InitialExecute(this);
    }

    public virtual void RemoveExploreModeEffect(ExploreModeEffect effect)
    {
        if (ExploreEffects.Contains(effect))
        {
            ExploreEffects.Remove(effect);
        }
    }

    /// <summary>
    /// Returns a new list of the Effect components on this object only, not on its children.
    /// </summary>
    public virtual List<Effect> GetEffects()
    {
        List<Effect> list = new List<Effect>();
        Effect[] effects = gameObject.GetComponents<Effect>();
        int i = 0;
        int length = effects.Length;
        while (i < length)
        {
            Effect item = effects[i];
            list.Add(item);
            i++;
        }
        return list;
    }

    public virtual bool HasEffect(string n)
    {
        Effect[] effects = gameObject.GetComponents<Effect>();
        for (int i = 0; i < effects.Length; i++)
        {
            Effect effect = effects[i];
            if ((bool)effect && effect.internal_name == n)
            {
                return true;
            }
        }
        return false;
    }

    public virtual Effect GetEffect(string n)
    {
        Effect[] effects = gameObject.GetComponents<Effect>();
        for (int i = 0; i < effects.Length; i++)
        {
            Effect effect = effects[i];
            if ((bool)effect && effect.internal_name == n)
            {
                return effect;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetEffects, this includes Effect components on inactive children.
    /// </summary>
    public virtual List<Effect> GetDebuffs()
    {
        List<Effect> list = new List<Effect>();
        Effect[] effects = gameObject.GetComponentsInChildren<Effect>(true);
        int i = 0;
        int length = effects.Length;
        while (i < length)
        {
            Effect effect = effects[i];
            if (effect.isDebuff)
            {
                list.Add(effect);
            }
            i++;
        }
        return list;
    }

    public virtual List<Effect> GetBuffs()
    {
        List<Effect> list = new List<Effect>();
        Effect[] effects = gameObject.GetComponentsInChildren<Effect>(true);
        int i = 0;
        int length = effects.Length;
        while (i < length)
        {
            Effect effect = effects[i];
            if (effect.isBuff)
            {
                list.Add(effect);
            }
            i++;
        }
        return list;
    }

    /// <summary>
    /// These overloads start the TakeDamage coroutine and return at once. The object-typed
    /// parameters in two of them are unboxed to ElementType, so they must hold an ElementType
    /// value.
    /// </summary>
    public virtual void TakeDamage(Character attacker, float damage, ElementType type)
    {
        StartCoroutine(TakeDamage(attacker, damage, false, true, true, true, type));
    }

    public virtual void TakeDamage(Character attacker, float damage, bool isCritical, object type)
    {
        StartCoroutine(TakeDamage(attacker, damage, isCritical, true, true, true, (ElementType)type));
    }

    public virtual void TakeDamage(Character attacker, float damage, bool isCritical, bool hitsShields, object type)
    {
        StartCoroutine(TakeDamage(attacker, damage, isCritical, hitsShields, true, true, (ElementType)type));
    }

    public virtual void TakeDamage(Character attacker, float damage, bool isCritical, bool hitsShields, bool hitsArmor, ElementType type)
    {
        StartCoroutine(TakeDamage(attacker, damage, isCritical, hitsShields, hitsArmor, true, type));
    }

    /// <summary>
    /// Passes no attacker, so the coroutine skips effect adjustments, delays, attacker
    /// notifications and threat for over-time damage.
    /// </summary>
    public virtual void TakeDamage_OverTime(Character attacker, float damage, bool isCritical, bool hitsShields, bool hitsArmor, ElementType type)
    {
        StartCoroutine(TakeDamage(null, damage, isCritical, hitsShields, hitsArmor, true, type));
    }

    /// <summary>
    /// Sets DmgRedirect so that the guardian receiving this hit takes it itself and does not pass
    /// it on.
    /// </summary>
    public virtual void RedirectDamage(Character attacker, float damage, bool isCritical, bool hitsShields, bool hitsArmor, ElementType type)
    {
        DmgRedirect = true;
        StartCoroutine(TakeDamage(attacker, damage, isCritical, hitsShields, hitsArmor, true, type));
    }

    public virtual void DoFlinchSilent()
    {
        if ((bool)mobAnimControllerScript)
        {
            mobAnimControllerScript.PlayAnim("takeDamageSilent");
        }
    }

    public virtual void DoFlinch()
    {
        if ((bool)mobAnimControllerScript)
        {
            mobAnimControllerScript.PlayAnim("takeDamage");
        }
    }

    /// <summary>
    /// Bypasses the coroutine: health damage goes straight to ApplyHealthDamage as Meta with no
    /// attacker. The tab is refreshed only if the object still exists after any death handling.
    /// </summary>
    public virtual void TakeDamage_Instant(float damage, int shieldDamage)
    {
        if (!(damage <= 0f))
        {
            ApplyHealthDamage((int)damage, null, ElementType.Meta, false);
        }
        if (shieldDamage > 0)
        {
            ApplyShieldDamage(shieldDamage, null);
        }
        if ((bool)this)
        {
            UpdateTab();
        }
    }

    public virtual void SetDamageSource(string s)
    {
        lastDamageSource = s;
    }

    public virtual string GetDamageSource()
    {
        return lastDamageSource;
    }

    /// <summary>
    /// Prefixes " with " when a source is set, otherwise returns an empty string.
    /// </summary>
    private string GetDamageSourceDisplay()
    {
        if (lastDamageSource != string.Empty)
        {
            return " with " + lastDamageSource;
        }
        return string.Empty;
    }

    public virtual bool IsUsingWeaponAbility()
    {
        return isUsingWeaponAbility;
    }

    public virtual void SetIsUsingWeaponAbility(bool f)
    {
        isUsingWeaponAbility = f;
    }

    /// <summary>
    /// A weapon-ability hit on a mob removes any zeroing effects aimed at that mob.
    /// </summary>
    public virtual void SM_HitTarget(Character t)
    {
        if (!t || !t.GetIsMob() || !IsUsingWeaponAbility())
        {
            return;
        }
        EFFECT_Zeroing[] components = gameObject.GetComponents<EFFECT_Zeroing>();
        int i = 0;
        int length = components.Length;
        while (i < length)
        {
            EFFECT_Zeroing eFFECT_Zeroing = components[i];
            if ((bool)eFFECT_Zeroing && eFFECT_Zeroing.target == t)
            {
                eFFECT_Zeroing.RemoveEffect();
            }
            i++;
        }
    }

    /// <summary>
    /// A player's weapon-ability miss on a mob stacks zeroing. Existing effects on that target are
    /// merged into one new effect whose accuracy is the weapon's Mod_Zeroing plus their acc values,
    /// so 5 with an existing 5 becomes 10.
    /// </summary>
    public virtual void SM_Missed(Character t)
    {
        if (!t || !t.GetIsMob() || !GetIsPlayer() || !IsUsingWeaponAbility() || Inventory.GetWeapon().Mod_Zeroing <= 0)
        {
            return;
        }
        int mod_Zeroing = Inventory.GetWeapon().Mod_Zeroing;
        EFFECT_Zeroing[] components = gameObject.GetComponents<EFFECT_Zeroing>();
        int i = 0;
        int length = components.Length;
        while (i < length)
        {
            EFFECT_Zeroing eFFECT_Zeroing = components[i];
            if ((bool)eFFECT_Zeroing && eFFECT_Zeroing.target == t)
            {
                mod_Zeroing += eFFECT_Zeroing.acc;
                eFFECT_Zeroing.RemoveEffect();
            }
            i++;
        }
        EFFECT_Zeroing merged = gameObject.AddComponent<EFFECT_Zeroing>();
        merged.Init(t, this, mod_Zeroing);
    }

    /// <summary>
    /// Main damage pipeline. It applies masking immunity for non-players and the guardian redirect,
    /// then attacker and defender effect changes with an optional delay, shield animation and crit
    /// notifications. After that, layered absorption runs through overshield, shields, damage-take
    /// modifier, armor, resistance and finally health. The split amounts are then logged, applied
    /// and shown as floating text.
    /// </summary>
    public virtual IEnumerator TakeDamage(Character attacker, float damage, bool isCritical, bool hitsShields, bool hitsArmor, bool hitsHealth, ElementType type)
    {
        bool hasBarrier = default(bool);
        int barrierDamage = default(int);
        // Masking damage only affects players; others take 0, but the rest of the pipeline still
        // runs and may log or notify.
        if (type == ElementType.Masking && !GetIsPlayer())
        {
            Debug.Log(this + " reduces incoming Masking damage to 0 - not a player");
            damage = 0;
        }
        if ((bool)attacker)
        {
            gameObject.SendMessage("SM_Attacked", attacker, SendMessageOptions.DontRequireReceiver);
            lastAttacker = attacker;
        }
        last_healthDamage = 0;
        last_damage = (int)damage;
        // A redirected hit arrives with DmgRedirect set and is not forwarded again, so a chain of
        // guardians stops after one step.
        if (!DmgRedirect && myGuardian != null)
        {
            // ignoreGuardian is used up here: it skips one forward and is then reset.
            if (!ignoreGuardian && !cannotBeGuarded)
            {
                if (myGuardian.GetIsAlive())
                {
                    myGuardian.SetDamageSource(GetDamageSource());
                    myGuardian.RedirectDamage(attacker, damage, isCritical, hitsShields, hitsArmor, type);
                    SetDamageSource(string.Empty);
                    yield break;
                }
                // A dead guardian is dropped and the hit lands on this character.
                myGuardian = null;
            }
            else
            {
                ignoreGuardian = false;
            }
        }
        DmgRedirect = false;
        damage = Mathf.Round(damage);
        if ((bool)attacker)
        {
            Effect[] effects = null;
            effects = gameObject.GetComponents<Effect>();
            float mod = 0f;
            float delay = 0f;
            EFFECT_Barrier barrier = null;
            hasBarrier = false;
            // Attacker effects change the damage first through ExecutingAttack, then this
            // character's effects through IncomingAttack, with rounding after each change.
            effects = attacker.gameObject.GetComponents<Effect>();
            int k = 0;
            int attackerEffectCount = effects.Length;
            while (k < attackerEffectCount)
            {
                mod = effects[k].ExecutingAttack(this, damage);
                if (mod != 0f)
                {
                    damage += mod;
                    damage = Mathf.Round(damage);
                }
                k++;
            }
            mod = 0f;
            barrierDamage = 0;
            effects = gameObject.GetComponents<Effect>();
            int m = 0;
            int effectCount = effects.Length;
            while (m < effectCount)
            {
                barrier = (effects[m] as EFFECT_Barrier);
                // Any barrier with a positive amount marks the hit as covered, which later stops
                // the shield's hit animation.
                if ((bool)barrier && !(barrier.amount <= 0f))
                {
                    hasBarrier = true;
                }
                mod = effects[m].IncomingAttack(attacker, damage, type);
                if (mod != 0f)
                {
                    damage += mod;
                    // Only negative changes from barrier effects count as barrier damage: a
                    // barrier returning -6 on a 10 hit leaves 4 and records 6 absorbed.
                    if (!(mod >= 0f) && (bool)(effects[m] as EFFECT_Barrier))
                    {
                        barrierDamage = (int)(barrierDamage + Mathf.Abs(mod));
                    }
                    damage = Mathf.Round(damage);
                }
                // Pre-damage delays from all defender effects add up into one wait.
                delay += effects[m].PreDamageDelay(attacker);
                m++;
            }
            IEnumerator enumerator = default(IEnumerator);
            try
            {
                enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
                while (enumerator.MoveNext())
                {
                    InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                    if ((bool)gear)
                    {
                        // Gear sees the damage after effect changes and before absorption.
                        gear.ItemEvent_OnGetHit(attacker, damage, isCritical, type);
                        UnityRuntimeServices.Update(enumerator, gear);
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            if (!(delay <= 0f))
            {
                yield return new WaitForSeconds(delay);
            }
            // If the attacker died during the delay, the hit is dropped.
            if (!attacker.GetIsAlive())
            {
                SetDamageSource(string.Empty);
                yield break;
            }
            // A hit fully absorbed by effects ends here and logs and shows only the barrier
            // damage.
            if (!(damage > 0f))
            {
                if (barrierDamage > 0)
                {
                    LogDamage(attacker, 0, 0, 0, barrierDamage, 0, 0, isCritical: false, type);
                    ApplyOnHitEffects(attacker, 0, 0, 0, barrierDamage, isCritical, type);
                }
                DoTabShake();
                SetDamageSource(string.Empty);
                yield break;
            }
        }
        damage = Mathf.Round(damage);
        // Starts the shield's own hit coroutine, but not when a barrier took part or a guardian is
        // set.
        if (hitsShields && !(damage <= 0f))
        {
            Item_Shield shield = Inventory.GetShield();
            if (shield != null && !hasBarrier && !myGuardian)
            {
                StartCoroutine(shield.TakeDamage());
            }
        }
        if (isCritical)
        {
            if ((bool)attacker)
            {
                // The attacker's SM_CriticalDamage receivers and crit gear hooks run before
                // absorption, and a player attacker advances the PAR_CRIT objective.
                attacker.gameObject.SendMessage("SM_CriticalDamage", this, SendMessageOptions.DontRequireReceiver);
                IEnumerator enumerator = default(IEnumerator);
                try
                {
                    enumerator = UnityRuntimeServices.GetEnumerator(attacker.Inventory.GetEquippedGear());
                    while (enumerator.MoveNext())
                    {
                        InventoryItem attackerGear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                        if ((bool)attackerGear)
                        {
                            attackerGear.ItemEvent_OnCrit(attacker, damage);
                            UnityRuntimeServices.Update(enumerator, attackerGear);
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                if (attacker.GetIsPlayer() && (bool)Game.GetMission())
                {
                    Game.GetMission().AdjustObjectiveAmount("PAR_CRIT", 1);
                }
            }
            gameObject.SendMessage("SM_WasCrit", damage, SendMessageOptions.DontRequireReceiver);
            if ((bool)attacker)
            {
                gameObject.SendMessage("SM_WasCritBy", attacker, SendMessageOptions.DontRequireReceiver);
            }
        }
        int shieldDamage = 0;
        int armorDamage = 0;
        int healthDamage = 0;
        int resistDamage = 0;
        int dmgModChar = 0;
        // Overshield comes off first and its pool is used up by what it absorbs.
        float absorbedByOvershield = OvershieldDamageAbsorbed(damage);
        damage -= absorbedByOvershield;
        float originalDmg = Mathf.Round(damage);
        if (hitsShields)
        {
            // shieldDamage is the part the shield stops, limited by the damage left after
            // overshield.
            shieldDamage = (int)Mathf.Round(ShieldDamageAbsorbed(originalDmg));
            if (shieldDamage > 0)
            {
                IEnumerator enumerator = default(IEnumerator);
                try
                {
                    enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
                    while (enumerator.MoveNext())
                    {
                        InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                        if ((bool)gear)
                        {
                            // Gear is given the damage before the shield part is taken off.
                            gear.ItemEvent_OnTakeShieldDamage(attacker, this, damage, isCritical);
                            UnityRuntimeServices.Update(enumerator, gear);
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                // Shield pierce shrinks the absorbed part so more damage passes: 8 absorbed with
                // 0.25 pierce becomes 6, leaving 2 more for the later layers.
                if ((bool)attacker && attacker.GetIsPlayer() && attacker.IsUsingWeaponAbility() && shieldDamage > 1 && !(attacker.Inventory.GetWeapon().Mod_ShieldPierce <= 0f))
                {
                    shieldDamage = (int)(shieldDamage - shieldDamage * attacker.Inventory.GetWeapon().Mod_ShieldPierce);
                    if (shieldDamage < 0)
                    {
                        shieldDamage = 0;
                    }
                }
                damage -= shieldDamage;
                if (!(damage >= 0f))
                {
                    damage = 0f;
                }
            }
        }
        if (!(damage <= 0f))
        {
            // The damage-take modifier scales what got past shields: 10 with +0.2 adds 2, and with
            // -0.3 removes 3.
            dmgModChar = (int)Mathf.Round(damage * GetDamageTakeMod());
            damage += dmgModChar;
        }
        if (!(damage <= 0f))
        {
            // Armor-destroy weapons strip the ceiling of reduction times the mod, at least 1
            // point, from the defender's armor. Dropping below 0 clamps it to 0 and destroys the
            // armor effect.
            if ((bool)attacker && attacker.GetIsPlayer() && attacker.IsUsingWeaponAbility() && !(attacker.Inventory.GetWeapon().Mod_ArmorDestroy <= 0f))
            {
                EFFECT_Armored armorEffect = gameObject.GetComponent<EFFECT_Armored>();
                if ((bool)armorEffect)
                {
                    Item_Armor armor = Inventory.GetArmor();
                    if ((bool)armor)
                    {
                        float damageReduction = armor.DamageReduction;
                        float armorLoss = Mathf.Ceil(damageReduction * attacker.Inventory.GetWeapon().Mod_ArmorDestroy);
                        if (!(armorLoss >= 1f))
                        {
                            armorLoss = 1f;
                        }
                        armor.DamageReduction -= armorLoss;
                        if (!(armor.DamageReduction >= 0f))
                        {
                            armor.DamageReduction = 0f;
                            armorEffect.DestroyArmor();
                        }
                    }
                    armorEffect.RefreshArmorRating();
                }
            }
            if (hitsArmor && !(damage <= 0f))
            {
                // Armor blocks flat points. When the reduction exceeds the damage it blocks damage
                // minus 1, so 5 damage against 8 reduction blocks 4; an equal reduction blocks
                // everything.
                armorDamage = (int)Mathf.Round(ArmorDamageAbsorbed(damage));
                if ((bool)attacker && attacker.GetIsPlayer() && attacker.IsUsingWeaponAbility() && armorDamage > 1 && !(attacker.Inventory.GetWeapon().Mod_ArmorPierce <= 0f))
                {
                    // Armor pierce shrinks the blocked part: 6 blocked with 0.5 pierce becomes 3.
                    armorDamage = (int)(armorDamage - armorDamage * attacker.Inventory.GetWeapon().Mod_ArmorPierce);
                    if (armorDamage < 0)
                    {
                        armorDamage = 0;
                    }
                }
                damage -= armorDamage;
            }
        }
        // Only the listed types are reduced by resistance. A negative resistance raises damage:
        // -0.5 on 10 adds 5.
        if (!(damage <= 0f) && (type == ElementType.Energy || type == ElementType.Fire || type == ElementType.Chemical || type == ElementType.Nanite || type == ElementType.Void || type == ElementType.Security || type == ElementType.Deception || type == ElementType.Corruption))
        {
            float resistance = GetResistance(type);
            if (resistance != 0f)
            {
                resistDamage = (int)Mathf.Round(damage * resistance);
                damage -= resistDamage;
            }
        }
        damage = Mathf.Round(damage);
        if (damage < 0f)
        {
            damage = 0f;
        }
        // HealthDamageAbsorbed returns its input, so health damage equals what is left.
        if (!(damage <= 0f))
        {
            healthDamage = Mathf.RoundToInt(HealthDamageAbsorbed(damage));
        }
        _damageTakenAll = shieldDamage + armorDamage + healthDamage;
        if (_damageTakenAll > 0)
        {
            if (shieldDamage > 0)
            {
                // Sends SM_DamagedShield to this object with the remaining damage;
                // ApplyShieldDamage separately tells the attacker with the shield amount.
                gameObject.SendMessage("SM_DamagedShield", damage, SendMessageOptions.DontRequireReceiver);
                if ((bool)attacker && attacker.GetIsPlayer() && (bool)Game.GetMission())
                {
                    Game.GetMission().AdjustObjectiveAmount("PAR_SHIELD", 1);
                }
            }
            gameObject.SendMessage("SM_TookDamage", damage, SendMessageOptions.DontRequireReceiver);
            // default(ElementType) is the enum's zero value; hits of that type skip the effects'
            // TookDamage hooks.
            if (type != default(ElementType))
            {
                IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(GetEffects());
                while (enumerator.MoveNext())
                {
                    Effect effect = (Effect)RuntimeServices.Coerce(enumerator.Current, typeof(Effect));
                    if ((bool)effect)
                    {
                        effect.TookDamage(damage, type);
                        UnityRuntimeServices.Update(enumerator, effect);
                    }
                }
            }
            // IgnoreAttackerNotify holds back one SM_CausedDamage notification and is then reset.
            if (!IgnoreAttackerNotify)
            {
                if ((bool)attacker)
                {
                    attacker.gameObject.SendMessage("SM_CausedDamage", damage, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                IgnoreAttackerNotify = false;
            }
            if (isMob)
            {
                DoScreenShake(0.005f, 0.5f);
            }
        }
        else
        {
            // A hit that did no damage still shakes the camera for players.
            DoTabShake();
        }
        if (healthDamage > 0)
        {
            IEnumerator enumerator = default(IEnumerator);
            try
            {
                enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
                while (enumerator.MoveNext())
                {
                    InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                    if ((bool)gear)
                    {
                        gear.ItemEvent_OnTakeDamage(attacker, this, damage, isCritical, type);
                        UnityRuntimeServices.Update(enumerator, gear);
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            if (!GetIsMob())
            {
                if (!isCritical)
                {
                    PlaySound("event:/combat/player/take_damage");
                }
                else
                {
                    PlaySound("event:/combat/player/take_damage_crit");
                }
            }
            if ((bool)attacker)
            {
                attacker.gameObject.SendMessage("SM_CausedHealthDamage", healthDamage, SendMessageOptions.DontRequireReceiver);
                if (!attacker.GetIsMob())
                {
                    IEnumerator attackerEnumerator = default(IEnumerator);
                    try
                    {
                        attackerEnumerator = UnityRuntimeServices.GetEnumerator(attacker.Inventory.GetEquippedGear());
                        while (attackerEnumerator.MoveNext())
                        {
                            InventoryItem attackerGear = (InventoryItem)RuntimeServices.Coerce(attackerEnumerator.Current, typeof(InventoryItem));
                            if ((bool)attackerGear)
                            {
                                attackerGear.ItemEvent_OnDealDamage(this, damage, isCritical, type);
                                UnityRuntimeServices.Update(attackerEnumerator, attackerGear);
                            }
                        }
                    }
                    finally
                    {
                        IDisposable disposable = attackerEnumerator as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
            }
            last_healthDamage = healthDamage;
        }
        // Logging runs before the damage is applied, so LogDamage's alive check sees the state
        // from before this hit.
        LogDamage(attacker, shieldDamage, armorDamage, healthDamage, barrierDamage, resistDamage, dmgModChar, isCritical, type);
        ApplyShieldDamage(shieldDamage, attacker);
        ApplyArmorDamage(armorDamage, attacker);
        ApplyHealthDamage(healthDamage, attacker, type, isCritical);
        ApplyOnHitEffects(attacker, shieldDamage, armorDamage, healthDamage, barrierDamage, isCritical, type);
        UpdateTab();
        SetDamageSource(string.Empty);
    }

    public virtual Character GetGuardian()
    {
        return myGuardian;
    }

    /// <summary>
    /// The previous guardian is told through SM_NewGuardian, and the new guard is marked as
    /// guarding. Characters flagged cannotBeGuarded ignore the call.
    /// </summary>
    public virtual void SetGuardian(Character guard)
    {
        if (!cannotBeGuarded)
        {
            if (myGuardian != null)
            {
                myGuardian.gameObject.SendMessage("SM_NewGuardian", this, SendMessageOptions.DontRequireReceiver);
            }
            guard.isGuarding = true;
            myGuardian = guard;
        }
    }

    /// <summary>
    /// Clears the guardian only if it is the one passed in, so a stale end call does not remove a
    /// newer guardian.
    /// </summary>
    public virtual void EndGuardian(Character oldGuard)
    {
        if (myGuardian == oldGuard)
        {
            myGuardian = null;
        }
    }

    /// <summary>
    /// Returns the smaller of pool and damage and drains the pool. A pool of 10 against 8 leaves 2;
    /// a pool of 5 against 8 absorbs 5 and leaves 0, which shatters the overshield effect.
    /// </summary>
    private float OvershieldDamageAbsorbed(float damage)
    {
        float result = 0f;
        if (overshieldAmount > 0 && !(damage <= 0f))
        {
            if (overshieldAmount >= damage)
            {
                result = damage;
            }
            else
            {
                result = overshieldAmount;
            }
            overshieldAmount = (int)(overshieldAmount - result);
            if (overshieldAmount <= 0)
            {
                overshieldEffect.Shatter();
            }
        }
        return result;
    }

    /// <summary>
    /// The shield's absorb value plus each gear Mod_ShieldBlock fraction of it, capped at the
    /// damage and floored at 0; a missing or empty shield absorbs nothing. Absorb 6 with +0.5 block
    /// gives 9, so against 7 damage it returns 7.
    /// </summary>
    private float ShieldDamageAbsorbed(float damage)
    {
        float result = 0f;
        Item_Shield shield = Inventory.GetShield();
        if (shield == null || shield.CurrentCapacity <= 0)
        {
            result = 0f;
        }
        else
        {
            float absorb = shield.GetDamageAbsorb();
            IEnumerator enumerator = default(IEnumerator);
            try
            {
                enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
                while (enumerator.MoveNext())
                {
                    InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                    if ((bool)gear && gear.Mod_ShieldBlock != 0f)
                    {
                        absorb += gear.Mod_ShieldBlock * shield.GetDamageAbsorb();
                        UnityRuntimeServices.Update(enumerator, gear);
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            if (absorb >= damage)
            {
                result = damage;
            }
            else
            {
                result = absorb;
                if (!(result >= 0f))
                {
                    result = 0f;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Hack program players block the HACK_DR rating fraction of the damage, rounded, but never all
    /// of it: 10 damage at 100% blocks 9. Others block GetDamageReduction as whole points, reduced
    /// to damage minus 1 only when it exceeds the damage.
    /// </summary>
    private float ArmorDamageAbsorbed(float damage)
    {
        int blocked = 0;
        float result = default(float);
        if (isHackProgram && !isMob)
        {
            if (damage <= 0f)
            {
                result = 0f;
            }
            else
            {
                float hackReduction = HackingControl.GetInstance().GetRating(Game.GetPlayerInfo().GetKey("HACK_DR"), HackingControl.GetLevel()) / 100f;
                blocked = (int)Mathf.Round(hackReduction * damage);
                if (!(blocked < damage))
                {
                    blocked = (int)(damage - 1f);
                }
                result = blocked;
            }
        }
        else
        {
            Item_Armor armor = Inventory.GetArmor();
            if (armor != null && !(damage <= 0f))
            {
                blocked = (int)GetDamageReduction();
            }
            if (!(blocked <= damage))
            {
                blocked = (int)(damage - 1f);
            }
            result = blocked;
        }
        return result;
    }

    private float HealthDamageAbsorbed(float damage)
    {
        return damage;
    }

    /// <summary>
    /// Only notifies the attacker of shield damage.
    /// </summary>
    public virtual void ApplyShieldDamage(int damage, Character attacker)
    {
        if (damage > 0)
        {
            if ((bool)attacker)
            {
                attacker.gameObject.SendMessage("SM_DamagedShield", damage, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Gear hooks run only while the shield still has charge. The result is whatever the shield's
    /// RemovePips reports, or 0 for no shield or for a non-positive count.
    /// </summary>
    public virtual int RemoveShieldPips(int pips)
    {
        int result = 0;
        if (pips > 0)
        {
            Item_Shield shield = Inventory.GetShield();
            if (shield != null)
            {
                if (shield.GetCurrentCapacity() > 0)
                {
                    InventoryItem gear = default(InventoryItem);
                    IEnumerator enumerator = default(IEnumerator);
                    try
                    {
                        enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
                        while (enumerator.MoveNext())
                        {
                            gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                            if ((bool)gear)
                            {
                                gear.ItemEvent_OnReducePips(this, pips);
                                UnityRuntimeServices.Update(enumerator, gear);
                            }
                        }
                    }
                    finally
                    {
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
                result = shield.RemovePips(pips);
            }
        }
        return result;
    }

    /// <summary>
    /// Tells the attacker how much armor blocked; there is no notification without an attacker.
    /// </summary>
    private void ApplyArmorDamage(int damage, Character attacker)
    {
        if (damage > 0 && attacker != null)
        {
            attacker.gameObject.SendMessage("SM_DamagedArmor", damage, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Builds one log line for health damage; Meta, Physical and Null types print no type word. The
    /// sources Strike and Shoot become verbs, for example "strikes", while other sources are
    /// phrased as the attacker's named attack. Self-inflicted damage is reported as suffered.
    /// </summary>
    public virtual void CharacterCombatLog(Character attacker, int damage, ElementType type, Character target, bool isCritical)
    {
        if (!GetIsAlive())
        {
            return;
        }
        string critText = string.Empty;
        if (isCritical)
        {
            critText = " critical";
        }
        string text = " " + type.ToString();
        switch (type)
        {
        case ElementType.Meta:
        case ElementType.Physical:
        case ElementType.Null:
            text = string.Empty;
            break;
        }
        if ((bool)attacker)
        {
            string attackerName = attacker.GetName();
            attackerName = ((!attacker.GetIsMob()) ? ("<color=#72caee>" + attackerName) : ("<color=#D03536>" + attackerName));
            if (GetDamageSource() != string.Empty)
            {
                if (attacker == this)
                {
                    CombatLog.Log(attackerName + "</color> suffers " + damage + critText + text + " dmg.", CombatLogType.HealthDmg);
                    return;
                }
                string damageSource = GetDamageSource();
                if (damageSource == "Strike" || damageSource == "Shoot")
                {
                    CombatLog.Log(attackerName + "</color> " + damageSource.ToLower() + "s " + GetName() + " for " + damage + critText + text + " dmg.", CombatLogType.HealthDmg);
                }
                else
                {
                    CombatLog.Log(attackerName + "'s</color> " + damageSource + " hit " + GetName() + " for " + damage + critText + text + " dmg.", CombatLogType.HealthDmg);
                }
            }
            else if (attacker == this)
            {
                CombatLog.Log(attackerName + "</color> suffers " + damage + critText + text + " dmg.", CombatLogType.HealthDmg);
            }
            else
            {
                CombatLog.Log(attackerName + "</color> hits " + GetName() + " for " + damage + critText + text + " dmg.", CombatLogType.HealthDmg);
            }
            return;
        }
        string targetName = GetName();
        targetName = ((!GetIsMob()) ? ("<color=#72caee>" + targetName + "</color>") : ("<color=#D03536>" + targetName + "</color>"));
        if (GetDamageSource() != string.Empty)
        {
            CombatLog.Log(GetDamageSource() + " deals " + damage + critText + text + " dmg to " + targetName + ".", CombatLogType.HealthDmg);
        }
        else
        {
            CombatLog.Log(targetName + " suffers " + damage + critText + text + " dmg.", CombatLogType.HealthDmg);
        }
    }

    /// <summary>
    /// Mirrors a player hack program's health into the HACK_HP key.
    /// </summary>
    private void UpdateCoreHealth()
    {
        if (isHackProgram && !isMob && !isNpc)
        {
            Game.GetPlayerInfo().SetKey("HACK_HP", hP_current);
        }
    }

    /// <summary>
    /// Damage of 0 or less only clears preventEventDeath. Player hack programs hit by Masking
    /// damage lose HACK_MP instead of health, unless EFFECT_DEBUG_IMMORTAL is present. A
    /// HACKING_HAUNT effect raises that loss by its amount fraction: 10 with 0.5 becomes 15.
    /// </summary>
    public virtual void ApplyHealthDamage(int damage, Character attacker, ElementType type, bool isCrit)
    {
        Character character = this;
        if (damage > 0)
        {
            if (isHackProgram && !isMob && type == ElementType.Masking)
            {
                int masking = Game.GetPlayerInfo().GetKey("HACK_MP");
                if (gameObject.GetComponent<EFFECT_DEBUG_IMMORTAL>() != null)
                {
                    damage = 0;
                    // Returning here leaves preventEventDeath as it was.
                    return;
                }
                Effect effect = GetEffect("HACKING_HAUNT");
                if (effect != null && !(effect.amount * damage <= 0f))
                {
                    damage = (int)(damage + effect.amount * damage);
                    CombatLog.Log("Masking damage is boosted " + Mathf.Round(effect.amount * 100f) + "% by " + effect.display_name + "!", CombatLogType.ElementResist);
                }
                masking -= damage;
                Game.GetPlayerInfo().SetKey("HACK_MP", masking);
                // When masking runs out, the core is unmasked and an active fight ends in a loss.
                // The stored key may stay negative, because masking is clamped only after it has been
                // saved.
                if (masking <= 0)
                {
                    masking = 0;
                    HackingControl.CoreUnmasked();
                    if (CombatManager.GetInstance() != null && CombatManager.GetInstance().InCombat)
                    {
                        StartCoroutine(CombatManager.GetInstance().EndFightLose());
                    }
                }
            }
            else
            {
                hP_current -= damage;
            }
            if ((bool)attacker)
            {
                attacker.gameObject.SendMessage("SM_DamagedHealth", this, SendMessageOptions.DontRequireReceiver);
                attacker.gameObject.SendMessage("SM_DamagedTarget", this, SendMessageOptions.DontRequireReceiver);
            }
            // Health is floored at 0 before listeners and death checks see it.
            if (hP_current < 0)
            {
                hP_current = 0;
            }
            if (!isMob && isHackProgram)
            {
                character.UpdateCoreHealth();
            }
            gameObject.SendMessage("SM_HealthChanged", hP_current, SendMessageOptions.DontRequireReceiver);
            // Any positive hit uses up the one-shot death prevention. If the hit would kill,
            // health is held at 1 and the method returns before crew damage and the death check.
            if (preventEventDeath)
            {
                preventEventDeath = false;

                if (hP_current <= 0)
                {
                    Debug.Log("Prevented death on " + GetName());

                    hP_current = 1;
                    return;
                }
            }

            preventEventDeath = false;

            if (!crewStatus)
            {
                crewStatus = CrewStatus.GetInstance();
            }
            if ((bool)crewStatus)
            {
                crewStatus.DamageCrew(this);
            }
            // CheckForDeath decides between low-health cues, survival hooks and DoDeath.
            CheckForDeath();
        }
        preventEventDeath = false;
    }

    /// <summary>
    /// At 0 HP, immortal characters stay at 1. Non-mobs then get chances to survive in order:
    /// Effect IncomingDeath heals, gear IncomingDeath heals, and for players an inventory item
    /// tagged ANCH. DoDeath runs only if all of these fail. Above 0 HP it sets the low-health cues
    /// at 20% or less.
    /// </summary>
    public virtual void CheckForDeath()
    {
        Character character = this;
        if (!_isAlive)
        {
            return;
        }
        if (hP_current <= 0)
        {
            if (isImmortal)
            {
                hP_current = 1;
                UpdateTab();
                return;
            }
            hP_current = 0;
            if (!isMob)
            {
                Effect[] components = gameObject.GetComponents<Effect>();
                int i = 0;
                int length = components.Length;
                while (i < length)
                {
                    Effect effect = components[i];
                    if ((bool)effect)
                    {
                        // Healing returned by effects adds up; the first one that lifts health
                        // above 0 ends the check.
                        hP_current += effect.IncomingDeath(this);
                        if (hP_current > 0)
                        {
                            UpdateTab();
                            return;
                        }
                    }
                    i++;
                }
                IEnumerator enumerator = default(IEnumerator);
                try
                {
                    enumerator = UnityRuntimeServices.GetEnumerator(Inventory.GetEquippedGear());
                    while (enumerator.MoveNext())
                    {
                        InventoryItem gear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                        if ((bool)gear)
                        {
                            float healAmount = gear.ItemEvent_IncomingDeath(this, lastAttacker);
                            UnityRuntimeServices.Update(enumerator, gear);
                            if (!(healAmount <= 0f))
                            {
                                // Health is 0 here, so RestoreHealth's early exit at max does not
                                // apply and the heal with its hooks goes ahead.
                                RestoreHealth((int)healAmount, gear.GetDisplayName());
                                UnityRuntimeServices.Update(enumerator, gear);
                                UpdateTab();
                                return;
                            }
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                if (!isNpc)
                {
                    PlayerInventory inventory = Game.GetPlayerInfo().Inventory;
                    if ((bool)inventory && (bool)inventory.GetItemWithTag("ANCH"))
                    {
                        // The item's OnUse coroutine decides what happens next; DoDeath is not
                        // called here.
                        StartCoroutine(inventory.GetItemWithTag("ANCH").OnUse(this));
                        return;
                    }
                }
            }
            if ((bool)this)
            {
                DoDeath();
            }
        }
        else if ((bool)this)
        {
            if (isMob)
            {
                // Mobs need a linked animation controller for this cue.
                if (hP_current <= Mathf.Round(hP_max * 0.2f) && !ignoreAfflicted)
                {
                    mobAnimControllerScript.SetBool("isAfflicted", true);
                }
            }
            else if (hP_current <= Mathf.Round(hP_max * 0.2f))
            {
                character.PlaySound("event:/combat/player/death_near");
            }
        }
    }

    /// <summary>
    /// Credits the last attacker's gear and objectives, marks the character dead, clears guarding,
    /// notifies effects and runs Die. The visual teardown that follows needs a linked mob animation
    /// controller; without one the method returns after the icon update.
    /// </summary>
    public virtual void DoDeath()
    {
        if (!_isAlive)
        {
            return;
        }
        if (isImmortal)
        {
            SetHealth(1);
            UpdateTab();
            return;
        }
        if ((bool)lastAttacker)
        {
            if ((bool)lastAttacker.Inventory)
            {
                IEnumerator enumerator = default(IEnumerator);
                try
                {
                    enumerator = UnityRuntimeServices.GetEnumerator(lastAttacker.Inventory.GetEquippedGear());
                    while (enumerator.MoveNext())
                    {
                        InventoryItem attackerGear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                        if ((bool)attackerGear)
                        {
                            attackerGear.ItemEvent_DeathBlow(this, lastAttacker);
                            UnityRuntimeServices.Update(enumerator, attackerGear);
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            lastAttacker.gameObject.SendMessage("SM_DeathBlow", this, SendMessageOptions.DontRequireReceiver);
            if (lastAttacker.GetIsPlayer() && (bool)Game.GetMission())
            {
                Game.GetMission().AdjustObjectiveAmount("PAR_KILL", 1);
            }
        }
        if (GetIsMob() && (bool)CombatLog.GetInstance())
        {
            CombatLog.Log("<color=#D03536>" + GetName() + " was defeated!</color>", CombatLogType.Misc);
        }
        // _isAlive is cleared before effects and Die run, so nested death checks stop at their
        // guard.
        _isAlive = false;
        myGuardian = null;
        isGuarding = false;
        gameObject.SendMessage("SM_Died", SendMessageOptions.DontRequireReceiver);
        Effect[] components = gameObject.GetComponents<Effect>();
        int i = 0;
        int effectCount = components.Length;
        while (i < effectCount)
        {
            Effect effect = components[i];
            if ((bool)effect)
            {
                effect.TargetDied(this);
            }
            i++;
        }
        Die();
        if ((bool)mobAnimControllerScript)
        {
            mobAnimControllerScript.PlayAnim("isDying");
        }
        if (_tab != null)
        {
            _tab.Disable();
        }
        UnityEngine.Object.Destroy(transform.GetComponent<BoxCollider>());
        if ((bool)_battleIconScript)
        {
            _battleIconScript.SetIsAlive(false);
        }
        if (!mobAnimControllerScript)
        {
            return;
        }
        DoScreenShake(0.01f, 1f);
        // Inactive children are included, so hidden destroy-on-death parts are removed too.
        Destroy_OnDeath[] toDestroy = gameObject.GetComponentsInChildren<Destroy_OnDeath>(true);
        int j = 0;
        int toDestroyCount = toDestroy.Length;
        while (j < toDestroyCount)
        {
            Destroy_OnDeath destroy_OnDeath = toDestroy[j];
            UnityEngine.Object.Destroy(destroy_OnDeath.gameObject);
            j++;
        }
        if ((bool)OnDeathExplosion)
        {
            particleManager.CreateParticleOnBone(OnDeathExplosion, this, myHitFx);
        }
        if ((bool)OnDeathBlast)
        {
            GameObject blast = UnityEngine.Object.Instantiate(OnDeathBlast, transform.position, Quaternion.identity);
            Vector3 localPosition = blast.transform.localPosition;
            localPosition.y = blast.transform.localPosition.y + 0.01f;
            blast.transform.localPosition = localPosition;
            CombatManager instance = CombatManager.GetInstance();
            if ((bool)instance)
            {
                blast.transform.SetParent(instance.BattleBox.transform);
            }
        }
        if ((bool)OnDeathSmoke)
        {
            particleManager.CreateParticleOnBone(OnDeathSmoke, this, myHitFx);
        }
        int k = 0;
        GameObject[] onDeathParticles = OnDeathParticles;
        int particleCount = onDeathParticles.Length;
        while (k < particleCount)
        {
            GameObject particlePrefab = onDeathParticles[k];
            if ((bool)particlePrefab)
            {
                // Particles attach to the Hit_FX child that SetInventory recorded.
                GameObject particle = UnityEngine.Object.Instantiate(particlePrefab, myHitFx.transform.position, Quaternion.identity);
                particle.transform.parent = myHitFx.transform;
                particle.transform.localPosition = Vector3.zero;
            }
            k++;
        }
        Component[] lights = null;
        lights = gameObject.GetComponentsInChildren(typeof(Light));
        int l = 0;
        int lightCount = lights.Length;
        while (l < lightCount)
        {
            Light light = (Light)lights[l];
            UnityEngine.Object.Destroy(light.gameObject);
            l++;
        }
        if (!isHackProgram)
        {
            if ((bool)myMaterial)
            {
                // Swaps in the death texture and turns emission black when the shader has an
                // _EmissionColor property; hack programs keep their look.
                myMaterial.mainTexture = myDeathTexture;
                if (myMaterial.HasProperty("_EmissionColor"))
                {
                    myMaterial.SetColor("_EmissionColor", Color.black);
                }
            }
            gameObject.SendMessage("SM_ApplyTexture", SendMessageOptions.DontRequireReceiver);
        }
        if ((bool)mobBattleAi)
        {
            mobBattleAi.Die();
        }
        if ((bool)OnDeathSpark)
        {
            DeathSparkTag[] sparkPoints = null;
            sparkPoints = gameObject.GetComponentsInChildren<DeathSparkTag>(true);
            if (sparkPoints.Length > 0)
            {
                int m = 0;
                int sparkPointCount = sparkPoints.Length;
                while (m < sparkPointCount)
                {
                    // Each spark point gets a spark on even odds: Range(0, 100) is below 50 for 50
                    // of its 100 values.
                    if (UnityEngine.Random.Range(0, 100) < 50)
                    {
                        GameObject sparkParent = sparkPoints[m].gameObject;
                        GameObject spark = UnityEngine.Object.Instantiate(OnDeathSpark, new Vector3(0f, 0f, 0f), Quaternion.identity);
                        spark.transform.parent = sparkParent.transform;
                        spark.transform.localPosition = new Vector3(0f, 0f, 0f);
                    }
                    m++;
                }
            }
        }
    }

    /// <summary>
    /// Tells every mob's threat tracker that this character died, creating trackers where missing;
    /// each mob in the array needs a battle AI.
    /// </summary>
    public virtual void DeathAggroDrop()
    {
        if (CombatManager.GetInstance() != null)
        {
            Character[] mobArray = CombatManager.GetInstance().GetMobArray();
            int i = 0;
            int length = mobArray.Length;
            while (i < length)
            {
                Character mob = mobArray[i];
                if (!mob.mobBattleAi.ThreatTracker)
                {
                    mob.mobBattleAi.InitThreatTracker();
                }
                mob.mobBattleAi.ThreatTracker.TargetDeath(this);
                i++;
            }
        }
    }

    /// <summary>
    /// Returns an enumerator without yielding, so the body runs at the moment of the call and the
    /// returned empty enumerator does nothing. The battle icon has to be set.
    /// </summary>
    public virtual IEnumerator DoNpcDeath()
    {
        if (_isAlive)
        {
            gameObject.SendMessage("SM_Died", SendMessageOptions.DontRequireReceiver);
            _battleIconScript.SetIsAlive(false);
            Die();
        }
        return UnityRuntimeServices.EmptyEnumerator;
    }

    /// <summary>
    /// Same as DoNpcDeath, but sends SM_Deconstructed.
    /// </summary>
    public virtual IEnumerator DoNpcDeconstruct()
    {
        if (_isAlive)
        {
            gameObject.SendMessage("SM_Deconstructed", SendMessageOptions.DontRequireReceiver);
            _battleIconScript.SetIsAlive(false);
            Die();
        }
        return UnityRuntimeServices.EmptyEnumerator;
    }

    /// <summary>
    /// Shared end of the death paths. It marks the character dead, refreshes the UI and ends the
    /// core run for player hack programs. It also tells the crew monitor, removes effects, drops
    /// aggro and destroys engineer constructs after 5 seconds.
    /// </summary>
    public virtual void Die()
    {
        Character character = this;
        _isAlive = false;
        UpdateTab();
        if (!isMob && isHackProgram)
        {
            HackingControl.CoreDeath();
        }
        if (!GetIsMob() && crewMonitor != null)
        {
            crewMonitor.CharacterDeath(this);
        }
        // SendMessage calls RemoveEffect on every component of this object that defines it.
        gameObject.SendMessage("RemoveEffect", SendMessageOptions.DontRequireReceiver);
        DeathAggroDrop();
        AI_Engineer_Construct component = gameObject.GetComponent<AI_Engineer_Construct>();
        if ((bool)component)
        {
            character.StartCoroutine(character.ConstructDeath());
        }
    }

    private IEnumerator ConstructDeath()
    {
        yield return new WaitForSeconds(5);
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// Overwrites rather than adds; the threat methods add to this value and reset it to 0 after
    /// use.
    /// </summary>
    public virtual void ThreatBoost(float amount)
    {
        threatBoost = amount;
    }

    public virtual void InterruptChanneledAbility()
    {
        if (isMob && (bool)mobBattleAi)
        {
            DoFlinch();
            mobBattleAi.CancelChannel();
        }
    }

    /// <summary>
    /// Removes one random debuff from this object and records its name and type; returns false when
    /// there are none.
    /// </summary>
    public virtual bool CleanseDebuff()
    {
        Effect[] effects = gameObject.GetComponents<Effect>();
        List<Effect> list = new List<Effect>();
        int i = 0;
        int length = effects.Length;
        while (i < length)
        {
            Effect effect = effects[i];
            if (effect.isDebuff)
            {
                list.Add(effect);
            }
            i++;
        }
        if (list.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            lastCleanseTitle = list[index].display_name;
            lastCleanseEffectType = list[index].effectType;
            list[index].Cleanse();
            return true;
        }
        return false;
    }

    public virtual bool CleanseStun()
    {
        EFFECT_Stun component = gameObject.GetComponent<EFFECT_Stun>();
        if ((bool)component)
        {
            component.RemoveEffect();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Purges one random buff on this object and refreshes the tab; returns false when there are
    /// none.
    /// </summary>
    public virtual bool PurgeBuff()
    {
        Effect[] effects = gameObject.GetComponents<Effect>();
        List<Effect> list = new List<Effect>();
        int i = 0;
        int length = effects.Length;
        while (i < length)
        {
            Effect effect = effects[i];
            if (effect.isBuff)
            {
                list.Add(effect);
            }
            i++;
        }
        if (list.Count > 0)
        {
            list[UnityEngine.Random.Range(0, list.Count)].Purge();
            UpdateTab();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stops early once no buffs remain: asking for 3 with 2 buffs purges 2.
    /// </summary>
    public virtual void PurgeBuffs(int i)
    {
        if (i <= 0)
        {
            return;
        }
        while (i > 0)
        {
            i--;
            if (!PurgeBuff())
            {
                return;
            }
        }
    }

    /// <summary>
    /// Purges the given effect only if it is a buff on this object.
    /// </summary>
    public virtual bool PurgeBuff(Effect buff)
    {
        Effect[] effects = gameObject.GetComponents<Effect>();
        List<Effect> list = new List<Effect>();
        Effect candidate = default(Effect);
        int i = 0;
        int length = effects.Length;
        while (i < length)
        {
            Effect effect = effects[i];
            if (effect.isBuff)
            {
                list.Add(effect);
            }
            i++;
        }
        if (list.Count > 0)
        {
            IEnumerator enumerator = default(IEnumerator);
            try
            {
                enumerator = UnityRuntimeServices.GetEnumerator(list);
                while (enumerator.MoveNext())
                {
                    candidate = (Effect)RuntimeServices.Coerce(enumerator.Current, typeof(Effect));
                    if (candidate == buff)
                    {
                        candidate.Purge();
                        UnityRuntimeServices.Update(enumerator, candidate);
                        UpdateTab();
                        return true;
                    }
                }
                return false;
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        return false;
    }

    /// <summary>
    /// If only the shield took damage, its line is printed first and then cleared so it is not
    /// printed twice. When health was also hit, the shield line comes after the health and barrier
    /// lines.
    /// </summary>
    protected virtual void LogDamage(Character attacker, int shieldDamage, int armorDamage, int healthDamage, int barrierDamage, int resistDamage, int dmgModChar, bool isCritical, ElementType type)
    {
        if (!GetIsAlive())
        {
            return;
        }
        string text = string.Empty;
        if (GetIsMob())
        {
            text = "\t<color=#D03536>" + GetName();
        }
        else
        {
            text = "\t<color=#72caee>" + GetName();
        }
        if (shieldDamage > 0 && healthDamage <= 0)
        {
            CombatLog.Log(text + "'s</color><color=#72caee> shield absorbed (" + shieldDamage + ") dmg.</color>", CombatLogType.ShieldAbsorb);
            shieldDamage = 0;
        }
        if (healthDamage > 0)
        {
            CharacterCombatLog(attacker, healthDamage, type, this, isCritical);
        }
        if (barrierDamage > 0)
        {
            CombatLog.Log(text + "'s</color><color=#feaf35> barrier absorbed (" + barrierDamage + ") dmg.</color>", CombatLogType.BarrierAbsorb);
        }
        if (shieldDamage > 0)
        {
            CombatLog.Log(text + "'s</color><color=#72caee> shield absorbed (" + shieldDamage + ") dmg.</color>", CombatLogType.ShieldAbsorb);
        }
        if (dmgModChar != 0)
        {
            if (dmgModChar > 0)
            {
                CombatLog.Log("\tDamage to" + text.Trim() + "</color> was boosted by " + dmgModChar + ".", CombatLogType.DmgResist);
            }
            else
            {
                CombatLog.Log("\tDamage to" + text.Trim() + "</color> was reduced by " + Mathf.Abs(dmgModChar) + ".", CombatLogType.DmgResist);
            }
        }
        if (resistDamage != 0)
        {
            if (resistDamage > 0)
            {
                CombatLog.Log(text + "</color> resisted " + resistDamage + " " + type.ToString() + " dmg.", CombatLogType.ElementResist);
            }
            else
            {
                CombatLog.Log(text + "'s</color> weakness to " + type.ToString() + " boosted dmg by " + Mathf.Abs(resistDamage) + "!", CombatLogType.ElementResist);
            }
        }
        if (armorDamage <= 0)
        {
            return;
        }
        if (!isMob && isHackProgram)
        {
            CombatLog.Log(text + "'s</color> Defense blocked " + armorDamage + " dmg.", CombatLogType.ArmorAbsorb);
        }
        else
        {
            CombatLog.Log(text + "'s</color> armor blocked " + armorDamage + " dmg.", CombatLogType.ArmorAbsorb);
        }
    }

    /// <summary>
    /// For mobs with an animation controller, an attacker's total damage becomes threat scaled by
    /// the attacker's threat-boost effects and gear, then the mob flinches. Floating numbers are
    /// grouped into a combo when health damage comes with barrier or shield damage, and shown one
    /// by one otherwise. Popup index 0 is shield, 1 is health and 2 is barrier.
    /// </summary>
    protected virtual void ApplyOnHitEffects(Character attacker, int shieldDamage, int armorDamage, int healthDamage, int barrierDamage, bool isCritical, ElementType type)
    {
        Character cm = this;
        int totalDamage = armorDamage + healthDamage + shieldDamage;
        if (fctManager == null)
        {
            fctManager = GameObject.Find("BattleBits").GetComponent<FloatingCombatTextManager>();
        }
        if ((bool)mobAnimControllerScript)
        {
            if (isMob && attacker != null && !ignoreThreat)
            {
                int threat = Mathf.Abs(totalDamage);
                EFFECT_ThreatBoost[] components = attacker.gameObject.GetComponents<EFFECT_ThreatBoost>();
                foreach (EFFECT_ThreatBoost eFFECT_ThreatBoost in components)
                {
                    threatBoost += eFFECT_ThreatBoost.threatMod;
                }
                InventoryItem attackerGear = default(InventoryItem);
                IEnumerator enumerator = default(IEnumerator);
                try
                {
                    enumerator = UnityRuntimeServices.GetEnumerator(attacker.Inventory.GetEquippedGear());
                    while (enumerator.MoveNext())
                    {
                        attackerGear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                        if ((bool)attackerGear)
                        {
                            threatBoost += attackerGear.Mod_Threat;
                            UnityRuntimeServices.Update(enumerator, attackerGear);
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                if (threatBoost != 0f)
                {
                    // Threat 20 with a boost of 0.5 becomes 30; a boost of -2 gives -20, which is
                    // floored at 0.
                    threat = (int)(threat + threat * threatBoost);
                    if (threat < 0)
                    {
                        threat = 0;
                    }
                    threatBoost = 0f;
                }
                if (!mobBattleAi.ThreatTracker)
                {
                    mobBattleAi.InitThreatTracker();
                }
                mobBattleAi.ThreatTracker.AdjustThreat(attacker, threat);
            }
            DoFlinch();
        }
        if (healthDamage > 0)
        {
            cm.DoTabShake();
        }
        UpdateTab();
        if (barrierDamage > 0 && shieldDamage > 0 && healthDamage > 0)
        {
            cm.DoTabShake();
            fctManager.IncomingCombo(this);
            fctManager.CreateDamagePopUp(this, Mathf.Round(barrierDamage).ToString(), 2, isCritical, true, type);
            fctManager.CreateDamagePopUp(this, Mathf.Round(shieldDamage).ToString(), 0, isCritical, true, type);
            fctManager.CreateDamagePopUp(this, Mathf.Round(healthDamage).ToString(), 1, isCritical, true, type);
            fctManager.EndCombo(this);
        }
        else if (barrierDamage > 0 && healthDamage > 0 && shieldDamage <= 0)
        {
            cm.DoTabShake();
            fctManager.IncomingCombo(this);
            fctManager.CreateDamagePopUp(this, Mathf.Round(barrierDamage).ToString(), 2, isCritical, true, type);
            fctManager.CreateDamagePopUp(this, Mathf.Round(healthDamage).ToString(), 1, isCritical, true, type);
            fctManager.EndCombo(this);
        }
        else if (shieldDamage > 0 && healthDamage > 0 && barrierDamage <= 0)
        {
            cm.DoTabShake();
            fctManager.IncomingCombo(this);
            fctManager.CreateDamagePopUp(this, Mathf.Round(shieldDamage).ToString(), 0, isCritical, true, type);
            fctManager.CreateDamagePopUp(this, Mathf.Round(healthDamage).ToString(), 1, isCritical, true, type);
            fctManager.EndCombo(this);
        }
        else
        {
            if (shieldDamage > 0)
            {
                fctManager.CreateDamagePopUp(this, Mathf.Round(shieldDamage).ToString(), 0, isCritical, true, type);
            }
            if (barrierDamage > 0)
            {
                fctManager.CreateDamagePopUp(this, Mathf.Round(barrierDamage).ToString(), 2, isCritical, true, type);
            }
            if (healthDamage > 0)
            {
                fctManager.CreateDamagePopUp(this, Mathf.Round(healthDamage).ToString(), 1, isCritical, true, type);
            }
            cm.DoTabShake();
        }
    }

    /// <summary>
    /// The mob's battle AI must already have a threat tracker.
    /// </summary>
    public virtual void RedirectThreat(Character attacker, int a)
    {
        mobBattleAi.ThreatTracker.RedirectThreat(attacker, a);
    }

    /// <summary>
    /// Applies the same threat scaling as ApplyOnHitEffects to an explicit amount, without the
    /// animation controller check.
    /// </summary>
    public virtual void AddThreat(Character attacker, int a)
    {
        if (isMob && attacker != null)
        {
            int threat = Mathf.Abs(a);
            EFFECT_ThreatBoost[] components = attacker.gameObject.GetComponents<EFFECT_ThreatBoost>();
            foreach (EFFECT_ThreatBoost eFFECT_ThreatBoost in components)
            {
                threatBoost += eFFECT_ThreatBoost.threatMod;
            }
            InventoryItem attackerGear = default(InventoryItem);
            IEnumerator enumerator = default(IEnumerator);
            try
            {
                enumerator = UnityRuntimeServices.GetEnumerator(attacker.Inventory.GetEquippedGear());
                while (enumerator.MoveNext())
                {
                    attackerGear = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                    if ((bool)attackerGear)
                    {
                        threatBoost += attackerGear.Mod_Threat;
                        UnityRuntimeServices.Update(enumerator, attackerGear);
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            if (threatBoost != 0f)
            {
                threat = (int)(threat + threat * threatBoost);
                if (threat < 0)
                {
                    threat = 0;
                }
                threatBoost = 0f;
            }
            if (!mobBattleAi.ThreatTracker)
            {
                mobBattleAi.InitThreatTracker();
            }
            mobBattleAi.ThreatTracker.AdjustThreat(attacker, threat);
        }
    }

    /// <summary>
    /// Raw threat change with no boost; negative amounts pass through unchanged.
    /// </summary>
    public virtual void ModThreat(Character attacker, int a)
    {
        if (isMob && attacker != null)
        {
            if (!mobBattleAi.ThreatTracker)
            {
                mobBattleAi.InitThreatTracker();
            }
            mobBattleAi.ThreatTracker.AdjustThreat(attacker, a);
        }
    }

    /// <summary>
    /// Only players shake the battle camera when hit; the tab itself is not shaken here, unlike
    /// ShakeTab.
    /// </summary>
    private void DoTabShake()
    {
        if (!isMob && !isNpc)
        {
            if (!camShaker)
            {
                GameObject bgCamera = GameObject.Find("BattleBgCamera");
                if ((bool)bgCamera)
                {
                    camShaker = bgCamera.GetComponent<BattleCamShaker>();
                }
            }
            if ((bool)camShaker)
            {
                camShaker.ShakeDuration = 0.5f;
                camShaker.ShakeIntensity = 0.005f;
                camShaker.DoShake();
            }
        }
    }

    public virtual object Serialize()
    {
        return new CharacterData();
    }

    public virtual void Deserialize(object dataObject)
    {
        CharacterData characterData = dataObject as CharacterData;
    }

    /// <summary>
    /// Creates a new GameObject with a Character component, hands the data to Deserialize and names
    /// the object after DisplayName.
    /// </summary>
    public static Character LoadFrom(object dataObject)
    {
        GameObject characterObject = new GameObject();
        Character character = characterObject.AddComponent<Character>();
        character.Deserialize(dataObject);
        characterObject.name = character.DisplayName;
        return character;
    }

    public virtual void Main()
    {
    }
}
