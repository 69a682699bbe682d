/*
 * Previews how equipping an item would change a character's stats on a stats panel. compareStats
 * briefly equips the item and reads the stats, then equips the previous item back and restores the
 * parent transform. It then writes each changed value into the panel, using colors and arrows to
 * show gains and losses. resetStats has the panel redraw the current stats and hides the arrows.
 * compareStats only ever sets sprites to downArrow, so resetStats must run between comparisons for
 * gains to show the up arrow again.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Serializable]
public class UI_CompareStats : MonoBehaviour
{
    public UI_CharacterStats statPanel;
    public PlayerCharacter Character;
    public Color downColor = new Color(1f,1f,1f,1f);
    public Color upColor = new Color(1f,1f,1f,1f);
    public Sprite upArrow;
    public Sprite downArrow;
    /// <summary>
    /// Indexed by stat in compareStats: 0 health, 1 damage, 2 crit, 3 speed, 4 accuracy, 5
    /// reduction, 6 dodge, 7 shield charge and 8 shield damage. Nine entries are needed when all
    /// those texts are set.
    /// </summary>
    public Image[] arrows;

    public virtual void compareStats( InventoryItem item )
    {
        // The character comes from the stat panel on every call, so any value set on this field
        // beforehand is replaced.
        this.Character = statPanel.Character;
        if( !item) return;
        // The original parent is kept so that the item handed back by the second Equip call can be
        // put back under it.
        Transform transform = item.transform.parent;
        InventoryItem oldItem = null;
        // Equip returns the item it displaced, and that item is re-equipped after the stats are
        // read.
        oldItem = this.Character.Inventory.Equip( item, true, true );
        int minDamage = (int)Character.GetMinDamage();
        int maxDamage = (int)Character.GetMaxDamage();
        int attackSpeed = (int)Character.GetAttackSpeed();
        int accuracy = (int)Character.GetAccuracy();
        // Crit chance is read as a fraction and rounded to a whole percent: 0.157 becomes 16.
        int critChance = (int) Mathf.Round(Character.GetCritChance() * 100 );
        int maxHealth = (int)Character.GetMaxHealth();
        // Damage reduction is kept as a float so that fractional changes still count as different
        // below.
        float damageReduction = Character.GetDamageReduction();
        int dodgeChance = (int)Character.GetDodgeChance();
        Item_Shield shield = this.Character.Inventory.GetShield();
        int shieldCapacity = (int)Character.GetShieldMaxCapacity();
        int shieldReduction = (int)shield.DamageReduction;
        InventoryItem newItem = this.Character.Inventory.Equip( oldItem, true, true );
        if(newItem)
            newItem.transform.parent = transform;
        // Each block runs only when the previewed value differs from the restored current value.
        // It starts in upColor with its arrow shown, and switches to downColor and downArrow when
        // the preview is lower. For example, a preview of 120 against a current 100 shows 120 in
        // upColor.
        if(statPanel.HealthText != null && maxHealth != Character.GetMaxHealth() )
        {
            statPanel.HealthText.text = maxHealth.ToString();
            statPanel.HealthText.color = upColor;
            arrows[0].enabled = true;
            if( maxHealth < Character.GetMaxHealth() )
            {                
                statPanel.HealthText.color = downColor;
                arrows[0].sprite = downArrow;
            }
        }
        if(statPanel.damageText != null && maxDamage != Character.GetMaxDamage() )
        {
            statPanel.damageText.text = RuntimeServices.op_Addition( RuntimeServices.op_Addition( minDamage, " - " ), maxDamage );
            statPanel.damageText.color = upColor;
            arrows[1].enabled = true;
            if( maxDamage < Character.GetMaxDamage() )
            {                
                statPanel.damageText.color = downColor;
                arrows[1].sprite = downArrow;
            }
        }
        if(statPanel.critText != null && critChance != Mathf.Round(Character.GetCritChance() * 100 ) )
        {
            statPanel.critText.text = RuntimeServices.op_Addition( critChance, "%" );
            statPanel.critText.color = upColor;
            arrows[2].enabled = true;
            if( critChance < Mathf.Round(Character.GetCritChance() * 100 ) )
            {
                statPanel.critText.color = downColor;
                arrows[2].sprite = downArrow;
            }
        }
        if(statPanel.speedText != null && attackSpeed != Character.GetAttackSpeed() )
        {
            statPanel.speedText.text = RuntimeServices.op_Addition( attackSpeed, " TU" );
            statPanel.speedText.color = upColor;
            arrows[3].enabled = true;
            // For attack speed, a higher value counts as worse: a preview of 90 TU against a
            // current 80 is shown in downColor with the down arrow.
            if( attackSpeed > Character.GetAttackSpeed() )
            {
                statPanel.speedText.color = downColor;
                arrows[3].sprite = downArrow;
            }
        }
        if(statPanel.accuracyText != null && accuracy != Character.GetAccuracy() )
        {
            statPanel.accuracyText.text = RuntimeServices.op_Addition( accuracy, "%" );
            statPanel.accuracyText.color = upColor;
            arrows[4].enabled = true;
            if( accuracy < Character.GetAccuracy() )
            {
                statPanel.accuracyText.color = downColor;
                arrows[4].sprite = downArrow;
            }
        }
        if(statPanel.reductionText != null && damageReduction != Character.GetDamageReduction() )
        {
            // damageReduction is a fraction here, so the value is scaled by 100 and rounded. For
            // example, 0.25 is shown as 25%.
            statPanel.reductionText.text = RuntimeServices.op_Addition( Mathf.Round( (float)( damageReduction * 100 ) ), "%" );
            statPanel.reductionText.color = upColor;
            arrows[5].enabled = true;
            if( damageReduction < Character.GetDamageReduction() )
            {
                statPanel.reductionText.color = downColor;
                arrows[5].sprite = downArrow;
            }
        }
        if(statPanel.dodgeText != null && dodgeChance != Character.GetDodgeChance() )
        {
            statPanel.dodgeText.text = RuntimeServices.op_Addition( dodgeChance, "%" );
            statPanel.dodgeText.color = upColor;
            arrows[6].enabled = true;
            if( dodgeChance < Character.GetDodgeChance() )
            {
                statPanel.dodgeText.color = downColor;
                arrows[6].sprite = downArrow;
            }
        }
        if(statPanel.shieldchargeText != null && shieldCapacity != Character.GetShieldMaxCapacity() )
        {
            statPanel.shieldchargeText.text = shieldCapacity.ToString();
            statPanel.shieldchargeText.color = upColor;
            arrows[7].enabled = true;
            if( shieldCapacity < Character.GetShieldMaxCapacity() )
            {
                statPanel.shieldchargeText.color = downColor;
                arrows[7].sprite = downArrow;
            }
        }
        // This block returns early rather than nesting, so it must remain the last one. Anything
        // placed after it would be skipped whenever the shield text is missing or the value is
        // unchanged.
        if( !(statPanel.shieldText != null) || shieldReduction == this.Character.Inventory.GetShield().DamageReduction )
            return;
        statPanel.shieldText.text = RuntimeServices.op_Addition( shieldReduction, " DMG" );
        statPanel.shieldText.color = upColor;
        arrows[8].enabled = true;
        if( shieldReduction >= this.Character.Inventory.GetShield().DamageReduction )
            return;
        statPanel.shieldText.color = downColor;
        arrows[8].sprite = downArrow;
    }

    public virtual void resetStats()
    {
        // The coroutine is started on this component, so it stops if this object is disabled,
        // whatever the panel's state.
        this.StartCoroutine(this.statPanel.updateStats());
        Image[] imageArray;
        int index = 0;
        int length = this.arrows.Length;
        for( imageArray = this.arrows; index < length; ++index )
        {
            // Every arrow is returned to upArrow and hidden, ready for the next comparison to turn
            // on only the stats that change.
            imageArray[index].sprite = upArrow;
            imageArray[index].enabled = false;
        }
    }
}
