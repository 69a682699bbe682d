/*
 * Fills one faction row in a faction list UI. Activate runs on Awake when ActivateOnAwake is set,
 * or is called from outside. It writes the faction's names, hides the row if the text, the faction
 * or its discovery is missing, and otherwise draws the reputation and favor bars. Apply hands the
 * row to the UI_FactionInterface found on the hierarchy root.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class FactionInterfaceItem : MonoBehaviour
{
	public bool ActivateOnAwake;
	public UI_FactionInterface factionInterface;
	public string subjectTitle;
	public Text myText;
	public Faction myFaction;

	/// <summary>
	/// Fetched lazily from FactionManager.GetInstance() inside Activate and kept for later calls.
	/// </summary>
	FactionManager factionManager;

    /// <summary>
    /// At most one of these two bars is visible at a time, and both are hidden at zero reputation.
    /// </summary>
    public Image slider_positive;
    public Image slider_negative;

    public Text repText;
    public LayoutElement layoutElement;

    public GameObject favorObject;

    public Image slider_favor;
    public Text favorText;

    public bool isBossFaction;

	public void Awake ()
	{
		if (ActivateOnAwake)
			Activate();
	}

	public virtual void Activate ()
	{
		if (myText) {
			if (myFaction) {
				myText.text = myFaction.GetDisplayNameShort();
				subjectTitle = myFaction.GetDisplayName();
			} else {
				Debug.LogError("FactionInterfaceItem " + gameObject.name + " has no faction defined!", gameObject);
				gameObject.SetActive(false);
				return;
			}
		} else {
			Debug.LogError("Text display undefined", gameObject);
			gameObject.SetActive(false);
			return;
		}

		if (myFaction) {
			if (!myFaction.GetIsDiscovered()) {
				gameObject.SetActive(false);
				return;
			}

			// Major factions keep only their names: they skip the reputation and favor display and
			// are not re-enabled at the end of Activate.
			if (myFaction.isMajor) {
                return;
            }

			if (!factionManager)
				factionManager = FactionManager.GetInstance();

			if (factionManager) {
                repText.text = factionManager.GetFactionReputation(myFaction).Category();

                // The category text is shown as returned, except that "Wanted" is upper-cased.
                if (repText.text == "Wanted")
                    repText.text = "WANTED";

                int reputation = factionManager.GetFactionReputation(myFaction).Reputation;

                // Reputation is read as a value out of 100, so 45 fills the positive bar to 0.45,
                // and -30 fills the negative bar to 0.3 through Mathf.Abs.
                if (reputation > 0)
                {
                    slider_positive.gameObject.SetActive(true);

                    slider_positive.fillAmount = reputation / 100.0f;
                    slider_negative.gameObject.SetActive(false);
                }
                else if (reputation < 0)
                {
                    slider_negative.gameObject.SetActive(true);

                    slider_negative.fillAmount = Mathf.Abs(reputation) / 100.0f;
                    slider_positive.gameObject.SetActive(false);
                }
                else
                {
                    slider_positive.gameObject.SetActive(false);
                    slider_negative.gameObject.SetActive(false);
                }

                // Boss factions skip the favor section, leaving favorObject and the row height as
                // they were.
                if (!isBossFaction)
                {
                    if (myFaction.GetFavor() > 0)
                    {
                        // Favor is read as a value out of 10, so 4 fills the bar to 0.4. The row
                        // grows from 50 to 70 to make room for the favor bar.
                        layoutElement.preferredHeight = 70;
                        favorObject.SetActive(true);
                        slider_favor.fillAmount = myFaction.GetFavor() / 10.0f;
                        favorText.text = myFaction.GetFavor().ToString();
                    }
                    else
                    {
                        layoutElement.preferredHeight = 50;
                        favorObject.SetActive(false);
                    }
                }
            }
            else
            {
                repText.text = string.Empty;
            }
        }

		gameObject.SetActive(true);
	}

	public virtual void Apply ()
	{
		// Resolved from the hierarchy root when it is not assigned. If none is found, Apply does
		// nothing.
		if (!factionInterface)
			factionInterface = transform.root.GetComponent<UI_FactionInterface>();

		if (factionInterface)
			factionInterface.Apply(this);
	}
}
