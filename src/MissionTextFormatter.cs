/*
 * Fills a Mission's title, map name, briefing and debriefings from a tagged TextAsset, and expands
 * inline {...} commands as it goes. Apply seeds Unity's random generator and caches the primary
 * objective cast to each objective type. For each section present, it pulls the text between that
 * section's markers with Extract and hands it to ParseString. ParseString replaces brace commands
 * one at a time with what ParseCommand returns: setter commands write fields here and on the
 * mission or objective and yield nothing, while bare names read those fields back. Fields persist
 * across sections and across Apply calls, so a value is only visible to commands parsed after the
 * one that set it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class MissionTextFormatter : MonoBehaviour
{

    /// <summary>
    /// Pool for {COM_set_mapLocation&lt;randomFacility&gt;}. It must hold at least one entry
    /// whenever that command is used, because indexing an empty list throws.
    /// </summary>
    public List<string> facilityNames = new List<string>();
    /// <summary>
    /// Apply assigns this before any parsing. Nearly every setter and lookup reads the mission
    /// through it, so ParseString and ParseCommand can only run inside Apply.
    /// </summary>
    private Mission mission;
    private MissionObjective obj;
    /// <summary>
    /// These hold the primary objective cast to each type, or null where the cast fails. Setters
    /// test them, so a command meant for another objective type changes nothing.
    /// </summary>
    private Objective_Assassinate obj_assassinate;
    private Objective_Collect obj_collect;
    private Objective_DefendLocation obj_defendLoc;
    private Objective_DefendNPC obj_defendNPC;
    private Objective_Escort obj_escort;
    private Objective_Exterminate obj_exterminate;
    private Objective_Hunt obj_hunt;
    private Objective_Interact obj_interact;
    private Objective_Retrieve obj_retrieve;


    /// <summary>
    /// These hold values set by commands and read back by later ones. Apply never resets them, so
    /// each keeps what an earlier section or an earlier Apply call left until a command overwrites
    /// it. For example, a ship name left from a previous mission stops the map-name template from
    /// generating a new one for shipName.
    /// </summary>
    private string mapName = string.Empty;
    private int deckNumber = 0;
    private string deckName = string.Empty;
    private string shipName = string.Empty;
    private string mapLocation = string.Empty;
    private string interactAction = string.Empty;
    private string interactActionLong = string.Empty;
    private string targetNameLong = string.Empty;
    private string targetBattleName = string.Empty;
    private string targetName = string.Empty;
    private string exterminateNameLong = string.Empty;
    private string exterminateName = string.Empty;
    private int exterminateCount;
    private string escortNameLong = string.Empty;
    private string escortName = string.Empty;
    /// <summary>
    /// Holds the last draw made by Set_RandomNumber. {randomNumber}, Set_DeckNumber and Set_MapName
    /// read it, so the Set_RandomNumber command must appear earlier in the text than any of them,
    /// or they see 0 or a stale value.
    /// </summary>
    private int randomNumber = 0;
    /// <summary>
    /// Four slots filled by COM_set_GenericString with index A to D. They are read back by the
    /// matching bare names or inside a map-name template.
    /// </summary>
    private string genericString_A = string.Empty;
    private string genericString_B = string.Empty;
    private string genericString_C = string.Empty;
    private string genericString_D = string.Empty;

    /// <summary>
    /// Kept after Apply so the retrieve-item error log can name the text being parsed.
    /// </summary>
    public TextAsset TextAssetSelected;
    private UnityEngine.Random rando = new UnityEngine.Random();


    /// <summary>
    /// Set by GetInstance on its first successful scene lookup.
    /// </summary>
    [NonSerialized]
    private static MissionTextFormatter _instance;

    /// <summary>
    /// Sections run in a fixed order: TITLE, COMMAND, MAPNAME, BRIEF, DEBRIEF_WIN, DEBRIEF_FAIL.
    /// Values set in one section reach all later sections but not earlier ones, so a deck name set
    /// inside COMMAND can appear in the brief but not in the title.
    /// </summary>
    public bool Apply(TextAsset t, Mission miss, float seed)
    {
        TextAssetSelected = t;

        // The float seed is truncated toward zero, so 12.9 and 12.2 both seed 12. With the same
        // seed and text, the UnityEngine.Random draws made while parsing start from the same
        // state.
        UnityEngine.Random.seed = (int)seed;

        mission = miss;
        mission.CustomizationUsed = t;
        obj = mission.PrimaryObjective;

        // Recomputed on every call, so a cast cached for a previous mission is cleared when the
        // new primary objective is not of that type.
        obj_assassinate = obj as Objective_Assassinate;
        obj_collect = obj as Objective_Collect;
        obj_defendLoc = obj as Objective_DefendLocation;
        obj_defendNPC = obj as Objective_DefendNPC;
        obj_escort = obj as Objective_Escort;
        obj_exterminate = obj as Objective_Exterminate;
        obj_hunt = obj as Objective_Hunt;
        obj_interact = obj as Objective_Interact;
        obj_retrieve = obj as Objective_Retrieve;

        //----------------------Title-------------------
        if (Validate(t, "{TITLE}") && Validate(t, "{/TITLE}"))
        {
            // A section is used only when both of its markers appear in the text. Validate checks
            // only that they are present, so the closing marker must still follow the opening one
            // for Extract to work.
            string titleToApply = Extract(t.text, "{TITLE}", "{/TITLE}");
            titleToApply = ParseString(titleToApply);
            mission.Name = titleToApply;
        }

        //----------------------Command-------------------
        if (Validate(t, "{COMMAND}") && Validate(t, "{/COMMAND}"))
        {
            // This section is parsed for the setter commands it contains; its expanded text is not
            // stored. That makes it the place for setup commands the map name, brief and debriefs
            // rely on.
            string commandToApply = Extract(t.text, "{COMMAND}", "{/COMMAND}");
            commandToApply = ParseString(commandToApply);
        }

        //----------------------MapName-------------------
        if (Validate(t, "{MAPNAME}") && Validate(t, "{/MAPNAME}"))
        {
            // Whatever this section expands to overwrites both mission.MIS_MapName and mapName. A
            // COM_set_mapName command inside this section is therefore replaced by the surrounding
            // text, which is empty if the command is the section's only content.
            string mapnameToApply = Extract(t.text, "{MAPNAME}", "{/MAPNAME}");
            mapnameToApply = ParseString(mapnameToApply);
            mission.MIS_MapName = mapnameToApply;
            mapName = mapnameToApply;
        }


        //----------------------Brief-------------------
        string toApply = Extract(t.text, "{BRIEF}", "{/BRIEF}");
        // The brief above is extracted without a marker check, so the text must contain both BRIEF
        // markers. The public Validate(TextAsset) tests exactly that pair.
        toApply = ParseString(toApply);
        mission._description = toApply;
        //----------------------Debrief: Victory-------------------
        if (Validate(t, "{DEBRIEF_WIN}") && Validate(t, "{/DEBRIEF_WIN}"))
        {
            string victory = Extract(t.text, "{DEBRIEF_WIN}", "{/DEBRIEF_WIN}");
            victory = ParseString(victory);
            mission._debriefing_win = victory;
        }

        //----------------------Debrief: Defeat-------------------
        if (Validate(t, "{DEBRIEF_FAIL}") && Validate(t, "{/DEBRIEF_FAIL}"))
        {
            string defeat = Extract(t.text, "{DEBRIEF_FAIL}", "{/DEBRIEF_FAIL}");
            defeat = ParseString(defeat);
            mission._debriefing_fail = defeat;
        }

        return false;
    }//end Apply()

    /// <summary>
    /// Accepts every input without reading its arguments.
    /// </summary>
    public bool SafetyCheck(TextAsset t, Mission miss, float seed)
    {
        return true;//quests do nothing as of yet
    }


    /// <summary>
    /// Expands one command per call. It takes the first '{' and the first '}', passes the text
    /// between them to ParseCommand, splices the result over the braces, and recurses until no '{'
    /// remains. For "Go to {mapName} now", firstIndex is 6 and lastIndex is 14, so length 7 gives
    /// "mapName", and Remove(6, 9) drops "{mapName}" before the result is inserted.
    /// </summary>
    private string ParseString(string phrase)
    {
        string toreturn = phrase;

        string command = null;

        // Both searches start at index 0, so braces cannot nest, and each '{' needs a '}' after it
        // with no stray '}' before it. Otherwise length goes negative and Substring throws.
        int firstIndex = phrase.IndexOf("{");
        int lastIndex = phrase.IndexOf("}");

        if (firstIndex != -1)
        {

            int length = lastIndex - 1 - firstIndex;

            command = phrase.Substring(firstIndex + 1, length);

            string commandToApply = ParseCommand(command);

            toreturn = toreturn.Remove(firstIndex, length + 2);

            string replacementString = toreturn.Insert(firstIndex, commandToApply);

            toreturn = replacementString;

            // Each pass rescans from the start, so a command result that itself contains '{' is
            // expanded on the next pass. The recursion depth equals the number of commands
            // expanded.
            return ParseString(toreturn);
        }
        else//no more commands, send away
        {
            return toreturn;
        }

    }//end ParseString()

    //#####################
    //###  MOD METHODS  ###
    //#####################

    private void Mod_MissionDifficulty(string s)
    {
        string toreturn = string.Empty;//possible to return MODS? no, but i need a string to parse into an int

        // The argument must be an integer, negatives included; {COM_mod_MissionDifficulty<-2>}
        // passes -2. int.Parse throws FormatException on anything else.
        int tomod = int.Parse(Extract(s, "<", ">"));
        mission.Adjust_DifficultyMod(tomod);

    }//end Mod_MissionDifficulty()

    //####################
    //###  SET METHODS ###
    //####################

    private string RandomWord(string s)
    {
        string toreturn = string.Empty;

        // Expects {RAND<[first][second][third]>}. The list runs from the first '<' to the first
        // '>', so no word may contain '>' or ']'.
        string wordList = Extract(s, "<", ">");

        int wordCount = 0;//maybe i want more than one list of words to select from?

        //count how many words there are in the list
        int b = 0;

        // Counts '[' characters. For "[a][b][c]" they are found at 0, 3 and 6, so wordCount is 3.
        for (int i = 0; i < wordList.Length && b > -1; i = b + 1)
        {

            b = wordList.IndexOf("[", i);

            if (b == -1)
            {
                break;
            }

            wordCount++;

        }


        List<string> potential = new List<string>();

        // Each pass takes the first bracketed word, trimmed, and Replace deletes every copy of it.
        // With [x][x][y] the list empties after two passes, so the third pass adds an empty string
        // before breaking, making x, y and an empty result equally likely. A word with spaces
        // inside its brackets is trimmed, so Replace misses it and the next pass takes the same
        // word again.
        while (wordCount > 0)
        {
            string c = Extract(wordList, "[", "]");
            potential.Add(c);

            if (wordList.Length > 0)
                wordList = wordList.Replace("[" + c + "]", string.Empty);
            else
            {
                break;
            }


            wordCount--;
        }

        if (potential.Count > 0)
            toreturn = potential[UnityEngine.Random.Range(0, potential.Count)];

        return toreturn;
    }//end RandomWord()

    /// <summary>
    /// Expects {Set_RandomNumber&lt;[min][max]&gt;}. The first bracket, held in rangeHigh, is the
    /// inclusive lower bound, and the second, in rangeLow, is the exclusive upper bound, so [1][4]
    /// draws 1, 2 or 3. Both values must parse as integers. The draw goes only into randomNumber;
    /// the method returns 0, and ParseCommand discards it, so the command leaves no text behind.
    /// </summary>
    private int Set_RandomNumber(string s)//This is used to apply to a pool of number values in the text file
    {
        int toreturn = 0;

        string wordList = Extract(s, "<", ">");

        string rangeHigh = Extract(wordList, "[", "]");

        wordList = wordList.Replace("[" + rangeHigh + "]", string.Empty);

        string rangeLow = Extract(wordList, "[", "]");

        wordList.Replace("[" + rangeLow + "]", string.Empty);

        randomNumber = UnityEngine.Random.Range(int.Parse(rangeHigh), int.Parse(rangeLow));

        return toreturn;
    }//end Set_RandomNumber()



    /// <summary>
    /// Expects {COM_set_GenericString&lt;[A][some text]&gt;}. The text is trimmed and cannot
    /// contain ']'. An index other than A, B, C or D matches no case, and the text is dropped.
    /// </summary>
    private void Set_GenericString(string s)//user defined values that can be placed inline for editing purposes
    {
        string toreturn = string.Empty;

        string choices = Extract(s, "<", ">");

        string index = Extract(choices, "[", "]");
        choices = choices.Replace("[" + index + "]", string.Empty);
        string details = Extract(choices, "[", "]");
        choices.Replace("[" + details + "]", string.Empty);

        switch (index)
        {
            case "A":
                genericString_A = details;
                break;
            case "B":
                genericString_B = details;
                break;
            case "C":
                genericString_C = details;
                break;
            case "D":
                genericString_D = details;
                break;
        }

    }//end Set_GenericString()


    /// <summary>
    /// The three keywords draw a generated name; any other argument is taken literally. The result
    /// goes to both shipName and mission.MIS_ShipName, so a later {shipName} repeats it instead of
    /// drawing a new name.
    /// </summary>
    private void Set_ShipName(string s)
    {
        string toreturn = string.Empty;

        string details = Extract(s, "<", ">");

        switch (details)
        {

            case "randomShipName":
                shipName = ShipNameGenerator.GetInstance().GetRandomShipName();
                break;
            case "randomPirateShipName":
                shipName = ShipNameGenerator.GetInstance().GetRandomPirateShipName();
                break;
            case "randomCorpShipName":
                shipName = ShipNameGenerator.GetInstance().GetRandomCorpShipName();
                break;
            default:
                shipName = details;
                break;
        }

        mission.MIS_ShipName = shipName;
    }

    /// <summary>
    /// Stores the trimmed argument verbatim. Unlike Set_DeckNumber and Set_MapName, it substitutes
    /// no keywords.
    /// </summary>
    private void Set_DeckName(string s)
    {
        string toreturn = string.Empty;

        string details = Extract(s, "<", ">");

        string tempName = details;

        deckName = tempName;

        mission.MIS_DeckName = deckName;
    }//end Set_DeckName()

    private void Set_DeckNumber(string s)
    {
        string toreturn = string.Empty;

        // The token is replaced in the whole command before extraction. With randomNumber at 3,
        // COM_set_DeckNumber<randomNumber> becomes <3> and sets deck 3.
        if (s.Contains("randomNumber"))
            s = s.Replace("randomNumber", randomNumber.ToString());

        string details = Extract(s, "<", ">");

        // After substitution the argument must be an integer, or int.Parse throws FormatException.
        deckNumber = int.Parse(details);

        mission.MIS_DeckNumber = deckNumber;
    }//end Set_DeckNumber()

    /// <summary>
    /// Hands the trimmed argument to the mission's MAP_tags collection; the command leaves no text
    /// in its place.
    /// </summary>
    private void Add_MapTag(string s)
    {
        string details = Extract(s, "<", ">");

        mission.MAP_tags.Add(details);

    }//end Add_MapTag()

    private void Set_MapName(string s)
    {
        string toreturn = string.Empty;

        // Works as a template in which keywords inside the argument are replaced by current
        // values. With deckName "Cargo" and deckNumber 4, <deckName, deck deckNumber> becomes
        // "Cargo, deck 4".
        string details = Extract(s, "<", ">");

        // Because of Contains, "aFaction" also matches inside "aFactionShort" and
        // "aFaction_randomTerritory", so the longer forms are substituted before the plain name.
        if (details.Contains("aFaction_randomTerritory"))
            details = details.Replace("aFaction_randomTerritory", mission.AssigningFaction.GetRandomTerritory());
        if (details.Contains("tFaction_randomTerritory"))
            details = details.Replace("tFaction_randomTerritory", mission.TargetFaction.GetRandomTerritory());
        if (details.Contains("aFactionShort"))
            details = details.Replace("aFactionShort", mission.AssigningFaction.GetDisplayNameShort());
        if (details.Contains("aFaction"))
            details = details.Replace("aFaction", mission.AssigningFaction.GetDisplayName());
        if (details.Contains("tFactionShort"))
            details = details.Replace("tFactionShort", mission.TargetFaction.GetDisplayNameShort());
        if (details.Contains("tFaction"))
            details = details.Replace("tFaction", mission.TargetFaction.GetDisplayName());
        // Reads mission.MIS_MapLocation, so COM_set_mapLocation must run first. The location also
        // passes through TextFormatter.CapitalizeFirst here, which the bare {mLocation} does not
        // do.
        if (details.Contains("mLocation"))
            details = details.Replace("mLocation", TextFormatter.CapitalizeFirst(mission.MIS_MapLocation));

        if (details.Contains("genericString_A"))
            details = details.Replace("genericString_A", genericString_A);
        if (details.Contains("genericString_B"))
            details = details.Replace("genericString_B", genericString_B);
        if (details.Contains("genericString_C"))
            details = details.Replace("genericString_C", genericString_C);
        if (details.Contains("genericString_D"))
            details = details.Replace("genericString_D", genericString_D);

        if (details.Contains("randomNumber"))
            details = details.Replace("randomNumber", randomNumber.ToString());

        if (details.Contains("deckNumber"))
            details = details.Replace("deckNumber", deckNumber.ToString());

        if (details.Contains("deckName"))
            details = details.Replace("deckName", deckName);

        if (details.Contains("shipName"))
        {
            // If no ship name has been set yet, one is generated and stored on the mission too, so
            // later {shipName} lookups repeat it.
            if (shipName == string.Empty)
            {
                shipName = ShipNameGenerator.GetInstance().GetRandomShipName();
                mission.MIS_ShipName = shipName;
            }
            details = details.Replace("shipName", shipName);
        }

        // The finished template replaces the mission's map name and the field that {mapName}
        // reads.
        mission.MIS_MapName = details;
        mapName = details;
    }//end Set_MapName() 

    private void Set_MapLocation(string s)
    {
        string toreturn = string.Empty;

        string details = Extract(s, "<", ">");

        switch (details)
        {
            case "randomFacility":
                // Random.Range(0, Count) excludes Count, so every entry can be picked; the list
                // must not be empty.
                mapLocation = facilityNames[UnityEngine.Random.Range(0, facilityNames.Count)];
                mission.MIS_MapLocation = mapLocation;
                break;
            default:
                // A value other than "randomFacility" is used literally as the map location.
                mapLocation = details;
                mission.MIS_MapLocation = mapLocation;
                break;
        }
    }//end Set_MapLocation()

    /// <summary>
    /// Loads the named prefab from Resources/Prefabs/Events/Quest. Only an interact objective
    /// receives it, and a name with no matching asset assigns null.
    /// </summary>
    private void Set_ObjectiveInteractEvent(string s)
    {
        string toreturn = string.Empty;

        string details = Extract(s, "<", ">");

        if (obj_interact)
            obj_interact.InteractObject_Event = Resources.Load("Prefabs/Events/Quest/" + details) as GameObject;

    }

    /// <summary>
    /// Expects &lt;[singular][plural]&gt;. interactObject_byCount later picks between the two by
    /// the objective's interact count.
    /// </summary>
    private void Set_ObjectiveInteractObject(string s)
    {
        string toreturn = string.Empty;

        string choices = Extract(s, "<", ">");

        string item = Extract(choices, "[", "]");

        choices = choices.Replace("[" + item + "]", string.Empty);

        string itemplural = Extract(choices, "[", "]");

        choices.Replace("[" + itemplural + "]", string.Empty);

        if (obj_interact)
        {
            obj_interact.InteractObject_Name = item;
            obj_interact.InteractObject_NamePlural = itemplural;
        }




    }

    /// <summary>
    /// Read back by {interactActionLong}. The field changes only when the objective is an interact
    /// objective, so otherwise it keeps its earlier value.
    /// </summary>
    private void Set_InteractActionLong(string s)
    {
        string details = Extract(s, "<", ">");

        if (obj_interact)
        {
            interactActionLong = details;
            obj_interact.InteractObject_ActionLong = interactActionLong;
        }
    }//end Set_InteractActionLong()

    private void Set_InteractAction(string s)
    {
        string details = Extract(s, "<", ">");

        if (obj_interact)
        {
            interactAction = details;
            obj_interact.InteractObject_Action = interactAction;
        }
    }//end Set_InteractAction()

    /// <summary>
    /// The named prefab must exist under Resources/MissionElements/QuestElements/CombatNPCs,
    /// because GetComponent&lt;QuestNpc&gt; is called directly on the loaded object.
    /// </summary>
    private void Set_EscortEvent_Npc(string s)
    {
        string toreturn = string.Empty;

        string details = Extract(s, "<", ">");
        if (obj_escort)
            obj_escort._combatNPCPrefab = ((Resources.Load("MissionElements/QuestElements/CombatNPCs/" + details, typeof(GameObject))) as GameObject).GetComponent<QuestNpc>();
    }

    /// <summary>
    /// Loaded as a Sprite; a missing name or an asset of another type yields null.
    /// </summary>
    private void Set_EscortEvent_BattleSprite(string s)
    {
        string toreturn = string.Empty;

        string details = Extract(s, "<", ">");

        if (obj_escort)
            obj_escort.EscortEvent_BattleSprite = Resources.Load("Prefabs/Events/Quest/BattleSprites/" + details, typeof(Sprite)) as Sprite;
    }

    private void Set_EscortEvent_Start(string s)
    {
        string toreturn = string.Empty;

        string details = Extract(s, "<", ">");

        if (obj_escort)
            obj_escort.EscortEvent_Start = Resources.Load("Prefabs/Events/Quest/" + details) as GameObject;
    }

    private void Set_EscortEvent_Image(string s)
    {
        string toreturn = string.Empty;

        string details = Extract(s, "<", ">");

        if (obj_escort)
            obj_escort.EscortEvent_Image = Resources.Load("Prefabs/Events/Quest/Images/Materials/" + details, typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// Both faction tokens become the short display name here. aFactionShort is not a separate
    /// token, so it would leave the word Short after the name.
    /// </summary>
    private void Set_EscortEvent_NameLong(string s)
    {
        string toreturn = string.Empty;

        string details = Extract(s, "<", ">");

        if (details.Contains("aFaction"))
            details = details.Replace("aFaction", mission.AssigningFaction.GetDisplayNameShort());
        if (details.Contains("tFaction"))
            details = details.Replace("tFaction", mission.TargetFaction.GetDisplayNameShort());

        if (obj_escort)
        {
            obj_escort.EscortEvent_NameLong = details;
            escortNameLong = obj_escort.EscortEvent_NameLong;
        }
    }

    /// <summary>
    /// Also copied to escortName for articleInsert&lt;escortName&gt;; the bare {escortName} reads
    /// the objective instead.
    /// </summary>
    private void Set_EscortEvent_Name(string s)
    {
        string toreturn = string.Empty;

        string details = Extract(s, "<", ">");

        if (obj_escort)
        {
            obj_escort.EscortEvent_Name = details;
            escortName = obj_escort.EscortEvent_Name;
        }
    }

    private void Set_EscortEvent_Statement_BattleSkill(string s)
    {
        string toreturn = string.Empty;

        string details = Extract(s, "<", ">");

        if (obj_escort)
            obj_escort.EscortEvent_Statement_BattleSkill = details;
    }

    /// <summary>
    /// The named prefab must exist under the AssassinationTargets folder and carry a QuestEncounter
    /// component.
    /// </summary>
    private void Set_AssassinationTarget(string s)
    {
        string toreturn = string.Empty;

        string details = Extract(s, "<", ">");

        if (obj_assassinate)
            obj_assassinate._targetEncounterPrefab = (Resources.Load("MissionElements/QuestElements/AssassinationTargets/" + details) as GameObject).GetComponent<QuestEncounter>();
    }

    /// <summary>
    /// targetNameLong resolves to the long name only if COM_set_obj_TargetNameLong ran earlier.
    /// randomPirateName draws a fresh name, independent of any drawn for the long name.
    /// </summary>
    private void Set_AssassinationTargetBattleName(string s)
    {
        string toreturn = string.Empty;

        string details = Extract(s, "<", ">");

        if (details == "randomPirateName")
            details = Storyteller.GetInstance().GetRandomPirateName();

        if (details == "targetNameLong")
            details = targetNameLong;

        if (obj_assassinate)
        {
            targetBattleName = details;
            obj_assassinate.Target_BattleName = targetBattleName;
        }
    }

    private void Set_AssassinationTargetNameLong(string s)
    {
        string details = Extract(s, "<", ">");

        if (details == "randomPirateName")
            details = Storyteller.GetInstance().GetRandomPirateName();

        if (obj_assassinate)
        {
            targetNameLong = details;
            obj_assassinate.Target_NameLong = targetNameLong;
        }
    }

    /// <summary>
    /// The named prefab must exist under the ExterminationTargets folder and carry a QuestEncounter
    /// component.
    /// </summary>
    private void Set_ExterminateTarget(string s)
    {
        string toreturn = string.Empty;

        string details = Extract(s, "<", ">");

        if (obj_exterminate)
            obj_exterminate._targetEncounterPrefab = (Resources.Load("MissionElements/QuestElements/ExterminationTargets/" + details) as GameObject).GetComponent<QuestEncounter>();
    }

    private void Set_ExterminateCount(string s)
    {
        string details = Extract(s, "<", ">");

        if (obj_exterminate)
        {
            // The argument must be an integer, or int.Parse throws FormatException.
            exterminateCount = int.Parse(details);
            obj_exterminate._numberToExterminate = exterminateCount;
        }
    }

    private void Set_ExterminateNameLong(string s)
    {
        string details = Extract(s, "<", ">");

        if (obj_exterminate)
        {
            exterminateNameLong = details;
            obj_exterminate.Target_NameLong = exterminateNameLong;
        }
    }

    private void Set_ExterminateName(string s)
    {
        string details = Extract(s, "<", ">");

        if (obj_exterminate)
        {
            exterminateName = details;
            obj_exterminate.Target_Name = exterminateName;
        }
    }

    //###################################
    //###  COMMAND HELPER FUNCTIONS  ###
    //###################################

    private string ParseCommand(string command)
    {
        // Dispatch uses substring tests in a fixed order, and the first match wins. Longer names
        // such as COM_set_obj_InteractActionLong are tested before the shorter names they contain.
        // Because RAND is tested first, any command holding RAND in capitals, even inside its
        // argument, is treated as a word list. Setters yield an empty string so their braces
        // vanish. A name matching nothing, or a lookup whose objective type does not apply, leaves
        // this placeholder in the text.
        string toreturn = "*NO STRING FOUND*";

        if (command.Contains("RAND"))
            toreturn = RandomWord(command);
        else if (command.Contains("Set_RandomNumber"))
        {
            Set_RandomNumber(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_GenericString"))
        {
            Set_GenericString(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_DeckNumber"))
        {
            Set_DeckNumber(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_DeckName"))
        {
            Set_DeckName(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_shipName"))
        {
            Set_ShipName(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_mapName"))
        {
            Set_MapName(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_add_mapTag"))
        {
            Add_MapTag(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_mapLocation"))
        {
            Set_MapLocation(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_InteractEvent"))
        {
            Set_ObjectiveInteractEvent(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_InteractObject"))
        {
            Set_ObjectiveInteractObject(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_InteractActionLong"))
        {
            Set_InteractActionLong(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_InteractAction"))
        {
            Set_InteractAction(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_EscortEvent_Npc"))
        {
            Set_EscortEvent_Npc(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_EscortEvent_BattleSprite"))
        {
            Set_EscortEvent_BattleSprite(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_EscortEvent_Start"))
        {
            Set_EscortEvent_Start(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_EscortEvent_Image"))
        {
            Set_EscortEvent_Image(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_EscortEvent_NameLong"))
        {
            Set_EscortEvent_NameLong(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_EscortEvent_Name"))
        {
            Set_EscortEvent_Name(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_EscortEvent_Statement_BattleSkill"))
        {
            Set_EscortEvent_Statement_BattleSkill(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_TargetEncounter"))
        {
            Set_AssassinationTarget(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_TargetNameLong"))
        {
            Set_AssassinationTargetNameLong(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_TargetBattleName"))
        {
            Set_AssassinationTargetBattleName(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_Exterminate_Target"))
        {
            Set_ExterminateTarget(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_ExterminateCount"))
        {
            Set_ExterminateCount(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_ExterminateNameLong"))
        {
            Set_ExterminateNameLong(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("COM_set_obj_ExterminateName"))
        {
            Set_ExterminateName(command);
            toreturn = string.Empty;
        }
        else if (command.Contains("articleInsert"))
        {
            // Returns only the article for the chosen word, not the word itself, so text writes
            // {articleInsert<mLocation>} {mLocation}. A key not listed below is used as the word
            // itself.
            string details = Extract(command, "<", ">");
            string insertItem = details;
            switch (details)
            {
                case "mLocation":
                    insertItem = mapLocation;
                    break;
                case "tFaction":
                    insertItem = mission.TargetFaction.GetDisplayName();
                    break;
                case "tFactionShort":
                    insertItem = mission.TargetFaction.GetDisplayNameShort();
                    break;
                case "aFaction":
                    insertItem = mission.AssigningFaction.GetDisplayName();
                    break;
                case "aFactionShort":
                    insertItem = mission.AssigningFaction.GetDisplayNameShort();
                    break;
                case "escortName":
                    insertItem = escortName;
                    break;

                case "escortNameLong":
                    insertItem = escortNameLong;
                    break;

                case "targetItem":
                    // The item that {targetItem} gives; on an objective with no target item the
                    // article is for the word "targetItem" itself.
                    if (obj_collect)
                        insertItem = obj_collect._targetItemPrefab ? obj_collect._targetItemPrefab.DisplayName : obj_collect._targetItemPrefabs[0].DisplayName;
                    else if (obj_retrieve)
                        insertItem = obj_retrieve._targetItemPrefab.DisplayName;
                    break;
            }

            string toAdd = TextFormatter.ArticleWordFor(insertItem);

            toreturn = toAdd;

        }
        else if (command.Contains("COM_mod_MissionDifficulty"))
        {
            Mod_MissionDifficulty(command);
            toreturn = string.Empty;
        }
        else
        {

            // Exact-match lookups: the whole command must equal one of these names, so "{ mapName
            // }" with spaces falls through to the placeholder.
            switch (command)
            {
                case "randomNumber":
                    toreturn = randomNumber.ToString();
                    break;
                case "mapName":
                    toreturn = mapName;
                    break;
                case "deckName":
                    toreturn = deckName;
                    break;
                case "deckNumber":
                    toreturn = deckNumber.ToString();
                    break;
                case "genericString_A":
                    toreturn = genericString_A;
                    break;
                case "genericString_B":
                    toreturn = genericString_B;
                    break;
                case "genericString_C":
                    toreturn = genericString_C;
                    break;
                case "genericString_D":
                    toreturn = genericString_D;
                    break;
                case "aFaction":
                    toreturn = mission.AssigningFaction.GetDisplayName();
                    break;
                case "aFactionShort":
                    toreturn = mission.AssigningFaction.GetDisplayNameShort();
                    break;
                case "tFaction":
                    toreturn = mission.TargetFaction.GetDisplayName();
                    break;
                case "tFactionShort":
                    toreturn = mission.TargetFaction.GetDisplayNameShort();
                    break;
                case "aFaction_randomTerritory":
                    toreturn = mission.AssigningFaction.GetRandomTerritory();
                    break;
                case "tFaction_randomTerritory":
                    toreturn = mission.TargetFaction.GetRandomTerritory();
                    break;
                case "randomShipName":
                    // Ship names are wrapped in <i> tags. randomShipName draws a new name on each
                    // use without storing it, unlike shipName.
                    toreturn = "<i>" + ShipNameGenerator.GetInstance().GetRandomShipName() + "</i>";
                    break;
                case "randomPirateShipName":
                    toreturn = "<i>" + ShipNameGenerator.GetInstance().GetRandomPirateShipName() + "</i>";
                    break;
                case "shipName":
                    toreturn = "<i>" + shipName + "</i>";
                    break;
                case "mLocation":
                    toreturn = mapLocation;
                    break;
                case "mLocation_article":
                    // Gives the article, a space and the location as one token.
                    toreturn = TextFormatter.ArticleWordFor(mapLocation) + " " + mapLocation;
                    break;

                case "targetItemCount":
                    if (obj_collect)
                    {
                        toreturn = obj_collect._numberToCollect.ToString();
                    }
                    break;

                // Uses the singular only when exactly one item is to be collected and the plural
                // otherwise, including 0. With a list of items and no single prefab, it names the
                // first list entry.
                case "targetItem_byCount"://used when not doing the {x of something} structure
                    if (obj_collect)
                    {
                        if (obj_collect._numberToCollect == 1)
                        {
                            if (obj_collect._targetItemPrefab)
                                toreturn = obj_collect._targetItemPrefab.DisplayName;
                            else
                                toreturn = obj_collect._targetItemPrefabs[0].DisplayName;

                        }
                        else
                        {
                            if (obj_collect._targetItemPrefab)
                                toreturn = obj_collect._targetItemPrefab.PluralDisplayName;
                            else
                                toreturn = obj_collect._targetItemPrefabs[0].PluralDisplayName;
                        }

                    }
                    break;

                case "targetItem":

                    if (obj_collect)
                    {
                        if (obj_collect._targetItemPrefab)
                            toreturn = obj_collect._targetItemPrefab.DisplayName;
                        else//default to the first of the multiple items
                            toreturn = obj_collect._targetItemPrefabs[0].DisplayName;
                    }
                    else if (obj_retrieve)
                    {
                        if (!obj_retrieve._targetItemPrefab)
                            Debug.LogError("HEY! Could not find item for " + obj_retrieve + " using text: " + TextAssetSelected);
                        toreturn = obj_retrieve._targetItemPrefab.DisplayName;
                        if (string.IsNullOrEmpty(toreturn))
                            Debug.Log("could not find item: " + obj_retrieve._targetItemPrefab);
                    }
                    break;

                // With a list of items and no single prefab, collect objectives get the literal
                // word items.
                case "targetItems":
                    if (obj_collect)
                    {
                        if (obj_collect._targetItemPrefab)
                            toreturn = obj_collect._targetItemPrefab.PluralDisplayName;
                        else
                            toreturn = "items";
                    }
                    else if (obj_retrieve)
                    {
                        toreturn = obj_retrieve._targetItemPrefab.PluralDisplayName;
                    }
                    break;

                case "itemCount":
                    if (obj_collect)
                    {
                        toreturn = obj_collect._numberToCollect.ToString();
                    }
                    break;
                case "interactActionLong":
                    toreturn = interactActionLong;
                    break;
                case "interactAction":
                    toreturn = interactAction;
                    break;
                case "interactCount":
                    if (obj_interact)
                    {
                        toreturn = obj_interact._numberToInteractWith.ToString();
                    }
                    break;
                // Follows the same count rule as targetItem_byCount, using the singular and plural
                // set by COM_set_obj_InteractObject.
                case "interactObject_byCount":
                    if (obj_interact)
                    {
                        if (obj_interact._numberToInteractWith == 1)
                        {
                            toreturn = obj_interact.InteractObject_Name;
                        }
                        else
                        {
                            toreturn = obj_interact.InteractObject_NamePlural;
                        }
                    }
                    break;
                case "targetNameLong":
                    // Only an assassinate objective gets the stored name; otherwise the
                    // placeholder stays.
                    if (obj_assassinate)
                    {
                        toreturn = targetNameLong;
                    }
                    break;
                case "targetBattleName":
                    if (obj_assassinate)
                    {
                        toreturn = targetBattleName;
                    }
                    break;

                // Unlike the assassination names, these are returned whatever the objective type.
                // They can be empty, or 0 for the count, or carry values left from a previous
                // Apply.
                case "exterminateNameLong":
                    toreturn = exterminateNameLong;

                    break;

                case "exterminateName":
                    toreturn = exterminateName;

                    break;

                case "exterminateCount":
                    toreturn = exterminateCount.ToString();
                    break;

                case "escortName":
                    // Reads the name from the objective rather than the escortName field; after
                    // Set_EscortEvent_Name the two agree.
                    if (obj_escort)
                    {
                        toreturn = obj_escort.EscortEvent_Name;
                    }
                    break;

            }
        }




        return toreturn;
    }//end ParseCommand()

    //Used mainly to pull out hidden information in the form of {parmaters} from inside mission text files
    private string Extract(string text, string start, string end)
    {
        // Takes the first start marker and the first end marker anywhere in the text and returns
        // what lies between them, trimmed. For ("COM_set_DeckName< Cargo >", "<", ">"), startIndex
        // is 17 and endIndex is 24, so the seven characters " Cargo " trim to "Cargo".
        string to_return = string.Empty;

        // Null or empty text yields an empty string, which is how RandomWord's final pass sees an
        // exhausted list.
        if (string.IsNullOrEmpty(text) || text == string.Empty)
            return to_return;

        // The end marker must exist and follow the first start marker, or the length is negative
        // and Substring throws.
        int startIndex = text.IndexOf(start) + start.Length;
        int endIndex = text.IndexOf(end);
        int length = endIndex - startIndex;

        to_return = text.Substring(startIndex, length);

        to_return = to_return.Trim();

        return to_return;
    }//end Extract()



    /// <summary>
    /// True when the text holds both BRIEF markers, the one section Apply reads without checking.
    /// </summary>
    public bool Validate(TextAsset t)
    {

        if (
            Validate(t, "{BRIEF}")
            &&
            Validate(t, "{/BRIEF}")
            )
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    private bool Validate(TextAsset t, string target)
    {

        // string.Contains is an ordinal, case-sensitive search, so "{brief}" does not match. It
        // does not check that the markers are paired or ordered.
        string toValidate = t.text;

        if (toValidate.Contains(target))
        {
            return true;
        }
        else
        {
            return false;
        }

    }//end Validate()


    public static MissionTextFormatter GetInstance()
    {
        // Searches the scene on first use and caches the result. If no instance exists, this logs
        // an error and returns null, and the lookup runs again on the next call. A destroyed
        // instance also compares equal to null under Unity's == operator, so it too triggers a new
        // lookup.
        if (_instance == null)
        {
            _instance = (MissionTextFormatter)FindObjectOfType(typeof(MissionTextFormatter));
            if (_instance == null)
                Debug.LogError("MissionTextFormatter.GetInstance(): No MissionTextFormatter component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
        }

        return _instance;
    }
}
