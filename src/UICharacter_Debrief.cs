/// <summary>
/// Shows one character's result on a debrief screen: it animates an experience gain into level-ups
/// and offers paid healing or revival. AddCharacter sets the starting level, current XP and target
/// XP, and Update then moves the bar toward the target each frame, spawning a level-up panel at
/// each threshold. SetCharacter chooses between the heal and revive offers. SetQuickHeal and
/// SetQuickRevive price the offer through the medbay and fill the tooltip. The two BTN_ methods
/// charge the player's credits and restore the character.
/// </summary>
[System.Serializable]
public class UICharacter_Debrief : UICharacter 
{
	public UnityEngine.UI.Text levelText;
	public UnityEngine.UI.Text xpGainedText;
	public UnityEngine.GameObject levelupPanel;
	public UnityEngine.UI.Text xpTextBrief;
	public UnityEngine.GameObject xpBg;
	private bool _isUpdating;
	private int _levelUps;
	private PlayerCharacter g_character;
	private int g_startingXp;
	private int g_xpIncoming;
	private int g_xpToLevel;
	private float g_workingXp;
	private float g_timer;
	private int g_startingLevel;
	private int g_targetXp;
	private float g_xpMod;
	private bool _isComplete;
	/// <summary>
	/// Time in seconds that the whole XP gain takes to fill. AddCharacter divides the gain by this
	/// value to get the rate per second.
	/// </summary>
	private float updateSpeed;
	public UnityEngine.UI.Button quickHealBtn;
	public int quickHealCost;
	public UnityEngine.UI.Button quickReviveBtn;
	public int quickReviveCost;
	public Menu_Medbay medbay;
	public ShowSimpleTooltip tip;
	public bool isMissionDebrief;
	public UICharacter_Debrief()
	{
		updateSpeed = 1f;
	}
	/// <summary>
	/// Shows only the heal button and caches its medbay price in quickHealCost. BTN_PayQuickHeal
	/// later charges that cached price.
	/// </summary>
	public virtual void SetQuickHeal()
	{
		if (this.Character)
		{
			quickHealBtn.gameObject.SetActive(true);
			quickReviveBtn.gameObject.SetActive(false);
			quickHealCost = medbay.HealRestoreCost(this.Character);
			if (tip)
			{
				tip.title = "Heal : " + quickHealCost + " Credits";
				tip.tip = Game.GetPlayerInfo().Inventory.GetCredits().ToString() + " credits available";
			}
		}
	}
	public virtual void SetQuickRevive()
	{
		if (this.Character)
		{
			quickHealBtn.gameObject.SetActive(false);
			quickReviveBtn.gameObject.SetActive(true);
			// The revive price depends on the player's current credits, so it is worked out again
			// whenever credits change.
			quickReviveCost = medbay.getReviveCost(this.Character, Game.GetPlayerInfo().Inventory.GetCredits());
			if (tip)
			{
				tip.title = "Revive : " + quickReviveCost + " Credits";
				tip.tip = Game.GetPlayerInfo().Inventory.GetCredits().ToString() + " credits available";
			}
		}
	}
	public virtual void BTN_PayQuickHeal()
	{
		// Checks credits against the price that SetQuickHeal cached, and takes the credits before
		// restoring health.
		if (Game.GetPlayerInfo().Inventory.GetCredits() >= quickHealCost)
		{
			if (this.Character)
			{
				Game.GetPlayerInfo().Inventory.AdjustCredits(-quickHealCost);
				this.Character.RestoreHealth();
				this.SetCharacter(this.Character);
				// SetCharacter sees full health and so makes no heal offer, but this button was
				// left active before; it is hidden here.
				quickHealBtn.gameObject.SetActive(false);
				if (tip)
				{
					tip.Hide();
				}
			}
		}
		else
		{
			ErrorPanel.ShowError("Not Enough Credits");
		}
	}
	public virtual void BTN_PayRevive()
	{
		if (this.Character)
		{
			// Prices the revive again from the present credit balance before checking whether the
			// player can pay.
			SetQuickRevive();
		}
		if (Game.GetPlayerInfo().Inventory.GetCredits() >= quickReviveCost)
		{
			if (this.Character)
			{
				this.Character.RestoreHealth();
				this.Character.Revive();
				this.SetCharacter(this.Character);
				// A price of zero is charged as the MISSING_PARTS syndrome instead of credits, and
				// only if a SyndromeManager exists.
				if (quickReviveCost != 0)
				{
					Game.GetPlayerInfo().Inventory.AdjustCredits(-quickReviveCost);
				}
				else if (SyndromeManager.GetInstance())
				{
					SyndromeManager.GetInstance().ApplySyndrome("MISSING_PARTS", this.Character);
				}
				quickReviveBtn.gameObject.SetActive(false);
				if (tip)
				{
					tip.Hide();
				}
			}
		}
		else
		{
			ErrorPanel.ShowError("Not Enough Credits");
		}
	}
	public override void SetCharacter(PlayerCharacter character)
	{
		base.SetCharacter(character);
		// Offers only appear on a mission debrief. A living character below max health gets the
		// heal offer and a dead one gets the revive offer. At full health neither button is
		// changed.
		if (isMissionDebrief && character)
		{
			if (character.GetIsAlive())
			{
				if (!(character.GetHealth() >= character.GetMaxHealth()))
				{
					SetQuickHeal();
				}
			}
			else
			{
				SetQuickRevive();
			}
		}
	}
	public virtual void Start()
	{
		MusicPlayer.GetInstance().PlayUiSound("event:/ui/victory_popup");
	}
	public virtual void AddCharacter(PlayerCharacter c, int xp)
	{
		this.Refresh();
		g_character = c;
		g_xpIncoming = xp;
		g_startingLevel = g_character.GetLevel();
		if (g_character.GetLevel() >= CharacterLeveling.GetLevelCap() && xpBg)
		{
			xpBg.SetActive(false);
		}
		g_xpToLevel = CharacterLeveling.GetInstance().GetNextLevelXP(g_startingLevel);
		g_workingXp = g_character.GetCurrentXp();
		g_targetXp = (int)(g_workingXp + g_xpIncoming);
		// An int divided by a float gives a float rate. For example, 50 XP at updateSpeed 1 gives
		// 50 per second, so the bar fills in about one second.
		g_xpMod = g_xpIncoming / updateSpeed;
		// At the level cap, the XP widgets are hidden and the panel is marked complete, so Update
		// never animates.
		if (g_startingLevel >= CharacterLeveling.GetLevelCap())
		{
			g_xpIncoming = 0;
			g_xpToLevel = 0;
			g_workingXp = 0;
			xpGainedText.gameObject.SetActive(false);
			xpTextBrief.gameObject.SetActive(false);
			XpBar.gameObject.SetActive(false);
			levelText.text = "LEVEL " + g_startingLevel;
			_isUpdating = false;
			_isComplete = true;
		}
		else
		{
			xpGainedText.text = "+" + g_xpIncoming + " XP";
			xpTextBrief.text = g_workingXp + " / " + g_xpToLevel;
			levelText.text = "LEVEL " + g_startingLevel;
			if ((XpBar != null))
			{
				XpBar.size = (((float)1f * g_workingXp) / ((float)1f * g_xpToLevel));
			}
			_isUpdating = true;
		}
	}
	public virtual void Update()
	{
		if (_isUpdating && g_workingXp <= g_targetXp)
		{
			g_workingXp += g_xpMod * UnityEngine.Time.deltaTime;
			MusicPlayer.GetInstance().PlayUiSound("event:/ui/victory_exp");
			// Carries overflow into the next level. Start with XP 80, a gain of 50 and a threshold
			// of 100, so the target is 130. At 100 a popup spawns, working XP drops to about 0,
			// the target becomes 30 and the level goes up by one. The threshold for the new level
			// is then read.
			if (g_workingXp >= g_xpToLevel)
			{
				levelPopup();
				g_workingXp -= g_xpToLevel;
				g_targetXp -= g_xpToLevel;
				g_startingLevel++;
				g_xpToLevel = CharacterLeveling.GetInstance().GetNextLevelXP(g_startingLevel);
				levelText.text = "LEVEL " + g_startingLevel;
			}
			// Clamps the value so the bar stops exactly on the target and the animation ends.
			if (g_workingXp >= g_targetXp)
			{
				g_workingXp = g_targetXp;
				_isUpdating = false;
			}
			xpTextBrief.text = UnityEngine.Mathf.Round(g_workingXp) + " / " + g_xpToLevel;
			if ((XpBar != null))
			{
				XpBar.size = (((float)1f * g_workingXp) / ((float)1f * g_xpToLevel));
			}
		}
		// Once Complete has been called, XP is pinned to the target every frame.
		if (_isComplete)
		{
			g_workingXp = g_targetXp;
		}
	}
	public virtual void levelPopup()
	{
		// Unity's check that this component has not been destroyed.
		if (this)
		{
			MusicPlayer.GetInstance().PlayUiSound("event:/ui/victory_levelup");
			UnityEngine.GameObject go = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(levelupPanel);
			// Passing false keeps the panel's local layout under this panel. Only its x position
			// is then matched to this panel.
			go.transform.SetParent(this.transform, false);
			var temp = go.transform.position;
			temp.x = this.transform.position.x;
			go.transform.position = temp;
		}
	}
	public virtual void Complete()
	{
		_isComplete = true;
	}
}
