/*
 * Drives a floating ability tooltip panel. Reset returns every text to full opacity, empty text
 * and its default visibility. Callers then fill the title, values and costs, and call Align or
 * Align_EyeX to place the panel. The Show*Cost methods light cost panels that Reset hides. Cooling
 * and Unavailable darken the panel by switching on the unavailableBlockers and a fail message.
 * CooldownActive and SetAbilityFailText dim texts through their alpha. CheckSpacer reads the
 * current texts, so it only reflects what was set before it is called. The Text references,
 * cooldownSpace, failText and failCoolText are used without null checks, while cost panels, the
 * spacer and blocker entries are checked first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class FloatingTooltipController : MonoBehaviour
{

    public Text text_cooldown;
    /// <summary>
    /// Reset clears and re-activates text_cooldown but turns cooldownSpace off; CheckSpacer hides
    /// both when the cooldown text is empty.
    /// </summary>
    public GameObject cooldownSpace;

    public Text text_damage;
    public Text text_hit;
    public Text text_title;
    public Text text_tooltip;
    public Text text_TU;
    public Text text_special;
    public Text text_crit;
    public Text text_shieldDamage;
    public Text text_shieldDamage_header;
    public Text text_damage_header;
    public Text text_crit_header;
    public Text text_hit_header;
    public Text text_critProof;

    /// <summary>
    /// Switched on by Cooling and Unavailable to darken the panel, and off by Reset; null or
    /// destroyed entries are skipped by the bool test.
    /// </summary>
    public GameObject[] unavailableBlockers;
    /// <summary>
    /// Unavailable shows failText; Cooling hides it and shows failCoolText instead. Reset hides
    /// both.
    /// </summary>
    public Text failText;
    public Text failCoolText;
    /// <summary>
    /// Shown by CheckSpacer only when text_special holds text.
    /// </summary>
    public GameObject spacer;

    // Junk Cost
    public GameObject mech_junk;
    /// <summary>
    /// Junk pips in display order: ShowJunkCost turns on the first c entries and leaves the rest
    /// off.
    /// </summary>
    public List<GameObject> junk = new List<GameObject>();

    // Smug Cost
    public GameObject smug_cost;
    public Text smug_text;

    // Force Cost
    public GameObject force_cost;


    // Horizontal Offsetting Values
    public float xOffset;
    /// <summary>
    /// Align uses this in place of xOffset when the anchor's x is greater than xMax.
    /// </summary>
    public float xOffsetNegative;
    public float yOffset;
    /// <summary>
    /// World-space x threshold compared with the point passed to Align; 0.4 by default.
    /// </summary>
    public float xMax;
    public float xMin;
    public float bgWidth;
    public float bgHeight;

    /// <summary>
    /// Constructor values are only defaults; Unity overwrites them with any serialized values from
    /// the scene or prefab.
    /// </summary>
    public FloatingTooltipController()
    {
        xMax = 0.4f;
        xMin = -0.4f;
        bgWidth = 0.2f;
        bgHeight = 105f;
    }   // Final FloatingTooltipController()

    /// <summary>
    /// Shows the junk panel, turns every pip off, then turns on the first c. The clamp is
    /// 0..junk.Count-1, so with 5 pips a cost of 7 becomes 4 and pips 0 to 3 show. Nothing happens
    /// when mech_junk is unassigned.
    /// </summary>
    public virtual void ShowJunkCost(int c)
    {
        if ((bool)mech_junk)
        {
            Toggle_MechJunk(true);
            c = Mathf.Clamp(c, 0, junk.Count - 1);
            foreach (GameObject ui in junk)
            {
                ui.SetActive(false);
            }   // Final foreach()

            for (int i = 0; i < c; i++)
            {
                junk[i].SetActive(true);
            }   // Final for()
        }   // Final if()
    }   // Final ShowJunkCost()

    /// <summary>
    /// The Toggle_ methods do nothing when their panel is unassigned, which lets Reset call all
    /// three on tooltips that lack some panels.
    /// </summary>
    public virtual void Toggle_MechJunk(bool b)
    {
        if ((bool)mech_junk)
        {
            mech_junk.SetActive(b);
        }   // Final if()
    }   // Final Toggle_MechJunk()

    public virtual void ShowCoinCost(int c)
    {
        if ((bool)smug_cost)
        {
            Toggle_SmugCost(true);
            if ((bool)smug_text)
            {
                // Builds rich text. For c=3 with 1200 credits the result is "COST :
                // <color=#feaf35>3 Credits</color>  - 999+ available". A c of 1 or less keeps
                // "Credit" singular.
                smug_text.text = ("COST : <color=#feaf35>" + c) + " Credit";
                if (c > 1)
                {
                    smug_text.text = smug_text.text + "s</color> ";
                }   // Final if()
                else
                {
                    smug_text.text = smug_text.text + "</color> ";
                }   // Final else

                int p = Storyteller.GetPlayerCredits();
                // Balances above 999 are shown as "999+" rather than the exact number.
                if (p > 999)
                {
                    smug_text.text = smug_text.text + " - 999+ available";
                }   // Final if()
                else
                {
                    smug_text.text = smug_text.text + (" - " + Storyteller.GetPlayerCredits()) + " available";
                }   // Final else
            }   // Final if()
        }   // Final if()
    }   // Final ShowCoinCost()

    public virtual void Toggle_SmugCost(bool b)
    {
        if ((bool)smug_cost)
        {
            smug_cost.SetActive(b);
        }   // Final if()
    }   // Final Toggle_SmugCost()

    /// <summary>
    /// Requires force_cost to exist, but shows the smug_cost panel and overwrites the whole
    /// smug_text. The force_cost object itself is not activated here.
    /// </summary>
    public virtual void ShowForceCost(int c)
    {
        if ((bool)force_cost)
        {
            Toggle_SmugCost(true);
            if ((bool)smug_text)
            {
                smug_text.text = ("COST : <color=#feaf35>" + c) + " Force Energy</color>";
            }   // Final if()
        }   // Final if()
    }   // Final ShowForceCost()

    public virtual void Toggle_ForceCost(bool b)
    {
        if ((bool)force_cost)
        {
            force_cost.SetActive(b);
        }   // Final if()
    }   // Final Toggle_ForceCost()

    /// <summary>
    /// Same gating and target as ShowForceCost, with a purple "Void Energy" label.
    /// </summary>
    public virtual void ShowVoidCost(int c)
    {
        if ((bool)force_cost)
        {
            Toggle_SmugCost(true);
            if ((bool)smug_text)
            {
                smug_text.text = ("COST : <color=#9932CC>" + c) + " Void Energy</color>";
            }   // Final if()
        }   // Final if()
    }   // Final ShowVoidCost()

    /// <summary>
    /// Header overrides last until the next Reset, which restores "SHIELD DAMAGE" and "DAMAGE".
    /// </summary>
    public virtual void SetShieldDamageHeader(string text)
    {
        text_shieldDamage_header.text = text;
    }   // Final SetShieldDamageHeader()

    public virtual void SetDamageHeader(string text)
    {
        text_damage_header.text = text;
    }   // Final SetDamageHeader()

    /// <summary>
    /// Writes only the number with a percent sign, so 35 shows as "35%". Visibility is left to
    /// Reset, Hide_CritText and Show_CritProof.
    /// </summary>
    public virtual void SetCritChance(int chance)
    {
        text_crit.text = chance + "%";
    }   // Final SetCritChance()

    public virtual void Hide_ShieldDamageText()
    {
        text_shieldDamage.gameObject.SetActive(false);
        text_shieldDamage_header.gameObject.SetActive(false);
    }   // Final Hide_ShieldDamageText()

    public virtual void Hide_DamageText()
    {
        text_damage.gameObject.SetActive(false);
        text_damage_header.gameObject.SetActive(false);
    }   // Final Hide_DamageText()

    /// <summary>
    /// Replaces the crit value with the crit-proof label; Reset hides the label again.
    /// </summary>
    public virtual void Show_CritProof()
    {
        text_critProof.gameObject.SetActive(true);
        Hide_CritText();
    }   // Final Show_CritProof()

    public virtual void Hide_HitText()
    {
        text_hit.gameObject.SetActive(false);
    }   // Final Hide_HitText()

    public virtual void Hide_CritText()
    {
        text_crit.gameObject.SetActive(false);
    }   // Final Hide_CritText()

    /// <summary>
    /// Moves the panel in world space beside alignment and keeps its z. The x offset is xOffset
    /// unless alignment.x is past xMax. With xMax 0.4, an anchor at x 0.5 uses xOffsetNegative,
    /// while one at exactly 0.4 still uses xOffset. The y offset is always yOffset.
    /// </summary>
    public virtual void Align(Vector2 alignment)
    {
        float offset = xOffset;
        float offsetY = yOffset;
        if (alignment.x > xMax)
        {
            offset = xOffsetNegative;
        }   // Final if()

        float x = alignment.x + offset;
        Vector3 pos = transform.position;
        pos.x = x;
        transform.position = pos;

        float y = alignment.y + offsetY;
        pos = transform.position;
        pos.y = y;
        transform.position = pos;
    }   // Final Align()

    /// <summary>
    /// Places the panel exactly on the given point, with no offsets and no edge switch, keeping z.
    /// CreateCombatTooltip uses this when eye-tracking spacing applies.
    /// </summary>
    public virtual void Align_EyeX(Vector2 alignment)
    {
        float x = alignment.x;
        Vector3 pos = transform.position;
        pos.x = x;
        transform.position = pos;

        float y = alignment.y;
        pos = transform.position;
        pos.y = y;
        transform.position = pos;

    }   // Final Align_EyeX()

    /// <summary>
    /// Shows the count as, for example, "Cooldown remaining: 2". The title becomes white at 0.7
    /// alpha, replacing its RGB as well, and the combat value texts are emptied. Visibility is not
    /// touched.
    /// </summary>
    public virtual void CooldownActive(int cooldown)
    {
        text_cooldown.text = "Cooldown remaining: " + cooldown;
        text_title.color = new Color(1f, 1f, 1f, 0.7f);
        text_hit.text = string.Empty;
        text_TU.text = string.Empty;
        text_damage.text = string.Empty;
        text_crit.text = string.Empty;
        text_shieldDamage.text = string.Empty;
    }   // Final CooldownActive()

    /// <summary>
    /// Dims the title, cooldown, hit, TU, damage, shield damage and crit texts to 0.7 alpha while
    /// keeping their RGB. The reason goes into text_special at full alpha. Reset puts every alpha
    /// back to 1.
    /// </summary>
    public virtual void SetAbilityFailText(string reason)
    {
        Color col = text_title.color;
        col.a = 0.7f;
        text_title.color = col;
        col = text_cooldown.color;
        col.a = 0.7f;
        text_cooldown.color = col;
        col = text_hit.color;
        col.a = 0.7f;
        text_hit.color = col;
        col = text_TU.color;
        col.a = 0.7f;
        text_TU.color = col;
        col = text_damage.color;
        col.a = 0.7f;
        text_damage.color = col;
        col = text_shieldDamage.color;
        col.a = 0.7f;
        text_shieldDamage.color = col;
        col = text_crit.color;
        col.a = 0.7f;
        text_crit.color = col;
        col = text_special.color;
        col.a = 1f;
        text_special.color = col;
        text_special.text = reason;
    }   // Final SetAbilityFailText()

    /// <summary>
    /// Same hiding and blockers as Unavailable, but shows failCoolText and explicitly hides
    /// failText.
    /// </summary>
    public virtual void Cooling()
    {
        // Turn off anything that does not apply.
        Hide_HitText();
        text_critProof.gameObject.SetActive(false);
        Hide_CritText();

        // Darken the rest of the UI.
        foreach (GameObject ui in unavailableBlockers)
        {
            if ((bool)ui)
            {
                ui.SetActive(true);
            }   // Final if()
        }   // Final foreach()

        // Turn off the normal fail text and show the unavailable text.
        failText.gameObject.SetActive(false);
        failCoolText.gameObject.SetActive(true);
    }   // Final Cooling()

    /// <summary>
    /// Unlike Cooling, this leaves failCoolText in whatever state it already had.
    /// </summary>
    public virtual void Unavailable()
    {
        // Turn off anything that does not apply.
        Hide_HitText();
        text_critProof.gameObject.SetActive(false);
        Hide_CritText();

        // Darken the rest of the UI.
        foreach (GameObject ui in unavailableBlockers)
        {
            if ((bool)ui)
            {
                ui.SetActive(true);
            }   // Final if()
        }   // Final foreach()

        failText.gameObject.SetActive(true);
    }   // Final Unavailable()

    /// <summary>
    /// The cooldown row is only ever hidden here, never shown. Reset re-activates text_cooldown but
    /// leaves cooldownSpace off, so a non-empty cooldown keeps whatever state the row already had.
    /// </summary>
    public virtual void CheckSpacer()
    {
        if ((bool)spacer && (bool)text_special)
        {
            if (text_special.text == string.Empty)
            {
                spacer.SetActive(false);
            }   // Final if()
            else
            {
                spacer.SetActive(true);
            }   // Final else
        }   // Final if()

        if ((bool)text_cooldown && (bool)cooldownSpace)
        {
            if (text_cooldown.text == string.Empty)
            {
                text_cooldown.gameObject.SetActive(false);
                cooldownSpace.SetActive(false);
            }   // Final if()
        }   // Final if()
    }   // Final CheckSpacer()

    /// <summary>
    /// Returns the panel to its default state before each reuse. Cost panels and blockers may be
    /// missing, but every other reference used here must be assigned.
    /// </summary>
    public virtual void Reset()
    {
        // Reset the alpha of all the text fields
        Color col = text_title.color;
        col.a = 1f;
        text_title.color = col;
        col = text_hit.color;
        col.a = 1f;
        text_hit.color = col;
        col = text_cooldown.color;
        col.a = 1f;
        text_cooldown.color = col;
        col = text_TU.color;
        col.a = 1f;
        text_TU.color = col;
        col = text_special.color;
        col.a = 1f;
        text_special.color = col;
        col = text_damage.color;
        col.a = 1f;
        text_damage.color = col;
        col = text_crit.color;
        col.a = 1f;
        text_crit.color = col;
        col = text_shieldDamage.color;
        col.a = 1f;
        text_shieldDamage.color = col;

        // text_cooldown is re-activated here because CheckSpacer may have hidden it during an
        // earlier use.
        text_cooldown.text = string.Empty;
        text_cooldown.gameObject.SetActive(true);
        text_damage.text = string.Empty;
        text_crit.text = string.Empty;
        text_hit.text = string.Empty;
        text_title.text = string.Empty;
        text_tooltip.text = string.Empty;
        text_TU.text = string.Empty;
        text_special.text = string.Empty;
        text_shieldDamage.text = string.Empty;

        // Restores the default labels after any SetDamageHeader or SetShieldDamageHeader call.
        text_damage_header.text = "DAMAGE";
        text_shieldDamage_header.text = "SHIELD DAMAGE";

        text_shieldDamage.gameObject.SetActive(true);
        text_shieldDamage_header.gameObject.SetActive(true);
        text_damage.gameObject.SetActive(true);
        text_damage_header.gameObject.SetActive(true);
        text_hit.gameObject.SetActive(true);
        text_crit.gameObject.SetActive(true);
        text_critProof.gameObject.SetActive(false);
        Toggle_MechJunk(false);
        Toggle_SmugCost(false);
        Toggle_ForceCost(false);
        cooldownSpace.SetActive(false);

        failText.gameObject.SetActive(false);
        failCoolText.gameObject.SetActive(false);

        foreach (GameObject ui in unavailableBlockers)
        {
            if ((bool)ui)
            {
                ui.SetActive(false);
            }   // Final if()
        }   // Final foreach()
    }   // Final Reset()

    public virtual void Main()
    {

    }   // Final Main()

}   // Final FloatingTooltipController
