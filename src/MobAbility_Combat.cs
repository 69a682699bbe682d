/*
 * Base Unity component for one enemy combat ability: it holds the ability's tuning fields, a
 * snapshot of caster and target stats, and the helpers that subclasses call while an ability runs.
 * SM_Init runs once: it rolls a starting cooldown, caches the combat singletons and, for mobs,
 * applies level scaling. Execute(caster, target) then stops leftover sounds, starts the cooldown,
 * snapshots stats through SetCasterAndTarget and starts the parameterless Execute coroutine that
 * subclasses override; Complete later reports the ability as finished to CombatManager. All damage
 * ends in the last InflictDamage overload, which rolls crits. Every FMOD instance started here is
 * tracked in FMODevents, so CleanUpFMODEvents can stop them before each Execute and on destroy.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MobAbility_Combat : MonoBehaviour
{
	
	/// <summary>
	/// Element used by the shorter InflictDamage overloads. The final overload swaps in Masking
	/// when dealMaskingDamage is set.
	/// </summary>
	public ElementType DamageType = ElementType.Physical;
	
	/// <summary>
	/// When true, each hit from the final InflictDamage overload is sent as ElementType.Masking,
	/// whatever element was asked for.
	/// </summary>
	public bool dealMaskingDamage;
	public bool ScaleElementalDamage = true;

	public bool TargetsOpponents = true;
	/// <summary>
	/// When not 1, CheckAvailability needs the combat manager's player array to hold at least this
	/// many entries. For example, 3 with two players returns false.
	/// </summary>
	public int MinTargetCount = 1;
	public bool TargetsAllAllies;
	public bool TargetsAlly;
	public bool IncludeCaster;
	/// <summary>
	/// Makes Execute re-run SetCasterAndTarget with the caster as its own target, replacing the
	/// target that was passed in.
	/// </summary>
	public bool TargetsSelfOnly;

	[HideInInspector]
	public bool IsActive;
	public bool NotSelectable;
	public bool isHacking;

	public bool IsAvailable = true;

	/// <summary>
	/// A rare ability whose RareSelected was never called is destroyed the first time
	/// CheckAvailability runs.
	/// </summary>
	public bool isRare;
	private bool rareSelected;

	public bool isChanneled;

	public int initTuCost = 150;
	public int channelTurnCount;
	public int turnCount;
	public int channelTuCost;

	public bool channelCanBeInterrupted = true;

	private float _baseDamageMod = 2.0f; 
	private float _baseLevelMod = 0.1f;
	private float _baseConstantMod = 0.05f;
	private float _baseDamageMin = 6.0f;
	private float _baseDamageMax = 8.0f;
	
	/// <summary>
	/// Selection weight that GetWeight returns. Subclasses may override GetWeight instead.
	/// </summary>
	public int _weight = 100;
    public bool alwaysPick;

	/// <summary>
	/// Copied from the caster in SM_Init and passed to SetLeveledStats.
	/// </summary>
	private int _mobLevel = 1;
	private float _levelMod;
	
    protected float _dmgMin;
    protected float _dmgMax;
    /// <summary>
    /// Working damage range. CalculateDamageRange overwrites it, and so does every shot of
    /// DoWeaponAttack.
    /// </summary>
    public float dmgMin;
    public float dmgMax;
    public float hC;

	public string _abilityName;
	/// <summary>
	/// GetSourceName uses this when it is non-empty and falls back to _abilityName otherwise. The
	/// result is stamped on the target before each hit.
	/// </summary>
	public string sourceName = string.Empty;

	[HideInInspector]
	public int useLimit = 2;

	/// <summary>
	/// Base time-unit cost. GetTuCost adds the caster's TU modifier and floors the total at 5.
	/// </summary>
	public int _tuCost=5;
	public int _duration;
	/// <summary>
	/// _cooldown is the full length and cooldown_current the turns remaining. StartCooldown copies
	/// the first into the second, and UpdateCooldown counts it down to 0.
	/// </summary>
	public int _cooldown;
	public int cooldown_current;

	/// <summary>
	/// Only used when initCooldownMax is above 0. SM_Init then rolls an inclusive value, so 1 and 3
	/// give 1, 2 or 3, because the integer Random.Range excludes its upper bound and the code adds
	/// 1.
	/// </summary>
	public int initCooldownMin;
	public int initCooldownMax;

	public string _animString;

	/// <summary>
	/// Added to the caster's own crit damage modifier inside the crit multiplier of InflictDamage.
	/// </summary>
	public float _critDmgMod;
	/// <summary>
	/// Passed to CombatManager.HitCheck on every shot of DoWeaponAttack.
	/// </summary>
	public int _hitMod;
	public float _dmgMod = 1.0f;
	private bool dmgScaled;
	/// <summary>
	/// Number of shield pips ApplyShieldDamage removes. Values below 1 turn that damage off.
	/// </summary>
	public int _shieldDmg = 1;
	/// <summary>
	/// Percentage points added to the caster's crit chance when InflictDamage sets its crit
	/// threshold.
	/// </summary>
	public int _critChance;

	/// <summary>
	/// DoWeaponAttack resets both to false, then sets each one if any shot hit or crit.
	/// </summary>
	protected bool _hitTarget;
	protected bool _critTarget;

	/// <summary>
	/// Suppresses weapon sounds for a single DoWeaponAttack call, which sets it back to false at
	/// the end.
	/// </summary>
	protected bool ignoreWeaponSound;

	/// <summary>
	/// Guard that makes SM_Init run only once per component.
	/// </summary>
	protected bool initiated;

    [HideInInspector]
	public Character mob;
	[HideInInspector]
	public Character target;
	[HideInInspector]
	public bool _isVirus;

	[HideInInspector]
	public ParticleManager ParticleManagerScript;
	[HideInInspector]
	public CombatTargeting CombatTargetingScript;
	[HideInInspector]
	public CombatManager CombatManagerScript;

	//Bools to allow ability usage w/o regard to TU/CD values
	[HideInInspector]
	public bool isFree = false;
	/// <summary>
	/// Complete clears this flag and returns without reporting, so it skips exactly one completion.
	/// CreateMobAbilityMessage also stays silent while it is set.
	/// </summary>
	[HideInInspector]
	public bool isTempFree = false;

	[HideInInspector]
	public bool isActivated = false;

	/// <summary>
	/// _caster and the _caster* fields below are a snapshot filled by SetCasterAndTarget. Later
	/// stat changes are not seen until it is called again.
	/// </summary>
	public Character _caster;
	[HideInInspector]
	public AI_Battle _casterAi;
	[HideInInspector]
	public float _casterAccuracy;
	[HideInInspector]
	public float _caster_baseDmg;
	[HideInInspector]
	public Item_Weapon _casterWeapon;
	[HideInInspector]
	public int _casterWeaponTuCost;
	[HideInInspector]
	public float _casterWeaponCounterChance;
	[HideInInspector]
	public float _casterDmgMod;
	[HideInInspector]
	public int _casterTuMod;
	[HideInInspector]
	public float _casterCritChance;
	[HideInInspector]
	public float _casterCritDmgMod;
	[HideInInspector]
	public Item_Weapon.WeaponCategory _casterWeaponType;

	[HideInInspector]
	public Character _target;
	/// <summary>
	/// Rebuilt from scratch by TargetAllMobs, MobsLeftToRight and MobsRightToLeft.
	/// </summary>
	public List<Character> _targets = new List<Character> ();
	[HideInInspector]
	public float _targetDodge;
	[HideInInspector]
	public float _targetCounterMod;
	/// <summary>
	/// Scratch storage for GetRandomTarget, overwritten on every call together with validPlayers.
	/// </summary>
	[HideInInspector]
	public Character[] players;
	[HideInInspector]
	public Character[] mobs;
	[HideInInspector]
	public Array validPlayers = new Array();

	/// <summary>
	/// m0 to m4 are filled by UpdateMobSlots from the scene objects named Slot0 to Slot4.
	/// </summary>
	[HideInInspector]
	public Character m0;
	[HideInInspector]
	public Character m1;
	[HideInInspector]
	public Character m2;
	[HideInInspector]
	public Character m3;
	[HideInInspector]
	public Character m4;

	/// <summary>
	/// DoWeaponAttack adds its estimated shot time here. Nothing in this class resets it.
	/// </summary>
	protected float _completeDelay;

	private BattleCamShaker ShakerScript;

	public bool DEBUG_alwaysHit;

	public string FMOD_castEvent = string.Empty;

	//FMOD
	protected MusicPlayer MP;
	/// <summary>
	/// Current cast sound. PlayCastSound stops and releases the previous instance before creating
	/// the next one.
	/// </summary>
	protected FMOD.Studio.EventInstance FMODevent;
	/// <summary>
	/// Every instance started by this component is added here, so CleanUpFMODEvents can stop and
	/// release them all.
	/// </summary>
	protected List<FMOD.Studio.EventInstance> FMODevents = new List<FMOD.Studio.EventInstance>();
	/// <summary>
	/// Shared "position" parameter handle, reused by PlayCastSound and PlaySound(string,
	/// Character).
	/// </summary>
	protected FMOD.Studio.ParameterInstance FMODeventParam;

	/// <summary>
	/// Most recent weapon sound, kept so SetWeaponRapidfire and KillLastWeaponSound can reach it.
	/// </summary>
	protected FMOD.Studio.EventInstance lastWeaponSound;
	protected FMOD.Studio.EventInstance wFMODevent;
	protected FMOD.Studio.ParameterInstance wFMODeventParam;

	public bool doShoutOutOnCast;
	public float shoutOutExecuteDelay;
	/// <summary>
	/// Pool that DoShout picks from at random or by index.
	/// </summary>
	public List<Shout> shouts = new List<Shout>();
	
	/// <summary>
	/// Energy resistance removed by each shock application. ApplyShock adds it to any existing
	/// shock amounts.
	/// </summary>
	protected float shockAmount=0.1f;
	protected int shockDuration=3;
	protected GameObject shockParticle;
	protected GameObject shockParticleBattleIcon;
	
	protected int burnDuration=3;

	protected GameObject mutagenParticleBattleIcon;

	protected GameObject corruptParticle;
	protected GameObject corruptParticleBattleIcon;
	
	/// <summary>
	/// Hit chance lost per blind application. ApplyBlind caps the combined loss at 50.
	/// </summary>
	protected int blindAmount=5;
	protected int blindDuration=3;

	
	
	public virtual int GetWeight ()
	{
		return _weight;
	}

	public virtual void DoShout(){
		// -1 tells the overload to pick a random shout.
		DoShout(-1);
	}

	/// <summary>
	/// A non-negative i overrides the random pick and must be a valid index into shouts. With an
	/// empty list nothing happens.
	/// </summary>
	protected virtual void DoShout(int i){
		if (!_caster) _caster= GetComponent<Character>();
		if (!_caster) return;

		if (shouts.Count > 0) {

			int shoutInt = UnityEngine.Random.Range(0,shouts.Count);
			if (i > -1) shoutInt = i; //used for AI Controlled shouts

			Sprite s = shouts[shoutInt].image;

			// A shout without its own image falls back to the caster's event sprite. If that is
			// missing too, no shout is shown.
			if (s == null) {
				s = _caster.EventSprite;
				if (!s) return; //guess we're not meant to have a picture! :c
			}

			// An empty speaker or "caster" is replaced by the caster's name and written back into
			// the stored Shout, so later calls see the name.
			if (shouts[shoutInt].speaker == string.Empty || shouts[shoutInt].speaker=="caster") if (_caster) shouts[shoutInt].speaker =_caster.GetName(); 

			ShoutOut.GetInstance().CreateShout( shouts[shoutInt].speaker , 
				shouts[shoutInt].message , 
				s, 
				shouts[shoutInt].click , 
				shouts[shoutInt].extraTime);

		}
		
	}

	protected virtual void DoShout(string message){

		// Ad hoc shout in the caster's name. It is shown only when the caster has an event sprite,
		// and it never needs a click or extra time.
		if (!_caster) return;

		Sprite s = _caster.EventSprite; 
		if (!s) return;
		
		ShoutOut.GetInstance().CreateShout( _caster.GetName() , 
		                                   message , 
		                                   s, 
		                                   false , 
		                                   0);
		
	}

	public virtual void OnDestroy ()
	{
		// Skips FMOD cleanup while the game is shutting down.
		if (Game.IsQuitting) return;
		
		CleanUpFMODEvents();
	}

	public virtual void RareSelected (EnemyMod mod)
	{
		// Marks the ability as picked, so CheckAvailability keeps it. The mod argument is not read
		// here.
		rareSelected = true;
	}
	
	public virtual void ApplySyndrome(string n, Character t){

		SyndromeManager.GetInstance().ApplySyndrome(n , t);

	}

	/// <summary>
	/// Needs _casterWeapon and _casterDmgMod from SetCasterAndTarget. Example: weapon 10 to 20 with
	/// mod 1.5 gives 15 to 30, and a caster damage mod of 0.2 then gives 18 to 36.
	/// </summary>
	protected virtual void CalculateDamageRange(float mod){

        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;

			//dmg bonus
        dmgMin *= mod;
        dmgMax *= mod;

			//adjust for dmg%
        dmgMin += dmgMin*_casterDmgMod;
        dmgMax += dmgMax*_casterDmgMod;
	}

    /// <summary>
    /// Does nothing unless FMOD_castEvent is set. It replaces the previous cast instance, sets the
    /// "position" parameter from the caster's combat slot, applies the effect volume and starts the
    /// event.
    /// </summary>
    public virtual void PlayCastSound(){
		
		if (!MP) MP = MusicPlayer.GetInstance();
		if (!MP) Debug.LogError("Could not find MusicPlayer!");
		else {
			
			if (FMOD_castEvent != string.Empty){
				
				if (FMODevent != null) {
					FMODevent.stop( FMOD.Studio.STOP_MODE.ALLOWFADEOUT );
					FMODevent.release();
				} 
				FMODevent = FMODUnity.RuntimeManager.CreateInstance (FMOD_castEvent);
				
				if (!_caster) _caster = this.gameObject.GetComponent<Character>();
				if (_caster) {
					
					if (FMODevent != null) FMODevent.getParameter("position", out FMODeventParam);
					if (FMODeventParam != null && _caster){
						if (!CombatManagerScript) {
							CombatManagerScript= CombatManager.GetInstance();
							if (!CombatManagerScript) return;
						}
						int mobPosParam=0;

						CombatMobSlot slot = CombatManagerScript.GetMobSlotByOccupant(_caster);
						if (slot){
							int slotID = slot.SlotID;
							if (slotID==0) slotID=0;
							// The slot-to-position map 4→0, 2→1, 0→2, 1→3, 3→4 matches the order
							// MobsLeftToRight walks, so the parameter is the slot's left-to-right
							// index. A missing slot leaves the position at 0.
							switch(slotID){
								case 0:
									mobPosParam = 2; 
									break;
								case 1:
									mobPosParam = 3; 
									break;
								case 2:
									mobPosParam = 1; 
									break;
								case 3:
									mobPosParam = 4; 
									break;
								case 4:
									mobPosParam = 0; 
									break;
							}
							
							FMODeventParam.setValue(mobPosParam);
						}
					}
				}
				
				if (FMODevent != null) {
					FMODevent.setVolume( MP.EffectVolume );
					FMODevents.Add(FMODevent);
					FMODevent.start();
				}
			}
		}
	}

	public virtual void Start ()
	{
		// FindLinks is an empty hook here, so subclasses can set up their references when the
		// component starts.
		FindLinks();
	}

	/// <summary>
	/// Starts a one-off event positioned at tar's combat slot using the same map as PlayCastSound.
	/// With a null tar the position is left unset. The instance is tracked for cleanup.
	/// </summary>
	public virtual void PlaySound(string @event, Character tar){

		if (!MP) MP = MusicPlayer.GetInstance();
		if (!MP) Debug.LogError("Could not find MusicPlayer!");
		else {

			FMOD.Studio.EventInstance tempEvent = FMODUnity.RuntimeManager.CreateInstance (@event);

			if (tempEvent != null) {
				tempEvent.getParameter("position", out FMODeventParam);
				if (FMODeventParam != null && tar){
					if (!CombatManagerScript) {
						CombatManagerScript= CombatManager.GetInstance();
						if (!CombatManagerScript) return;
					}
					int mobPosParam=0;
					
					CombatMobSlot slot = CombatManagerScript.GetMobSlotByOccupant(tar);
					if (slot){
						int slotID = slot.SlotID;
						if (slotID==0) slotID=0;
						switch(slotID){
					case 0:
						mobPosParam = 2; 
						break;
					case 1:
						mobPosParam = 3; 
						break;
					case 2:
						mobPosParam = 1; 
						break;
					case 3:
						mobPosParam = 4; 
						break;
					case 4:
						mobPosParam = 0; 
						break;
						}
						
						FMODeventParam.setValue(mobPosParam);
					}
				}

				tempEvent.setVolume( MP.EffectVolume );
				FMODevents.Add(tempEvent);
				tempEvent.start();
			}

		}
		
		
	}

	/// <summary>
	/// Returns without playing when there is no target. Position is set only for a living target,
	/// and an unknown slot ID maps to 1. If param is given, that parameter is also set to setting.
	/// </summary>
	public virtual void PlayPositionalFMODEvent(string @event ,Character eventTarget , string param , float setting){
		
		if (!MP) MP = MusicPlayer.GetInstance();
		if (!MP) Debug.LogError("Could not find MusicPlayer!");
		else {
			
			if (!eventTarget) return;


			FMOD.Studio.EventInstance tempEvent = FMODUnity.RuntimeManager.CreateInstance (@event);
			if (tempEvent == null) return;
			FMOD.Studio.ParameterInstance positionParam = null;
			if (eventTarget != null && eventTarget.GetIsAlive()){
				if (tempEvent != null) tempEvent.getParameter("position", out positionParam);
				if (positionParam != null){
					if (!CombatManagerScript) {
						CombatManagerScript= CombatManager.GetInstance();
						if (!CombatManagerScript) return;
					}
					int mobPosParam=0;
					
					CombatMobSlot slot = CombatManagerScript.GetMobSlotByOccupant(eventTarget);
					if (slot){
						int slotID = slot.SlotID;
						if (slotID==0) slotID=0;
						switch(slotID){
						case 0:
							mobPosParam = 2; 
							break;
						case 1:
							mobPosParam = 3; 
							break;
						case 2:
							mobPosParam = 1; 
							break;
						case 3:
							mobPosParam = 4; 
							break;
						case 4:
							mobPosParam = 0; 
							break;
						default:
							mobPosParam = 1; 
							break;
						}

						positionParam.setValue(mobPosParam);
					}
				}
			}
			
			if (!string.IsNullOrEmpty(param)){
				// Reuses the positionParam variable for the extra named parameter after the
				// position has been applied.
				tempEvent.getParameter(param, out positionParam);
				if (positionParam != null) 	positionParam.setValue(setting);
			}
			
			
			if (tempEvent != null) {
				tempEvent.setVolume( MP.EffectVolume );
				FMODevents.Add(tempEvent);
				tempEvent.start();
			}
			
		}
		
		
	}

	public virtual void PlaySound(string @event){

		if (!MP) MP = MusicPlayer.GetInstance();
		if (!MP) Debug.LogError("Could not find MusicPlayer!");
		else {

		// Positions the sound at the caster when this object has a Character, and otherwise plays
		// it without a position.
		if (!_caster) _caster = this.gameObject.GetComponent<Character>();
		if (_caster) PlaySound(@event, _caster);
		else PlaySound(@event, null);

		}
	}

	/// <summary>
	/// Stops the current cast event with a fade-out, then stops and releases every tracked
	/// instance. Execute calls it first, so sounds from a previous use are faded out.
	/// </summary>
	protected virtual void CleanUpFMODEvents(){
		
		if (FMODevent != null) FMODevent.stop( FMOD.Studio.STOP_MODE.ALLOWFADEOUT );

		foreach (FMOD.Studio.EventInstance e in FMODevents){
			if (e != null) {
				e.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
				e.release();
			}
		}
		
	}

	public virtual bool GetInitiated(){
		return initiated;
	}

	/// <summary>
	/// Needs a Character on the same object. Mobs take their level from it, which runs LevelScaling
	/// and SetStats, and cache their AI_Battle.
	/// </summary>
	public virtual void SM_Init()
	{
		if (initiated) return;

		initiated = true;

		// A random starting cooldown is rolled only when a maximum above 0 is set. A negative
		// minimum is raised to 0 first.
		if (initCooldownMax > 0) {
			if (initCooldownMin < 0) initCooldownMin = 0;

			cooldown_current = UnityEngine.Random.Range(initCooldownMin, initCooldownMax + 1);
		}

		CombatManagerScript = CombatManager.GetInstance();
		ParticleManagerScript = ParticleManager.GetInstance();
		CombatTargetingScript = CombatTargeting.GetInstance();
		_caster = this.gameObject.GetComponent<Character>();

		if (_caster.isMob) {
			_mobLevel = _caster._mobLevel;
			SetLeveledStats(_mobLevel);
			_casterAi = _caster.gameObject.GetComponent<AI_Battle>();

			if (!dmgScaled) dmgScaled = true;
		}
	}
	
	public virtual void Interrupt(){
		if (!_caster) _caster = this.gameObject.GetComponent<Character>();

		if (!channelCanBeInterrupted && _caster.GetIsAlive()) {
		}
	}

	/// <summary>
	/// Removes a rare ability that was never selected by destroying this component. For a
	/// MinTargetCount other than 1, it also needs a combat manager and enough player entries.
	/// </summary>
	public virtual bool CheckAvailability(){

		if (isRare && !rareSelected) {
			UnityEngine.Object.Destroy(this);
			return false;
		}

		if (MinTargetCount != 1) {

			if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
			if (!CombatManagerScript) return false;

			if (CombatManagerScript.GetPlayerArray().Length < MinTargetCount) return false;
		}

		return true;
	}
	
	/// <summary>
	/// The base version accepts any target and resets IsAvailable to true. Subclasses narrow this
	/// down.
	/// </summary>
	public virtual bool CanBeUsedOn(Character t){
		IsAvailable=true;
		return true;
	}
	
	public virtual void SetLeveledStats (int level)
	{
		// LevelScaling adjusts this ability's fields for the level first. SetStats then lets
		// subclasses derive values from those results.
		if (!_caster) _caster= this.gameObject.GetComponent<Character>();

		LevelScaling.AdjustMobAbilityStats (level, this);

		SetStats ();
	}

	public virtual void SetStats ()
	{

	}

	public virtual void FindLinks ()
	{
	}

	/// <summary>
	/// Delegates to the AI_Battle on this object, which is looked up on first use.
	/// </summary>
	public virtual Character ChooseTarget ()
	{
		if (!this._casterAi) {
			this._casterAi = base.gameObject.GetComponent<AI_Battle>();
		}

		return this._casterAi.ChooseTarget();
	}

    /// <summary>
    /// The caster must have an equipped weapon, because its TU cost, counter chance and category
    /// are read at once. With a null tar, _targetDodge and _targetCounterMod keep their earlier
    /// values.
    /// </summary>
    public virtual void SetCasterAndTarget(Character caster, Character tar)
    {

        _caster = caster;
        _casterWeapon = _caster.Inventory.GetWeapon();
        _casterWeaponTuCost = _casterWeapon.TUCost;
        _casterWeaponCounterChance = _casterWeapon.CounterChance;
        _casterWeaponType = _casterWeapon.Category;

        _casterCritChance = caster.GetCritChance();
        _casterCritDmgMod = caster.GetCritDmgMod();

        _casterAccuracy = caster.GetAccuracy();

        _casterDmgMod = caster.GetDamageMod();
        _casterTuMod = caster.GetTuCostMod();

        _target = tar;
        if (tar)
        {
            _targetDodge = tar.GetDodgeChance();
            _targetCounterMod = 0;
        }

		mob = caster;
		target = tar;
    }
	
	/// <summary>
	/// Returns the raw sum without the floor of 5 that GetTuCost applies. With _tuCost 5 and a TU
	/// mod of -3, the tooltip shows 2 while GetTuCost returns 5.
	/// </summary>
	public virtual int GenerateAbilityTooltip(Character c, Character tar, GameObject tooltipObject){

        int totalTU =_tuCost+_casterTuMod;
        
		return totalTU;
	}

	/// <summary>
	/// Example: _tuCost 8 with a caster TU mod of +2 gives 10, while a mod of -6 gives 2, which is
	/// raised to 5.
	/// </summary>
	public virtual int GetTuCost(){
		int tuCost =_tuCost+_casterTuMod;
		if (tuCost<5) tuCost=5;
		return tuCost;
	}

	public virtual int GetTooltip(GameObject tooltipObject){
		return 0;
	}

	/// <summary>
	/// Looks each slot up by scene name every call. Each of Slot0 to Slot4 must exist, or
	/// GetComponentInChildren is called on null.
	/// </summary>
	public virtual void UpdateMobSlots(){

				m0 = GameObject.Find ("Slot0").GetComponentInChildren<Character> ();
				m1 = GameObject.Find ("Slot1").GetComponentInChildren<Character> ();
				m2 = GameObject.Find ("Slot2").GetComponentInChildren<Character> ();
				m3 = GameObject.Find ("Slot3").GetComponentInChildren<Character> ();
				m4 = GameObject.Find ("Slot4").GetComponentInChildren<Character> ();
		
	}
	
	/// <summary>
	/// The order matters: old sounds are stopped, the cooldown starts, and the snapshot is taken
	/// before the subclass coroutine reads it. The empty enumerator is returned at once while the
	/// real work runs as a coroutine on this component.
	/// </summary>
	public virtual IEnumerator Execute(Character caster, Character target){

		CleanUpFMODEvents();

        IsActive = true;

		if (_cooldown > 0) StartCooldown();

		SetCasterAndTarget(caster, target);

		if (TargetsSelfOnly) SetCasterAndTarget(caster, caster);
		
		StartCoroutine(Execute());

		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	/// <summary>
	/// Overridden by each concrete ability. The base version does nothing.
	/// </summary>
	public virtual IEnumerator Execute(){
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public virtual IEnumerator DoHide(Character c){
		if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
		if (CombatManagerScript)
		CombatManagerScript.HideMob(c);
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	public virtual IEnumerator ChannelComplete(){
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public virtual void DoAbilityAnimation(){
		// Needs mob, which SetCasterAndTarget sets.
		if (!string.IsNullOrEmpty(_animString)) mob.PlayAnim(_animString);
	}
	
	public virtual void PlayAnimImmediate(string @string){
        mob.mobAnimControllerScript.anim.Play(@string);
    }
	
	public virtual void SetAnimTrigger( string trig ){
		mob.mobAnimControllerScript.SetTrigger( trig );
	}

	public virtual void SetBool( string @bool , bool value ){
		if (mob && mob.mobAnimControllerScript) mob.mobAnimControllerScript.SetBool(@bool , value);
	}
	
	public virtual void SetAnimState( string state ){
		mob.SetAnimState( state );
	}

	public virtual void CreateMobAbilityMessage(string message , float timeDelay = 1f)
	{
		// Ability messages are suppressed while the temporary free flag is set.
		if (isTempFree) return;

		if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
		if (CombatManagerScript) CombatManagerScript.CreateMessage(message, timeDelay);
	}

    /// <summary>
    /// By default the pool is the player array. A confused caller picks from players and mobs,
    /// while a very or temp confused caller picks only from mobs. Either confused pool drops the
    /// caller and anything in exclude. Null, vanished and dead entries are then filtered out, and
    /// one survivor is picked uniformly, or null if none are left.
    /// </summary>
    public virtual Character GetRandomTarget(Character caller, Character[] exclude)
    {
        if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
        if (CombatManagerScript)
        {
            players = CombatManagerScript.GetPlayerArray();

            if (caller.isConfused && !caller.isVeryConfused)
            {
                Array mobArray = (Array)CombatManagerScript.GetMobArray();
                Array playerArray = (Array)CombatManagerScript.GetPlayerArray();

				print("DERP! I'MA ATTACK ENEMIES AND ALLIES HUR-DERP!");
                Array combined = playerArray.Concat(mobArray, new object[0]);

                for (int i = 0; i < combined.length; i++)
                {
                    bool removed = false;
                    if (exclude != null)
                    {
                        for (int j = 0; j < exclude.Length; j++)
                        {
                            if (combined[i] as Character == exclude[j])
                            {
                                // Removing at i shifts the next element into slot i, so the index
                                // steps back to check it.
                                combined.RemoveAt(i);
                                removed = true;
                                break;
                            }
                        }
                    }

                    // Removing at i shifts the next element into slot i, so the index steps back
                    // to check it.
                    if (removed) { i--; continue; }

                    if (combined[i] as Character == caller)
                    {
                        print("removed self from tempCombined");
                        combined.RemoveAt(i);
                        i--;
                    }
                }
                players = (Character[])combined.ToBuiltin(typeof(Character));
            }

            // This runs after the block above, so a caller that is both confused and temp confused
            // ends up with the mobs-only pool.
            if (caller.isVeryConfused || caller.isTempConfused)
            {
                Array allies = (Array)CombatManagerScript.GetMobArray();
                print("DERP! I'MA ATTACK MER FRIENDS ONLY! HERP.");

                for (int i = 0; i < allies.length; i++)
                {
                    bool removed = false;
                    if (exclude != null)
                    {
                        for (int j = 0; j < exclude.Length; j++)
                        {
                            if (allies[i] as Character == exclude[j])
                            {
                                allies.RemoveAt(i);
                                removed = true;
                                break;
                            }
                        }
                    }

                    if (removed) { i--; continue; }

                    if (allies[i] as Character == caller)
                    {
                        allies.RemoveAt(i);
                        i--;
                    }
                }
                players = (Character[])allies.ToBuiltin(typeof(Character));
            }
           

            // Rebuilt on every call, so no target from an earlier call carries over.
            validPlayers = new Array();
            for (int i = 0; i < players.Length; i++)
            {
				if (players[i] != null && players[i].GetIsVanish()==false && players[i].GetIsAlive())
                validPlayers.Push(players[i]);
            }

            if (validPlayers.length > 0)
            {
                // The integer Random.Range excludes its upper bound, so the index always falls
                // within validPlayers.
                return validPlayers[UnityEngine.Random.Range(0, validPlayers.length)] as Character;
            }
            else
            {
                print("I cannot see any valid targets!...");
                return null;
            }
        }
        return null;
    }

    public virtual string GetSourceName () {
		if (sourceName == string.Empty) return _abilityName; else return sourceName;
	}

	/// <summary>
	/// Shortest form: uses this ability's crit chance and DamageType, and hits both shields and
	/// armor.
	/// </summary>
	public virtual bool InflictDamage(Character target, Character caster, float damage)
	{
		return InflictDamage(target, caster, damage, _critChance, false, false);
	}

	public virtual bool InflictDamage(Character target, Character caster,float damage, int critChance, bool ignoreShields = false, bool shieldsOnly = false)
	{
		return InflictDamage(target, caster, damage, critChance, ignoreShields, shieldsOnly, DamageType);
    }

	public virtual bool InflictDamage(Character target, Character caster, float damage, int critChance, bool ignoreShields, bool shieldsOnly, ElementType type)
	{
		return InflictDamage(target, caster, damage, critChance, ignoreShields, shieldsOnly, true, true, type);
	}

	/// <summary>
	/// Damage-over-time form: no crit bonus from the ability, and hitArmor and hitShield are passed
	/// as false.
	/// </summary>
	public virtual bool InflictDamageOverTime(Character target, Character caster, float damage, ElementType type)
	{
		return InflictDamage(target, caster, damage, 0, true, false, false, false, type);
	}

	/// <summary>
	/// Wraps the target's name in one color tag for mobs and another for everyone else, then logs
	/// the line under the Misc category.
	/// </summary>
	public virtual void ShowCombatLog(Character t, string message){
		if (!t) return;
		
		string targetName = string.Empty;
		
		targetName =  t.GetName();
		if (t.GetIsMob() ) targetName = "<color=#D03536>" + targetName + "</color>";
		else targetName = "<color=#72caee>" + targetName + "</color>";
		
		CombatLog.Log( targetName + " "  + message , CombatLogType.Misc);
		
	}

	/// <summary>
	/// Crit check: a roll from 1 to 100 against round(caster crit chance × 100) plus critChance.
	/// With 0.15 and 10, the threshold is 25, so rolls of 1 to 25 crit. It returns true on a crit,
	/// even when target is null.
	/// </summary>
	public virtual bool InflictDamage(Character target, Character caster, float damage, int critChance, bool ignoreShields, bool shieldsOnly, bool hitArmor, bool hitShield, ElementType type)
	{
		bool result = false;

		// Both the default element and Null fall back to Physical.
		if (type == default(ElementType))
			type = ElementType.Physical;

		if (type == ElementType.Null)
			type = ElementType.Physical;

		int critRoll = UnityEngine.Random.Range(1, 101);

		float critThreshold;
		if (caster != null) {
			critThreshold = Mathf.Round (caster.GetCritChance () * 100f);
		} else {
			critThreshold = 0f;
		}

		critThreshold += critChance;

		// Crit resistance is rolled only when a crit was about to land on a real target. A
		// resisted crit is logged.
		if (critRoll <= critThreshold && target != null) {

			int critResistance = (int)Mathf.Round (target.GetCritResistance () * 100f);
			
			if (critResistance > 0){
				int critResistCheck = UnityEngine.Random.Range (1, 101);
				if (critResistCheck <= critResistance) {
					// 10000 can never be at or below the threshold, so the crit branch below is
					// skipped.
					critRoll = 10000;

					ShowCombatLog(target, "resisted a critical hit!");

				}
			}
		}

		if (critRoll <= critThreshold) {

			if (target) {

				// A crit multiplies by 1.5 plus the caster's crit damage modifier, this ability's
				// _critDmgMod and the target's extra crit damage taken. With 20 damage and no
				// modifiers, that is 30.
				damage += damage * (  0.5f    +   ( _casterCritDmgMod + _critDmgMod ) + target.GetCritDamageTake());
				// Written as a negation so NaN is also clamped to 0, along with negative values.
				if (!(damage>=0)) damage=0;

				target.SetDamageSource(GetSourceName());

				// TakeDamage runs as a coroutine on this component, so it continues after this
				// method returns.
				if (dealMaskingDamage == true) StartCoroutine(target.TakeDamage(caster, damage, true, hitShield, hitArmor, true, ElementType.Masking));
				else StartCoroutine(target.TakeDamage(caster, damage, true, hitShield, hitArmor, true, type));
				
			}
			result = true;

		} else {

			if (target) {
				
				target.SetDamageSource(GetSourceName());

				// A normal hit passes hitShield and hitArmor the same way as the crit branch.
				if (dealMaskingDamage == true) StartCoroutine(target.TakeDamage(caster, damage, false, hitShield, hitArmor, true, ElementType.Masking));
				else StartCoroutine(target.TakeDamage(caster, damage, false, hitShield, hitArmor, true, type));
				
			}
			result = false;

		}
		return result;
	}

    /// <summary>
    /// A free ability never reports completion and never clears IsActive. A temp-free one clears
    /// its flag and skips once. Otherwise it waits the timer, reports to CombatManagerScript (set
    /// by SM_Init), waits half a second and clears IsActive.
    /// </summary>
    public virtual IEnumerator Complete(float timer)
    {
        if (isFree)
        {
            yield break;
        }

        if (isTempFree)
        {
            isTempFree = false;
            yield break;
        }

        if (timer > 0)
        {
            yield return new WaitForSeconds(timer);
        }

        CombatManagerScript.AbilityComplete(0f);
        yield return new WaitForSeconds(0.5f);
        this.IsActive = false;

        yield break;
    }

	/// <summary>
	/// Needs CombatManagerScript to be cached already. TuPushFast looks it up first and passes true
	/// for the fast push.
	/// </summary>
	protected virtual void TuPush(Character target, int amount){
		
		StartCoroutine(CombatManagerScript.BI_Push(target, amount, false));
		
	}

	public virtual void TuPushFast(Character t, int amount){

		if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();

		StartCoroutine(CombatManagerScript.BI_Push(t, amount, true));
	}
	
	protected virtual void TuChange(Character target, int amount){
		
		CombatManagerScript.BI_Move(target, amount);
		
	}

	/// <summary>
	/// Searches every Transform under the target, including the target's own, and returns the first
	/// one whose name matches exactly, or null if there is none.
	/// </summary>
	public virtual GameObject FindBoneByName( Character target, string boneName )
	{
		Component[] componentsInChildren = null;
		componentsInChildren = target.gameObject.GetComponentsInChildren(typeof(Transform));
		
		int i = 0;
		for (int length = componentsInChildren.Length; i < length; i++){
			if (((Transform)componentsInChildren[i]).name==boneName){
				return ((Transform)componentsInChildren[i]).gameObject;
			}
		}
		return null;
	}

	public virtual void SecBot_Emote(Character tar , string @string, float delay){
		// Does nothing when the target has no SecBot_EmoteController.
		SecBot_EmoteController emote = tar.gameObject.GetComponent<SecBot_EmoteController>();
		if (emote) StartCoroutine(emote.SecBot_Emote(@string,delay));
	}
	
	//COOLDOWN METHODS

	public virtual void StartCooldown(){
		// Restarts the countdown at the full _cooldown.
		cooldown_current = _cooldown;
	}
	
	public virtual int GetCooldown(){
		return _cooldown;
	}
	
	/// <summary>
	/// Counts down by one per call and never goes below 0. A negative value set through SetCooldown
	/// is raised to 0 on the next update.
	/// </summary>
	public virtual void UpdateCooldown(){
		if (cooldown_current >=1){
			cooldown_current--;
		}

		if (cooldown_current < 0) cooldown_current = 0;
	}

	public virtual void SetCooldown(int t){
		cooldown_current=t;
	}

	/// <summary>
	/// Adds a new stun component on every call and does not merge with an existing stun.
	/// </summary>
	protected virtual void ApplyStun(Character t , Character c, int amo){
		if (!t) return;
		if (!t.GetIsAlive()) return;
		
		EFFECT_Stun stun = t.gameObject.AddComponent<EFFECT_Stun>();
		stun.internal_name = "Stun";
		stun.Init(t, c, amo);
	}

	/// <summary>
	/// Returns how many pips were removed. It returns 0 when shield damage is off, the target is
	/// dead, or the target has an active barrier, an overshield or a guardian.
	/// </summary>
	protected virtual int ApplyShieldDamage(Character target)
	{
		int result = 0;

		if (_shieldDmg >= 1 && target != null && target.GetIsAlive()) {
			EFFECT_Barrier barrier = target.gameObject.GetComponent<EFFECT_Barrier>();

			if (barrier && barrier.amount > 0) {
				return 0;
			}

			EFFECT_Overshield overshield = target.gameObject.GetComponent<EFFECT_Overshield>();

			if (overshield) {
				UnityEngine.Debug.Log("Overshield blocked shield damage from " + this);
				return 0;
			}

			if(target.myGuardian) return 0;

			result = target.RemoveShieldPips(this._shieldDmg);
			target.UpdateTab();
		}
		return result;
	}

	public virtual void MarchComplete(Character marcher){
	}

	public virtual void DoScreenShake(float intensity , float duration ){

		// The camera shaker is found by object name once and then cached.
		if (!ShakerScript) ShakerScript = GameObject.Find ("BattleBgCamera").GetComponent<BattleCamShaker>();
		if (ShakerScript){
			ShakerScript.ShakeIntensity = intensity;
			ShakerScript.ShakeDuration = duration;
			ShakerScript.DoShake();
		}
	}

	public virtual void CastBegin(){
	}

	public virtual void CastRelease(){
	}

	/// <summary>
	/// Keeps every non-null mob that is not vanished. Dead mobs are not filtered out here.
	/// </summary>
	protected virtual void TargetAllMobs(){

		_targets = new List<Character>();
		
		Character[] mobs = CombatManagerScript.GetMobArray();
		for(int i=0; i<mobs.Length; i++) {
			if (mobs[i] && mobs[i].GetIsVanish()==false) _targets.Add(mobs[i]);
		}

	}
	

	/// <summary>
	/// Slot order 4, 2, 0, 1, 3 runs left to right. With gaps set, an empty slot adds null, so the
	/// list always has five entries and each index matches a screen position.
	/// </summary>
	public virtual void MobsLeftToRight(bool gaps){

		_targets = new List<Character>();

		if (CombatManagerScript.GetMobInSlot(4)) _targets.Add (CombatManagerScript.GetMobInSlot(4));
		else if (gaps) _targets.Add(null);

		if (CombatManagerScript.GetMobInSlot(2)) _targets.Add (CombatManagerScript.GetMobInSlot(2));
		else if (gaps) _targets.Add(null);

		if (CombatManagerScript.GetMobInSlot(0)) _targets.Add (CombatManagerScript.GetMobInSlot(0));
		else if (gaps) _targets.Add(null);

		if (CombatManagerScript.GetMobInSlot(1)) _targets.Add (CombatManagerScript.GetMobInSlot(1));
		else if (gaps) _targets.Add(null);

		if (CombatManagerScript.GetMobInSlot(3)) _targets.Add (CombatManagerScript.GetMobInSlot(3));
		else if (gaps) _targets.Add(null);

	}

	/// <summary>
	/// The reverse of MobsLeftToRight: slots 3, 1, 0, 2, 4.
	/// </summary>
	public virtual void MobsRightToLeft(bool gaps){

		_targets = new List<Character>();

		if (CombatManagerScript.GetMobInSlot(3)) _targets.Add (CombatManagerScript.GetMobInSlot(3));
		else if (gaps) _targets.Add(null);

		if (CombatManagerScript.GetMobInSlot(1)) _targets.Add (CombatManagerScript.GetMobInSlot(1));
		else if (gaps) _targets.Add(null);

		if (CombatManagerScript.GetMobInSlot(0)) _targets.Add (CombatManagerScript.GetMobInSlot(0));
		else if (gaps) _targets.Add(null);

		if (CombatManagerScript.GetMobInSlot(2)) _targets.Add (CombatManagerScript.GetMobInSlot(2));
		else if (gaps) _targets.Add(null);

		if (CombatManagerScript.GetMobInSlot(4)) _targets.Add (CombatManagerScript.GetMobInSlot(4));
		else if (gaps) _targets.Add(null);
		
	}

	/// <summary>
	/// Needs SetCasterAndTarget to have run, for _target and _casterWeapon. Each shot is
	/// hit-checked and damaged on its own. Shield damage is applied once, after all shots, if any
	/// shot hit.
	/// </summary>
	public virtual IEnumerator DoWeaponAttack(float dmgMod, bool damageShield){

		if (!_caster) _caster = this.gameObject.GetComponent<Character>();
		
		int attackCount = 1;
		float attackDelay = 0;

		int counter = _caster.Inventory.GetWeapon().ShotCount;
		float shotTotal = counter;
		float shotTimer = _caster.Inventory.GetWeapon().ShotDelay;

		_hitTarget = false;
		_critTarget = false;

		bool playSingleAttackSound=false;

		// A weapon with no shot delay plays one non-rapidfire sound instead of a rapidfire loop.
		if (shotTimer == 0) playSingleAttackSound=true;

		// A single shot counts as 0 here, so it adds no delay to _completeDelay. It is set back to
		// 1 before it is used as a divisor.
		if (shotTotal == 1) shotTotal=0; //for help with calculation

		// Example: 3 shots with a 0.2 second delay add 0.2 × 3 = 0.6 seconds.
		_completeDelay += attackCount*(shotTimer*shotTotal+attackDelay);

		if (shotTotal==0) shotTotal=1;

		while (attackCount > 0) {

			counter = _caster.Inventory.GetWeapon().ShotCount;

			if (!ignoreWeaponSound){
				if (playSingleAttackSound) PlayWeaponSoundEvent(0);
				else PlayWeaponSoundEvent(1);
			}

			while(counter > 0) {

				// On the last shot of a rapidfire burst, the rapidfire parameter is switched off
				// so the sound can end.
				if (!ignoreWeaponSound && counter==1 && !playSingleAttackSound) SetWeaponRapidfire(0);

				dmgMin = _casterWeapon.DamageMin;
				dmgMax = _casterWeapon.DamageMax;
				
				float damage = UnityEngine.Random.Range(dmgMin,dmgMax);
				// The roll is split across shots. With a 12 to 18 range, 3 shots and a roll of 15,
				// each shot deals 5 before modifiers, and the result is never below 1.
				damage = Mathf.Round(damage/shotTotal);
				if (!(damage>=1)) damage=1;
				
				if (!ParticleManagerScript) ParticleManagerScript = ParticleManager.GetInstance();

				if (CombatManagerScript.HitCheck (_caster, _target, _hitMod)) {
					
					ParticleManagerScript.CreatePlayerWeaponParticle(_caster, _target);

					damage *= dmgMod;
					// The ability's dmgMod is applied first, then the caster's percentage bonus. 5
					// × 1.2 is 6, and with a 0.5 bonus that becomes 9.
					damage += damage * _casterDmgMod;

					bool isCrit = InflictDamage(_target, _caster, damage, _critChance, false, false);
					
					if (isCrit) _critTarget = true;
					
					_hitTarget = true;

				} else {
					
					CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
					
				}
				
				// No wait follows the last shot.
				if (shotTimer > 0 && counter!=1) yield return new WaitForSeconds(shotTimer);

				counter--;
				
			}

			if (_hitTarget == true) {
				
				if (damageShield == true) ApplyShieldDamage(_target);
				
			}
			attackCount--;
			if (attackDelay > 0) yield return new WaitForSeconds(attackDelay);
		}
		
		ignoreWeaponSound=false;
		
	}

	/// <summary>
	/// The rapidfire parameter is 1 for a burst and 0 for a single shot. The instance becomes
	/// lastWeaponSound and is tracked for cleanup. It needs the caster to have a weapon with a
	/// non-empty sound event.
	/// </summary>
	protected virtual void PlayWeaponSoundEvent(int rapidfire){
		
		if (!MP) MP = MusicPlayer.GetInstance();
		if (!MP) Debug.LogError("Could not find MusicPlayer!");
		else {
			if (_caster && _caster.Inventory.GetWeapon().AttackSoundEvent!=string.Empty){

				FMOD.Studio.EventInstance tempEvent = FMODUnity.RuntimeManager.CreateInstance (_caster.Inventory.GetWeapon().AttackSoundEvent);

				if (tempEvent != null) {
					tempEvent.getParameter("rapidfire", out wFMODeventParam);
					if (wFMODeventParam != null) wFMODeventParam.setValue(rapidfire);
					
					tempEvent.setVolume( MP.EffectVolume );
					FMODevents.Add(tempEvent);
					tempEvent.start();
					lastWeaponSound = tempEvent;
				}
				
			}
		}
	}

	protected virtual void KillLastWeaponSound(){

		if (lastWeaponSound != null) {
			lastWeaponSound.stop( FMOD.Studio.STOP_MODE.ALLOWFADEOUT );
			lastWeaponSound.release();
		}
	}

	protected virtual void SetWeaponRapidfire(int s){

		if (lastWeaponSound != null){
			lastWeaponSound.getParameter("rapidfire", out wFMODeventParam);
			if (wFMODeventParam!=null)wFMODeventParam.setValue(s);
		}

	}

	
	//EFFECT METHODS
	public virtual float GetShockAmount(){
		return shockAmount;
	}
	
	public virtual int GetShockDuration(){
		return shockDuration;
	}
	
	public virtual void ApplyRandomDebuff(Character t , Character c, float damage){
		if (!t) return;
		if (!t.GetIsAlive()) return;
		
		// The integer range 0 to 4 is equally likely, and each value picks exactly one of the five
		// debuffs.
		int rndInt = UnityEngine.Random.Range(0,5);
		if (rndInt == 0) ApplyShock(t,c);
		if (rndInt == 1) ApplyBurn(t,c,damage, burnDuration);
		if (rndInt == 2) ApplyCorrupt(t,c);
		if (rndInt == 3) ApplyBlind(t,c);
		if (rndInt == 4) ApplyMutagen(t,c);
		
	}

	/// <summary>
	/// Adds fear only when the target has none. It returns null when fear is already present or the
	/// inputs are invalid, so callers must check before configuring it.
	/// </summary>
	public virtual EFFECT_Fear ApplyFear(Character t, Character c){
		if (!t)return null;
		if (!t.GetIsAlive())return null;
		if (!c)return null;

		EFFECT_Fear fear = t.gameObject.GetComponent<EFFECT_Fear>();
		if (fear != null) {
			return null;

		} else {
			fear = t.gameObject.AddComponent<EFFECT_Fear>();
			return fear;
		}
		
	}

	/// <summary>
	/// Merges shocks: the amounts and stacks of every existing shock are summed into a single new
	/// component, and those old components are removed. Example: one old shock at -0.1 plus a new
	/// one gives -0.2 with 2 stacks, and the duration resets to shockDuration.
	/// </summary>
	public virtual void ApplyShock(Character t , Character c){
		if (!t) return;
		if (!t.GetIsAlive()) return;
		if (!c) return;
		
		float am = -shockAmount;
		int stackCount = 0;
		
		
		EFFECT_ModResistance[] oldShocks = t.gameObject.GetComponents<EFFECT_ModResistance>();
		foreach (EFFECT_ModResistance e in oldShocks){
			if (e && e.effectType == EffectType.Shock){
				am+=e.amount;
				stackCount += e.GetStackCount();
				e.RemoveEffect();
			}
		}
		
		// Old stacks are capped at 9 before this application adds one, so the display tops out at
		// 10.
		if (stackCount > 9) stackCount=9;
		if (am<-1) am=-1; //can't be resistant to everything, even with gear bonuses!
		
		EFFECT_ModResistance shock = t.gameObject.AddComponent<EFFECT_ModResistance>();
		shock.SetStackCount(stackCount+1);
		
		shock.internal_name = "SHOCK";
		shock.isDebuff = true;
		shock.effectType = EffectType.Shock;
		
		shock.display_name = "Shock " + TextFormatter.IntToNumeral( shock.GetStackCount() );
		
		shock.Resist_Energy = am;
		shock.duration = shockDuration;
		
		//Effect VFX
		if (t.GetIsMob()){
			t.DoFlinch();
			
			if (!shockParticle) shockParticle = Resources.Load("Prefabs/EFX/Effects/Other/Generic_Shock_Particle") as GameObject;
			if (shockParticle != null && shock.GetSpawnedParticle()==null) shock.SpawnParticle(shockParticle);
			
		}else{
			
			if (!shockParticleBattleIcon) shockParticleBattleIcon = Resources.Load("Prefabs/EFX/Effects/Other/Generic_Shock_Particle_BattleIcon") as GameObject;
			if (shockParticleBattleIcon != null && shock.GetSpawnedParticle()==null) StartCoroutine(shock.SpawnParticle(shockParticleBattleIcon, t.GetBattleIcon()));
		}
		
		shock.Init(t,c,am,shockDuration);
		
		// Tells the target's components that a shock landed, passing the caster. Nothing is
		// required to receive it.
		t.gameObject.SendMessage("SM_ShockApplied",c,SendMessageOptions.DontRequireReceiver);

		DoScreenShake(0.02f,2f);

	}
	
	public virtual EFFECT_Burn ApplyBurn(Character t , Character c, float dmg, int d){
		return ApplyBurn(t,c,dmg,d,null);
	}
	
	/// <summary>
	/// Strength is per-turn damage × duration, with damage floored at 1. An existing burn of at
	/// least equal strength is refreshed and null is returned. A weaker one is removed and
	/// replaced. Example: old 5×3=15 against new 4×3=12 refreshes the old burn, and new 6×3=18
	/// replaces it.
	/// </summary>
	public virtual EFFECT_Burn ApplyBurn(Character t , Character c, float dmg, int d, GameObject particleOverride ){
		
		if (!t) return null;
		if (!t.GetIsAlive()) return null;
		if (!c) return null;
		
		if (!(dmg>=1)) dmg=1;
		float burn = dmg*d;
		
		
		EFFECT_Burn[] oldBurns = t.gameObject.GetComponents<EFFECT_Burn>();
		foreach (EFFECT_Burn e in oldBurns){
			if (e && e.effectType == EffectType.Burn && e.internal_name=="BURN"){
				float oldBurn = e.amount * e.duration;
				
				//refresh old burn if new burn is not stronger! Otherwise, remove old effect and apply new one!
				if (burn <= oldBurn){
					e.RefreshDuration();
					return null;
				} else {
					e.RemoveEffect();
				}
			}
		}
		
		EFFECT_Burn newburn = t.gameObject.AddComponent<EFFECT_Burn>();
		newburn.internal_name = "BURN";
		newburn.effectType = EffectType.Burn;
		
		newburn.display_name = "Burn";
		newburn.elementType = ElementType.Fire;
		
		newburn.particleOverride = particleOverride;
		newburn.mobReference = this;
		
		newburn.Init(t,c,dmg,d);
		
		return newburn;
		
	}
	
	/// <summary>
	/// Tells the caster's components, then either adds one stack to the target's existing mutagen
	/// or creates a new one. A new one gets a fixed list of nine syndrome names and, for non-mobs
	/// only, a battle-icon particle.
	/// </summary>
	public virtual void ApplyMutagen(Character t , Character c){
		if (!t) return;
		if (!t.GetIsAlive()) return;
		if (!c) return;
		
		if (c) c.gameObject.SendMessage("SM_ApplyMutagen", t, SendMessageOptions.DontRequireReceiver);
		
		EFFECT_Mutagen oldMutation = t.gameObject.GetComponent<EFFECT_Mutagen>();
		if (oldMutation) {
			oldMutation.AddStackCount(1);
		} else {
			EFFECT_Mutagen newMutagen = t.gameObject.AddComponent<EFFECT_Mutagen>();
			newMutagen.AddStackCount(1);
			
			if (!mutagenParticleBattleIcon && !t.GetIsMob()) mutagenParticleBattleIcon = Resources.Load("Prefabs/EFX/Effects/Other/Generic_Mutagen_Particle_BattleIcon") as GameObject;

			if (!t.GetIsMob()) StartCoroutine(newMutagen.SpawnParticle(mutagenParticleBattleIcon, t.GetBattleIcon()));

			newMutagen.reference = this;

			newMutagen.syndromes.Add("TRAP_RADIATION");
			newMutagen.syndromes.Add("D_GIBB");
			newMutagen.syndromes.Add("D_MHULK");
			newMutagen.syndromes.Add("D_SHULK");
			newMutagen.syndromes.Add("D_LUNG");
			newMutagen.syndromes.Add("D_VESE");
			newMutagen.syndromes.Add("D_PYRK");
			newMutagen.syndromes.Add("D_LCKA");
			newMutagen.syndromes.Add("OP_WITHER_I");
			
			newMutagen.Init(t,c);
		}
		
	}
	
	public virtual void ApplyCorrupt(Character t , Character c){
		if (!t) return;
		if (!t.GetIsAlive()) return;
		if (!c) return;

		if (c) c.gameObject.SendMessage("SM_ApplyCorrupt", t, SendMessageOptions.DontRequireReceiver);

		EFFECT_Corrupt existCorrupt = t.gameObject.GetComponent<EFFECT_Corrupt>();
		if (existCorrupt) {
			// An existing corruption only has its duration refreshed to 5, and no second component
			// is added.
			existCorrupt.RefreshDuration(5);
		} else {
			
			EFFECT_Corrupt newCorrupt = t.gameObject.AddComponent<EFFECT_Corrupt>();

			if (!corruptParticle && t.GetIsMob()) corruptParticle = Resources.Load("Prefabs/EFX/Effects/Other/Generic_Corruption_Particle") as GameObject;
			if (t.GetIsMob() ) newCorrupt.SpawnParticle(corruptParticle);
			
			if (!corruptParticleBattleIcon && !t.GetIsMob()) corruptParticleBattleIcon = Resources.Load("Prefabs/EFX/Effects/Other/Generic_Corruption_Particle_BattleIcon") as GameObject;	
			if (!t.GetIsMob()) StartCoroutine(newCorrupt.SpawnParticle(corruptParticleBattleIcon, t.GetBattleIcon()));
			
			newCorrupt.Init(t, c);
		}
		
	}
	
	/// <summary>
	/// Unlike the other effects, this one works without a caster, and the notification is then
	/// skipped. Old blinds are merged into one. The loss is summed and capped at -50, and the
	/// stacks are capped at 10 before adding one.
	/// </summary>
	public virtual void ApplyBlind(Character t , Character c){
		if (!t)return;
		if (!t.GetIsAlive())return;
		
		int accuracyLoss = -blindAmount;
		int totalStacks = 0;
		
		
		int shortestDuration = blindDuration;
		
		EFFECT_ModHitChance[] oldBlinds = t.gameObject.GetComponents<EFFECT_ModHitChance>();
		foreach (EFFECT_ModHitChance e in oldBlinds){
			if (e && e.effectType == EffectType.Blind){
				accuracyLoss += (int)e.amount;
				totalStacks += e.GetStackCount();
				// The merged blind keeps the shortest remaining duration, so stacking never
				// extends it. An old blind with 2 turns left and a new one with 3 gives 2.
				if (e.duration < shortestDuration) shortestDuration = e.duration;
				e.RemoveEffect();
			}
		}
		
		if (accuracyLoss < -50) accuracyLoss = -50;
		if (totalStacks>10) totalStacks=10; 

		if (c) c.gameObject.SendMessage("SM_ApplyBlind", t, SendMessageOptions.DontRequireReceiver);
		
		EFFECT_ModHitChance blind = t.gameObject.AddComponent<EFFECT_ModHitChance>();
		blind.SetStackCount(totalStacks+1);
		
		blind.internal_name = "BLIND";
		blind.effectType = EffectType.Blind;
		
		blind.display_name = "Blind " + TextFormatter.IntToNumeral( blind.GetStackCount() );
		
		blind.display_description = "Hit chance decreased " + Mathf.Abs(accuracyLoss) + "%.\nBlind can stack to reduce hit chance by up to 50%.";
		
		blind.Init(t,c,accuracyLoss, shortestDuration);

		//NON CHARACTER EFFECT VFX - BLIND
		if (t.GetIsMob()) blind.SpawnParticle(Resources.Load("Prefabs/EFX/Effects/Other/Generic_BlindEffectParticle") as GameObject,blind.FindBone("Eye").transform);
		else StartCoroutine(blind.SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Other/Generic_BlindEffectParticle_BattleIcon"), t.GetBattleIcon()));

	}
	
	/// <summary>
	/// True for any burn component of Burn type on a living target, whatever its internal name.
	/// </summary>
	public virtual bool HasBurn(Character t){
		
		if (!t) return false;
		if (!t.GetIsAlive()) return false;
		
		EFFECT_Burn[] oldBurns = t.gameObject.GetComponents<EFFECT_Burn>();
		foreach (EFFECT_Burn e in oldBurns){
			if (e && e.effectType == EffectType.Burn){
				return true;
			}
		}
		
		return false;
		
	}

	/// <summary>
	/// Empty virtual members that subclasses override. Awake and Update share names with Unity
	/// messages, so a subclass override receives those calls.
	/// </summary>
	public virtual void ApplyEffect(Character target) {}
	public virtual void AttachCone() {}
	public virtual void AttachItem() {}
	public virtual void AttackEvent() {}
	public virtual void Awake() {}
	public virtual void BarrageGather() {}
	public virtual void BarrageShootLeft() {}
	public virtual void BarrageShootRight() {}
	public virtual void CastEvent() {}
	public virtual void DoAttackParticle(bool isHit) {}
	public virtual void DoBrush() {}
	public virtual void DoCastEffect() {}
	public virtual void DoEyeBeamEffect() {}
	public virtual void DoEyeCharge(int numFlag) {}
	public virtual void DoEyeShieldEffect() {}
	public virtual IEnumerator DoMeleeSwipeEffect() { yield break; }
	public virtual void DoShoot(GameObject spawn) {}
	public virtual void DoShootEffect() {}
	public virtual void FinishAttack() {}
	public virtual void GatherEvent() {}
	public virtual void LaserShot(GameObject spawn) {}
	public virtual void MeleeAttack() {}
	public virtual IEnumerator MeleeEvent() { yield break; }
	public virtual void MistSpray() {}
	public virtual void SM_ActivateGrenadeLauncher() {}
	public virtual void SM_Died() {}
	public virtual void SM_EvieFaint() {}
	public virtual void SM_FidoDied() {}
	public virtual void SM_MasterDied() {}
	public virtual void SM_ScientistDied() {}
	public virtual IEnumerator SM_ShoutComplete() { yield break; }
	public virtual IEnumerator SM_ShroomExplode() { yield break; }
	public virtual void SM_SlerpControlComplete(SlerpControl s) {}
	public virtual void SM_SpotDied() {}
	public virtual void SM_Stunned() {}
	public virtual void SM_ZeroDied() {}
	public virtual void ShieldEvent() {}
	public virtual void ShootEvent() {}
	public virtual void StartSpew() {}
	public virtual void StopSpew() {}
	public virtual void ThrowCone() {}
	public virtual void ThrowItem() {}
	public virtual void Update() {}

}
