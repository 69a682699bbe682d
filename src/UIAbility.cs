/*
 * Binds one Ability to a slot of UI widgets. SetAbility stores the ability, passes it to the
 * optional drag icon and calls Refresh, which fills the icon, name and invested-points label; a
 * null or Ability_Null entry makes Refresh fall back to Clear, which hides every widget.
 * makeTooltip and hideTooltip drive a shared UIAbilityMenu_Tooltip, anchored to the matching
 * ability tree when a Menu_CharacterAbilities is linked and placed at this slot's position
 * otherwise. The drag checks only play sounds, and a temporary copy (isTemp) destroys itself one
 * frame after Button_Destroy.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class UIAbility : MonoBehaviour
{
    /// <summary>
    /// Widget references are optional: Refresh and Clear null-check each one before touching it.
    /// </summary>
    public Image   IconImage;
    public Text    NameText;
    public Text    LevelText;
	
	public Text    DescText;
    public Text    ReqText;
	public Text    MechText;
	
	public Text    CoolText;
	public Text    TuText;
	public Text    DamageText;
	public Text    activeText;
	
	/// <summary>
	/// Shared tooltip panel; makeTooltip fills it with _ability, and Refresh also updates its
	/// add-point prompt.
	/// </summary>
	public UIAbilityMenu_Tooltip abilityTooltip;
	
	public GameObject elements;
	public GameObject elementTextContainer;
	public Text       elementText;
	public GameObject elementIconContainer;
	public Image      elementIcon;
	
	/// <summary>
	/// Sprites picked by ChangeElementTo, one per ElementType case; element_cryo is the only one
	/// checked for null before use.
	/// </summary>
	public Sprite element_physical;
	public Sprite element_energy;
	public Sprite element_fire;
	public Sprite element_cryo;
	public Sprite element_chemical;
	public Sprite element_nanite;
	public Sprite element_void;
    /// <summary>
    /// Optional ability menu; when set, makeTooltip anchors the tooltip to the tree matching the
    /// ability, and its isPreview flag makes Refresh hide the add-point prompt.
    /// </summary>
    public Menu_CharacterAbilities dammitRocky;
	
	public UIAbilityDraggable dragIcon;
	/// <summary>
	/// Marks a temporary copy that Button_Destroy is allowed to remove.
	/// </summary>
	public bool isTemp = false;

    /// <summary>
    /// Null and Ability_Null both count as an empty slot in Refresh.
    /// </summary>
    protected Ability _ability;

	

	
	/// <summary>
	/// Returns without changes when elementIcon is unassigned; otherwise swaps the sprite for the
	/// element and shows or hides its container.
	/// </summary>
	public void ChangeElementTo(ElementType e)
	{
		if (!elementIcon)
			return;
		
		bool elementIconShouldChange = false;
		switch (e)
		{
			case ElementType.Physical:
				elementIcon.sprite = element_physical;
				elementIconShouldChange = true;
				break;
			case ElementType.Energy:
				elementIcon.sprite = element_energy;
				elementIconShouldChange = true;
				break;
			case ElementType.Fire:
				elementIcon.sprite = element_fire;
				elementIconShouldChange = true;
				break;
			case ElementType.Cryo:
				if (element_cryo != null)
				{
					elementIcon.sprite = element_cryo;
					elementIconShouldChange = true;
				}
				break;
			case ElementType.Chemical:
				elementIcon.sprite = element_chemical;
				elementIconShouldChange = true;
				break;
			case ElementType.Nanite:
				elementIcon.sprite = element_nanite;
				elementIconShouldChange = true;
				break;
			case ElementType.Void:
				elementIcon.sprite = element_void;
				elementIconShouldChange = true;
				break;
			}
			// An element with no case, or Cryo without a cryo sprite, hides the container and
			// leaves the previous sprite in place.
			if (!elementIconShouldChange)
				elementIconContainer.SetActive(false);
			else
				elementIconContainer.SetActive(true);
	}
	
	/// <summary>
	/// Plays the drag cue only for an active ability with at least one point invested; passive or
	/// unlearned abilities start a drag silently.
	/// </summary>
	public virtual void DragBegin_Check()
	{
		if (_ability != null && (_ability.IsPassive == false && _ability.PointsInvested() >= 1))
			MusicPlayer.GetInstance().PlayUiPreset("subHud");
	}
	
	public void Button_Destroy()
	{
		// Has no effect on permanent slots.
		if (isTemp)
			StartCoroutine(DestroyThisShit());
	}
	
	public IEnumerator DestroyThisShit()
	{
		// Destruction is deferred to the next frame, after the rest of the current frame's work
		// has run.
		yield return null;
		Destroy(gameObject);
	}
	
	public void DragEnd_Check()
	{
		if (_ability != null)
			MusicPlayer.GetInstance().PlayUiSound("event:/ui/hud_ability_activate");
	}

    public void SetAbility(Ability ability)
    {
        // The drag icon gets the same ability, so a drag from this slot carries it.
        _ability = ability;
		if (dragIcon)
         	dragIcon.SetAbility(_ability);
        Refresh();
    }
	
    public void makeTooltip()
    {
        // Needs both a tooltip and an ability that converts to true through Ability's bool
        // conversion.
        if ((abilityTooltip != null) && (bool)_ability)
        {
            abilityTooltip.SetAbility(_ability);

            if (dammitRocky)
            {
                GameObject tipLoc = null;
                // Uses the first tree whose GetTree equals the ability's tree; if none matches,
                // tipLoc stays null and is passed on as null.
                foreach(UIAbilityTree tree in dammitRocky.AbilityTrees)
                {
                    if (tree)
                    {
                        if (tree.GetTree() == _ability.GetTree())
                        {
                            tipLoc = tree.GetTipLoc();
                            break;
                        }
                    }
                }
                abilityTooltip.SetTooltipText(tipLoc);
            }
            else
            {
                // Without the menu, the tooltip is placed at this slot's world position and its
                // text is written through the tooltip's own _ability.
                abilityTooltip.mouse_Pos.x = transform.position.x;
                abilityTooltip.mouse_Pos.y = transform.position.y;
                abilityTooltip._ability.SetMenuText(abilityTooltip);
            }

            // The prompt is reset to hidden and shown again only while points can still be added
            // (fewer than MAX_POINTS) and the ability is unlocked.
            abilityTooltip.ShowAddPointPrompt(false);
            if (_ability.PointsInvested() < Ability.MAX_POINTS && _ability.IsUnlocked() == true)
                abilityTooltip.ShowAddPointPrompt(true);
            
            abilityTooltip.ShowTooltip();
            // HeightCheck runs as a coroutine on this component, so it stops if this slot is
            // deactivated or destroyed.
            StartCoroutine(abilityTooltip.HeightCheck());
        }
	}

    public void hideTooltip()
    {
        if (abilityTooltip != null)
        {
            abilityTooltip.Clear();
            abilityTooltip.HideTooltip();
        }
    }

    public Ability GetAbility()
    {
        return _ability;
    }

    public void Refresh()
    {
        if (_ability != null && !(_ability is Ability_Null))
        {
            if (IconImage != null)
            {
                IconImage.sprite = _ability._iconSprite;
                IconImage.gameObject.SetActive(true);
            }

            if (NameText != null)
            {
                NameText.text = _ability._name;
                NameText.gameObject.SetActive(true);
            }

            if (LevelText != null)
            {
                if (_ability.PointsInvested() >= 1)
                {
                    // Invested over maximum; with 2 points and a MAX_POINTS of 5 this reads "2/5".
                    LevelText.text = _ability.PointsInvested() + "/" + Ability.MAX_POINTS;
                    // The parent acts as the level's frame; with zero points only that parent is
                    // hidden.
                    LevelText.transform.parent.gameObject.SetActive(true);
                    LevelText.gameObject.SetActive(true);
					
					if (abilityTooltip)
					{
						abilityTooltip.ShowAddPointPrompt(false);
			            if (_ability.PointsInvested() < Ability.MAX_POINTS && _ability.IsUnlocked() == true)
							abilityTooltip.ShowAddPointPrompt(true);
					}
                }
                else
                {
                    LevelText.transform.parent.gameObject.SetActive(false);
                }
                // Preview mode overrides the prompt logic above and hides the add-point prompt
                // whatever the points.
                if (dammitRocky && dammitRocky.isPreview)
                {
                    if (abilityTooltip)
                        abilityTooltip.ShowAddPointPrompt(false);
                }
            }
        }
        else
        {
            Clear();
        }
    }

    public void Clear()
    {
        // The ability is dropped first, so later GetAbility and drag checks see an empty slot.
        _ability = null;

        if (IconImage != null) IconImage.gameObject.SetActive(false);
        if (NameText != null) NameText.gameObject.SetActive(false);
        if (LevelText != null) LevelText.gameObject.SetActive(false);
        if (DescText != null) DescText.gameObject.SetActive(false);
        if (MechText != null) MechText.gameObject.SetActive(false);
        if (ReqText != null) ReqText.gameObject.SetActive(false);
        if (activeText != null) activeText.gameObject.SetActive(false);
        if (CoolText != null) CoolText.gameObject.SetActive(false);
        if (TuText != null) TuText.gameObject.SetActive(false);
        if (DamageText != null) DamageText.gameObject.SetActive(false);
		if (elements)
			elements.SetActive(false);
		if (elementText)
			elementText.gameObject.SetActive(false);
        if (elementTextContainer)
            elementTextContainer.SetActive(false);
        if (elementIconContainer)
            elementIconContainer.SetActive(false);
    }
}
