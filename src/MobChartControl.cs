using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class MobChartControl : MonoBehaviour {
	
	public MobChart[] charts; //collected from the child MobChart components on Start
	
	[Serializable]
	public class RareSpawnEntry {
		public MapTheme[] themes;
		public Character[] mobs;
	}

	public RareSpawnEntry[] rareSpawns;

	public MobChart fallbackChart; //use this if no theme matches!
	
	public UnityEngine.Random Rando = new UnityEngine.Random();
	
	private float seed;
	/// <summary>
	/// This stores the seed that GetMobFor and GetMobFrom increment, and it also reseeds Unity's
	/// global generator. Any other code drawing from UnityEngine.Random shares that state.
	/// </summary>
	public virtual void SetMobChartSeed (float  s){
		seed = s;
		UnityEngine.Random.seed= (int) s;
	
	}
	
	[NonSerialized]
	static MobChartControl  _instance;
	
	public virtual void Start (){
		charts = GetComponentsInChildren<MobChart> (true);
		if(!fallbackChart) Debug.LogError("No fallback mob chart defined - it should be a child of this object - FIX THIS!");
	}
	
	public virtual List<Character>  GetRareSpawnsFor ( MapTheme targetTheme ){
		List<Character> result = new List<Character>();
		
		// An empty rare spawn list or a null theme returns an empty list rather than null.
		if(rareSpawns.Length==0 || !targetTheme){
			Debug.Log("No rare spawn charts defined / no theme defined when trying to find rare spawn mob matches");
			return result;
		}
	
		for(var n = 0; n < rareSpawns.Length;n++){
		
			if(rareSpawns[n]!=null)foreach(MapTheme theme in rareSpawns[n].themes){
				
				// Only mobs with an EnemyMod that has at least one rare variant are returned. A
				// mob listed under two matching themes is added once per match.
				if(theme == targetTheme)foreach(Character c in rareSpawns[n].mobs){
				
					var emod = c.gameObject.GetComponent<EnemyMod>();
					if(emod && emod.HasRareVariant()) result.Add( c );
				
				}
				
			}
		}
	
		return result;
	}
	
	public virtual EncounterGroup  GetMobFor ( MapTheme targetTheme, int level ){
		// Random.Range with int bounds excludes the upper bound, so this adds 0 or 1. The clamp
		// then keeps the level in 1..10, and the decrement turns it into a 0..9 index.
		level+=UnityEngine.Random.Range(0,2); //add a bit variety, chance of higher threat
		level=Mathf.Clamp(level, 1,10); 
		level-=1; //normalize to 0 since its not zero based on screen
		if(charts.Length==0 || ! targetTheme) return GetMobFrom(fallbackChart, level);
		
		//look to see if the current chart has the theme set
		var matches = new List<MobChart>();
		MobChart c = null;
		foreach(MobChart chart in charts){
			if(chart)foreach(MapTheme theme in chart.mapThemes) if(theme == targetTheme) matches.Add(chart);
			
		}
		
		if(matches.Count>0){
		
			// After each pick the global seed is advanced by one and reapplied. Once
			// SetMobChartSeed has been called, the same sequence of calls therefore yields the
			// same encounters.
			c = matches[UnityEngine.Random.Range(0, matches.Count)];
			seed+=1;
			UnityEngine.Random.seed= (int) seed;
			return GetMobFrom(c, level);
		
		}else{
		//if the map set 'contains mobs from' has this map theme? if so, use it.
			targetTheme = Game.GetMission().GetMap().Theme; //this is the theme that should be chosen if the threatmodifier is on the map to match propoer theme, but using mobs from other chart.
			if(targetTheme){
		
				matches = new List<MobChart>();
				foreach(MobChart chart in charts){
					if(chart)foreach(MapTheme theme in chart.mapThemes) if(theme == targetTheme) matches.Add(chart);
					
				}
				
				if(matches.Count>0){
				
					c = matches[UnityEngine.Random.Range(0, matches.Count)];
					seed+=1;
					UnityEngine.Random.seed= (int) seed;
					return GetMobFrom(c, level);
				
				}else return GetMobFrom(fallbackChart, level);
			
			}else 	return GetMobFrom(fallbackChart, level);
		
		}
	
	}
	
	private EncounterGroup  GetMobFrom ( MobChart chart, int level  ){
	
		// If the level index runs past the chart's entries, it is clamped to the last entry. For
		// example, level 9 on a chart with 4 entries uses index 3. A chart with zero entries would
		// give -1.
		if(( level + 1 ) > chart.entries.Count){
		
			Debug.Log("Threat level ( " + level + ") exceeds chart entries count for chart " + chart.gameObject.name + " - reducing threat level to match max entries");
			level=chart.entries.Count -1;
		}
		
		// This picks a random encounter from the entry for this threat level. The seed is bumped
		// afterwards so the next call starts from a new, reproducible state.
		var r = UnityEngine.Random.Range(0, chart.entries[level].encounters.Count);
		seed+=1;
		UnityEngine.Random.seed= (int) seed;
		return chart.entries[level].encounters[r];
	
	}
	
	
	
	/// <summary>
	/// The instance is found lazily on the first call and cached. It stays null, with an error
	/// logged, if the scene has none.
	/// </summary>
	public static MobChartControl  GetInstance (){
		if(_instance == null) {
			
			_instance = (MobChartControl) FindObjectOfType(typeof(MobChartControl));
			if(_instance==null)Debug.LogError("MobChartControl.GetInstance(): No MobChartControl component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
		}
		return _instance;
	}
}
