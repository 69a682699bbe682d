/*
 * Shows one faction reputation: its name, icon, category, value, signed fill bars, slider,
 * standing flags and favor. SetReputation stores a reputation and refreshes the display. When
 * isBossRep names a faction, Start, Refresh and Button_ShowDetails fetch that faction's reputation
 * from FactionManager. Button_ShowDetails opens the info log and tells an event popup about the
 * selection.
 */
using System;

[System.Serializable]
public class UIFactionReputation : UnityEngine.MonoBehaviour 
{
	public UnityEngine.UI.Text FactionNameText;
	public UnityEngine.UI.Image FactionIconImage;
	public UnityEngine.UI.Text ReputationCategoryText;
	public UnityEngine.UI.Text ReputationValueText;
	public UnityEngine.UI.Slider ReputationSlider;
	public UnityEngine.UI.Image slider_positive;
	public UnityEngine.UI.Image slider_negative;
	public UnityEngine.GameObject favorObject;
	public UnityEngine.UI.Image slider_favor;
	public UnityEngine.UI.Text favorText;
	public Menu_InfoLog InfoLog;
	private FactionReputation _reputation;
	public UnityEngine.GameObject hated;
	public UnityEngine.GameObject trusted;
	public UnityEngine.GameObject deceitful;
	public UnityEngine.GameObject betrayer;
	public EventPopup eventPopup;
	/// <summary>
	/// When set, this faction's reputation from FactionManager replaces whatever SetReputation
	/// stored.
	/// </summary>
	public Faction isBossRep;
	public virtual void Start()
	{
		if (isBossRep)
		{
			_reputation = FactionManager.GetInstance().GetFactionReputation(isBossRep);
		}
	}
	public virtual void SetReputation(FactionReputation reputation)
	{
		_reputation = reputation;
		Refresh();
	}
	public virtual FactionReputation GetReputation()
	{
		return _reputation;
	}
	public virtual void Button_ShowDetails()
	{
		if (InfoLog)
		{
			// Fetches the reputation only if none is stored yet, because Start may not have run.
			if (isBossRep && _reputation == null)
			{
				_reputation = FactionManager.GetInstance().GetFactionReputation(isBossRep);
			}
			InfoLog.ShowDetails(_reputation);
		}
		if (eventPopup)
		{
			eventPopup.FACT_ItemSelected(this);
		}
	}
	public virtual void Refresh()
	{
		if (isBossRep)
		{
			_reputation = FactionManager.GetInstance().GetFactionReputation(isBossRep);
		}
		if (_reputation != null)
		{
			if (hated)
			{
				hated.SetActive(_reputation.faction.Hated);
			}
			if (betrayer)
			{
				betrayer.SetActive(_reputation.faction.Betrayed);
			}
			if (trusted)
			{
				trusted.SetActive(_reputation.faction.Trusted);
			}
			if (deceitful)
			{
				deceitful.SetActive(_reputation.faction.Deceitful);
			}
			if (FactionNameText != null)
			{
				FactionNameText.text = _reputation.faction.Name;
				FactionNameText.enabled = true;
			}
			if (FactionIconImage != null)
			{
				FactionIconImage.sprite = _reputation.faction.Icon;
				FactionIconImage.enabled = true;
			}
			// The reputation colour tints both the value text and the slider handle.
			UnityEngine.Color repCol = _reputation.GetColor();
			if (ReputationCategoryText != null)
			{
				ReputationCategoryText.text = _reputation.Category() + " " + _reputation.Reputation;
				ReputationCategoryText.enabled = true;
			}
			// Only one bar is shown at a time, filled to the absolute value divided by 100. For
			// example, -25 shows the negative bar at 0.25. Zero hides both bars.
			if (slider_positive && slider_negative)
			{
				System.Int32 repVal = _reputation.Reputation;
				if (repVal > 0)
				{
					slider_positive.gameObject.SetActive(true);
					slider_positive.fillAmount = repVal / 100f;
					slider_negative.gameObject.SetActive(false);
				}
				else if (repVal < 0)
				{
					slider_negative.gameObject.SetActive(true);
					slider_negative.fillAmount = System.Math.Abs(repVal) / 100f;
					slider_positive.gameObject.SetActive(false);
				}
				else
				{
					slider_positive.gameObject.SetActive(false);
					slider_negative.gameObject.SetActive(false);
				}
			}
			if (ReputationValueText != null)
			{
				ReputationValueText.text = UnityEngine.Mathf.FloorToInt(_reputation.Reputation) + String.Empty;
				ReputationValueText.color = repCol;
				ReputationValueText.enabled = true;
			}
			if (ReputationSlider != null)
			{
				ReputationSlider.value = _reputation.Reputation;
				UnityEngine.UI.Image imgComp = ReputationSlider.handleRect.GetComponent<UnityEngine.UI.Image>();
				if (imgComp != null)
				{
					imgComp.color = repCol;
				}
				ReputationSlider.enabled = true;
			}
			if (favorObject)
			{
				// Favor fills out of 10, so a favor of 4 gives 0.4, and the raw number is shown as
				// text. A favor of 0 or less hides the whole favor group.
				if (_reputation.faction.GetFavor() > 0)
				{
					favorObject.SetActive(true);
					slider_favor.fillAmount = _reputation.faction.GetFavor() / 10f;
					favorText.text = _reputation.faction.GetFavor().ToString();
				}
				else
				{
					favorObject.SetActive(false);
				}
			}
		}
		else
		{
			Clear();
		}
	}
	/// <summary>
	/// Resets the text, icon and slider only. The signed bars, standing flags and favor object keep
	/// their last state.
	/// </summary>
	public virtual void Clear()
	{
		_reputation = null;
		if (FactionNameText != null)
		{
			FactionNameText.text = String.Empty;
			FactionNameText.enabled = false;
		}
		if (FactionIconImage != null)
		{
			FactionIconImage.enabled = false;
		}
		if (ReputationCategoryText != null)
		{
			ReputationCategoryText.text = String.Empty;
			ReputationCategoryText.enabled = false;
		}
		if (ReputationValueText != null)
		{
			ReputationValueText.text = String.Empty;
			ReputationValueText.enabled = false;
		}
		if (ReputationSlider != null)
		{
			ReputationSlider.value = 0f;
			ReputationSlider.enabled = false;
		}
	}
	public virtual void Main()
	{
	}
}
