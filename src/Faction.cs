/*
 * Defines a faction as a Unity asset that holds reputation, status flags, favor, enemies,
 * territories, items, nemeses and scripted operations. Favor is clamped to -10..10 by every method
 * that changes it. CheckFactionOperations reads favor and reputation to decide which operations
 * queue events through Game or send mail through PlayerInfo. Its triggered markers persist until
 * favor hits -10, which resets them. Major factions can take their reputation from the average of
 * their sub-factions. The small serializable classes at the end carry material customizations and
 * per-faction saved state.
 */
using UnityEngine;
using System.Collections.Generic;

// There are two variables to dictate whether a faction is
// discovered or not, one is in the faction class and in
// the faction manager class
// Use the ones in Faction class

[System.Serializable]
public partial class Faction : ScriptableObject { // Files need to match the class name

    public string Name = "SOME FACTION";
    public string NameShort = "SOME SHORT FACTION";
    public string Internal;
    public Sprite Icon;
    public Sprite Logo;
    public Sprite Portrait;
    public string Description;
    public string RewardDescription;

	public int Reputation;
	public bool Trusted;
	public bool Betrayed;
	public bool Hated;
	public bool Deceitful;

    public bool CanAuction = true;
    public int DefaultReputation;
	
	
	public bool isMajor = false;
	public bool isMinor = false;
	public Faction partOf;
	public bool isLeader = false;
	public List<Faction> subFactions = new List<Faction>();
	
	public bool CanBeRandomTarget = true; // True by default, but a Faction can set it to false to keep it from being picked as a random enemy
    public bool contributesRep = false;
    public bool Discovered = false;
    public bool isLive = true;

	public Faction() {
		// Field initializers run before this body, so Internal gets the default Name value here;
		// per-asset values come from the serialized fields.
		Internal = Name;
		FactionItems = new List<FactionItem>();
	}
	
	[System.Serializable]
	public enum Industry {
		Robotics_Parts,
		Robotics_Equipment,
		Bionano_Fusion,
		Gems,
		Ores,
		Agriculture,
		Agri_Equipment,
		Office_Crap,
		Biotech,
		Navigations,
		Business_Intel,
		Consumer_Goods,
		Raw_Materials,
        Industrial_Equipment,
    }

    public List<MissionObjective.PrimaryObjectiveType> ObjectivesCanRunFor = new List<MissionObjective.PrimaryObjectiveType>();
    public List<MissionObjective.PrimaryObjectiveType> ObjectivesCanRunAgainst = new List<MissionObjective.PrimaryObjectiveType>();


    [System.Serializable]
    public class EnemyFaction {

		public Faction faction;
		
		public float weight = 10;
	}
	
	public List<EnemyFaction> EnemyFactions = new List<EnemyFaction>();
    
    public List<string> Territories = new List<string>();


	// LootTable for mission rewards
	public LootTable MissionRewardLootTable;

	public FactionCustomization[] FactionCustomizations;

    public string CEO_name = string.Empty;
    public string CEO_title = string.Empty;
    public Sprite CEO_pic;
    public string CEO_bio = string.Empty;

    public EncounterChart[] SecurityResponders;


	public GameObject contactEvent;

	public int favor = 0;
    public bool usesFavor = true;
    public bool useNegativeFavor = true;
    public bool usePositiveFavor = true;
    private bool DEBUG_DoFavorSpam = false;

	[System.Serializable]
	public class FactionOperation {
        
		public string name = "EVENT NAME HERE";

		public int triggerFavor;
		/// <summary>
		/// With repMin 0 and repMax -1, a reputation of 5 or -3 skips the operation, while 0 or -1
		/// lets it run.
		/// </summary>
		public int repMin; // If repMin and repMax are less than 1, no rep requirement to trigger. Or uses a simple condition to check:   if (repMin <= 0 && repMax < 0 && (Reputation > repMin || Reputation < repMax) ) 
		public int repMax;

		public GameObject @event;

		public int triggerSteps_Min;
		public int triggerSteps_Max;

		public List<Faction> REQ_MapOwner  = new List<Faction>(); // Set subMap owner to any of factions in this list
		public bool REQ_BlockIfOwnerEqualsTarget = false;
		public List<MapTheme> REQ_MapTheme  = new List<MapTheme>(); // Set subMap theme to any of these maps

