/*
 * Consumable that installs a hacking program into the player's deck through HackingControl. The
 * program is described by GenericString_A in the form "<program id>_<strength>".
 * GenerateDisplayName derives the cached name (GenericString_B) and the strength (GenericString_C)
 * from that value. ItemEvent_OnConsume refuses when ProgInstalled reports the program present;
 * otherwise it requests the program and destroys the item. GetHackStatText builds the preview.
 */
using System;
using UnityEngine;

[Serializable]
public class Item_Installable : Item_Consumable
{
    private HackingControl HC;

    public Item_Installable() {}


    public override void Start()
    {
        // Set before base.Start so these values are in place when the base setup runs: the item is
        // explore-only and single-use.
        CanBeUsedInCombat = false;
        CanBeUsedInExplore = true;
        DestroyOnConsume = true;
        base.Start();
    }

    public override string GenerateDisplayName()
    {
        
        if(GenericString_B == string.Empty)
        {
            //setup name
            string[] parameters = GenericString_A.Split('_');

            // The cached name is the program's display name plus the strength and ".0", so
            // strength 3 gives "<name> 3.0". Each cached field is filled only while it is empty.
            GenericString_B = HackingControl.GetInstance().GetProgramDisplayName(parameters[0])+" "+parameters[1]+".0";
        }

        if(GenericString_C == string.Empty)
        {
            //setup strength
            string[] parameters = GenericString_A.Split('_');
            GenericString_C = parameters[1];
        }

        BaseName = GenericString_B + " Installer";
        base.GenerateDisplayName();
        return null;
    }

    public override string GetUtilityTypeText()
    {
        string resultText = Rarity + " ";
        if(Rarity == InventoryItem.RarityCategory.Null)
            resultText = "Poor ";

        if(HasTag("PROG_SECURITY"))
            resultText += "Security ";
        else if(HasTag("PROG_CORRUPTION"))
            resultText += "Corruption ";
        else if(HasTag("PROG_DECEPTION"))
            resultText += "Deception ";

        resultText += "Program";

        return resultText;
    }

    public override void ItemEvent_OnConsume(Character c)
    {
        //check to see if program is installed already
        if(ProgInstalled() == true)
        {
            // Already installed: this only shows an error, and the item is kept.
            ErrorPanel.ShowError(GenericString_B+" already installed");
        }else //install
        {
            HackingControl hc = HackingControl.GetInstance();

            hc.GetProgram(GenericString_A);

            PopupMessage pm = PopupMessage.GetInstance();
            if(pm)
                pm.ShowMessage(GenericString_B+" installed!");

            MusicPlayer mp = MusicPlayer.GetInstance();
            if(mp)
                mp.PlayUiPreset("upgrade");

            if(DestroyOnConsume)
            {
                Game.GetPlayerInfo().Inventory.DestroyItem(this);
            }
        }
    }//end

    //description preview function
    public override string GetHackStatText(Character c)
    {
        bool ProgramInstalled = false;

        if(ProgInstalled() == true)
            ProgramInstalled = true;


        if(HC==null)
            HC = HackingControl.GetInstance();

        //ie Aggressor 4
        string progdesc = "\nInstall "+GenericString_B+" in your deck.";

        // Damage-dealing programs also list their element text. The strength passed to the preview
        // comes from GenericString_C, so it must parse as an int.
        if(HC.FindProgram(GenericString_A.Split('_')[0]).DealsDamage)
            progdesc += "\n" +HC.FindProgram(GenericString_A.Split('_')[0]).GetElementMenuText();

        progdesc += HC.GetProgPreview(GenericString_A.Split('_')[0], int.Parse(GenericString_C));

        if(ProgramInstalled)
            progdesc += "\n\n<color=red>*** "+GenericString_B+" already installed ***</color>";

        return progdesc;
    }//end

    private bool ProgInstalled()
    {
        // An empty or "NULL" value counts as installed, so such an installer is never consumed and
        // its preview always shows the installed notice.
        if(GenericString_A == string.Empty || GenericString_A == "NULL") //not version nor strength - generic
            return true;

         string[] parameters = GenericString_A.Split('_');

        return HackingControl.GetInstance().ProgInstalled(parameters[0], int.Parse(parameters[1]));
    }//end installed
}
