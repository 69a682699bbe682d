/*
 * Shows one milestone as text and an icon, both tinted by the milestone type. Refresh picks a
 * colour and a sprite for Success, Failure and Incomplete. A null milestone clears the display
 * instead.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIMissionLogMilestone : MonoBehaviour
{
    public Text MilestoneText;

    public Image MilestoneTypeImage;

    public Sprite SuccessSprite;

    public Sprite FailureSprite;

    public Sprite IncompleteSprite;

    private MissionLogMilestone _milestone;

    public UIMissionLogMilestone()
    {
    }

    public virtual void SetMilestone(MissionLogMilestone milestone)
    {
        _milestone = milestone;
        Refresh();
    }

    public virtual void Refresh()
    {
        if (!RuntimeServices.EqualityOperator(_milestone, null))
        {
            // White is the default, so Incomplete and any other type end up with white text and a
            // white icon.
            Color typeColor = Color.white;
            if (_milestone.Type == MissionLogMilestone.MilestoneType.Success)
            {
                // Success and failure get fixed RGB tints at full alpha (255).
                typeColor = new Color32(125, 241, 59, 255);
            }
            else
            {
                if (_milestone.Type == MissionLogMilestone.MilestoneType.Failure)
                {
                    typeColor = new Color32(208, 53, 54, 255);
                }
                else
                {
                    if (_milestone.Type == MissionLogMilestone.MilestoneType.Incomplete)
                    {
                        typeColor = Color.white;
                    }
                }
            }
            // Text and image are each optional; only the assigned ones are updated.
            if ((bool)MilestoneText)
            {
                MilestoneText.text = _milestone.Text;
                MilestoneText.color = typeColor;
            }
            // For any type other than the three listed, the image keeps its current sprite but is
            // still recoloured and enabled.
            if ((bool)MilestoneTypeImage)
            {
                if (_milestone.Type == MissionLogMilestone.MilestoneType.Success)
                {
                    MilestoneTypeImage.sprite = SuccessSprite;
                }
                else
                {
                    if (_milestone.Type == MissionLogMilestone.MilestoneType.Failure)
                    {
                        MilestoneTypeImage.sprite = FailureSprite;
                    }
                    else
                    {
                        if (_milestone.Type == MissionLogMilestone.MilestoneType.Incomplete)
                        {
                            MilestoneTypeImage.sprite = IncompleteSprite;
                        }
                    }
                }
                MilestoneTypeImage.color = typeColor;
                // Re-enabled here because Clear disables the image.
                MilestoneTypeImage.enabled = true;
            }
        }
        else
        {
            Clear();
        }
    }

    public virtual void Clear()
    {
        // Clear empties the text and disables the image; the text colour stays as last set.
        _milestone = null;
        if ((bool)MilestoneText)
        {
            MilestoneText.text = string.Empty;
        }
        if ((bool)MilestoneTypeImage)
        {
            MilestoneTypeImage.enabled = false;
        }
    }

    public virtual void Main()
    {
    }
}