		public List<string> mail_randomMessages  = new List<string>(); // email body
		public List<string> mail_randomSenderNames  = new List<string>(); // sender -- or leave one entry empty for no randomization
		public string mail_subject = string.Empty; // email subject -- player flag is also set to this name
		
		public bool triggered = false;

	}

	public string currentHackingName = string.Empty;
	public List<string> hackingNames = new List<string>();


	public MapTheme AddThisMapThemeToAllOps; // Add this map theme to List<MapTheme> REQ_MapTheme for ALL faction operations. (useful for adding ICEMap to custom missions like NPCDefeated)

	PlayerInfo pi = null;
	public List<NemesisObject> nemesisList = new List<NemesisObject>();

	public List<FactionOperation> FactionOperations = new List<FactionOperation>();
	

	/// <summary>
	/// Returns 0 for non-negative reputation and the magnitude for negative reputation, so -35
	/// gives 35. If any of Betrayed, Hated or Deceitful is set, it returns 100 regardless of
	/// reputation.
	/// </summary>
	public virtual int GetNemsisChanceMod(){

		if(!Betrayed && !Hated && !Deceitful){
			if(Reputation >= 0){
				return 0;
			}else{
				return Mathf.Abs(Reputation);
			}
		}else{
			return 100; 
		}
	}

	public virtual int GetReputation() {
		return Reputation;
	}
	
	public virtual void ResetFlags() {
		Trusted = false;
		Betrayed = false;
		Hated = false;
		Deceitful = false;
	}
	
	/// <summary>
	/// Matching is by exact, case-sensitive flag name; any other string leaves every flag
	/// unchanged.
	/// </summary>
	public virtual void SetStatusFlag(string f, bool flag) {
		switch(f) {
			case "Trusted":
				Trusted = flag; break;
			case "Hated":
				Hated = flag; break;
			case "Betrayed":
				Betrayed = flag; break;
			case "Deceitful":
				Deceitful = flag; break;
		}		
	}

	/// <summary>
	/// Only major factions with sub-factions recalculate. A sub-faction counts only if it is
	/// non-null, live and discovered. With counted reputations 10 and 25, the mean 17.5 rounds to
	/// 18 and is clamped to -100..100. If none count, Reputation keeps its value.
	/// </summary>
	public virtual void CalculcateSubFactionRep(){
		if(isMajor && subFactions.Count > 0){
			float repTotal = 0;
			int numFived = 0;
			foreach(Faction f in subFactions){
				if(f && f.isLive && f.Discovered){
					repTotal += f.Reputation;
					numFived++;
				}
			}
			if(numFived > 0){
				repTotal = repTotal / numFived;
				repTotal = Mathf.Round(repTotal);
				repTotal = Mathf.Clamp(repTotal, -100, 100);
				Reputation = (int)repTotal;
			}
		}
	}

	/// <summary>
	/// The usesFavor switch and the sign switches can zero out a change before it is applied.
	/// ModFavor and SetFavor skip these switches and only clamp.
	/// </summary>
	public virtual void AdjustFavor(int f) {

		if(!usesFavor){ // Do nothing. this faction doesn't use favor
			return;
		}
		
		if(!useNegativeFavor && f < 0){
			f = 0;
		}

		if(!usePositiveFavor && f > 0){
			f = 0;
		}

		favor += f;
		favor = Mathf.Clamp(favor, -10, 10);
	}
	
	public virtual void ModFavor(int f) {
		favor += f;
		favor = Mathf.Clamp(favor, -10, 10);
	}
	
