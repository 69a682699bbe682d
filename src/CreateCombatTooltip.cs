using UnityEngine;

public class CreateCombatTooltip : MonoBehaviour
{
    public FloatingTooltipController ftc;

    public string title, description;

    public CombatTargeting ct;

    public CreateCombatTooltip()
    {
        title = string.Empty;
        description = string.Empty;
    }   // Final CreateCombatTooltip()

    // When this function is called it will activate the provided FloatingTooltipController.
    public virtual void CreateTooltip()
    {
        // Does nothing when no FloatingTooltipController is assigned; the targeting instance is
        // only looked up once a tooltip will actually be shown.
        if (ftc)
        {
            if (!ct) { ct = CombatTargeting.GetInstance(); }

            // Activate the tooltip
            ftc.gameObject.SetActive(true);

            // Reset it.
            ftc.Reset();

            // Hide anything that shouldn't be there.
            ftc.Hide_CritText();
            ftc.Hide_HitText();

            // Set the title text.
            ftc.text_title.text = title;

            // Set the description text.
            ftc.text_special.text = description;

            // Plain tooltips carry no damage or cooldown, so these parts stay off after Reset
            // re-enabled the headers.
            ftc.text_shieldDamage_header.gameObject.SetActive(false);

            ftc.cooldownSpace.SetActive(false);

            ftc.text_damage_header.gameObject.SetActive(false);

            // Position the tooltip.
            if (ct.GetIsEyeXTargeting() && ct.useEyeXSpacing)
            {
                ftc.Align_EyeX(ct.eyeTrackingTooltipPos.position);
            }
            else
            {
                ftc.Align(ct.abilitySelect.transform.position);
            }
        }
    }   // Final CreateTooltip()

    public virtual void Main()
    {

    }   // Final Main()

}   // Final CreateCombatTooltip
