/*
 * Keeps one level-wide alarm value and spreads its effects. alarmLevelInternal is a float that
 * AdjustAlarmLevel clamps to 0–3, and alarmLevel is its truncated integer. When the integer
 * changes, AlarmLevelChanged updates the UI, raises map threat, spawns reinforcements, triggers
 * traps, switches the alarm music and recolours every registered AlarmSystem. The tripped flags
 * make each stage's map effects fire at most once. SetDefaultAlarmLevel and SetAlarmLevelFromLoad
 * set a level directly and mark its stages as tripped, so later changes don't repeat them.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlarmControl : MonoBehaviour{
	/// <summary>
	/// Finds the scene's AlarmControl on first use and caches it; returns null if the scene has
	/// none.
	/// </summary>
	public static AlarmControl GetInstance() {
		if(_instance == null)
			_instance = (AlarmControl) FindObjectOfType(typeof(AlarmControl));
		
		return _instance;
	}
	
	public int alarmLevel;
	public float alarmLevelInternal;
	private bool alertActivated;
	
	[System.NonSerializedAttribute]
	private static AlarmControl _instance;
	
	private PlayerInfo PI;
	public List<AlarmSystem> myAlarms = new List<AlarmSystem>();
	public bool maxAlarmTripped;
	public Map map;
	private MusicPlayer MP;
	private UIView_ExploreMode UI;
	
	public bool alarm1_tripped;
	public bool alarm2_tripped;
	public bool alarm3_tripped;
	public bool alarmIsCrashed;
	
	/// <summary>
	/// The -10 drop is clamped to 0 by AdjustAlarmLevel. Once the crashed flag is set, positive
	/// adjustments are ignored while decreases still apply.
	/// </summary>
	public virtual void Crash() {
		AdjustAlarmLevel(-10);
		alarmIsCrashed = true;
	}
	
	/// <summary>
	/// Null or destroyed alarms and duplicates are ignored. A new alarm is given the current level
	/// at once so it matches the alarms registered earlier.
	/// </summary>
	public virtual void RegisterAlarm(AlarmSystem a) {
		if(!a)
			return;
		
		if(myAlarms.Contains(a) == false) {
			myAlarms.Add(a);
			a.SetAlarmLevel(alarmLevel);
		}
	}
	
	public virtual void Awake() {
		if(!map)
			map = Game.GetMap();
			
		if(!MP)
			MP = MusicPlayer.GetInstance();
	}
	public virtual void AdjustAlarmLevel(float a) {
		var isCrashed = true;
		if(alarmIsCrashed == isCrashed && a > 0)
			return;
		
		if(!PI)
			PI = Game.GetPlayerInfo();
		if(!UI)
			UI = UIView_ExploreMode.GetInstance();
		
		// Only increases are scaled by difficulty: -1 halves them, 1 doubles, 2 triples, and any
		// other value leaves them as they are. At difficulty 2, a raise of 0.5 from 1.8 gives 3.3,
		// which is clamped to 3.
		if(PI != null && a > 0) {
			int difficulty = PI.Settings.GetDifficulty();
			
			if(difficulty == -1)
				a *= 0.5f;
			else if(difficulty == 1)
				a *= 2.0f;
			else if(difficulty == 2)
				a *= 3.0f;
		}
		
		alarmLevelInternal += a;
		alarmLevelInternal = Mathf.Clamp(alarmLevelInternal, 0, 3);
		
		if(!UI)
			UI = UIView_ExploreMode.GetInstance();
		if(UI)
			UI.SetAlarmLevel(GetAlarmLevelInternal());
		
		// SetAlarmLevel truncates the float. Going from 1.9 to 2.1 changes the integer from 1 to 2
		// and fires AlarmLevelChanged, while going from 1.2 to 1.9 only updates the UI.
		SetAlarmLevel(alarmLevelInternal);
	}
	public virtual void SetAlarmLevelInternal(float a) {
		alarmLevelInternal = a;
		SetAlarmLevel(alarmLevelInternal);
		// This runs even when the integer level has not changed, and SetAlarmLevel may already
		// have run it. No clamp or difficulty scaling is applied on this path.
		AlarmLevelChanged();
	}
	
	public virtual float GetAlarmLevelInternal() {
		return alarmLevelInternal;
	}
	
	public virtual int GetAlarmLevelExternal() {
		return alarmLevel;
	}
	
	public virtual void SetDefaultAlarmLevel(float a) {
		alarmLevelInternal = a;
		alarmLevel = (int) a;
		
		// Each stage up to the given level adds one global threat and is marked tripped, without
		// checking the tripped flags first. Reinforcements and traps are not triggered here.
		if(alarmLevel >= 1) {
			alarm1_tripped = true;
			map.BoostGlobalThreat(1);
		}
		if(alarmLevel >= 2) {
			alarm2_tripped = true;
			map.BoostGlobalThreat(1);
		}
		if(alarmLevel >= 3) {
			maxAlarmTripped = true;
			alarm3_tripped = true;
			map.BoostGlobalThreat(1);
			if(MP && !HackingControl.GetInstance().PlayerIsHacking)
				MP.PlayAlarmSong();
		}
		
		if(!UI) 
			UI = UIView_ExploreMode.GetInstance();
		if(UI)
			UI.SetAlarmLevel(GetAlarmLevelInternal());
		
		foreach(AlarmSystem b in myAlarms) {
			if(b) {
				b.SetAlarmLevel(alarmLevel);
			}
		}
	}
	
	public virtual void SetAlarmLevelFromLoad(float a) {
		alarmLevelInternal = a;
		alarmLevel = (int) a;
		
		if(!map)
			map = Game.GetMap();
		if(!MP)
			MP = MusicPlayer.GetInstance();
		
		if(alarmLevel >= 1) {
			alarm1_tripped = true;
			map.BoostGlobalThreat(1);
		}
		if(alarmLevel >= 2) {
			alarm2_tripped = true;
			map.BoostGlobalThreat(1);
			// Unlike SetDefaultAlarmLevel, loading also spawns reinforcements and triggers traps
			// for the stages reached, passing true to the spawn call.
			map.AlarmSpawnReinforcements(2, true);
		}
		if(alarmLevel >= 3) {
			maxAlarmTripped = true;
			alarm3_tripped = true;
			map.BoostGlobalThreat(1);
			map.AlarmSpawnReinforcements(3, true);
			map.TriggerAllTraps();
			if(MP && !HackingControl.GetInstance().PlayerIsHacking)
				MP.PlayAlarmSong();
		}
		
		if(!UI) 
			UI = UIView_ExploreMode.GetInstance();
		if(UI)
			UI.SetAlarmLevel(GetAlarmLevelInternal());
		
		foreach(AlarmSystem b in myAlarms) {
			if(b) {
				b.SetAlarmLevel(alarmLevel);
			}
		}
	}
	
	
	public virtual void SetAlarmLevel(float a) {
		var temp = alarmLevel;
		alarmLevel = (int) a;
		if(alarmLevel != temp)
			AlarmLevelChanged();
	}
	
	
	private void AlarmLevelChanged() {
		if(!UI) 
			UI = UIView_ExploreMode.GetInstance();
		if(UI)
			UI.SetAlarmLevel(GetAlarmLevelInternal());
		if(map) {
			// The tripped flags are never cleared in this class, so dropping below a stage and
			// rising again does not repeat its threat boost, reinforcements or traps.
			if(alarmLevel >= 1 && !alarm1_tripped) {
				alarm1_tripped = true;
				map.BoostGlobalThreat(1);
			}
			if(alarmLevel >= 2 && !alarm2_tripped) {
				alarm2_tripped = true;
				map.BoostGlobalThreat(1);
				map.AlarmSpawnReinforcements(2);
			}
			if(alarmLevel >= 3 && !alarm3_tripped) {
				alarm3_tripped = true;
				map.BoostGlobalThreat(1);
				map.AlarmSpawnReinforcements(3);
				map.TriggerAllTraps();
			}
		}
		// maxAlarmTripped tracks the music instead. The alarm song starts on reaching 3 and is
		// released when the level falls below 3, and both are skipped while the player is hacking.
		if(alarmLevel >= 3 && !maxAlarmTripped) {
			maxAlarmTripped = true;
			if(MP && !HackingControl.GetInstance().PlayerIsHacking)
				MP.PlayAlarmSong();
		}
		if(maxAlarmTripped == true && alarmLevel < 3) {
			maxAlarmTripped = false;
			if(MP && !HackingControl.GetInstance().PlayerIsHacking)
				MP.ReleaseAlarmSong();
		}
		
		foreach(AlarmSystem b in myAlarms) {
			if(b) {
				b.SetAlarmLevel(alarmLevel);
			}
		}
		// Notify map of our level
		if(map)
			map.AlarmLevelChanged(alarmLevel);
	}
}
