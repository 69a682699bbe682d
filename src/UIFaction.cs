/// <summary>
/// Shows a faction's logo, icon, portrait, name and description in whichever widgets are assigned.
/// SetFaction stores the faction and refreshes the display. A null faction clears and hides every
/// widget.
/// </summary>
[System.Serializable]
public class UIFaction : UnityEngine.MonoBehaviour 
{
	public UnityEngine.UI.Image LogoImage;
	public UnityEngine.UI.Image IconImage;
	public UnityEngine.UI.Image PortraitImage;
	public UnityEngine.UI.Text NameText;
	/// <summary>
	/// When set, the name is shown in upper case.
	/// </summary>
	public bool NameIsAllCaps;
	public UnityEngine.UI.Text DescriptionText;
	protected Faction _faction;
	public virtual void SetFaction(Faction faction)
	{
		_faction = faction;
		Refresh();
	}
	public virtual Faction GetFaction()
	{
		return _faction;
	}
	/// <summary>
	/// Each widget is optional. Only the ones assigned are filled and enabled.
	/// </summary>
	public virtual void Refresh()
	{
		if (_faction != null)
		{
			if (LogoImage != null)
			{
				LogoImage.sprite = _faction.Logo;
				LogoImage.enabled = true;
			}
			if (IconImage != null)
			{
				IconImage.sprite = _faction.Icon;
				IconImage.enabled = true;
			}
			if (PortraitImage != null)
			{
				PortraitImage.sprite = _faction.Portrait;
				PortraitImage.enabled = true;
			}
			if (NameText != null)
			{
				if (NameIsAllCaps)
				{
					NameText.text = _faction.Name.ToUpper();
				}
				else
				{
					NameText.text = _faction.Name;
				}
				NameText.enabled = true;
			}
			if (DescriptionText != null)
			{
				DescriptionText.text = _faction.Description;
				DescriptionText.enabled = true;
			}
		}
		else
		{
			Clear();
		}
	}
	/// <summary>
	/// Also forgets the stored faction, so GetFaction returns null afterwards.
	/// </summary>
	public virtual void Clear()
	{
		_faction = null;
		if (LogoImage != null)
		{
			LogoImage.enabled = false;
		}
		if (IconImage != null)
		{
			IconImage.enabled = false;
		}
		if (PortraitImage != null)
		{
			PortraitImage.enabled = false;
		}
		if (NameText != null)
		{
			NameText.text = string.Empty;
			NameText.enabled = false;
		}
		if (DescriptionText != null)
		{
			DescriptionText.text = string.Empty;
			DescriptionText.enabled = false;
		}
	}
}