	/// <summary>
	/// Operations run only while favor is zero or below. An operation is eligible once favor has
	/// fallen to its triggerFavor or lower, e.g. favor -4 reaches an operation with triggerFavor -3
	/// but not one with -6.
	/// </summary>
	public virtual void CheckFactionOperations(){

		if(favor > 0){ // Faction doesn't need to act yet if favor is positive. Return without doing anything.
			return;
		}
		
		
		
		foreach(FactionOperation fo in FactionOperations){
			if(fo != null && !fo.triggered){
				
				if(favor <= fo.triggerFavor){
					if(fo.repMin <= 0 && fo.repMax < 0 && (Reputation > fo.repMin || Reputation < fo.repMax) ){
						continue;
					}
				}else{
					continue;
				}
				
				// The key combines the operation name and Internal, so the same operation in two
				// factions queues separate events. An event already in use under that key is not
				// queued again.
				if(fo.@event && !Game.UsingTriggeredEvent(fo.name + "_" + Internal)){
					// Random.Range with ints excludes the upper bound, so the +1 makes
					// triggerSteps_Max reachable: min 2 and max 5 give 2 to 5 steps.
					Game.AddTriggeredEvent(fo.@event, Random.Range(fo.triggerSteps_Min, fo.triggerSteps_Max+1), fo.REQ_MapOwner, fo.REQ_MapTheme, fo.name + "_" + Internal, this, fo.REQ_BlockIfOwnerEqualsTarget);
					fo.triggered = true;
				}
				

				if(fo.mail_randomMessages.Count > 0){
					if(fo.mail_subject != string.Empty){
						PlayerInfo pi = Game.GetPlayerInfo();
						// The subject doubles as a progression key, so each subject is mailed to
						// the player once; the key is set to 1 right after sending.
						if(!pi.HasKey(fo.mail_subject)){
							string bodyText = fo.mail_randomMessages[ Random.Range(0, fo.mail_randomMessages.Count) ];
							string senderName = string.Empty;
							if(fo.mail_randomSenderNames.Count > 0){
								senderName = fo.mail_randomSenderNames[ Random.Range(0, fo.mail_randomSenderNames.Count) ];
							}
							pi.CreateMail(null, 0, bodyText, senderName, fo.mail_subject, true);
							pi.Progression.SetKey(fo.mail_subject, 1);
						}
					}
					
					// Any operation with messages is marked triggered here, even when the subject
					// is empty or the mail was already sent.
					fo.triggered = true;
				}
				
			}
		}

		// Reaching the -10 floor restarts the cycle: favor returns to 0 and every operation can
		// trigger again as favor drops.
		if (favor <= -10) {
			favor = 0;
			ResetOpStatus();
		}
	}

	public virtual void ResetOpStatus() {
		foreach(FactionOperation fo in FactionOperations){
			if(fo != null){
				fo.triggered = false;
			}
		}
	}
	
	
	public virtual void SetFavor(int f) {
		favor = f;
		favor = Mathf.Clamp(favor, -10, 10);
	}
	
	/// <summary>
	/// Factions that do not use favor always report 0, whatever the stored value.
	/// </summary>
	public virtual int GetFavor() {
		if(usesFavor){
			return favor;
		}else{
			return 0;
		}
	}

	public virtual string GetInternalName() {
		return Internal;
	}
	
	/// <summary>
	/// Seeding Unity's shared generator with the truncated value makes the same s pick the same
	/// name. It also sets the sequence that later Random calls elsewhere will see.
	/// </summary>
	public virtual void GenerateNewHackingName(float s) {
		Random random = new Random();
		Random.seed = (int)s;
		currentHackingName = hackingNames[Random.Range(0, hackingNames.Count)];
	}
	
	/// <summary>
	/// A hacking name, once set, overrides the regular name in both the long and short display
	/// getters.
	/// </summary>
	public virtual string GetDisplayName() {
		if (currentHackingName != string.Empty)
			return currentHackingName;		
		
		return Name;
	}

	public virtual string GetDescription() {
		// The {BRK} token in authored text becomes a line break.
		string desc = Description.Replace("{BRK}", "\n");
		return desc;
	}

	public virtual string GetRewardDescription() {
        
        if(!string.IsNullOrEmpty(RewardDescription) && RewardDescription != string.Empty){
            string rewardDesc = RewardDescription.Replace("{BRK}", "\n");
            return rewardDesc;
        } else {
            return string.Empty;
        }
    }

	public virtual string GetDisplayNameShort() {
		if (currentHackingName != string.Empty){
			return currentHackingName;
		}
		
		// A NameShort still equal to its default text counts as unset, so the full Name is shown
		// instead.
		if(NameShort != "SOME SHORT FACTION"){
			return NameShort;
		}
		
		return Name;
	}
	
