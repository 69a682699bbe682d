using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Journal menu: pages through five-entry lore objects and lists faction tabs and reputation icons.
/// </summary>
[System.Serializable]
public class Menu_InfoLog : SCMenu
{
    public UIReputationList RepList; //List of Repuation/Relationship Data
    public UIMissionLog Missions; //List of Mission Data
    public FactionDetails factionDetails; //Details the Relationship History to a Faction
    public List<FactionTab> tabs = new List<FactionTab>(); // List of Faction Content Tabs
    public UIFactionReputation RepIconPrefab; //Prefab For Representing Relationship/Rep Data
    public HubControl hub; //Track Specific Hub Type
    private LoreControl loreControl; //Access to Table Of All Lore / Journal Entries
    public Transform loreItemContainer; //Object To Instantiate Lore UI Objects Onto
    public GameObject loreInteface; //Reference To Lore Display Area

    public Text loreTitle; //Title To Apply to Displayed Entry
    public Text loreDescription; //Description To Apply to Displayed Entry
    public Image lorePic; //Image To Apply To Displayed Entry
    private LoreObject loreObject; //The Current Lore Object We're Viewing
    private int loreId = -1; //The Current Lore Object's ID (position in list) We're Viewing
    private PlayerInfo PI; //Reference To PI

    public GameObject loreNext; //Next Entry Button
    public GameObject lorePrev; //Prev Entry Button

    public Text progressText;

    /* Shows Entry Onto Journal 
	 * Params					
	 * t - Title																					
	 * d - Description																									
	 * pic - Pic																			
	 * o - Lore Object																								
	 * id - Array Position Of Specific Item To Display */
    public virtual void ShowLoreItem(string t, string d, Sprite pic, LoreObject o, int id)
    {
        if (!PI) PI = Game.GetPlayerInfo();

        if (loreInteface)
        {
            loreTitle.text = t;
            loreDescription.text = d;

            if (lorePic)
            {
                // The picture is hidden first so an entry without a sprite doesn't show the
                // previous image.
                lorePic.gameObject.SetActive(false);
                if (pic)
                {
                    lorePic.sprite = pic;
                    lorePic.gameObject.SetActive(true);
                }
            }

            loreObject = o;
            loreId = id;

            loreInteface.SetActive(true);

            lorePrev.SetActive(true);
            loreNext.SetActive(true);

            // The first entry hides Prev and the last hides Next. Showing a single entry therefore
            // needs both checks.
            if (id == 0) //First Lore Check
                lorePrev.SetActive(false);
            else if (id == 4) //Last Lore Check
                loreNext.SetActive(false);

            // Next is also hidden when the player lacks the key for the following entry, so only
            // unlocked entries can be paged to.
            if (id != 4 && !PI.HasKey(loreObject.loreItems[id + 1].key)) loreNext.SetActive(false);

            if (progressText) progressText.text = RuntimeServices.op_Addition((id + 1).ToString(), " / 5");
        }
    }

    //Advance to Next  Entry
    public virtual void BTN_NextLore()
    {
        // Paging only works once an entry has been shown; loreId starts at -1. The index is
        // clamped to 0..4.
        if (loreObject != null && loreId > -1)
        {
            loreId++;

            if (loreId > 4)
                loreId = 4;

            // "{BRK}" markers in descriptions become line breaks.
            ShowLoreItem(loreObject.loreItems[loreId].title,
                loreObject.loreItems[loreId].description.Replace("{BRK}", "\n"),
                loreObject.loreItems[loreId].pic, loreObject, loreId);
        }
    }

    //Go To Previous Entry
    public virtual void BTN_PrevLore()
    {
        if (loreObject != null && loreId > -1)
        {
            loreId--;

            if (loreId < 0)
                loreId = 0;

            ShowLoreItem(loreObject.loreItems[loreId].title,
                loreObject.loreItems[loreId].description.Replace("{BRK}", "\n"),
                loreObject.loreItems[loreId].pic, loreObject, loreId);
        }
    }

    //Show Menu
    public override void Show()
    {
        Menu_InfoLog me = this;

        // Lore items are rebuilt even when the menu then refuses to show because the player is in
        // an event.
        if (!loreControl) loreControl = LoreControl.GetInstance();
        if (loreControl)
            loreControl.ShowLoreItems(loreItemContainer, this);

        if (PlayerControl.GetInstance() && PlayerControl.GetInstance().GetInEvent())
            Debug.Log(RuntimeServices.op_Addition(this,
                " : player control is in event - ignore showing this menu"));
        else
        {
            if (hub) hub.SetUnavailable(false);

            me.UpdateFactionList();
            base.Show();
        }
    }

    //Hide Menu
    public override void Hide()
    {
        if (hub) hub.SetUnavailable(false);

        if (loreInteface)
        {
            // loreObject is cleared when the menu closes, so paging does nothing until a new entry
            // is shown.
            loreObject = null;
            loreInteface.SetActive(false);
        }

        base.Hide();
    }

    //Hide Faction Details
    public virtual void HideDetails()
    {
        factionDetails.gameObject.SetActive(false);
    }

    //Show Faction Details
    public virtual void ShowDetails(FactionReputation rep)
    {
        if (factionDetails)
            factionDetails.Show(rep);
    }

    //Hide Rep Highlights
    public virtual void HideHighlights()
    {
        foreach (FactionTab tab in tabs)
            if (tab)
            {
                tab.highlight.SetActive(false);
                tab.factionItem.gameObject.SetActive(false);
            }
    }

    //Refresh List
    private void UpdateFactionList()
    {
        // i is always true. It selects discovered factions and, in the second loop, minor
        // factions.
        var i = true;

        HideDetails();
        HideHighlights();

        // Every tab is hidden first, and then only discovered factions are shown again.
        foreach (FactionTab tab in tabs)
            if (tab) // A null tab is edge case where tab is deleted while visible (bug should not be able to happen now)
            {
                tab.gameObject.SetActive(false);

                if (tab.faction && tab.faction.Discovered == i)
                {
                    tab.faction.CalculcateSubFactionRep(); //This line needed to update tabNEU status

                    tab.gameObject.SetActive(true);


                    tab.factionItem.Refresh();
                    tab.factionItem.ShowSubFactions();

                    // The "UFP" tab opens highlighted with its details shown.
                    if (tab.faction.Internal == "UFP")
                    {
                        tab.highlight.SetActive(true);
                        tab.factionItem.gameObject.SetActive(true);
                        tab.factionItem.Button_ShowDetails();
                    }
                }
            }


        // Sort the factionRep objects into the proper tabs
        var reps = new List<FactionReputation>(FactionManager.GetInstance().GetReputations());
        // Minor reputations get an icon unless their parent faction is already discovered. All
        // icons go into tabs[3], which must therefore exist.
        foreach (FactionReputation rep in reps)
            if (rep != null && rep.faction.isMinor == i)
            {
                UIFactionReputation repItem = null;
                if (rep.faction.partOf)
                {
                    if (!rep.faction.partOf.Discovered)
                        repItem = Instantiate(RepIconPrefab);
                }
                else
                {
                    repItem = Instantiate(RepIconPrefab);
                }


                if (repItem)
                {
                    repItem.InfoLog = this;
                    repItem.SetReputation(rep);


                    repItem.transform.SetParent(tabs[3].factionItem.subFactions.transform, false);
                    tabs[3].factionItem._repIcons.Add(repItem);
                    // Leader factions move to the top of the list.
                    if (rep.faction.isLeader) repItem.transform.SetAsFirstSibling();
                }
            }
    }
}
