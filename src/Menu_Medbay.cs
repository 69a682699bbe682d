/*
 * Runs a medical vendor screen that heals, revives, cleanses status effects and resets ability
 * points for party characters in exchange for credits. Selecting a character through
 * setActiveCharacter rebuilds its status list in CheckSyndromesOn, and each list item calls back
 * into Purge, which routes to revive, syndrome cleansing or health restoration. Every charge goes
 * through updateCredits, and most successful actions then rebuild the portrait grid one frame
 * later via DelayRefresh. Prices scale with diffMod, which OnEnable derives from the difficulty
 * setting. cureAllCost is shared state: CalculateCureAllCost fills it and both cure-all methods
 * read it.
 */
using Boo.Lang.Runtime;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Corale.Colore;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Keypad;
using Corale.Colore.Razer.Mouse;
using Corale.Colore.Razer.Headset;
using UnityScript.Lang;
using Hashtable = System.Collections.Hashtable;

[System.Serializable]
public class Menu_Medbay : Menu_Vendor
{
    public UICharacter_Selectable portraitPrefab;
    /// <summary>
    /// Fraction of the player's current credits charged for a revive, before the difficulty
    /// surcharge.
    /// </summary>
    public float reviveMultiplier;
    /// <summary>
    /// Revive prices that come out below this threshold are dropped to zero, giving a free revive
    /// that carries a penalty syndrome.
    /// </summary>
    public int rezMinCost;
    public UIReviveTooltip reviveTooltip;
    public UnityEngine.UI.Text reviveAllText;
    public UnityEngine.UI.Button reviveAllButton;
    public UIAbilitySet abilityPanel;
    public UnityEngine.UI.Button resetPointsButton;
    public UnityEngine.UI.Text resetPointText;
    public UnityEngine.UI.Text unusedPointsText;
    public UnityEngine.UI.Image activeCharacterPortrait;
    public int baseResetCost;
    public UI_BankWidget bankWidget;
    private PlayerCharacter _activeCharacter;
    private int _reviveAllCost;
    private AbilitySet _activeAbilitySet;
    private bool rezzingFromWipe;
    public UIVendor DIFF_VendorPanel;
    public LootTable DIFF_Easy_Table;
    public int DIFF_Easy_Kits_Min;
    public int DIFF_Easy_Kits_Max;
    public LootTable DIFF_Norm_Table;
    public int DIFF_Norm_Kits_Min;
    public int DIFF_Norm_Kits_Max;
    public LootTable DIFF_Hard_Table;
    public int DIFF_Hard_Kits_Min;
    public int DIFF_Hard_Kits_Max;
    public LootTable DIFF_Hardcore_Table;
    public int DIFF_Hardcore_Kits_Min;
    public int DIFF_Hardcore_Kits_Max;
    /// <summary>
    /// Besides being the displayed text, this string is stored as the wounded item's internalName,
    /// and Purge recognises the wounded item by comparing against it.
    /// </summary>
    public string woundedText;
    /// <summary>
    /// Credits charged per missing hit point.
    /// </summary>
    public float woundCost;
    public SyndromeManager syndromeManager;
    public UnityEngine.UI.Text syndromeHeader;
    public MedBaySyndromeItem syndromeItemPrefab;
    public float syndromeCleanserCostMod;
    public GameObject syndromeList;
    private List<MedBaySyndromeItem> syndromeItems;
    /// <summary>
    /// Total set by CalculateCureAllCost and read by the cure-all methods, so it reflects the last
    /// calculation, not the current party state.
    /// </summary>
    public int cureAllCost;
    public GameObject debriefCureAllButton;
    /// <summary>
    /// Price surcharge fraction, 0.2 per difficulty step and clamped to at least zero in OnEnable;
    /// it stays zero until OnEnable runs.
    /// </summary>
    private float diffMod;
    /// <summary>
    /// The hardcore minimum kit count is not assigned here and so starts at the int default of
    /// zero.
    /// </summary>
    public Menu_Medbay() {
        this.reviveMultiplier = 0.1f;
        this.rezMinCost = 50;
        this.baseResetCost = 500;
        this.DIFF_Easy_Kits_Min = 5;
        this.DIFF_Easy_Kits_Max = 8;
        this.DIFF_Norm_Kits_Min = 3;
        this.DIFF_Norm_Kits_Max = 5;
        this.DIFF_Hard_Kits_Min = 1;
        this.DIFF_Hard_Kits_Max = 3;
        this.DIFF_Hardcore_Kits_Max = 2;
        this.woundedText = "<color=#feaf35><size=18>WOUNDED</size></color>\nPay Lukas Filch to patch you up.";
        this.woundCost = 0.2f;
        this.syndromeCleanserCostMod = 0.5f;
        this.syndromeItems = new List<MedBaySyndromeItem>();
    }
    /// <summary>
    /// Rebuilds the status list for one character: destroys the previous items, then adds a wounded
    /// row, one row per shown syndrome and, if nothing was added, a grey NONE row.
    /// </summary>
    public virtual void CheckSyndromesOn(Character c) {
        if (!(bool)this.syndromeManager) {
            this.syndromeManager = SyndromeManager.GetInstance();
        }
        this.syndromeHeader.text = RuntimeServices.op_Addition("Status Effects on ", c.GetName());
        foreach (MedBaySyndromeItem syndromeItem in this.syndromeItems) {
            if ((bool)syndromeItem) {
                UnityEngine.Object.Destroy(syndromeItem.gameObject);
            }
        }
        this.syndromeItems = new List<MedBaySyndromeItem>();
        // Boons and the CHEAT_DEATH syndrome are filtered out so they never appear as purgeable
        // entries.
        Syndrome[] syndromes = c.gameObject.GetComponents<Syndrome>();
        List<Syndrome> list = new List<Syndrome>();
        for (int i = 0; i < syndromes.Length; i++) {
            Syndrome ui = syndromes[i];
            if ((bool)ui && !ui.isBoon && ui.internal_name != "CHEAT_DEATH") {
                list.Add(ui);
            }
        }
        MedBaySyndromeItem medBaySyndromeItem = null;
        // The wounded row appears only for living characters below max health; dead characters get
        // their DEATH syndrome row instead.
        if (c.GetIsAlive() && !(c.GetHealth() >= c.GetMaxHealth())) {
            medBaySyndromeItem = UnityEngine.Object.Instantiate(this.syndromeItemPrefab);
            medBaySyndromeItem.SetText(this.woundedText);
            medBaySyndromeItem.internalName = this.woundedText;
            medBaySyndromeItem.character = c;
            medBaySyndromeItem.medbay = this;
            // A null syndrome is what sends Purge down the health-restore branch rather than the
            // cleanse branch.
            medBaySyndromeItem.syndrome = null;
            medBaySyndromeItem.gameObject.transform.SetParent(this.syndromeList.transform);
            medBaySyndromeItem.gameObject.transform.localPosition = Vector3.zero;
            medBaySyndromeItem.gameObject.transform.localScale = Vector3.one;
            this.syndromeItems.Add(medBaySyndromeItem);
        }
        if (list.Count > 0) {
            foreach (Syndrome syndrome in list) {
                if ((bool)syndrome) {
                    medBaySyndromeItem = UnityEngine.Object.Instantiate(this.syndromeItemPrefab);
                    // DEATH is drawn without the orange colour used for other syndromes.
                    if (syndrome.internal_name == "DEATH") {
                        medBaySyndromeItem.SetText("<size=18>" + syndrome.GetDisplayName() + "</size>\n" + syndrome.GetDisplayDescription());
                    } else {
                        medBaySyndromeItem.SetText("<color=#feaf35><size=18>" + syndrome.GetDisplayName() + "</size></color>\n" + syndrome.GetDisplayDescription());
                    }
                    medBaySyndromeItem.character = c;
                    medBaySyndromeItem.medbay = this;
                    medBaySyndromeItem.syndrome = syndrome;
                    medBaySyndromeItem.gameObject.transform.SetParent(this.syndromeList.transform);
                    medBaySyndromeItem.gameObject.transform.localPosition = Vector3.zero;
                    medBaySyndromeItem.gameObject.transform.localScale = Vector3.one;
                    this.syndromeItems.Add(medBaySyndromeItem);
                }
            }
        }
        // medBaySyndromeItem still being null means neither the wounded row nor any syndrome row
        // was created.
        if (!(bool)medBaySyndromeItem) {
            medBaySyndromeItem = UnityEngine.Object.Instantiate(this.syndromeItemPrefab);
            medBaySyndromeItem.SetText("<color=grey>NONE</color>");
            // The placeholder gets no character or medbay reference; isEmpty marks it so it can be
            // told apart from actionable rows.
            medBaySyndromeItem.isEmpty = true;
            medBaySyndromeItem.gameObject.transform.SetParent(this.syndromeList.transform);
            medBaySyndromeItem.gameObject.transform.localPosition = Vector3.zero;
            medBaySyndromeItem.gameObject.transform.localScale = Vector3.one;
            this.syndromeItems.Add(medBaySyndromeItem);
        }
    }
    /// <summary>
    /// Dispatches a clicked status row. DEATH revives the active character, other syndromes cost
    /// the row's own cost, and the wounded row heals fully if affordable or partially otherwise.
    /// </summary>
    public virtual void Purge(MedBaySyndromeItem s) {
        var self_ = this;
        if ((bool)s) {
            if ((bool)s.syndrome) {
                if (s.syndrome.internal_name == "DEATH") {
                    this.reviveCharacter();
                }
                else {
                    if (this._playerInventory.GetCredits() >= s.cost) {
                        this.updateCredits(-s.cost);
                        s.PurgeConfirm();
                        StartCoroutine(self_.DelayRefresh());
                    }
                    else {
                        self_.sellError("Not Enough Credits");
                    }
                }
            }
            else {
                if (s.internalName == this.woundedText) {
                    if (this._playerInventory.GetCredits() >= this.HealRestoreCost(s.character)) {
                        this.updateCredits(-this.HealRestoreCost(s.character));
                        s.character.SetHealth(s.character.GetMaxHealth());
                        StartCoroutine(self_.DelayRefresh());
                    }
                    else {
                        // When a full heal is unaffordable, heal as many points as the credits
                        // cover. For example, 3 credits and 40 missing HP gives 15 HP for
                        // (int)(0.2 × 15) = 3 credits. This charge uses woundCost alone, without
                        // diffMod.
                        var partial = this.PartialRestoreAmount(s.character);
                        if (partial > 0) {
                            s.character.SetHealth(s.character.GetHealth() + partial);
                            this.updateCredits((int)(-(this.woundCost * partial)));
                            StartCoroutine(self_.DelayRefresh());
                        }
                        else {
                            self_.sellError("Not Enough Credits");
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Prices the missing health with the difficulty surcharge. For example, 40 missing HP at 0.2
    /// gives 8; with diffMod 0.4 that becomes 8 + 3.2 = 11.2, truncated to 11.
    /// </summary>
    public virtual int HealRestoreCost(Character c) {
        int cost = 0;
        cost = (int)Mathf.Round(this.woundCost * (c.GetMaxHealth() - c.GetHealth()));
        cost = (int)(cost + cost * this.diffMod);
        if (cost < 0) {
            cost = 0;
        }
        return Mathf.RoundToInt(cost);
    }
    /// <summary>
    /// Counts how many woundCost steps the current credits cover, rounded up. For example 3 credits
    /// at 0.2 gives about 15, and 0 credits gives 0. The result is capped at missing health.
    /// </summary>
    public virtual int PartialRestoreAmount(Character c) {
        var credits = (float)(this._playerInventory.GetCredits());
        var amount = 0;
        while (credits > 0) {
            credits -= this.woundCost;
            ++amount;
        }
        return (int)Mathf.Min(amount, c.GetMaxHealth() - c.GetHealth());
    }
    /// <summary>
    /// Scales the retail item price for the character's level by the cleanser rate plus the
    /// surcharge, then by the syndrome's own CostMod. For example, retail 200 × (0.5 + 0.2) = 140,
    /// and CostMod 0.5 adds 70 for 210. The result is never below 1.
    /// </summary>
    public virtual int GetCleanseCost(Syndrome s, int lvl) {
        var cost = (int)(ItemGenerator.GetInstance().GetRetailCostForItem(lvl) * (this.syndromeCleanserCostMod + this.diffMod));
        cost = (int)(cost + (s.CostMod * cost));
        if ((cost < 1)) {
            cost = 1;
        }
        return cost;
    }
    public override void OnEnable() {
        base.OnEnable();
        if (!(bool)this.syndromeManager) {
            this.syndromeManager = SyndromeManager.GetInstance();
        }
        // Difficulty −1 yields −0.2, which the next check raises to 0, so only difficulties above
        // zero add a surcharge.
        this.diffMod = Game.GetPlayerInfo().Settings.GetDifficulty() * 0.2f;
        if ((!(this.diffMod >= 0))) {
            this.diffMod = 0;
        }
        // Opening the screen always starts on the first party member.
        this.setActiveCharacter(Game.GetPlayerInfo().Party.AllCharacters[0]);
        if ((bool)this.DIFF_VendorPanel) {
            // Picks the loot table and kit count range for difficulties −1 to 2; any other value
            // leaves the vendor panel as it was.
            var gameDifficulty = Game.GetDifficulty();
            if ((gameDifficulty == -1)) {
                this.DIFF_VendorPanel.LootTable = this.DIFF_Easy_Table;
                this.DIFF_VendorPanel.MinItems = this.DIFF_Easy_Kits_Min;
                this.DIFF_VendorPanel.MaxItems = this.DIFF_Easy_Kits_Max;
            }
            else {
                if ((gameDifficulty == 0)) {
                    this.DIFF_VendorPanel.LootTable = this.DIFF_Norm_Table;
                    this.DIFF_VendorPanel.MinItems = this.DIFF_Norm_Kits_Min;
                    this.DIFF_VendorPanel.MaxItems = this.DIFF_Norm_Kits_Max;
                }
                else {
                    if ((gameDifficulty == 1)) {
                        this.DIFF_VendorPanel.LootTable = this.DIFF_Hard_Table;
                        this.DIFF_VendorPanel.MinItems = this.DIFF_Hard_Kits_Min;
                        this.DIFF_VendorPanel.MaxItems = this.DIFF_Hard_Kits_Max;
                    }
                    else {
                        if ((gameDifficulty == 2)) {
                            this.DIFF_VendorPanel.LootTable = this.DIFF_Hardcore_Table;
                            this.DIFF_VendorPanel.MinItems = this.DIFF_Hardcore_Kits_Min;
                            this.DIFF_VendorPanel.MaxItems = this.DIFF_Hardcore_Kits_Max;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sets the selection and caches its ability set for refreshAbilities, then rebuilds the status
    /// list for the new character.
    /// </summary>
    public virtual void setActiveCharacter(PlayerCharacter character) {
        this._activeCharacter = character;
        this.activeCharacterPortrait.sprite = character.GetSpriteFor("combat");
        this._activeAbilitySet = character.Abilities;
        this.CheckSyndromesOn(this._activeCharacter);
    }
    /// <summary>
    /// Falls back to the first party member when nothing is selected, then shows the reset price
    /// and unspent points. With no spent points, the price text is hidden and the reset button
    /// disabled.
    /// </summary>
    public virtual void refreshAbilities() {
        if ((this._activeCharacter == null)) {
            var characters = Game.GetPlayerInfo().Party.AllCharacters;
            this.setActiveCharacter(characters[0]);
        }
        if ((this._activeCharacter != null)) {
            this.abilityPanel.SetAbilitySet(this._activeAbilitySet);
            this.resetPointsButton.interactable = true;
            this.resetPointText.gameObject.SetActive(true);
            this.resetPointText.text = this.getResetCost(this._activeCharacter.Abilities.SpentPoints()).ToString();
            this.unusedPointsText.text = this._activeCharacter.Abilities.UnspentPoints().ToString();
        }
        if ((this._activeCharacter.Abilities.SpentPoints() == 0)) {
            this.resetPointText.gameObject.SetActive(false);
            this.resetPointsButton.interactable = false;
        }
    }
    /// <summary>
    /// Linear price: 500 per spent point by default, so 3 points cost 1500.
    /// </summary>
    public virtual int getResetCost(int pts) {
        var cost = default(int);
        cost = Mathf.RoundToInt((this.baseResetCost * pts));
        if ((cost < 0)) {
            cost = 0;
        }
        return Mathf.RoundToInt(cost);
    }
    public virtual void resetPoints() {
        var self_ = this;
        if (!this._activeCharacter) {
            return;
        }
        var cost = this.getResetCost(this._activeCharacter.Abilities.SpentPoints());
        if ((cost <= 0)) {
            cost = 0;
        }
        // A zero price, meaning no spent points, does nothing and shows no error.
        if (((cost > 0) && (this._playerInventory.GetCredits() >= cost))) {
            MusicPlayer.GetInstance().PlayUiSound("event:/ui/hud_ability_reset");
            this._activeCharacter.ResetAbilityPoints();
            cost *= -1;
            this.updateCredits(Mathf.RoundToInt(cost));
            this.refreshAbilities();
        }
        else {
            if ((this._playerInventory.GetCredits() < cost)) {
                self_.sellError("Not Enough Credits");
            }
        }
    }
    /// <summary>
    /// The price is a share of the credits passed in, plus the surcharge. For example, 1000 credits
    /// gives 100, and with diffMod 0.2 gives 120. With 300 credits the result is 36, which is below
    /// 50 and becomes 0.
    /// </summary>
    public virtual int getReviveCost(Character character, int credits) {
        var cost = default(int);
        cost = (int)(credits * this.reviveMultiplier);
        cost = (int)(cost + cost * this.diffMod);
        if ((cost < this.rezMinCost)) {
            cost = 0;
        }
        return cost;
    }
    /// <summary>
    /// Acts only on a dead active character. HP is set to max before Revive. A free revive applies
    /// MISSING_PARTS instead of charging.
    /// </summary>
    public virtual void reviveCharacter() {
        var self_ = this;
        if (!(bool)this.syndromeManager) {
            this.syndromeManager = SyndromeManager.GetInstance();
        }
        var maxHealth = this._activeCharacter.GetMaxHealth();
        var cost = this.getReviveCost(this._activeCharacter, this._playerInventory.GetCredits());
        if (((this._playerInventory.GetCredits() >= cost)
                    && !this._activeCharacter.GetIsAlive())) {
            this._activeCharacter.SetCurrentHp(maxHealth);
            this._activeCharacter.Revive();
            cost *= -1;
            if ((cost != 0)) {
                this.updateCredits(Mathf.RoundToInt(cost));
            }
            else {
                if ((bool)(this.syndromeManager)) {
                    this.syndromeManager.ApplySyndrome("MISSING_PARTS", this._activeCharacter);
                }
            }
            StartCoroutine(self_.DelayRefresh());
        }
        else {
            if (((this._playerInventory.GetCredits() < cost)
                        && !this._activeCharacter.GetIsAlive())) {
                self_.sellError("Not Enough Credits");
            }
        }
    }
    /// <summary>
    /// Defers the grid rebuild by one frame after the triggering action.
    /// </summary>
    private System.Collections.IEnumerator DelayRefresh() {
        yield return null;
        this.updateCharacterGrid();
    }
    /// <summary>
    /// Sums cleanse prices over permanent, non-boon syndromes other than DEATH, either for the
    /// whole party or, for missions, only selected living characters. It also writes the total to
    /// the on-screen label.
    /// </summary>
    public virtual int CalculateCureAllCost(bool isMission) {
        var permanentSyndromesOnly = true;
        this.cureAllCost = 0;
        if (!(bool)this.syndromeManager) {
            this.syndromeManager = SyndromeManager.GetInstance();
        }
        List<PlayerCharacter> characters = null;
        if (!isMission) {
            characters = Game.GetPlayerInfo().Party.AllCharacters;
        }
        else {
            characters = Game.GetPlayerInfo().Party.GetSelectedCharacters_Living();
        }
        foreach (PlayerCharacter character in characters) {
            if (((bool)character)) {
                var components = character.gameObject.GetComponents<Syndrome>();
                foreach (var ui in components) {
                    if (ui && !ui.isBoon && ui.internal_name != "DEATH" && ui.isPermanent == permanentSyndromesOnly) {
                        this.cureAllCost += this.GetCleanseCost(ui, character.GetLevel());
                        Debug.Log("Cleansing " + ui + " adds " + this.GetCleanseCost(ui, character.GetLevel()) + " to total cost...");
                    }
                }
            }
        }
        if ((bool)this.reviveAllText) {
            this.reviveAllText.text = this.cureAllCost.ToString();
        }
        return this.cureAllCost;
    }
    /// <summary>
    /// Purges the whole party when credits cover the last calculated cureAllCost, then recalculates
    /// the total. If credits fall short, nothing happens.
    /// </summary>
    public virtual void CureAllStatusEffects() {
        var self_ = this;
        if (!this._playerInventory) {
            this._playerInventory = Game.GetPlayerInfo().Inventory;
        }
        if (((bool)this._playerInventory && (this._playerInventory.GetCredits() >= this.cureAllCost))) {
            var characters = Game.GetPlayerInfo().Party.AllCharacters;
            foreach (PlayerCharacter character in characters) {
                if (((bool)character)) {
                    character.PurgeAllBadSyndromes();
                }
            }
            if ((this.cureAllCost > 0)) {
                this.updateCredits(-this.cureAllCost);
            }
            StartCoroutine(self_.DelayRefresh());
            this.CalculateCureAllCost(false);
        }
    }
    /// <summary>
    /// Mission variant: purges only selected living characters and hides the debrief button, or
    /// plays an error sound and message when credits fall short. It does not recalculate the total.
    /// </summary>
    public virtual void CureAllStatusEffects_Mission() {
        if ((!(bool)this._playerInventory)) {
            this._playerInventory = Game.GetPlayerInfo().Inventory;
        }
        if ((bool)this._playerInventory) {
            if ((this._playerInventory.GetCredits() >= this.cureAllCost)) {
                var characters = Game.GetPlayerInfo().Party.GetSelectedCharacters_Living();
                foreach (PlayerCharacter character in characters) {
                    if (((bool)character)) {
                        character.PurgeAllBadSyndromes();
                    }
                }
                if ((this.cureAllCost > 0)) {
                    this.updateCredits(-this.cureAllCost);
                }
                if ((bool)this.debriefCureAllButton) {
                    this.debriefCureAllButton.SetActive(false);
                }
            }
            else {
                this.UI_SOUND("event:/ui/hud_invalidclick");
                ErrorPanel.ShowError("Not enough credits");
            }
        }
    }
    /// <summary>
    /// Rebuilds one portrait per party member and tints dead ones dark red. It invokes the first
    /// portrait's button click, then recalculates cure-all and restores the selection saved at the
    /// start.
    /// </summary>
    public override void updateCharacterGrid() {
        var activeCharacter = this._activeCharacter;
        this.clearCharaterGrid();
        this._reviveAllCost = 0;
        this.reviveAllButton.interactable = true;
        this.reviveAllText.gameObject.SetActive(true);
        this.bankWidget.Refresh();
        var charList = Game.GetPlayerInfo().Party.AllCharacters;
        var firstCharSelected = false;
        var credits = this._playerInventory.GetCredits();
        foreach (PlayerCharacter character in charList) {
            var newCharPanel = UnityEngine.Object.Instantiate(this.portraitPrefab);
            newCharPanel.SetCharacter(character);
            var panelPosition = newCharPanel.transform.position;
            // z is zeroed before parenting with worldPositionStays false.
            panelPosition.z = 0;
            newCharPanel.transform.position = panelPosition;
            newCharPanel.transform.SetParent(this.characterGrid.transform, false);
            newCharPanel.medbayPanel = this;
            newCharPanel.reviveTooltip = this.reviveTooltip;
            if (!character.GetIsAlive()) {
                newCharPanel.BattleImage.color = new Color32(128, 0, 0, 255);
            }
            newCharPanel.Refresh();
            if (!firstCharSelected) {
                firstCharSelected = true;
                newCharPanel.gameObject.GetComponent<Button>().onClick.Invoke();
            }
        }
        this.CalculateCureAllCost(false);
        if ((bool)activeCharacter) {
            this.setActiveCharacter(activeCharacter);
        }
    }
    /// <summary>
    /// Object.Destroy only takes effect later in the frame, so childCount and the child indices
    /// stay stable while this loop runs.
    /// </summary>
    public override void clearCharaterGrid() {
        var index = this.characterGrid.transform.childCount;
        if (index != 0) {
            for (var i = 0; i < index; ++i) {
                var child = this.characterGrid.transform.GetChild(i);
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
    }
    /// <summary>
    /// Negative amounts charge, positive amounts credit. Every payment path in this class passes a
    /// negative value, and the bank widget and backpack display are refreshed to match.
    /// </summary>
    public virtual void updateCredits(int credits) {
        this._playerInventory.AdjustCredits(credits);
        this.bankWidget.updateWidget(credits);
        this.BackpackUI.Refresh();
    }
    private void sellError(string message) {
        ErrorPanel.ShowError(message);
    }
}