	public virtual bool GetIsDiscovered() {
		return Discovered;
	}
	
	public virtual bool SetIsDiscovered(bool b) {
		Discovered = b;
        // The return value is always false, whatever b is.
        return false;
	}
	
	/// <summary>
	/// A candidate must be live, discovered and allowed as a random target. Selection is uniform
	/// among those candidates.
	/// </summary>
	public virtual Faction GetRandomEnemy() {
		bool hasBeenDiscovered = true;
		List<Faction> eligibleFactions = new List<Faction>();
		foreach (EnemyFaction ef in EnemyFactions) {
			if (ef != null && ef.faction) {
				if (ef.faction.isLive == hasBeenDiscovered && ef.faction.Discovered == hasBeenDiscovered && ef.faction.CanBeRandomTarget == hasBeenDiscovered) {
					eligibleFactions.Add(ef.faction);
				}
			}
		}
		return eligibleFactions[Random.Range(0, eligibleFactions.Count)];
	}

    /// <summary>
    /// Objectives banned by the mission generator are filtered out while keeping order and
    /// duplicates. The caller gets its own list.
    /// </summary>
    public virtual List<MissionObjective.PrimaryObjectiveType> GetObjectivesCanRunFor() {
        List<MissionObjective.PrimaryObjectiveType> returnOpsList = new List<MissionObjective.PrimaryObjectiveType>();

        List<MissionObjective.PrimaryObjectiveType> bannedObjectivesList = MissionGenerator.GetInstance().GetBannedObjectives();

        foreach(MissionObjective.PrimaryObjectiveType op in ObjectivesCanRunFor){
            
            bool checkIfBanned = false;
            foreach(MissionObjective.PrimaryObjectiveType ban in bannedObjectivesList){
                if(op == ban){
                    checkIfBanned = true;
                    break;
                }
            }

            if(checkIfBanned == false){
                returnOpsList.Add(op);
            }
        }

        return new List<MissionObjective.PrimaryObjectiveType>(returnOpsList);
    }

    public virtual List<MissionObjective.PrimaryObjectiveType> GetObjectivesCanRunAgainst() {
        // Returns a copy, so callers can change the result without touching the faction's list.
        return new List<MissionObjective.PrimaryObjectiveType>(ObjectivesCanRunAgainst);
    }

	public virtual string GetRandomTerritory() {
		
		// Factions without territories fall back to this fixed location name.
		string ter = "deep space";
		if( Territories.Count > 0){
			ter = Territories[ Random.Range(0, Territories.Count) ];		
		}
		return ter;
	}

    [System.Serializable]
    private class FactionItem {

        public Faction.Industry industry;
        public List<InventoryItem> items = new List<InventoryItem>();
    }

    [SerializeField]
    private List<FactionItem> FactionItems;
    
    /// <summary>
    /// Only the first entry whose industry matches is used. Null items are dropped, and the method
    /// returns null rather than an empty list when nothing remains.
    /// </summary>
    public virtual List<InventoryItem> GetFactionItems(Faction.Industry targetIndustry) {

        List<InventoryItem> itemList = new List<InventoryItem>();

        List<InventoryItem> items = new List<InventoryItem>();
        
        foreach(FactionItem fi in FactionItems) {

            if(fi.industry == targetIndustry){
                items = fi.items;
                break;
            }
        }

        foreach(InventoryItem i in items){
            if(i) {
                itemList.Add(i);
            }
        }

        if(itemList.Count <= 0){
            return null;
        }

		return itemList;
	}

	/// <summary>
	/// Looks up a faction by its Internal name through a linear scan of the manager's factions,
	/// returning the first match or null.
	/// </summary>
	public static Faction GetFaction(string targetName) {
		Faction faction = null;
		FactionManager fm = FactionManager.GetInstance ();

		foreach (Faction f in FactionManager.GetFactions()) {
			if (f.Internal == targetName) {
				return f;
			}
		}

		return faction;
	}

	/// <summary>
	/// Credits come solely from the primary objective's credit reward; no loot table is rolled
	/// here.
	/// </summary>
	public virtual LootPackage GenerateLootPackage(Mission mis) {

		LootPackage lootPackage = new LootPackage();
		
		int lootRoll = 0;

        lootRoll += mis.PrimaryObjective.CredReward;

        lootPackage.Credits = lootRoll;

        return lootPackage;
    }
	

