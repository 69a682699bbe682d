/*
 * Picks at most one random event for a mission, drawing from a pool of events that pass a chance
 * roll and their requirement checks. The global Random seed is derived from the caller's seed and
 * stepped before every draw, so the same seed and event states give the same result. An event that
 * fails its roll gets a higher chance for later calls. GetInstance finds and caches the one scene
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityScript;
using Boo;

[System.Serializable]
public class EventGenerator : MonoBehaviour {
	public List<TriggeredEvent> TriggeredEvents = new List<TriggeredEvent> ();
	private UnityEngine.Random rando;
	private float eventGenSeed;
	public bool isLive = false;
	
	/// <summary>
	/// Bumps the seed by one and reseeds UnityEngine.Random, so the draws follow a fixed sequence
	/// that starts from the seed passed to GenerateEvents.
	/// </summary>
	private void  UsedGenSeed (){
		eventGenSeed += 1;
		UnityEngine.Random.seed = (int)eventGenSeed;
	}
	/// <summary>
	/// Returns null when the generator is not live, the mission is missing or static, the list is
	/// empty, or no event survives the checks.
	/// </summary>
	public TriggeredEvent GenerateEvents (Mission m, float seed){
		if(!isLive) return null;
		if(!m) return null;
		if(!m.StaticMission){
			rando = new UnityEngine.Random();
			eventGenSeed = seed;
			UsedGenSeed();
			if (TriggeredEvents.Count > 0){
				bool reroll = false;
				List<TriggeredEvent> eventPool = new List<TriggeredEvent>();
				PlayerInfo info = Game.GetPlayerInfo();
				foreach (TriggeredEvent potentialEvent in TriggeredEvents){
					if(potentialEvent != null){
						// makes sure some events eventually occur, just by altering chance when you roll them
						UsedGenSeed();
						// The integer overload excludes its upper bound, so rand runs from 0 to
						// 100. An event with triggerChance 30 passes on 0 to 30.
						int rand = Random.Range(0, 101);
						if (rand > potentialEvent.triggerChance){
							// 5% cumulative chance
							potentialEvent.triggerChance += 5;
							continue;
						}
						// check requirements
						if(potentialEvent.REQ_playerProression > 0 && info.GetProgressionIndex() < potentialEvent.REQ_playerProression) continue;
						if(potentialEvent.REQ_key != string.Empty){
							if(!info.Progression.HasKey(potentialEvent.REQ_key))
								continue;
							// A negative REQ_keyValueEquals turns off the value check, so the key
							// only has to exist.
							if(potentialEvent.REQ_keyValueEquals >= 0 && info.Progression.GetKey(potentialEvent.REQ_key) != potentialEvent.REQ_keyValueEquals)
								continue;
						}
						if(potentialEvent.REQ_nullKey != string.Empty){
							if(info.Progression.HasKey(potentialEvent.REQ_nullKey))
								continue;
						}
						reroll = false;
						// An empty owner list passes. Otherwise the mission's target faction must
						// be in the list. With no target, the assigner counts instead, but only
						// when the flag allows it and REQ_BlockIfOwnerEqualsTarget is off.
						if(potentialEvent.REQ_MapOwner.Count>0){
							// if assigned then from and to..then from only
							if(m.TargetFaction){
								if(potentialEvent.REQ_MapOwner.Contains(m.TargetFaction))
									reroll = true;
							} 
							// only check faction when we actually are getting a new map..
							else if(m.FLAG_NullTargetBecomesAssigner && potentialEvent.REQ_MapOwner.Contains(m.AssigningFaction) && !potentialEvent.REQ_BlockIfOwnerEqualsTarget)
								reroll = true;
						}
						else reroll = true;
						if(reroll){
							reroll = false;
							// check themes (map -> event)
							if(potentialEvent.REQ_MapTheme.Count > 0) reroll = potentialEvent.REQ_MapTheme.Contains(m.GetMap().GetMapTheme());
							else reroll = true;
						}
						if(reroll==true){
							eventPool.Add(potentialEvent);
						}
					}
				}
				if(eventPool.Count > 0){
					UsedGenSeed();
					// The upper bound is exclusive here as well, so the index stays between 0 and
					// Count - 1.
					return eventPool[Random.Range(0,eventPool.Count)]; // pick event
				}
			}
		}
		return null;
	}
	
	// singleton accessor
	static EventGenerator _instance;
	/// <summary>
	/// The first lookup searches the scene and caches the result. If no instance exists, it logs an
	/// error and returns null, and it searches again on the next call.
	/// </summary>
	public static EventGenerator GetInstance(){
		if(_instance == null)
		{
			_instance = (EventGenerator) GameObject.FindObjectOfType(typeof(EventGenerator));
			if(_instance == null){
				Debug.LogError("ErrorPanel.GetInstance(): No EventGenerator component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
			}
		}
		return _instance;
	}
}
