/*
 * Applies one variant profile from Mods to the Character on the same object, picked by the
 * requested rare and elite flags and by an effective level. Start or ActivateRareMod call ModMob,
 * and the modded flag lets only the first of them run. ModMob works out the level and picks the
 * first variant that matches. For rare variants it first calls DoRareMod, which rolls a name, a
 * texture, abilities and extra loot. It then applies the variant's name, visuals, abilities,
 * components, stats and scales.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

[Serializable]
public class EnemyMod : MonoBehaviour {
	
	[Serializable]
	public class MobVariant {
		public string ModName = "REF NAME HERE";
		
		/// <summary>
		/// Inclusive range tested against the effective level. For rare and elite variants both
		/// bounds are overwritten with that level before the test.
		/// </summary>
		public int LevelMin = 1;
		public int LevelMax = 5;
		
		/// <summary>
		/// Empty keeps the current name. For rare mobs the rolled RARE_name is used only when this
		/// is non-empty.
		/// </summary>
		public string RenameTo=string.Empty;
		public string UnitDescription=string.Empty;
		
		/// <summary>
		/// A zero vector means leave unchanged; the same holds for BattleScalar and ShieldScalar.
		/// </summary>
		public Vector3 ExploreScalar = new Vector3(0,0,0);
		public Vector3 BattleScalar = new Vector3(0,0,0);
		
		public Vector3 ShieldScalar = new Vector3(0,0,0);
		
		public Sprite BattleSprite; //if set this replaces the default sprite
		public Texture2D TextureTo; //if set this replaces the default mesh's texture
		public Texture2D DeathTextureTo; //if set this replaces the default mesh's death texture
		
		public List<MobAbility_Combat> Unlock = new List<MobAbility_Combat>();
		/// <summary>
		/// Lock is applied after Unlock, so an ability listed in both ends up disabled and not
		/// selectable.
		/// </summary>
		public List<MobAbility_Combat> Lock = new List<MobAbility_Combat>();
		
		public List<Behaviour> EnableComponents = new List<Behaviour> ();
		/// <summary>
		/// Disabling runs after enabling, so an entry in both lists ends up disabled; the
		/// GameObject lists work the same way.
		/// </summary>
		public List<Behaviour> DisableComponents = new List<Behaviour> ();
		//external components to modify as part of the mod profile, i.e. AI controllers
		
		public List<GameObject> Enable = new List<GameObject>();
		public List<GameObject> Disable = new List<GameObject>();
		
		public float AddHealthMod = 0;
		public float AddDmgMod = 0;
		
		/// <summary>
		/// -1 keeps the current shield; 0 or more sets its maximum capacity and refills it.
		/// </summary>
		public int SetShieldPips=-1;
		public Item_Armor.ArmorCategory SetArmorTo = Item_Armor.ArmorCategory.Null;
		public float AddModXp =0;
		
		/// <summary>
		/// A variant is considered only when both flags equal the requested ones, so one marked
		/// rare and elite needs both requested.
		/// </summary>
		public bool IsRare;
		public bool IsElite;
	}
	
	public List<MobVariant> Mods = new List<MobVariant> ();
	
	/// <summary>
	/// Set by whichever of Start or ActivateRareMod runs first, so the mod is applied only once.
	/// </summary>
	private bool modded;
		
	[HideInInspector]
	public bool useRare;
	public List<string> RARE_namesCore = new List<string> ();
	public List<string> RARE_namesPrefix = new List<string> ();
	/// <summary>
	/// Random.Range(1, 100) on ints gives 1 to 99, so 50 means 50 chances in 99 and 99 or more
	/// always adds a prefix.
	/// </summary>
	public int RARE_prefixChance = 50;
	public List<string> RARE_namesAffix = new List<string> ();
	public int RARE_affixChance = 50;
	public List<Texture2D> RARE_textures = new List<Texture2D> ();
	[HideInInspector]
	public string RARE_name=string.Empty;
	[HideInInspector]
	public string RARE_namePrefix=string.Empty;
	[HideInInspector]
	public string RARE_nameAffix=string.Empty;
	[HideInInspector]
	public Texture2D RARE_texture;
	
	public List<MobAbility_Combat>  RARE_majorAbility = new List<MobAbility_Combat> ();
	public List<Effect>  RARE_minorAbility = new List<Effect> ();
	/// <summary>
	/// Both bounds are inclusive, and a roll below 1 is raised to 1.
	/// </summary>
	public int RARE_dropCountMin=1;
	public int RARE_dropCountMax=1;
	public List<InventoryItem>  RARE_lootTable = new List<InventoryItem> ();
	
	Random Rando = new Random();

	
	
	public virtual void Start (){
	
		if(modded) return;
		modded=true;
	
		if(useRare) DelayMod(true,false);
		else DelayMod(false,false);
	
	}
	void DelayMod ( bool useRare, bool useElite  ){
		ModMob(useRare, useElite);
	}
	
	/// <summary>
	/// Calling this before Start makes Start do nothing, because modded is already set.
	/// </summary>
	public virtual void ActivateRareMod (){
	
		if(modded) return;
		modded=true;
		
		ModMob(true, false);
	}

	void DoRareMod (){
		var mob = gameObject.GetComponent<Character>();
		
		if(RARE_namesCore.Count>0) //name generator
			RARE_name = RARE_namesCore[Random.Range(0, RARE_namesCore.Count)];
		
		if(RARE_namesPrefix.Count>0 && Random.Range(1, 100) <= RARE_prefixChance)
			RARE_namePrefix =  RARE_namesPrefix[Random.Range(0, RARE_namesPrefix.Count)];
			
		if(RARE_namesAffix.Count>0 && Random.Range(1, 100) <= RARE_affixChance)
			RARE_nameAffix =  RARE_namesAffix[Random.Range(0, RARE_namesAffix.Count)];
			
		if(RARE_textures.Count>0) //random texture, purely cosmetic
			RARE_texture = RARE_textures[Random.Range(0, RARE_textures.Count)];
			
		// Only one major ability is enabled; the ones not chosen are left as they are.
		if(RARE_majorAbility.Count > 0){ //add ranged ability
			
			var ability = RARE_majorAbility[Random.Range(0, RARE_majorAbility.Count )];
			if(ability)
			{
				ability.enabled=true; //assumes all possible major abilities start the entity disabled
				ability.NotSelectable = false; //assumes same
				ability.RareSelected(this);
			}
		}
		
		if(RARE_minorAbility.Count > 0){ //add utility effect
			var effect = RARE_minorAbility[Random.Range(0, RARE_minorAbility.Count)];
			
			if(effect) {
			
				effect.enabled=true; //assume all possible effects start the entity disabled
				effect.RareSelected(this);
			}
			// Minor effects that were not chosen are destroyed after 0.1 seconds, so only the
			// chosen one stays on the object.
			foreach(Effect e in RARE_minorAbility){
				
				if(e && e!=effect) {
					Destroy(e, 0.1f); //only one chosen effect should exist, so remove possibilities that weren't chosen
				}
				
			}
		}
		
		// The name is built around the core, e.g. prefix "Old", core "Worm" and affix "of Ash"
		// give "Old Worm of Ash".
		if(RARE_namePrefix!=string.Empty) RARE_name = RARE_namePrefix + " " + RARE_name;
		if(RARE_nameAffix!=string.Empty) RARE_name = RARE_name + " " + RARE_nameAffix;
		
		if(RARE_lootTable.Count>0){
			
			var ai = gameObject.GetComponent<Enemy_AI_Explore>();
			if(ai) {
			
				ai.AlwaysDropLoot = true;
				ai.DropsLoot = true;//this is set to false if the entity is defined as having no drop - this prevents that behavior
				// The integer upper bound of Random.Range is exclusive, so +1 makes the maximum
				// inclusive. Min 1 and max 3 give 1 to 3 picks, and the same item can be picked
				// more than once.
				var r = Random.Range(RARE_dropCountMin, RARE_dropCountMax+1);
				if(r < 1) r=1; //allow dropcount max to be zero - in which case , at least one item should still be picked
				while(r>0){
					ai.IncludeThese.Add( RARE_lootTable[Random.Range(0,RARE_lootTable.Count)]);
					r-=1;
				}
			}
		}
		
		
		
	}

	void ModMob ( bool useRare, bool useElite ){
		var validateThis = true;
		var mob = gameObject.GetComponent<Character>();
		
		// The level is lowered on later playthroughs, e.g. level 45 at playthrough index 2 becomes
		// 15.
		var level =  mob.GetLevel();
		var info = Game.GetPlayerInfo();
		if(info) {
			
			if(info.GetPlaythroughIndex()==2) level-=30; 
			else if(info.GetPlaythroughIndex()>=3) level-=60;
			
		}
		// This replaces the level entirely, so the playthrough reduction does not apply here.
		if(mob.GetIsMob() && mob.HasTag("TYPE_PROGRAM")==validateThis && !mob.HasTag("TYPE_HUNT")) {
		//do not use mob's actual level to find the mod - use the level of the node hacked into instead (since its randomized to provide variety over the fixed level offered by level depth of network
			level = HackingControl._instance.currentNode.securityLevel;
		}
				
		
	
		
		
	
		foreach(MobVariant mv in Mods){
			
			
			
			
			
			if(mv==null || ( (!useRare && mv.IsRare) || (useRare && !mv.IsRare) || (useElite && !mv.IsElite) || (!useElite && mv.IsElite)    )     )continue;
			
			//hack work around
			if(useRare && mv.IsRare){
				// This writes into the shared profile, so the range test below always passes and
				// the first matching rare variant is used.
				mv.LevelMin=level;
				mv.LevelMax=level;
			}
			
			if(useElite && mv.IsElite){
				mv.LevelMin=level;
				mv.LevelMax=level;
			}
			
			// Only the first variant in range is applied, because of the break at the end.
			if (level >= mv.LevelMin && level <= mv.LevelMax){
				
				
				
				
				// Runs before renaming so that RARE_name is ready for it.
				if(useRare) DoRareMod();
				
				
				if(mv.RenameTo!=string.Empty) 
					if(useRare) 
						if(RARE_name!=string.Empty) mob.SetName(RARE_name);
						else mob.SetName(mv.RenameTo);
					else mob.SetName(mv.RenameTo);
				
				if(mv.UnitDescription!=string.Empty) mob.SetUnitDescription(mv.UnitDescription);
				
				if(mv.BattleSprite) {
					mob.SetBattleSprite(mv.BattleSprite); 
					mob.SetSpriteSetTo(true);
				}
				
				if(mv.TextureTo) {
					mob.SetMeshTexture(mv.TextureTo);
					mob.SetTextureTo(true);
				}
				
				if(mv.DeathTextureTo) mob.SetDeathTexture(mv.DeathTextureTo);
				
				foreach(MobAbility_Combat mod in mv.Unlock){
					if(mod) {
						mod.enabled=true;
						mod.NotSelectable=false;
					}
				}
				
				
				foreach(MobAbility_Combat mod in mv.Lock){
					if(mod) {
						mod.enabled=false;
						mod.NotSelectable=true;
					}
				}
				
				
				
				foreach(Behaviour component in mv.EnableComponents)
					if(component) component.enabled=true;
					
				foreach(Behaviour component in mv.DisableComponents)
					if(component) component.enabled=false;
					
				foreach(GameObject go in mv.Enable)
					if(go) go.SetActive(true);
				
				
				foreach(GameObject go in mv.Disable)
					if(go) go.SetActive(false);
					
				
				
				if(mv.AddHealthMod!=0) {
					var boost  =  mob.gameObject.GetComponent<EFFECT_ModHealth>();
					if(!boost) boost = mob.gameObject.AddComponent<EFFECT_ModHealth>();
					
					boost.healthBoost+= mv.AddHealthMod;
					// The total boost is floored at -0.9, e.g. 0 plus -1.5 becomes -0.9.
					if(boost.healthBoost < -0.9f) boost.healthBoost = -0.9f;
					boost.ActivateHealthMod();
				}
				
				
				if(mv.SetShieldPips>-1){
				
					
						mob.Inventory.GetShield().MaxCapacity = mv.SetShieldPips;
						mob.Inventory.GetShield().SetFull();
					
					
				
					
				}
				
				//add default armor
				if(mv.SetArmorTo != Item_Armor.ArmorCategory.Null && Game.GetDifficulty() >=0) { //only give armor on above easy challenge
				
					
						// Armor is set only when the difficulty is 0 or more.
						mob.Inventory.GetArmor().Category = mv.SetArmorTo;
					
					
				}
				
				
				if(mv.ExploreScalar != Vector3.zero) {
					mob.mobExploreScalar = mv.ExploreScalar;
					// Out of combat the scale is applied at once; in combat it is only stored on
					// the mob.
					if(!mob.GetInCombat()) mob.transform.localScale = mv.ExploreScalar;
				}
				
				if(mv.BattleScalar != Vector3.zero) {
					
					mob.mobBattleScalar = mv.BattleScalar;
					var flip = false;
					if(mob.GetInCombat()) {
					
						// Keeps the mob's facing: a current scale of (-1,1,1) with a BattleScalar
						// of (2,2,2) becomes (-2,2,2).
						if(mob.transform.localScale.x < 0) flip = true;
						mob.transform.localScale = mv.BattleScalar;
						
						var scale = mob.transform.localScale;
						if(flip) scale.x = -scale.x;
						else scale.x = mv.BattleScalar.x;
						mob.transform.localScale = scale;
					
					}
				}
				
				if(mv.ShieldScalar != Vector3.zero) {
				
					mob.shieldScalar = mv.ShieldScalar;
				
				}
				
				if(mv.AddModXp!=0){
					
					mob.MobXPMod += mv.AddModXp; 
				}
				
				
				// Called after all changes so the mob's display reflects them.
				mob.UpdateTab();
				break;
				
			}
		}
	}

	
	/// <summary>
	/// MobChartControl.GetRareSpawnsFor uses this to keep only mobs that have a rare profile.
	/// </summary>
	public virtual bool  HasRareVariant (){
		foreach(MobVariant mv in Mods)
			if(mv!=null && mv.IsRare) return true;
			
		return false;
	}
	
	public virtual bool  HasEliteVariant (){
		foreach(MobVariant mv in Mods)
			if(mv!=null && mv.IsElite) return true;
			
		return false;
	}
}