	/// <summary>
	/// Writes each configured texture or color into its material under the named shader property.
	/// Entries without a material are skipped, and each color is applied only when its use flag is
	/// set.
	/// </summary>
	public virtual void InitFactionCustomization() {
		foreach (FactionCustomization fc in FactionCustomizations) {
			if (fc != null && fc.Mat) {
				if (fc.texture_color) {
					fc.Mat.SetTexture(fc.texture_colorName, fc.texture_color);
				}
				if (fc.texture_normal) {
					fc.Mat.SetTexture(fc.texture_normalName, fc.texture_normal);
				}
				if (fc.use_spec_color) {
					fc.Mat.SetColor(fc.spec_colorName, fc.spec_color);
				}
				if (fc.use_tint_color) {
					fc.Mat.SetColor(fc.tint_colorName, fc.tint_color);
				}
			}
		}
	}
	
	/// <summary>
	/// Only operations that already list map themes receive the extra theme; operations with an
	/// empty list are left alone. Each call appends again, so repeated calls add the theme more
	/// than once.
	/// </summary>
	public virtual void AddMapThemeToAllOps() {

		foreach(FactionOperation fo in FactionOperations){
			if(fo != null && fo.REQ_MapTheme.Count > 0 && AddThisMapThemeToAllOps){
				fo.REQ_MapTheme.Add(AddThisMapThemeToAllOps);
				Debug.Log(this + " added " + AddThisMapThemeToAllOps + " to " +  fo);
			}
		}
	}
	

    /// <summary>
    /// The mission difficulty is clamped to 1..100 and then lowered by 30 on playthrough 2 or by 60
    /// on playthrough 3 and later. For example, 80 on playthrough 3 becomes 20 and matches nemeses
    /// whose lvlMin..lvlMax range includes 20. The result can fall below 1, and the method returns
    /// null when nothing matches.
    /// </summary>
    public virtual List<NemesisObject> GenerateNemesis(Mission m){

		if(nemesisList != null && nemesisList.Count > 0){

			int difficulty = m.GetEffectiveDifficulty();
					difficulty = Mathf.Clamp(difficulty, 1, 100);

			// The player info is cached in the field after the first successful lookup.
			if(!pi) pi = Game.GetPlayerInfo();

			if(pi){
				if(pi.GetPlaythroughIndex() == 2){
					difficulty -= 30;
				}else if(pi.GetPlaythroughIndex() >= 3){
					difficulty -= 60;
				}
			}

			List<NemesisObject> matchingNemesis = new List<NemesisObject>();
			
			foreach(NemesisObject nemO in nemesisList){

				if(nemO != null
					&& difficulty >= nemO.lvlMin 
					&& difficulty <= nemO.lvlMax
				){
					matchingNemesis.Add(nemO);
				}
			}

			if(matchingNemesis.Count > 0){
				return matchingNemesis;
			}else{
				return null;
			}
		}
        return null;
    }
}

[System.Serializable]
public class FactionCustomization {

	public Material Mat;
	public Texture2D texture_color;
	public string texture_colorName;
	public Texture2D texture_normal;
	public string texture_normalName;
	public bool use_spec_color;
	public Color spec_color;
	public string spec_colorName;
	public bool use_tint_color;
	public Color tint_color;
	public string tint_colorName;
}

// FactionManager Saved data
[System.Serializable]
internal class FactionManagerData {

	/// <summary>
	/// One entry per faction, keyed by its Internal name.
	/// </summary>
	public List<FactionSaveData> FacRep = new List<FactionSaveData>();
}

[System.Serializable]
public class FactionSaveData {

	/// <summary>
	/// Mirrors the Faction fields that change during play, such as reputation, favor, discovery and
	/// status flags, so they can be restored by Internal name.
	/// </summary>
	public string Internal = string.Empty;
	public int Reputation;
	public bool Discovered = true;
	private bool BeginDiscovered = true;
	public int favor;
	public bool Deceitful;
	public bool Hated;
	public bool Betrayed;
	public bool Trusted;
}
