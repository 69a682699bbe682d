/*
 * Fills a two-tab faction panel, info and CEO, from a reputation's faction. Show hides the whole
 * panel when the description is empty. Otherwise it opens on the info tab, shows or hides the
 * reward text and title depending on whether a reward description exists, and builds the CEO text
 * when a CEO name is set. The two button handlers swap the highlight and content between tabs and
 * leave the tab buttons themselves alone.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FactionDetails : MonoBehaviour
{
	public GameObject infoTab;
	public GameObject infoTab_hilight;
	public GameObject infoTab_content;
	public GameObject ceoTab;
	public GameObject ceoTab_hilight;
	public GameObject ceoTab_content;

	public Text info_name;
	public Text info_description;
	public GameObject info_rewarddescriptiontitle;
	public Text info_rewarddescription;

	public Text ceo_bio;
	public Image ceo_image;
	
	public virtual void Show(FactionReputation rep)
	{
		if(rep.faction.Description == string.Empty)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		
		// Every Show starts on the info tab; the CEO tab button stays hidden unless a CEO name
		// turns it back on below.
		ceoTab.SetActive(false);
		ceoTab_hilight.SetActive(false);
		ceoTab_content.SetActive(false);
		
		infoTab.SetActive(true);
		infoTab_hilight.SetActive(true);
		infoTab_content.SetActive(true);
		
		info_name.text = rep.faction.GetDisplayName ();
		info_description.text = rep.faction.GetDescription();
		
		if(rep.faction.GetRewardDescription() != string.Empty)
		{
			// Reward text and title are optional references, so each is checked before use.
			if(info_rewarddescription)
			{
				info_rewarddescription.text = rep.faction.GetRewardDescription();
				info_rewarddescription.gameObject.SetActive(true);
			}

			if(info_rewarddescriptiontitle)
				info_rewarddescriptiontitle.SetActive(true);
			
		}
		else
		{
			if(info_rewarddescriptiontitle)
				info_rewarddescriptiontitle.SetActive(false);
			
			if(info_rewarddescription)
				info_rewarddescription.gameObject.SetActive(false);
		}

		// Because the tab button was hidden above, a faction without a CEO name leaves the CEO tab
		// unreachable.
		if(rep.faction.CEO_name != string.Empty)
		{
			ceoTab.SetActive(true);
			
			if(ceo_bio)
			{
				ceo_bio.text = string.Empty;
				
				// {BRK} markers become line breaks. With name A, title B and bio C the text is
				// "Name : A\nTitle : B\n\nC"; empty title or bio lines are skipped.
				ceo_bio.text += "Name : "+rep.faction.CEO_name.Replace("{BRK}","\n")+"\n";
				
				if(rep.faction.CEO_title != string.Empty)
					ceo_bio.text += "Title : "+rep.faction.CEO_title.Replace("{BRK}","\n")+"\n";
				
				if(rep.faction.CEO_bio != string.Empty)
					ceo_bio.text += "\n"+rep.faction.CEO_bio.Replace("{BRK}","\n"); 
			}
			
			if(ceo_image)
			{
				// Cleared first so the previous faction's picture does not remain when this
				// faction has none.
				ceo_image.sprite = null;
				if(rep.faction.CEO_pic)
					ceo_image.sprite = rep.faction.CEO_pic;
			}
		}
	}

	public virtual void Button_ShowCEO()
	{
		ceoTab_hilight.SetActive(true);
		ceoTab_content.SetActive(true);
		
		infoTab_hilight.SetActive(false);
		infoTab_content.SetActive(false);
	}

	public virtual void Button_ShowInfo()
	{
		ceoTab_hilight.SetActive(false);
		ceoTab_content.SetActive(false);
		
		infoTab_hilight.SetActive(true);
		infoTab_content.SetActive(true);
	}
}
