/*
 * Base behaviour for a room trap: it holds a category and a state, damages or heals the selected
 * party, and reports its state for saving. Both damage methods follow one path. They filter the
 * party to living members, fetch the screen-effects controller if needed and show a screen flash
 * for the category. They then work out damage from the cached difficulty plus levelAdjust, play a
 * category sound, apply elemental damage and finish with the party-wipe check. Subclasses override
 * the empty SM_ and Unity hooks for their behaviour. Start must run before any damage call,
 * because it caches the PlayerMain script that the damage path calls last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FMOD.Studio;

[System.Serializable]
public class Trap : MonoBehaviour {

	// PUBLIC VARS

	public TrapType Category;
	public TrapState State = TrapState.Active;
	public Room myRoom;

	// This is used by Traps within a room,
	// and is used to track active/inactive state at anytime.
	// When a Room is spawned, only active traps get spawned.
	public bool trapOn;
	public bool doUpdate = true;

	float damageMin;
	float damageMax;
	/// <summary>
	/// A value of -1 or below means "not yet computed": the first damage or heal call fills it from
	/// mission plus game difficulty, clamped to 0, and keeps it. An inspector value of 0 or more
	/// skips that lookup.
	/// </summary>
	public int difficultyMod = -1;
	/// <summary>
	/// Added to difficultyMod before the damage lookup, e.g. difficultyMod 3 with levelAdjust -1
	/// looks up level 2.
	/// </summary>
	public int levelAdjust = 0;

	protected PlayerMain playerMainScript;
	/// <summary>
	/// Fetched lazily by the damage methods; DoDamageScreenByType dereferences it without a check.
	/// </summary>
	UI_CamEffectsController ScreenDamageIndicator;
	public bool useDamageNodes = false;
	public bool useAllRoomNodes = false;
	public List<NavNode> damageNodes = new List<NavNode>();
	public ContextualCursor contextCursor = null;
	public EventTrigger disarm_eventTrigger = null;
	/// <summary>
	/// Distance in world units used by PlayerIsWithinReach and copied to the cursor's ContextRange
	/// in UpdateCursor.
	/// </summary>
	public float disarm_range = 100;
	public bool isActive;

	// AUDIO
	public string FMOD_triggerSound = string.Empty;
	public string FMOD_damageSound = string.Empty;
	public string FMOD_disarmSound = string.Empty;
	public string FMOD_idleOnSound = string.Empty;
	protected EventInstance FMODevent;
	protected MusicPlayer MP;

	/// <summary>
	/// Set by LoadFrom; nothing in this class clears it.
	/// </summary>
	protected bool isLoadingTrap = false;

	protected PlayerInfo PI;
	protected PlayerControl PC;

	/// <summary>
	/// Registers with the map object only if one exists when the component is constructed;
	/// otherwise no registration happens.
	/// </summary>
	public Trap () {
		if (Game.GetMapFoo ()) {
			Game.GetMapFoo ().RegisterComponent (this, "Trap");
		} 
	}

	/// <summary>
	/// Set in the inspector; Unity stores enums by integer value, so inserting members shifts the
	/// category of existing traps.
	/// </summary>
	public enum TrapType { Laser, Electric, Nanite, Turret, Gas, Vent, SpawnMob, CameraGun, CameraRad, Physical, Fire, Cryo };
	/// <summary>
	/// Serialize saves State as its integer value, so this member order must stay fixed for saved
	/// data to keep its meaning.
	/// </summary>
	public enum TrapState { Active, Inactive, Destroyed, Hacked, Triggered };

	/// <summary>
	/// Example: a trap that is off but Triggered is saved; one that is off and Inactive is skipped.
	/// </summary>
	public virtual bool ValidForSave ()
	{
		if (trapOn == true || State == TrapState.Triggered || State == TrapState.Destroyed) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// The base version only raises the flag and ignores data; overrides apply the saved values.
	/// </summary>
	public virtual void LoadFrom (TrapData data)
	{
		isLoadingTrap = true;
	}
		
	/// <summary>
	/// Each reference is looked up only when unset, so values assigned earlier are kept. A
	/// GameObject named "PlayerMain" must exist, or the GetComponent call throws.
	/// </summary>
	public virtual void Start () {
		if (!PI) {
			PI = Game.GetPlayerInfo ();
		}

		if (!MP) {
			MP = MusicPlayer.GetInstance ();
		}

		if (!PC) {
			PC = PlayerControl.GetInstance ();
		}

		playerMainScript = GameObject.Find("PlayerMain").GetComponent<PlayerMain>();

		// if we're a StaticProp, remove destruction logging
		InteractiveProp prop = gameObject.GetComponent<InteractiveProp>();
		if (prop) prop.ignoreDestructionLog = true;
	}

	/// <summary>
	/// Returns a TrapData boxed as object, keyed by the GameObject's name, with State stored as its
	/// enum integer.
	/// </summary>
	public virtual object Serialize ()
	{
		TrapData newData = new TrapData ();
		newData.trapTag = gameObject.name;
		newData.trapState = (int)State;
		newData.trapOn = trapOn;

		return newData;
	}

	public virtual void SetRoom (Room room) {
		myRoom = room;
	}

	/// <summary>
	/// When leaving the mission or quitting, it returns at once, skipping both the FMOD cleanup and
	/// the destruction log.
	/// </summary>
	public virtual void OnDestroy () {
		bool shuttingDown = true;
		if (typeof(Game) != null) {
			if (Game.IsLeavingMission == shuttingDown || Game.IsQuitting == shuttingDown) {
				return;
			}
		}


		if (FMODevent != null)
        {
            // Stops with a fade-out before releasing the instance.
            FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }

        // if there's a mission running
		if (typeof(Game) != null && Game.GetMap()) {
			// track this trap's destruction
			Game.GetMap ().LogDestruction (gameObject, this);
		}
	}

	/// <summary>
	/// Empty hooks for subclasses; TrapPanel calls SM_ShutDown and TriggerTrap on the traps linked
	/// to it.
	/// </summary>
	public virtual void SM_Alert() {}
	
	public virtual void SM_Ignite() {}
	
	public virtual void SM_ShutDown() {}
	
	public virtual IEnumerator SM_Reset() { yield break; }
	
	public virtual void SM_Prep() {}
	
	public virtual void SM_ExploreTurnOver () {}

	public virtual void SM_PlayerMovedEnd() {}

	public virtual void TriggerTrap() {}

	/// <summary>
	/// The overload chain fills in defaults: dmgMod 1.0 with white for the whole party, red for a
	/// single member.
	/// </summary>
	public virtual float DamageParty() {
			return DamageParty (1.0f);
	}
	
	public virtual float DamageParty(float dmgMod) {
			return DamageParty (dmgMod, Color.white);
	}

	public virtual float DamageRandomPartyMember() {
			return DamageRandomPartyMember (1.0f);
	}
	
	public virtual float DamageRandomPartyMember(float dmgMod) {
			return DamageRandomPartyMember (dmgMod, Color.red);
	}

	/// <summary>
	/// Damages one random living member and returns the damage as a fraction of that member's max
	/// health, or 0 when nobody is alive.
	/// </summary>
	public virtual float DamageRandomPartyMember(float dmgMod, Color dmgColor)
	{
		List<PlayerCharacter> party = Game.GetPlayerInfo ().Party.SelectedCharacters;
		List<PlayerCharacter> validChars = new List<PlayerCharacter> ();

		PlayerCharacter target = null;
		float pctOfMaxHealth = 0;

		foreach (PlayerCharacter pc in party) {
			if (pc && pc.GetIsAlive()) {
				validChars.Add (pc);
			}
		}

		// With no living member it returns before any screen effect, sound or wipe check.
		if (validChars.Count == 0) {
			return 0;
		} else {
			if (!ScreenDamageIndicator) {
				ScreenDamageIndicator = UI_CamEffectsController.GetInstance ();
			}
			DoDamageScreenByType (dmgColor);

			// get difficulty if not defined
			if (difficultyMod <= -1) {
				difficultyMod = Game.GetMission ().Difficulty + Game.GetDifficulty ();

				if (difficultyMod < 0) {
					difficultyMod = 0;
				}
			}

			// Example: a lookup of 12 with dmgMod 0.5 gives 6; with dmgMod 0.04 it gives 0.48,
			// which rounds to 0 and is raised to 1. A hit therefore always deals at least 1.
			float dmgAmount = LevelScaling.GetTrapDamage (difficultyMod + levelAdjust);
			dmgAmount = Mathf.Round (dmgAmount * dmgMod);

			if (dmgAmount < 1) {
				dmgAmount = 1.0f;
			}
			
			// The integer Random.Range excludes its maximum, so the index runs from 0 to Count-1.
			target = validChars [Random.Range (0, validChars.Count)];
			
			// determine damage as percentage
			if (target) {
				// Example: 6 damage against a max health of 40 returns 0.15.
				pctOfMaxHealth = (dmgAmount / target.GetMaxHealth ());
			}

			// PLAY SOUND
			PlayTrapDamageSound ();

			// CameraRad and Gas skip characters whose class is "Prototype" and use a lighter
			// shake. Categories with no case here deal no damage.
			switch (Category) {
			case Trap.TrapType.CameraGun:
				target.EVENT_DamageHealth((int)dmgAmount, ElementType.Physical);
				ScreenDamageIndicator.CamShake(2.0f, 1.0f);
				break;
			case Trap.TrapType.CameraRad:
				if (target.Class.InternalName.ToString() != "Prototype") {
					target.EVENT_DamageHealth((int)dmgAmount, ElementType.Meta);
					ScreenDamageIndicator.CamShake(1.0f, 0.5f);
				}
				break;
			case Trap.TrapType.Laser:
				target.EVENT_DamageHealth((int)dmgAmount, ElementType.Energy);
				ScreenDamageIndicator.CamShake(2.0f, 1.0f);
				break;
			case Trap.TrapType.Fire:
				target.EVENT_DamageHealth((int)dmgAmount, ElementType.Fire);
				ScreenDamageIndicator.CamShake(2.0f, 1.0f);
				break;
			case Trap.TrapType.Physical:
				target.EVENT_DamageHealth((int)dmgAmount, ElementType.Physical);
				ScreenDamageIndicator.CamShake(2.0f, 1.0f);
				break;
			case Trap.TrapType.Electric:
				target.EVENT_DamageHealth((int)dmgAmount, ElementType.Energy);
				ScreenDamageIndicator.CamShake(2.0f, 1.0f);
				break;
			case Trap.TrapType.Nanite:
				target.EVENT_DamageHealth((int)dmgAmount, ElementType.Nanite);
				ScreenDamageIndicator.CamShake(2.0f, 1.0f);
				break;
			case Trap.TrapType.Cryo:
				target.EVENT_DamageHealth((int)dmgAmount, ElementType.Cryo);
				ScreenDamageIndicator.CamShake(2.0f, 1.0f);
				break;
			case Trap.TrapType.Gas:
				if (target.Class.InternalName.ToString() != "Prototype") {
					target.EVENT_DamageHealth((int)dmgAmount, ElementType.Chemical);
					ScreenDamageIndicator.CamShake(1.0f, 0.5f);
				}
				break;
			default:
				break;
			}

			// Runs after the damage, so a killing hit is caught.
			playerMainScript.PartyWipeCheck();

			return pctOfMaxHealth; // needed for spawn nodes
		}
	}

	/// <summary>
	/// Fetches the MusicPlayer if it is not cached, and stays silent when none exists.
	/// </summary>
	protected virtual void PlayTrapSound(string s)
	{
		if (!MP) {
			MP = MusicPlayer.GetInstance ();
		}

		if (MP) {
			MP.PlaySound (s);
		}
	}

	/// <summary>
	/// Only these six categories have a damage sound; the others play nothing.
	/// </summary>
	protected virtual void PlayTrapDamageSound() {
		switch (Category) {
		case Trap.TrapType.Fire:
			PlayTrapSound("event:/env/props/trap/fire_damage");
			break;
		case Trap.TrapType.Laser:
			PlayTrapSound("event:/env/props/trap/laser_wall_damage");
			break;
		case Trap.TrapType.Electric:
			PlayTrapSound("event:/env/props/trap/elec_damage");
			break;
		case Trap.TrapType.Nanite:
			PlayTrapSound("event:/env/props/trap/naniteswarm_damage");
			break;
		case Trap.TrapType.Gas:
			PlayTrapSound("event:/env/props/trap/gas_damage");
			break;
		case Trap.TrapType.CameraRad:
			PlayTrapSound("event:/env/props/trap/radikam_damage");
			break;
		}
	}

	/// <summary>
	/// Every living member takes the same dmgAmount, but the returned fraction uses the max health
	/// of one randomly chosen member.
	/// </summary>
	public virtual float DamageParty(float dmgMod, Color dmgColor)
	{
		List<PlayerCharacter> party = Game.GetPlayerInfo ().Party.SelectedCharacters;
		List<PlayerCharacter> validChars = new List<PlayerCharacter> ();

		Character target = null;
		bool validTarget = false;
		
		float pctOfMaxHealth = 0;

		foreach (PlayerCharacter pc in party) {
			if (pc && pc.GetIsAlive()) {
				validChars.Add (pc);
				validTarget = true;
			}
		}
		
		if (!validTarget) { 
			return 0;
		} else {
			if (!ScreenDamageIndicator) {
				ScreenDamageIndicator = UI_CamEffectsController.GetInstance ();
			}
			DoDamageScreenByType (dmgColor);

			// get difficulty if not defined
			if (difficultyMod <= -1) {
				difficultyMod = Game.GetMission ().Difficulty + Game.GetDifficulty ();

				if (difficultyMod < 0) {
					difficultyMod = 0;
				}
			}

			float dmgAmount = LevelScaling.GetTrapDamage (difficultyMod + levelAdjust);
			dmgAmount = Mathf.Round (dmgAmount * dmgMod);

			if (dmgAmount < 1) {
				dmgAmount = 1.0f;
			}
			
			if (validChars.Count > 0) {
				target = validChars [Random.Range (0, validChars.Count)];
			}

			if (target) {
				pctOfMaxHealth = (dmgAmount / target.GetMaxHealth ());
			}

			// PLAY SOUND
			PlayTrapDamageSound ();

			// The camera shake runs once per damaged member.
			foreach (PlayerCharacter pc in validChars) {
				// CameraGun has no case here, so it deals no party-wide damage, though its screen
				// flash has already played.
				switch (Category) {
				case Trap.TrapType.Fire:
					pc.EVENT_DamageHealth((int)dmgAmount, ElementType.Fire);
					ScreenDamageIndicator.CamShake(2.0f, 1.0f);
					break;
				case Trap.TrapType.Laser:
					pc.EVENT_DamageHealth((int)dmgAmount, ElementType.Energy);
					ScreenDamageIndicator.CamShake(2.0f, 1.0f);
					break;
				case Trap.TrapType.Physical:
					pc.EVENT_DamageHealth((int)dmgAmount, ElementType.Physical);
					ScreenDamageIndicator.CamShake(2.0f, 1.0f);
					break;
				case Trap.TrapType.Electric:
					pc.EVENT_DamageHealth((int)dmgAmount, ElementType.Energy);
					ScreenDamageIndicator.CamShake(2.0f, 1.0f);
					break;
				case Trap.TrapType.Nanite:
					pc.EVENT_DamageHealth((int)dmgAmount, ElementType.Nanite);
					ScreenDamageIndicator.CamShake(2.0f, 1.0f);
					break;
				case Trap.TrapType.Cryo:
					pc.EVENT_DamageHealth((int)dmgAmount, ElementType.Cryo);
					ScreenDamageIndicator.CamShake(2.0f, 1.0f);
					break;
				case Trap.TrapType.Gas:
					if (pc.Class.InternalName.ToString() != "Prototype") {
						pc.EVENT_DamageHealth((int)dmgAmount, ElementType.Chemical);
						ScreenDamageIndicator.CamShake(1.0f, 0.5f);
					}
					break;
				case Trap.TrapType.CameraRad:
					if (pc.Class.InternalName.ToString() != "Prototype") {
						pc.EVENT_DamageHealth((int)dmgAmount, ElementType.Meta);
						ScreenDamageIndicator.CamShake(1.0f, 0.5f);
					}
					break;
				default:
					break;
				}
			}

			playerMainScript.PartyWipeCheck();
			return pctOfMaxHealth; // needed for spawn nodes
		}		
	}

	// SCREEN_DAMAGE

	public virtual void DoDamageScreenByType(Color dmgColor) {

		// default to self colors
		switch (Category) {
		case Trap.TrapType.Fire:
			ScreenDamageIndicator.TakeDamage("laser");
			break;
		case Trap.TrapType.Laser:
			ScreenDamageIndicator.TakeDamage("laser");
			break;
		case Trap.TrapType.Physical:
			ScreenDamageIndicator.TakeDamage("laser");
			break;
		case Trap.TrapType.CameraGun:
			ScreenDamageIndicator.TakeDamage("laser");
			break;
		case Trap.TrapType.CameraRad:
			ScreenDamageIndicator.TakeDamage("gas", Color.green);
			break;
		case Trap.TrapType.Electric:
			ScreenDamageIndicator.TakeDamage("electric");
			break;
		case Trap.TrapType.Nanite:
			ScreenDamageIndicator.TakeDamage("nanite");
			break;
		case Trap.TrapType.Gas:
			ScreenDamageIndicator.TakeDamage("gas", dmgColor);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// The heal amount comes from the same trap-damage lookup but without dmgMod, rounding or the
	/// minimum of 1. The int cast drops any fraction, e.g. 7.8 heals 7. The sound plays even when
	/// nobody is alive.
	/// </summary>
	public virtual void HealParty()
	{
		PlayTrapSound ("event:/env/props/trap/naniteswarm_heal");
			
		List<PlayerCharacter> party = Game.GetPlayerInfo().Party.SelectedCharacters;
		List<Character> healTargets = new List<Character> ();

		foreach (PlayerCharacter pc in party) {
			if (pc && pc.GetIsAlive()) {
				healTargets.Add (pc);
			}
		}

		// get difficulty if not defined
		if (difficultyMod <= -1) {
			difficultyMod = Game.GetMission ().Difficulty + Game.GetDifficulty ();

			if (difficultyMod < 0) {
				difficultyMod = 0;
			}
		}

		float dmgAmount = LevelScaling.GetTrapDamage (difficultyMod + levelAdjust);
		
		foreach (Character c in healTargets) {
			c.EVENT_RestoreHealth ((int)dmgAmount);
		}
	}

	/// <summary>
	/// Gets or adds the cursor component, then syncs its range and active flag from this trap.
	/// </summary>
	public virtual void UpdateCursor()
	{
		if (!contextCursor) {
			contextCursor = gameObject.GetComponent<ContextualCursor> ();
			if (!contextCursor) {
				contextCursor = gameObject.AddComponent<ContextualCursor> ();
			}
		}
		
		contextCursor.ContextRange = disarm_range;
		contextCursor._isActive = isActive;
		// Makes the cursor run its exit handling when the trap becomes inactive.
		if (!isActive) contextCursor.OnMouseExit();
	}

	/// <summary>
	/// A distance exactly equal to disarm_range counts as within reach. It reads the PlayerControl
	/// instance on each call rather than the cached PC.
	/// </summary>
	protected virtual bool PlayerIsWithinReach()
	{
		if(Vector3.Distance(PlayerControl.GetInstance().transform.position, transform.position) > disarm_range)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Unity invokes these message methods through the virtual declarations, so the empty Update
	/// still runs every frame on every trap.
	/// </summary>
	public virtual void OnEnable() {}
	public virtual void OnTriggerEnter(Collider other) {}
	public virtual void OnTriggerExit(Collider other) {}
	public virtual void PlayerIsInTrap() {}
	public virtual void ReleaseFMODEvents() {}
	public virtual void Update() {}
	
}
