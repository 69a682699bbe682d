/*
 * Drives a contact screen that lists known factions, shows a detail panel and places calls.
 * OnEnable rebuilds one widget for each known faction that has a contact event, files each under a
 * category container through Sort, and resets the panel to its default text. Apply stores the
 * chosen widget, and Refresh fills the panel from that faction's icon, name, reputation and favor.
 * Button_PlaceCall spawns the faction's contact event, hides this canvas and points the event's
 * call-ended messages back here, so SM_CallEnded can redraw, restore the canvas and autosave.
 * Close, also run from OnDisable, destroys the built widgets and deactivates the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UI_FactionInterface : MonoBehaviour
{
    public FactionInterfaceItem factionWidget;
    public GameObject closeButton;
    public Text subjectTitle; //Name
    public Text detailText; //Description

    public GameObject callButton;
    public Image factionImage;
    /// <summary>
    /// This is the widget last passed to Apply. Refresh reads its faction, and the panel stays
    /// empty while it is null.
    /// </summary>
    public FactionInterfaceItem activeItem;

    //categories
    public FactionInterfaceItem category_ufp;
    public Transform sub_ufp;
    public FactionInterfaceItem category_accord;
    public Transform sub_accord;
    public FactionInterfaceItem category_anarchists;
    public Transform sub_anarchists;
    public FactionInterfaceItem category_other;
    public Transform sub_other;
    public Sprite defaultSprite;
    /// <summary>
    /// Every object in this list is set active each time the screen opens.
    /// </summary>
    public List<GameObject> subjects = new List<GameObject>();
    /// <summary>
    /// Holds the selected faction's contact event. Refresh copies it in and Clear drops it;
    /// Button_PlaceCall spawns from it.
    /// </summary>
    private GameObject contactEvent;
    /// <summary>
    /// The live instance of the current call. It is destroyed before a new call starts and again
    /// when the call ends.
    /// </summary>
    private GameObject activeEvent;
    public Canvas myCanvas;

    private FactionManager factionManager;
    public GameObject categoryContent;

    public Image slider_positive;
    public Image slider_negative;
    public Text repNumber;
    public Text repText;
    /// <summary>
    /// Widgets this screen instantiated and owns. Close and OnEnable destroy them before the list
    /// is replaced.
    /// </summary>
    private List<FactionInterfaceItem> myWidgets = new List<FactionInterfaceItem>();
    private MusicPlayer musicPlayer;
    public GameObject favorObject;
    public Image slider_favor;
    public Text favorText;

    /// <summary>
    /// Disabling the object by any means also tears down the widgets.
    /// </summary>
    public virtual void OnDisable()
    {
        Close();
    }

    public virtual void Close()
    {
        foreach(FactionInterfaceItem item in myWidgets)
        {
            // Unity's overloaded bool test skips entries whose objects were already destroyed.
            if(item)
            {
                Destroy(item.gameObject);
            }
        }
        myWidgets = new List<FactionInterfaceItem>();


        gameObject.SetActive(false);
    }

    public virtual void OnEnable()
    {
        // The singletons are looked up once and cached. The later null check lets the screen open
        // without a faction manager, and then it shows no widgets.
        if(!factionManager)
        {
            factionManager = FactionManager.GetInstance();
        }

        if (!musicPlayer)
        {
            musicPlayer = MusicPlayer.GetInstance();
        }

        // Widgets left from an earlier opening are destroyed, so reopening does not duplicate
        // entries.
        foreach (FactionInterfaceItem item in myWidgets)
        {
            if (item)
            {
                Destroy(item.gameObject);
            }
        }
        myWidgets = new List<FactionInterfaceItem>();

        if(factionManager)
        {
            foreach(Faction f in factionManager.GetKnownFactions())
            {
                // Factions without a contact event get no widget at all.
                if(f && f.contactEvent)
                {
                    FactionInterfaceItem wE = Instantiate(factionWidget);
                    wE.gameObject.name = f.GetDisplayNameShort();
                    wE.factionInterface = this;
                    wE.myFaction = f;
                    wE.Activate();
                    // Sort runs before the widget is tracked. Widgets that Sort hides are still
                    // added, so they are destroyed later.
                    Sort(wE);
                    myWidgets.Add(wE);

                }
            }
        }

        // Resets the detail panel, then fills it with placeholder text until a contact is picked.
        Clear();
        factionImage.sprite = defaultSprite;
        subjectTitle.text = "The Wire";
        detailText.text = "Select a contact from the left to view their details and place a call.";

        foreach(GameObject d in subjects)
        {
            if(d)
            {
                d.SetActive(true);

            }
        }

        category_ufp.Activate();
        category_accord.Activate();
        category_anarchists.Activate();
        category_other.Activate();
    }

    /// <summary>
    /// Hides widgets whose faction is missing, is not live or lacks a contact event. Otherwise the
    /// parent faction (partOf) chooses the container. A discovered parent that matches one of the
    /// three category widgets' factions puts the widget under that category and activates it.
    /// Everything else goes under sub_other, including unmatched, undiscovered or absent parents.
    /// </summary>
    public virtual void Sort(FactionInterfaceItem i)
    {
        if (!i.myFaction)
        {
            i.gameObject.SetActive(false);
        }
        else if(!i.myFaction.isLive)
        {
            i.gameObject.SetActive(false);
        }
        else if(i.myFaction.contactEvent == false)
        {
            i.gameObject.SetActive(false);
        }
        else
        {

            if (i.myFaction.partOf)
            {
                if (i.myFaction.partOf.GetIsDiscovered())
                {
                    if (i.myFaction.partOf == category_ufp.myFaction)
                    {
                        category_ufp.Activate();
                        i.transform.SetParent(sub_ufp);
                    }
                    else if (i.myFaction.partOf == category_accord.myFaction)
                    {
                        category_accord.Activate();
                        i.transform.SetParent(sub_accord);
                    }
                    else if (i.myFaction.partOf == category_anarchists.myFaction)
                    {
                        category_anarchists.Activate();
                        i.transform.SetParent(sub_anarchists);
                    }
                    else
                    {
                        i.transform.SetParent(sub_other);
                    }
                }
                else
                {
                    i.transform.SetParent(sub_other);
                }


            }
            else
            {
                i.transform.SetParent(sub_other);
            }
            
            
            
            

            // SetParent keeps world scale by default, which can change the local scale, so it is
            // forced back to one.
            i.transform.localScale = Vector3.one;
        }
        
        
    }

    /// <summary>
    /// Called with the chosen widget, and the panel is redrawn at once.
    /// </summary>
    public virtual void Apply(FactionInterfaceItem i)
    {
        activeItem = i;
        Refresh();

    }

    public virtual void Refresh()
    {

        // Clearing first hides the call button and category content. The category content comes
        // back only when a faction is selected, and the call button only when that faction also
        // has a contact event.
        Clear();

        if (activeItem)
        {
            factionImage.sprite = activeItem.myFaction.Icon;
            subjectTitle.text = activeItem.myFaction.GetDisplayName();
            contactEvent = activeItem.myFaction.contactEvent;
            detailText.text = GetRepTextFor(activeItem.myFaction);

            if(contactEvent)
            {
                callButton.SetActive(true);
            }
            categoryContent.SetActive(true);

            // The bar fill divides by 100. Rep 45 fills the positive bar to 0.45 and hides the
            // negative one; rep -30 fills the negative bar to 0.30; rep 0 hides both.
            int rep = factionManager.GetFactionReputation(activeItem.myFaction).Reputation;
            FactionReputation r = factionManager.GetFactionReputation(activeItem.myFaction);

            ////set bar size
            if(rep > 0)
            {
                slider_positive.gameObject.SetActive(true);
                slider_positive.fillAmount = rep / 100f;
                slider_negative.gameObject.SetActive(false);
            }
            else if (rep < 0)
            {
                slider_negative.gameObject.SetActive(true);
                slider_negative.fillAmount = Math.Abs(rep) / 100f;
                slider_positive.gameObject.SetActive(false);
            }
            else
            {
                slider_positive.gameObject.SetActive(false);
                slider_negative.gameObject.SetActive(false);
            }

            // Example: rep -30 shows "-30 / 100" and the category followed by " 30%". Rep 0 shows
            // the category alone.
            repNumber.text = rep.ToString() + " / 100";
            if(Mathf.Abs(rep) != 0)
            {
                repText.text = r.Category() + " " + Mathf.Abs(rep) + "%";
            }
            else
            {
                repText.text = r.Category();
            }

            repText.color = r.GetColor();

        }

        


        // Activate runs again on each surviving widget after every redraw.
        foreach(FactionInterfaceItem item in myWidgets)
        {
            if(item)
            {
                item.Activate();
            }
        }
    }

    /// <summary>
    /// Empties the detail panel and drops the stored contact event, which stops Button_PlaceCall
    /// from acting until Refresh sets the event again.
    /// </summary>
    public virtual void Clear()
    {
        factionImage.sprite = null;
        subjectTitle.text = string.Empty;
        detailText.text = string.Empty;
        contactEvent = null;
        callButton.SetActive(false);
        categoryContent.SetActive(false);
    }

    public virtual void Button_PlaceCall()
    {
        if (contactEvent)
        {
            // Only one call instance exists at a time, so the previous one is destroyed first.
            if (activeEvent)
            {
                Destroy(activeEvent);
            }

            activeEvent = Instantiate(contactEvent);
            if(activeEvent)
            {
                // Without an EventTrigger on the spawned object nothing else happens: no sound, no
                // trigger, and the canvas stays visible.
                EventTrigger er = activeEvent.gameObject.GetComponent<EventTrigger>();
                if(er)
                {
                    if(musicPlayer)
                    {
                        musicPlayer.PlayUiPreset("wirecall");
                    }
                    er.Trigger();

                    // The true argument includes inactive children, so messages on objects that
                    // are not yet enabled are redirected too.
                    EventEffect_SendMessage[] messages = activeEvent.GetComponentsInChildren<EventEffect_SendMessage>(true);
                    foreach(EventEffect_SendMessage m in messages)
                    {
                        if(m)
                        {
                            // Only effects sending SM_CallEnded are retargeted to this object, and
                            // that is what makes SM_CallEnded below run.
                            if(m.message == "SM_CallEnded")
                            {
                                m.target = gameObject;
                            }
                        }
                        
                    }
                    // The screen and its close button stay hidden until SM_CallEnded restores
                    // them.
                    myCanvas.enabled = false;
                    closeButton.SetActive(false);

                }
            }
        }
        
    }

    /// <summary>
    /// Runs when a retargeted message reaches this object. Refresh redraws the panel from current
    /// faction data before the canvas returns. Then the call instance is destroyed and the game
    /// autosaves.
    /// </summary>
    public virtual void SM_CallEnded()
    {
        Refresh();

        myCanvas.enabled = true;
        closeButton.SetActive(true);

        if(activeEvent)
        {
            Destroy(activeEvent);

        }

        Game.DoAutoSave();

    }

    /// <summary>
    /// Builds the detail text in pieces: a category sentence, an extra line for Neutral, a
    /// description with no final punctuation, a favor clause that supplies that punctuation, and a
    /// closing favor line. Example: favor 0 with Valued appends "." and the no-favor line. Favor -4
    /// appends " and they may soon take action against you." and no closing line. Favor 12 falls to
    /// the default clause but still gets the accrued-favor line, because it is positive.
    /// </summary>
    private string GetRepTextFor(Faction f)
    {
        string returnString = string.Empty;
        FactionReputation rep = factionManager.GetFactionReputation(f);
        returnString += ("Your reputation with " + f.GetDisplayNameShort() + " is currently " + rep.Category().ToLower() + ".\n");
        if(rep.Rep == FactionReputation.RepCategory.Neutral)
        {
            returnString += "Factions you do not have positive rep with may not communicate.\n";
        }
        switch(rep.Rep)
        {
            case FactionReputation.RepCategory.Allied:
                {
                    returnString += "They consider you a close ally";

                    break;
                }
            case FactionReputation.RepCategory.Trusted:
                {
                    returnString += "They are appreciative of your continued service";

                    break;
                }
            case FactionReputation.RepCategory.Respected:
                {
                    returnString += "They have taken notice of your positive actions";

                    break;
                }
            case FactionReputation.RepCategory.Valued:
                {
                    returnString += "You have demonstrated the quality of your services";

                    break;
                }
            case FactionReputation.RepCategory.Neutral:
                {
                    returnString += "They do not have strong feelings about working with you";
                    break;
                }
            case FactionReputation.RepCategory.Suspicious:
                {
                    returnString += "They are wary of working with you";
                    break;
                }
            case FactionReputation.RepCategory.Hostile:
                {
                    returnString += "They have been angered by your actions against them";
                    break;
                }
            case FactionReputation.RepCategory.Hated:
                {
                    returnString += "They are actively taking steps to deal with you";
                    break;
                }
            case FactionReputation.RepCategory.Wanted:
                {
                    returnString += "They will spare no expense to have you hunted down and killed";
                    break;
                }
            default:
                {
                    returnString += "Their feelings towards you are unknown";
                    break;
                }
        }

        int favor = f.favor;

        // Positive values end the sentence with a period and advice, while negative values extend
        // it with ", but" or " and". Values outside -10 to 10 use the default clause.
        switch(favor)
        {
            case 10:
                {
                    returnString += ". Your steadfast loyalty has earned you a lot of favor, you should ask for a reward.";
                    break;
                }
            case 9:
                {
                    returnString += ". Your continued loyalty has earned favor, you should consider asking for a reward.";
                    break;
                }
            case 8:
                {
                    returnString += ". Your continued loyalty has earned favor, you should consider asking for a reward.";
                    break;
                }
            case 7:
                {
                    returnString += ". You have accumulated several favors, you could try asking for a reward.";
                    break;
                }
            case 6:
                {
                    returnString += ". You have accumulated several favors, you could try asking for a reward.";
                    break;
                }
            case 5:
                {
                    returnString += ". You have accumulated several favors, you could try asking for a reward.";
                    break;
                }
            case 4:
                {
                    returnString += ". You have accumulated some favors with your continued loyalty, you may be able to ask for a reward.";
                    break;
                }
            case 3:
                {
                    returnString += ". You have accumulated some favors with your continued loyalty, you may be able to ask for a reward.";
                    break;
                }
            case 2:
                {
                    returnString += ". You are building favor with your actions, but they are unlikely to reward you at the moment.";
                    break;
                }
            case 1:
                {
                    returnString += ". You are building favor with your actions, but they are unlikely to reward you at the moment.";
                    break;
                }
            case 0:
                {
                    returnString += ".";
                    break;
                }
            case -1:
                {
                    returnString += ", but they are unlikely to take action against you at the moment.";
                    break;
                }
            case -2:
                {
                    returnString += ", but they are unlikely to take action against you at the moment.";
                    break;
                }
            case -3:
                {
                    returnString += " and they may soon take action against you.";
                    break;
                }
            case -4:
                {
                    returnString += " and they may soon take action against you.";
                    break;
                }
            case -5:
                {
                    returnString += " and they will likely take action against you soon.";
                    break;
                }
            case -6:
                {
                    returnString += " and they are very likely to take action against you soon.";
                    break;
                }
            case -7:
                {
                    returnString += " and they are definitely preparing to take action against you.";
                    break;
                }
            case -8:
                {
                    returnString += " and they are definitely preparing to take action against you.";
                    break;
                }
            case -9:
                {
                    returnString += " and they are no doubt taking action against you at this very moment.";
                    break;
                }
            case -10:
                {
                    returnString += " and they are most definitely executing a plan to kill you right now.";
                    break;
                }
            default:
                {
                    returnString += " and their plans remain a mystery...";
                    break;
                }
        }  
        // Negative favor adds no closing line. Zero adds one only for the four positive
        // categories.
        if(favor >= 0)
        {
            if(favor == 0)
            {
                if(rep.Rep == FactionReputation.RepCategory.Valued || rep.Rep == FactionReputation.RepCategory.Respected || rep.Rep == FactionReputation.RepCategory.Trusted || rep.Rep == FactionReputation.RepCategory.Allied)
                {
                    returnString += "\n\nYou currently do not have any favor to exchange for rewards.";
                }
            }
            else
            {
                // The count is wrapped in rich-text size and color tags for the UI Text.
                returnString += "\n\nYou have accrued <size=18><color=#5FDB1BFF>" + favor + "</color></size> favor to exchange for rewards.";
            }
        }

        return returnString;
    }



}
