/*
 * Base component for combat effects on a character's GameObject. Subclasses override the Init
 * overloads and the many empty hooks; the base supplies the turn countdown in EffectUpdate,
 * removal through RemoveEffect, Purge and Cleanse rules, a one-time combat-log line and sound on
 * the first Start, and particle spawning. Start does nothing unless combat is running. OnDestroy
 * undoes what the effect set up: it fades or destroys the particle, refreshes both characters'
 * battle icons and negates registered ScaleOverTime entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Effect : MonoBehaviour {

	/// <summary>
	/// Read by SM_Init: when set and the component is enabled, the effect initializes itself on its
	/// own character with initAmountFloat if nonzero, else initAmountInt if nonzero, for
	/// initDuration turns; a non-empty initName then replaces display_name.
	/// </summary>
	public bool initOnCombatStart;
	public string initName = "";
	public float initAmountFloat;
	public int initAmountInt;
	public int initDuration;
	/// <summary>
	/// Guards SM_Init so its body runs at most once per component.
	/// </summary>
	private bool initiatedEffect;
	
	//the target should point to the character containing this effect
	public Character target;
	//the caster should point to the character casting the spell
	public Character caster;
	
	public float amount;
	/// <summary>
	/// Turns left; EffectUpdate counts it down and ModDuration keeps it at zero or above.
	/// </summary>
	public int duration;
	/// <summary>
	/// Set by RemoveEffect before Destroy, so OnDisable, which Unity calls during destruction,
	/// leaves the particle active for CleanParticle to fade.
	/// </summary>
	protected bool removed;
	
	//how often the effect will be reapplied
	[HideInInspector]
	public int refreshChance;
	//how much to refresh duration by
	[HideInInspector]
	public int refreshDuration;

	//colorless
	public string display_name = "";
	//colorless
	[HideInInspector]
	public string display_nameShort = "";
	//colorless - not to display on UI
	public string internal_name = "";
	//colorless
	[HideInInspector]
	public int display_duration;
	/// <summary>
	/// RefreshDescription rebuilds this from origDescription plus a turn count.
	/// </summary>
	public string display_description = "";
	/// <summary>
	/// Base text without the turn count; if it stays empty, a rebuilt description holds only the
	/// turn count.
	/// </summary>
	protected string origDescription = "";
	[HideInInspector]
	public Sprite display_icon;
	/// <summary>
	/// Hidden effects skip icon updates and log lines in Start, do not count down in EffectUpdate
	/// and show no turn count.
	/// </summary>
	public bool isHidden;
	public bool isBuff;
	public bool isDebuff;
	public bool showAsDebuff;
	public bool showAsBuff;
	/// <summary>
	/// Limits the sound, the BuffGained/DebuffGained notices and the log line to the first
	/// in-combat Start of a visible effect.
	/// </summary>
	private bool firstStart;
	/// <summary>
	/// Syndromes ignore RemoveEffect, Purge and Cleanse; ClearSyndrome destroys them directly.
	/// </summary>
	public bool isSyndrome;
	public ElementType elementType = ElementType.Physical;
	public EffectType effectType = EffectType.None;
	
	[HideInInspector]
	public float Resist_Energy;
	[HideInInspector]
	public float Resist_Fire;
	[HideInInspector]
	public float Resist_Cryo;
	[HideInInspector]
	public float Resist_Chemical;
	[HideInInspector]
	public float Resist_Nanite;
	[HideInInspector]
	public float Resist_Void;
	[HideInInspector]
	public float Resist_Corruption;
	[HideInInspector]
	public float Resist_Security;
	[HideInInspector]
	public float Resist_Deception;
	/// <summary>
	/// Persistent effects do not count down in EffectUpdate and show no turn count.
	/// </summary>
	public bool isPersistent;
	[HideInInspector]
	public bool isVirus;
	
	protected float _attackDelay;

	/// <summary>
	/// Returned by EffectUpdate every turn.
	/// </summary>
	public float _effectDelay;
	public GameObject spawnedParticle;
	/// <summary>
	/// When true, SpawnParticle(GameObject, Transform) makes the particle track the given transform
	/// through FollowTransform.
	/// </summary>
	protected bool doParticleFollow = true;
	[HideInInspector]
	public bool OnDestroy_destroyParticle = true;
	
	//how much health this effect restores/takes away
	[HideInInspector]
	public float effectAmount;
	[HideInInspector]
	public int effectStack;
	
	/// <summary>
	/// Fetched lazily by Start and CleanParticle.
	/// </summary>
	protected CombatManager combatManager;
	
	protected MusicPlayer MP;

	/// <summary>
	/// Filled by AddScaleOverTime; OnDestroy calls Negate on each entry that still exists.
	/// </summary>
	private List<ScaleOverTime> scaleOverTime = new List<ScaleOverTime>();
	
	/// <summary>
	/// Compared with stackTrigger by CheckStackTrigger.
	/// </summary>
	protected int stackCounter;
	
	
	
	//used with stacking effects.  the trigger point once the stackCounter hits this, something happens
	private int stackTrigger;

	public virtual void PlaySound(String s)
	{
		PlaySound(s, null);
	}

	/// <summary>
	/// Plays an FMOD event by name, positioned at c when given, otherwise as a plain sound; null or
	/// empty names and a missing MusicPlayer do nothing.
	/// </summary>
	public virtual void PlaySound(String s, Character c)
	{
		if( string.IsNullOrEmpty(s) ) return;
		if (s == string.Empty) return;

		if (!MP)
			MP = MusicPlayer.GetInstance();
		if (MP)
		{
			if (c)
			{
				MP.PlayPositionalFMODEvent(s, c);
			}
			else
			{
				MP.PlaySound(s);
			}
		}
	}

	public virtual void AddScaleOverTime(ScaleOverTime s)
	{
		scaleOverTime.Add(s);
	}
	
	/// <summary>
	/// After the first call every later call returns at once, even when the first did nothing
	/// because initOnCombatStart was false or the component was disabled.
	/// </summary>
	public virtual void SM_Init() {
		if( initiatedEffect )
			return;
		initiatedEffect = true;
		if( initOnCombatStart && enabled == true ) {
			target = gameObject.GetComponent<Character>();
			// The float amount wins when both are set; when both are zero no Init overload is
			// called.
			if( initAmountFloat != 0 )
				Init(target, target, initAmountFloat, initDuration);
			else if( initAmountInt != 0 )
				Init(target, target, initAmountInt, initDuration);
			if( initName != string.Empty )
				display_name = initName;
		}
	}
	
	/// <summary>
	/// Example: duration 2 with i = -5 gives -3, clamped to 0. Clamping does not remove the effect,
	/// and base EffectUpdate only counts down positive durations.
	/// </summary>
	public virtual void ModDuration(int i) {
		duration += i;
		if( duration < 0 )
			duration = 0;
	}
	
	/// <summary>
	/// refreshChance is a percent: Random.Range(1,101) yields 1 to 100, so 25 succeeds on rolls 1
	/// to 25 and adds refreshDuration to duration; 0 or less never refreshes, 100 or more always
	/// does.
	/// </summary>
	protected virtual bool RefreshCheck() {
		if( refreshChance > 0 ) {
			if( (UnityEngine.Random.Range (1,101)) <= refreshChance ) {
				duration += refreshDuration;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Example: origDescription "Burns." with duration 3 gives "Burns. 3 turn duration."; hidden,
	/// persistent or expired effects get the base text alone.
	/// </summary>
	protected virtual void RefreshDescription() {
		display_description = origDescription;
		if( isHidden == false && isPersistent == false && duration > 0)
			display_description += " " + duration + " turn duration.";
	}
	
	public virtual int GetDuration() {
	return duration;
	}

	/// <summary>
	/// Physical, Meta and Null give an empty string; every other element gives its enum name.
	/// </summary>
	public virtual string GetElementText()
	{
		if (elementType != ElementType.Physical && elementType != ElementType.Meta && elementType != ElementType.Null)
			return elementType.ToString();
		return string.Empty;
	}
	
	
	public virtual void AddStackCount(int i) {
		stackCounter += i;
	}
	
	public virtual void SetStackCount(int i) {
		stackCounter = i;
	}
	
	public virtual int GetStackCount() {
	return stackCounter;
	}
	
	public virtual void SetStackTrigger(int i) {
		stackTrigger = i;
	}
	
	public virtual int GetStackTrigger() {
	return stackTrigger;
	}
	
	/// <summary>
	/// True once stackCounter reaches stackTrigger; with both still at zero it is already true.
	/// </summary>
	public virtual bool CheckStackTrigger() {
	return (stackCounter >= stackTrigger) ? true : false;
	}
	
	public virtual float ContinueTurn() {
	return 0;
	}
	
	/// <summary>
	/// Writes a tab-indented Misc line starting with the character's colored name; a null character
	/// writes nothing.
	/// </summary>
	public virtual void ShowCombatLog(Character t, string message) {
		if( !t )
			return;
		
		var colorAdded = GetCharacterCombatLogString(t);
		
		CombatLog.Log( "\t" + colorAdded + " " + message, CombatLogType.Misc );
	}
	
	/// <summary>
	/// Mobs get red rich-text tags and all others blue; a null character gives an empty string.
	/// </summary>
	public virtual string GetCharacterCombatLogString( Character t )
	{
		string colorAdded = string.Empty;
		if( !t )
			return colorAdded;
		colorAdded = t.GetName();
		if (t.GetIsMob())
			colorAdded = "<color=#D03536>" + colorAdded + "</color>";
		else
			colorAdded = "<color=#72caee>" + colorAdded + "</color>";
		return colorAdded;
	}
	
	/// <summary>
	/// Without a CombatManager, or outside combat, nothing below runs, including the first-start
	/// logging.
	/// </summary>
	public virtual void Start() {
		if( !combatManager )
			combatManager = CombatManager.GetInstance();
		if( combatManager ) {
			if( combatManager.GetIsInCombat() == false )
				return;
		}
		else
			return;
		
		// Uses SendMessage so any component on a living target may react to a virus; a missing
		// receiver is not an error.
		if( isVirus == true && target && target.GetIsAlive() )
			target.gameObject.SendMessage("SM_VirusApplied", this, SendMessageOptions.DontRequireReceiver);
		
		if( !isHidden ) {
			// The short name falls back to the full name.
			if( display_nameShort == string.Empty )
				display_nameShort = display_name;
			if( target && target._battleIconScript )
				target._battleIconScript.UpdateEffects();
			if( caster && caster._battleIconScript )
				caster._battleIconScript.UpdateEffects();
			if( !firstStart ) {
				firstStart = true;
				// firstStart is already set, so an effect first started before mobs are placed
				// never plays this sound or sends these notices.
				if( isBuff == true && combatManager.GetMobsPlaced() == true ) {
					PlaySound("event:/combat/general/apply_buff", target);
					// Notifies every other Effect on this GameObject through BuffGained, skipping
					// this one.
					Effect[] myEffects = gameObject.GetComponents<Effect>();
					for (int i = 0, iMax = myEffects.Length; i < iMax; i++) {
						if( myEffects[i] != null )
							if( myEffects[i] != this)
								myEffects[i].BuffGained( this );
					}
				}
				if( isDebuff == true && combatManager.GetMobsPlaced() == true ) {
					PlaySound("event:/combat/general/apply_debuff", target);
					Effect[] myEffects = gameObject.GetComponents<Effect>();
					for (int i = 0, iMax = myEffects.Length; i < iMax; i++) {
						if( myEffects[i] != null )
							if( myEffects[i] != this)
								myEffects[i].DebuffGained( this );
					}
				}
				if( target ) {
					// Unnamed effects and the armor effect are never logged. Later branches
					// overwrite toLog, so a stun that is also a debuff logs the Stunned line.
					if( display_name != string.Empty && internal_name != "Armored") {
						var toLog = string.Empty;
						var hasPrinted = false;
						if( isBuff || showAsBuff ) {
							if( target.GetIsMob() ) {
								toLog = "\t<color=#D03536>" + target.GetName();
							}
							else {
								toLog = "\t<color=#72caee>" + target.GetName();
							}
							toLog += "</color> is buffed by <color=#34fe57>" + display_name + "</color>.";
							hasPrinted = true;
						}
						if( isDebuff || showAsDebuff ) {
							if( target.GetIsMob() ) {
								toLog = "\t<color=#D03536>" + target.GetName();
							}
							else {
								toLog = "\t<color=#72caee>" + target.GetName();
							}
							toLog += "</color> is debuffed by <color=#fe3441>" + display_name + "</color>.";
							hasPrinted = true;
						}
						if( internal_name == "Stun" ) {
							if( target.GetIsMob() ) {
								toLog = "\t<color=#D03536>" + target.GetName();
							}
							else {
								toLog = "\t<color=#72caee>" + target.GetName();
							}
							toLog += "</color> is <color=#feaf35>Stunned</color>!";
							hasPrinted = true;
						}
						// Neither buff, debuff nor stun: a plain "gains" line.
						if( hasPrinted == false ) {
							if( target.GetIsMob() ) {
								toLog = "\t<color=#D03536>" + target.GetName();
							}
							else {
								toLog = "\t<color=#72caee>" + target.GetName();
							}
							toLog += "</color> gains " + display_name + ".";
							hasPrinted = true;
						}
						if( toLog != string.Empty )
							CombatLog.Log(toLog, CombatLogType.Null);
					}
					target.UpdateTab();
				}
			}
		}
		
		
		// Runs on every in-combat Start, hidden or not, not only the first, and reaches every
		// component on the target's GameObject.
		if( isDebuff && target )
			target.gameObject.SendMessage("SM_IncomingDebuff", this, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void SM_IncomingDebuff( Effect effect ) {
	
	}
	
	public virtual void RareSelected( EnemyMod e ) {
	
	}
	
	/// <summary>
	/// Example: duration 1 becomes 0 and the effect is removed. Durations already at 0, and
	/// persistent or hidden effects, are left alone. _effectDelay is returned either way.
	/// </summary>
	public virtual float EffectUpdate() {
		if( duration > 0 && !isPersistent && !isHidden ) {
			duration--;
			if( duration <= 0 ) {
				RemoveEffect();
			}
		}
		return _effectDelay;
	}
	
	/// <summary>
	/// Removes any non-syndrome effect, buffs included, unlike Cleanse.
	/// </summary>
	public virtual void Purge() {
		if( isSyndrome )
			return;
		RemoveEffect();
	}
	
	public virtual bool Cleanse() {
		return Cleanse(string.Empty);
	}
	
	/// <summary>
	/// Only debuffs and stuns qualify. The target records the effect type before removal, and a log
	/// line follows if the target lives. Returns true for every qualifying effect, even when no
	/// line is logged.
	/// </summary>
	public virtual bool Cleanse( string cleansedBy ) {
		if( isSyndrome == true )
			return false;
		if( isDebuff || effectType == EffectType.Stun ) {
			if( target )
				target.lastCleanseEffectType = effectType;
			RemoveEffect();
			// display_name is still readable here because Unity's Destroy takes effect only after
			// the current frame's update.
			if( target && target.GetIsAlive() ) {
				string tempStr = string.Empty;
				if( target.GetIsMob() ) {
					tempStr = "\t<color=#D03536>" + target.GetName();
				}
				else {
					tempStr = "\t<color=#72caee>" + target.GetName();
				}
				
				if( cleansedBy == string.Empty )
					tempStr += "</color> is cleansed of <color=#fe3441>" + display_name + "</color>!";
				else
					tempStr += "</color> is cleansed of <color=#fe3441>" + display_name + "</color> by " + cleansedBy + "!";
				
				CombatLog.Log(tempStr, CombatLogType.Null);
				target.UpdateTab();
			}
			return true;
		}
		return false;
	}
	
	public virtual void ClearSyndrome() {
		Destroy(this);
	}
	
	/// <summary>
	/// The Init overloads are empty in the base; SM_Init calls the (int, int) or (float, int) form
	/// with the effect's own character as both target and caster.
	/// </summary>
	public virtual void Init(Character t, Character c, int amo, int dur) {
	
	}
	
	public virtual void Init(Character t, Character c, float amo, int dur) {
	
	}
	
	public virtual void Init(Character t, Character c, int amo) {
	
	}
	
	public virtual void Init(Character t, Character c, float amo, float amount, int dur) {
	
	}
	
	public virtual void Init() {}
	public virtual void Init(Character t, Character c) {}
	public virtual void Init(Character t, Character c, int amo, int dur, Ability a) {}
	public virtual void Init(Character t, int amo) {}
	
	/// <summary>
	/// Syndromes are left in place; otherwise the component is destroyed, which runs OnDestroy's
	/// cleanup.
	/// </summary>
	public virtual void RemoveEffect() {
		if( isSyndrome == true )
			return;
		removed = true;
		Destroy(this);
	}
	
	/// <summary>
	/// Only the six elemental resistances are summed by type; Corruption, Security, Deception and
	/// every other type give 0.
	/// </summary>
	public virtual float GetResistance(ElementType type) {
		float tempResist = 0;
		switch( type ) {
			case ElementType.Energy:
				tempResist += Resist_Energy;
			break;
			case ElementType.Fire:
				tempResist += Resist_Fire;
			break;
			case ElementType.Cryo:
				tempResist += Resist_Cryo;
			break;
			case ElementType.Chemical:
				tempResist += Resist_Chemical;
			break;
			case ElementType.Nanite:
				tempResist += Resist_Nanite;
			break;
			case ElementType.Void:
				tempResist += Resist_Void;
			break;
		}
		return tempResist;
	}
	
	public virtual void UsedAbility(ElementType abilType) {
		
	}
	
	
	public virtual void ReceivedHeal(int a) {
		
	}
	
	public virtual void TookDamage(float d, ElementType e) {
	
	}
	
	public virtual void BuffGained(Effect e) {
	
	}
	
	public virtual void DebuffGained(Effect e) {
	
	}
	
	public virtual bool TargetedForTaunt(EFFECT_Taunt e) {
		return true;
	}
	
	/// <summary>
	/// Only an effect that is itself an EFFECT_Taunt removes itself; other effects ignore the
	/// incoming taunt.
	/// </summary>
	public virtual void IncomingTaunt(EFFECT_Taunt e) {
		if( this as EFFECT_Taunt )
			RemoveEffect();
	}
	
	/// <summary>
	/// Base hooks return 0 or null; subclasses override them to give their own value.
	/// </summary>
	public virtual float CritCheck( Character target, Character caster ) {
		return 0;
	}
	
	public virtual float CritDamageCheck( Character t, Character c ) {
		return 0;
	}
	
	public virtual int IncomingStun(EFFECT_Stun e) {
		return 0;
	}
	
	public virtual void IncomingBurn( EFFECT_Burn e ) {
	
	}
	
	public virtual int IncomingFear(EFFECT_Fear f) {
	return 0;
	}
	
	public virtual int IncomingDaze(int amount) {
	return 0;
	}
	
	public virtual float IncomingAttack(Character attacker, float amount, ElementType type) {
	return 0;
	}
	
	public virtual float ExecutingAttack(Character victim, float amount) {
		return 0;
	}
	
	public virtual float ExecutingAttackDelay( Character victim, float amount ) {
		return 0;
	}
	
	public virtual float PreDamageDelay( Character attacker ) {
		return 0;
	}
	
	public virtual int IncomingDeath(Character c) {
	return 0;
	}
	
	public virtual Character TargetedForAttack(Character attacker) {
	return null;
	}
	
	public virtual int HitCheckOn(Character t, Character c) {
	return 0;
	}
	
	public virtual Character TargetForAttack(Character t) {
	return null;
	}
	
	public virtual void GenerateThreat(Character t, int a, Character m) {
	
	}

	/// <summary>
	/// Base effects remove themselves when the target dies.
	/// </summary>
	public virtual void TargetDied(Character t) {
		RemoveEffect();
	}

	/// <summary>
	/// Parents the particle to the icon with zeroed local position and unit scale, then activates
	/// it one frame later. For non-mob characters it then tracks the icon's hit-effect transform.
	/// </summary>
	public virtual IEnumerator SpawnParticle(GameObject particle, BattleIcon bI)
	{
		if (bI && particle)
		{
			spawnedParticle = Instantiate(particle, bI.gameObject.transform.position, Quaternion.identity);
			spawnedParticle.transform.parent = bI.transform;
			spawnedParticle.transform.localPosition = Vector3.zero;
			spawnedParticle.transform.localScale = Vector3.one;
			yield return null;
			spawnedParticle.SetActive(true);
			if (bI.GetCharacter() && bI.GetCharacter().GetIsMob() == false)
			{
				var fT = spawnedParticle.GetComponent<FollowTransform>();
				if (fT)
					fT.targetTransform = bI.myHitFx.transform;
			}
		}
	}
	
	public virtual void OnEnable() {
		if( spawnedParticle )
			spawnedParticle.SetActive(true);
	}
	
	public virtual void OnDisable() {
		if( spawnedParticle && !removed )
			spawnedParticle.SetActive(false);
	}
	
	/// <summary>
	/// Picks the anchor from the first matching case: player tab, mob hit-effect transform or NPC
	/// battle icon. Missing or dead targets, or a missing anchor, spawn nothing.
	/// </summary>
	public virtual void SpawnParticle(GameObject particle, Character tar) {
		if(!particle)
			return;
		if(!tar)
			return;
		if(tar.GetIsAlive() == false)
			return;
		if( tar ) {
			if( tar.GetIsPlayer() && tar.GetTab() )
				StartCoroutine(SpawnParticle(particle, tar.GetTab()));
			else if( tar.GetIsMob() && tar.myHitFx )
				SpawnParticle(particle, tar.myHitFx.transform);
			else if( tar.GetIsNpc() && tar.GetBattleIcon() )
				StartCoroutine(SpawnParticle(particle, tar.GetBattleIcon()));
		}
	}
	
	/// <summary>
	/// Destroys any earlier particle before spawning at trans under the battle box, so each effect
	/// keeps at most one. Needs a Character on this GameObject and a CombatManager instance.
	/// </summary>
	public virtual void SpawnParticle(GameObject particle, Transform trans) {
		if( !particle ) {
			Debug.Log("SpawnParticle on " + this + " - no particle defined");
			return;
		}
		if( !trans ) {
			Debug.Log("SpawnParticle on " + this + " - no follow transform defined");
			return;
		}
		var tempC = gameObject.GetComponent<Character>();
		if( !tempC )
			return;
		if( spawnedParticle )
			Destroy(spawnedParticle);
		spawnedParticle = Instantiate(particle, trans.position, Quaternion.identity);
		spawnedParticle.transform.parent = CombatManager.GetInstance().BattleBox.transform;
		if( doParticleFollow == true ) {
			var fT = spawnedParticle.GetComponent<FollowTransform>();
			if (!fT)
				fT = spawnedParticle.AddComponent<FollowTransform>();
			fT.targetTransform = trans;
		}
	}
	
	//this version of spawnparticle parents to the tab not the transform attached to the character
	public virtual IEnumerator SpawnParticle(GameObject particle, CharacterTab tab) {
		// Activation waits one frame after parenting, as in the BattleIcon form.
		if( tab && particle ) {
			spawnedParticle = Instantiate( particle, tab.transform.position, Quaternion.identity );
			spawnedParticle.transform.parent = tab.transform;
			spawnedParticle.transform.localPosition = Vector3.zero;
			spawnedParticle.transform.localScale = Vector3.one;
			yield return null;
			spawnedParticle.SetActive(true);
		}
	}
	
	/// <summary>
	/// Anchors to this character's hit-effect transform; without a Character nothing spawns.
	/// </summary>
	public virtual void SpawnParticle(GameObject particle) {
		if( this && gameObject ) {
			var tempC = gameObject.GetComponent<Character>();
			if( tempC )
				SpawnParticle(particle, tempC.myHitFx.transform);
		}
	}
	
	/// <summary>
	/// FindBone falls back to the hit-effect object when no child has that name.
	/// </summary>
	public virtual void SpawnParticle(GameObject particle, string boneName) {
		var tempGO = FindBone(boneName);
		SpawnParticle( particle, tempGO.transform );
	}
	
	/// <summary>
	/// Loads a prefab by Resources path; nothing spawns unless it loads as a GameObject.
	/// </summary>
	public virtual void SpawnParticle(string s) {
		var tempGO = Resources.Load(s) as GameObject;
		if( tempGO )
			SpawnParticle(tempGO);
	}

	/// <summary>
	/// Returns the first Transform in GetComponentsInChildren order with that name, this object
	/// included, else the Character's hit-effect object.
	/// </summary>
	public virtual GameObject FindBone(string findName) {
		GameObject foundObj = null;
		Component[] compObj = null;
		compObj = GetComponentsInChildren(typeof (Transform));
		foreach(Transform child in compObj) {
			if (child.name == findName) {
				foundObj = child.gameObject;
				break;
			}
		}
		if (!foundObj) {
			foundObj = gameObject.GetComponent<Character>().myHitFx;
		}
		return foundObj ? foundObj : null;
	}
	
	/// <summary>
	/// All cleanup is skipped while leaving a mission or quitting.
	/// </summary>
	public virtual void OnDestroy() {
		if( typeof(Game) != null )
			if( Game.IsLeavingMission == true || Game.IsQuitting == true )
				return;
		
		CleanParticle();
		
		if( target && target._battleIconScript )
			target._battleIconScript.UpdateEffects();
		if( caster && caster._battleIconScript )
			caster._battleIconScript.UpdateEffects();

		if (scaleOverTime != null && scaleOverTime.Count > 0)
		{
			ScaleOverTime tempScale;
			foreach (ScaleOverTime item in scaleOverTime)
			{
				tempScale = item;
				if (tempScale)
				{
					tempScale.Negate();
				}
			}
		}
	}
	
	public virtual GameObject GetSpawnedParticle() {
		return spawnedParticle;
	}
	
	/// <summary>
	/// Acts only when OnDestroy_destroyParticle is set. Without a CombatManager the particle is
	/// destroyed at once. With one, it moves under the battle box and its particle and light faders
	/// are enabled so it fades out. It is destroyed at once only when it holds no
	/// FX_ParticleFader_C.
	/// </summary>
	public virtual void CleanParticle() {
		if( spawnedParticle && OnDestroy_destroyParticle && spawnedParticle ) {
			if( !combatManager )
				combatManager = CombatManager.GetInstance();

			if( !combatManager ) {
				Destroy( spawnedParticle );
			}
			else {
				spawnedParticle.transform.SetParent( combatManager.GetBattleBox().transform );

				var compObj1 = spawnedParticle.GetComponentsInChildren<FX_ParticleFader_C>(true);
				for (int i = 0, iMax = compObj1.Length; i < iMax; i++)
					if (compObj1[i])
						compObj1[i].enabled = true;
				var compObj2 = spawnedParticle.GetComponentsInChildren<FX_LightFader_C>(true);
				for (int i = 0, iMax = compObj2.Length; i < iMax; i++)
					if (compObj2[i])
						compObj2[i].enabled = true;
				if( compObj1.Length == 0 )//if FX_ParticleFader is triggered to self-destruct then it will destroy its own parent
					Destroy(spawnedParticle);
			}
		}
	}
	
	public virtual  void Reinfect() {
		if( !target )
			return;
		if(target.GetIsAlive()) {
			return;
		}
	}

	/// <summary>
	/// Empty hooks for subclasses to override; the base does nothing when they are called.
	/// </summary>
	public virtual void ApplyBuff(int e) {}
	public virtual void ClearEffect() {}
	public virtual void Consumed() {}
	public virtual void CreateParticle() {}
	public virtual void CreateParticleEffect() {}
	public virtual void DestroyEffect() {}
	public virtual void DestroyParticle() {}
	public virtual void Explode() {}
	public virtual void LoseStack() {}
	public virtual void Malfunction_ModAccuracy(float a) {}
	public virtual void Malfunction_ModCrit(float a) {}
	public virtual void Malfunction_ModDamage(float a) {}
	public virtual void Malfunction_ModDamageTaken(float a) {}
	public virtual void Malfunction_ModDodge(float a) {}
	public virtual void Malfunction_ModTuCost(int a) {}
	public virtual void Malfunction_Set_Flag(string s, bool a) {}
	public virtual void Refresh() {}
	public virtual void RefreshDuration(int d) {}
	public virtual void SM_AbilityUse(Ability action) {}
	public virtual void SM_ApplyBlind(Character t) {}
	public virtual void SM_ApplyCorrupt(Character t) {}
	public virtual void SM_ApplyVulnerable(Character t) {}
	public virtual void SM_Attacked(Character attacker) {}
	public virtual void SM_CausedDamage(float d) {}
	public virtual void SM_CausedHealthDamage(int healthDamage) {}
	public virtual void SM_CombatOver() {}
	public virtual void SM_CriticalDamage(Character critter) {}
	public virtual void SM_Dodge(Character attacker) {}
	public virtual void SM_EffectLateUpdate() {}
	public virtual void SM_EndTurn() {}
	public virtual void SM_Inflict_Burn(Character c) {}
	public virtual void SM_Missed(Character a) {}
	public virtual void SM_SoldierTaunt() {}
	public virtual void SM_TookDamage(float d) {}
	public virtual void SM_TookDamage(int amount) {}
	public virtual void SM_WasCritBy(Character attacker) {}
	public virtual void Shutdown() {}
	public virtual void Stack() {}
	public virtual void Update() {}
	public virtual void UpdateMeter() {}
}
