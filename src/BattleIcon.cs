/*
 * Drives one battle-tab UI element for a combat character. It shows the portrait, name and type
 * labels, the health and masking bars, the shield pips and the effect icons, and it turns clicks
 * into inspection or item use. SetCharacter links a Character and seeds the labels and bars. After
 * that, callers push new targets through SetHealth, SetMasking and SetShield, and Update eases the
 * displayed values toward them each frame while also sliding the tab from storedX to targetX when
 * isMoving is set. Masking is only tracked when SetCharacter marked the character as a player hack
 * core, so SetCharacter must run before the health setters. LockInteraction stops most of this,
 * apart from the doForceZero snap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Boo.Lang.Runtime;
using Object = UnityEngine.Object;

[Serializable]
public class BattleIcon : UnityEngine.MonoBehaviour, IPointerClickHandler
{
	public RectTransform trans;
	public Animator anim;
	public Image portrait;
	public UnityEngine.CanvasGroup pAlpha;
	public GameObject myHitFx;
	public GameObject myShieldFx;
	public Text tu_text;
	public Text type_text;
	public Text name_text;
	public Text status_text;
	public RectTransform shieldGrid;
	public Text health_text;
	public UnityEngine.UI.Scrollbar health_bar;
	public UnityEngine.UI.Scrollbar health_bar_underlay;
	/// <summary>
	/// Rate per second at which the health underlay shrinks toward the main bar; with 1, a
	/// full-width trail drains in one second.
	/// </summary>
	public float health_bar_updateSpeedMod = 1f;
	public Text masking_text;
	public UnityEngine.UI.Scrollbar masking_bar;
	public UnityEngine.UI.Scrollbar masking_bar_underlay;
	public float masking_bar_updateSpeedMod = 1f;
	public GameObject shieldPipPrefab;
	public Image bg;
	public Image highlight;
	public Sprite bg_default_sprite;
	public Sprite bg_highlight_sprite;
	/// <summary>
	/// One-shot flag polled by Update, which clears it, snaps the tab to the origin and closes any
	/// short list.
	/// </summary>
	public bool doForceZero;
	private bool fightOver;
	public UI_EffectShortList shortListPrefab;
	private UI_EffectShortList shortList;
	public Character character;
	public bool isActive;
	public bool isAlive = true;
	public int battlePosition = -1;
	public int tu = -1;
	public CombatManager CombatManagerScript;
	public CombatTargeting CombatTargetingScript;
	public BattleInventoryControl BattleInventory;
	public Character preCharacter;
	/// <summary>
	/// storedX and targetX are the start and end x of a slide; lerp runs from 0 to 1 between them
	/// while isMoving is true.
	/// </summary>
	public float storedX;
	public float storedY;
	public float targetX;
	public float targetY;
	public bool isMoving;
	public float lerp;
	public float targetScale;
	public Vector2 activePosition_coords = new Vector2(0.0f, 38f);
	public Vector3 activePosition_scale = new Vector3(1f, 1f, 1f);
	public float activePosition_xBuffer = 20f;
	public Vector3 waitingPosition_scale = new Vector3(0.75f, 0.75f, 1f);
	public int yOffset = 38;
	public int xWidth = 128;
	public int yHeight = 256;
	public int xBuffer = 20;
	public int offScreenHeight;
	private bool isFocus;
	private GameObject myArrow;
	public GameObject buffIcon;
	public GameObject debuffIcon;
	public GameObject armorIcon;
	public Text stealthIcon;
	public GameObject malfunctionIcon;
	public bool isIntro;
	private float introLerp;
	private float introTimer = 8f;
	public GameObject myStunIndicator;
	public float HealthBarMaxScale = 128f;
	private bool alphaUp;
	private float alpha = 1f;
	private bool alphaDown;

	public float AlphaFadeSpeed = 3f;

	protected float _targetAlpha;

	public bool updatingHealth;

	/// <summary>
	/// Denominator of the bar fraction, and also the scale of the easing speed in DoHealthUpdate.
	/// </summary>
	public int _healthMax;
	
	public float _healthCurrent = 10;

	public float _healthTarget = 1;

	/// <summary>
	/// Fraction of the maximum moved per second; with max 100 and 0.5, health eases 50 points per
	/// second, so a full drain takes two seconds.
	/// </summary>
	public float healthSpeedScale = 0.5f;

	public bool updatingMasking;

	public int _maskingMax;
	
	public float _maskingCurrent = 10;

	public float _maskingTarget = 1;

	public float maskingSpeedScale = 0.5f;

	/// <summary>
	/// Pip pool under shieldGrid; UpdateShieldVisualization keeps its count equal to the larger of
	/// _shieldMax and _shieldCurrent.
	/// </summary>
	protected List<ShieldPipIcon> _shieldPipIcons = new List<ShieldPipIcon>();

	protected int _shieldMax;

	protected int _shieldCurrent;
	
	protected int _shieldTarget;
	
	private string tuBarString_mob = "TimeUnit_BarMob";
	private string tuBarString_player = "TimeUnit_Bar";
	private string shutdownString_bg = "Portrait_OFF";

	public Sprite rareSprite;
	public Sprite eliteSprite;
	public bool isBattleInventoryIcon;
	private bool isLocked;
	public MobHealthWidget healthWidgetPrefab;
	private MobHealthWidget healthWidget;
	private bool isDead;
	public bool showingHealthWidget;
	/// <summary>
	/// Set by SetCharacter; it gates every masking update so masking reads from player info only
	/// for this kind of character.
	/// </summary>
	private bool isPlayerHackCore;

	/// <summary>
	/// Field initializers run before this body, so the value is 38 + 256 = 294 unless the
	/// serialized values change it later.
	/// </summary>
	public BattleIcon()
	{
		offScreenHeight = yOffset + yHeight;
	}

	/// <summary>
	/// The first show instantiates the widget, wires it to the battle canvas and camera, and
	/// registers it with the targeting script; later calls only toggle it. After Die or
	/// HealthWidetDie, isDead blocks showing again. If the prefab, targeting script or character is
	/// missing, nothing appears and the flag stays unchanged.
	/// </summary>
	public virtual void ShowHealthWidget(bool show)
	{
		if (show)
		{
			if (isDead) return;
			
			if (healthWidget)
			{
				showingHealthWidget = true;
				healthWidget.gameObject.SetActive(true);
			}
			else if (healthWidgetPrefab != null && CombatTargetingScript != null && character != null)
			{
				healthWidget = Object.Instantiate(healthWidgetPrefab);
				healthWidget.canvas = CombatTargetingScript.battleCanvas;
				healthWidget.canvasRect = CombatTargetingScript.battleCanvasRect;
				healthWidget.camera = CombatTargetingScript.BattleUi;
				// For a non-mob under control, SetCharacter points character.myHitFx at this
				// icon's own hit effect, so the widget follows the tab.
				healthWidget.followTransform = character.myHitFx.transform;
				healthWidget.yOffset = character.GetHealthBarOffset();
				if (character)
				{
					healthWidget.SetName(character.GetName());
				}
				CombatTargetingScript.AddHealthWidget(healthWidget.gameObject);
				showingHealthWidget = true;
			}
		}
		else if (healthWidget != null)
		{
			showingHealthWidget = false;
			healthWidget.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Zeroes local z so the tab sits on the canvas plane, and clears any leftover status label.
	/// </summary>
	public virtual void Init()
	{
		Vector3 localPosition = gameObject.transform.localPosition;
		localPosition.z = 0;
		gameObject.transform.localPosition = localPosition;
		status_text.text = string.Empty;
	}

	/// <summary>
	/// Nothing in the class resets isLocked. Because the flag is set first, the UpdateEffects call
	/// inside Inspect_Clear returns early, so the effect icons keep their last state.
	/// </summary>
	public virtual void LockInteraction()
	{
		isLocked = true;
		Inspect_Clear();
	}

	/// <summary>
	/// A left click opens the long list, except that Ctrl+left on a battle-inventory icon uses the
	/// item. A right click uses the item on inventory icons and opens the long list otherwise.
	/// Other buttons are ignored.
	/// </summary>
	public virtual void OnPointerClick(PointerEventData data)
	{
		if (isLocked)
		{
			return;
		}
		if (!character)
		{
			return;
		}
		switch (data.button)
		{
			case PointerEventData.InputButton.Left:
				if (Input.GetKey(KeyCode.LeftControl))
				{
					if (isBattleInventoryIcon)
					{
						ItemUseCheck();
					}
					else
					{
						Inspect_Clear();
						Inspect_LongList();
					}
				}
				else
				{
					Inspect_Clear();
					Inspect_LongList();
				}
				break;
			case PointerEventData.InputButton.Right:
				if (isBattleInventoryIcon)
				{
					ItemUseCheck();
				}
				else
				{
					Inspect_Clear();
					Inspect_LongList();
				}
				break;
		}
	}

	/// <summary>
	/// Every call hides all indicators and the stealth alpha, then re-enables them from the
	/// character's current Effect components, so a removed effect disappears on the next refresh. A
	/// dead character ends with every icon hidden. Several effects can light several icons at once.
	/// </summary>
	public virtual void UpdateEffects()
	{
		if (isLocked)
		{
			return;
		}
		if (!character)
		{
			return;
		}
		armorIcon.SetActive(false);
		buffIcon.SetActive(false);
		debuffIcon.SetActive(false);
		stealthIcon.gameObject.SetActive(false);
		malfunctionIcon.SetActive(false);
		if (pAlpha)
		{
			pAlpha.alpha = 1f;
		}
		if (character && character.GetIsAlive())
		{
			if (character.GetIsMob())
			{
				if (character.GetIsVanish())
				{
					if (anim)
					{
						anim.SetBool("isVanish", true);
					}
				}
				else if (anim)
				{
					anim.SetBool("isVanish", false);
				}
			}
			Effect[] components = character.gameObject.GetComponents<Effect>();
			int i = 0;
			int length = components.Length;
			while (i < length)
			{
				Effect effect = components[i];
				// Hidden effects and effects with an empty display name never light an icon.
				if ((bool)effect && !effect.isHidden && !(effect.display_name == string.Empty))
				{
					if (effect.internal_name == "PROTOTYPE_MALFUNCTION")
					{
						malfunctionIcon.SetActive(true);
					}
					if (effect.isSyndrome)
					{
						malfunctionIcon.SetActive(true);
					}
					if (effect.internal_name == "Armored")
					{
						armorIcon.SetActive(true);
					}
					if (effect.internal_name == "Stealth")
					{
						stealthIcon.text = "Stealth";
						stealthIcon.gameObject.SetActive(true);
						if ((bool)pAlpha)
						{
							// Stealth halves the portrait alpha; the reset to 1 above restores it
							// once stealth is gone.
							pAlpha.alpha = 0.5f;
						}
					}
					if (effect.isBuff)
					{
						buffIcon.SetActive(true);
					}
					if (effect.isDebuff)
					{
						debuffIcon.SetActive(true);
					}
				}
				i++;
			}
		}
	}

	/// <summary>
	/// Hands this icon to the long-list singleton, which reads the character from it.
	/// </summary>
	public virtual void Inspect_LongList()
	{
		if (isLocked)
		{
			return;
		}
		if (!character)
		{
			return;
		}
		if ((bool)UI_EffectLongList.GetInstance())
		{
			UI_EffectLongList.GetInstance().Link(this);
		}
	}

	/// <summary>
	/// Replaces any existing short list with a fresh one parented beside this tab, with its world
	/// position kept. For battle-inventory icons it first tells the inventory about the hover,
	/// fetching the inventory singleton lazily.
	/// </summary>
	public virtual void Inspect_ShortList()
	{
		if (isLocked)
		{
			return;
		}
		if (isBattleInventoryIcon)
		{
			if (!BattleInventory)
			{
				BattleInventory = BattleInventoryControl.GetInstance();
			}
			BattleInventory.BattleIconOver(this);
		}
		if (shortList)
		{
			GameObject shortListObject = shortList.gameObject;
			Destroy(shortListObject);
		}
		if ((bool)shortListPrefab)
		{
			GameObject newShortList = Instantiate(shortListPrefab.gameObject);
			newShortList.transform.SetParent(transform.parent, true);
			shortList = newShortList.GetComponent<UI_EffectShortList>();
			shortList.Link(this);
		}
	}

	/// <summary>
	/// Unity defers Destroy to the end of the frame, and the destroyed reference then tests false
	/// on later calls. The (bool)this check skips the refresh when the component itself is already
	/// destroyed, for example when this runs from OnDestroy.
	/// </summary>
	public virtual void Inspect_Clear()
	{
		if (shortList)
		{
			GameObject shortListObject = shortList.gameObject;
			Destroy(shortListObject);
		}
		if ((bool)this)
		{
			UpdateEffects();
		}
	}

	public virtual void ItemUseCheck()
	{
		if (isLocked)
		{
			return;
		}
		if (!BattleInventory)
		{
			BattleInventory = BattleInventoryControl.GetInstance();
		}
		BattleInventory.BattleIconSelected(this);
	}

	/// <summary>
	/// A forced zero takes priority and skips movement and bar easing for that frame. A locked icon
	/// freezes both slides and bar easing.
	/// </summary>
	public virtual void Update()
	{
		if (doForceZero)
		{
			doForceZero = false;
			DoForceZero();
			Inspect_Clear();
		}
		else
		{
			if (isLocked)
			{
				return;
			}
			if (isMoving)
			{
				// Closes any open short list on every frame that the tab is sliding.
				Inspect_Clear();
				// For example, storedX 0, targetX 148 and lerp 0.5 give x = 74.
				float x = Mathf.Lerp(storedX, targetX, lerp);
				Vector2 anchoredPosition = trans.anchoredPosition;
				anchoredPosition.x = x;
				trans.anchoredPosition = anchoredPosition;
				if (lerp < 1f)
				{
					// lerp advances 10 per second, so a slide takes about a tenth of a second
					// regardless of distance.
					lerp += Time.deltaTime * 10f;
				}
				// The overshoot frame snaps exactly to targetX and ends the slide.
				if (lerp > 1f)
				{
					anchoredPosition = trans.anchoredPosition;
					anchoredPosition.x = targetX;
					trans.anchoredPosition = anchoredPosition;
					lerp = 1f;
					isMoving = false;
				}
			}
			DoHealthUpdate();
			DoShieldUpdate();
		}
	}
	
    /// <summary>
    /// While the game is leaving a mission or quitting, this returns without touching the widget or
    /// the short list.
    /// </summary>
    public virtual void OnDestroy()
    {
	    if ((object)typeof(Game) != null)
	    {
		    if (Game.IsLeavingMission || Game.IsQuitting)
		    {
			    return;
		    }
	    }
	    if (healthWidget != null) Destroy(healthWidget.gameObject);
	    Inspect_Clear();
    }

    /// <summary>
    /// Zeroes both anchored axes and cancels any slide; storedX is left as it was.
    /// </summary>
    private void DoForceZero()
    {
	    if ((bool)trans)
	    {
		    Vector2 anchoredPosition = trans.anchoredPosition;
		    anchoredPosition.x = 0;
		    trans.anchoredPosition = anchoredPosition;
		    anchoredPosition = trans.anchoredPosition;
		    anchoredPosition.y = 0;
		    trans.anchoredPosition = anchoredPosition;
	    }
	    isMoving = false;
	    lerp = 0f;
	    targetX = 0f;
    }

	public virtual void SetBattleSprite(Sprite sprite)
	{
		if ((bool)sprite)
		{
			portrait.sprite = sprite;
		}
	}

	/// <summary>
	/// Plays the entry-on animation and records the current x as the start point of the next slide.
	/// </summary>
	public virtual void TriggerIntro()
	{
		if ((bool)anim)
		{
			anim.Play("UI_BattleTab_On");
			StoreCurrentPosition();
		}
	}

	/// <summary>
	/// Moves immediately and leaves the slide state alone, so an active slide overwrites it on the
	/// next frame.
	/// </summary>
	public virtual void SetPosition(float tX)
	{
		if ((bool)trans)
		{
			float x = tX;
			Vector2 anchoredPosition = trans.anchoredPosition;
			anchoredPosition.x = x;
			trans.anchoredPosition = anchoredPosition;
		}
	}

	/// <summary>
	/// Starting a slide restarts lerp from 0. The usual sequence is StoreCurrentPosition,
	/// SetTargetPosition, then SetIsMoving(true).
	/// </summary>
	public virtual void SetIsMoving(bool moving)
	{
		isMoving = moving;
		if (isMoving)
		{
			lerp = 0f;
		}
	}

	public virtual void StoreCurrentPosition()
	{
		if ((bool)this)
		{
			storedX = transform.localPosition.x;
		}
	}

	public virtual float GetStoredX()
	{
		return storedX;
	}

	public virtual void SetTargetPosition(float tX)
	{
		targetX = tX;
	}

	/// <summary>
	/// Returns the tab to storedX and stops the slide.
	/// </summary>
	public virtual void ResetMovement()
	{
		Vector3 localPosition = transform.localPosition;
		localPosition.x = storedX;
		transform.localPosition = localPosition;
		lerp = 0f;
		SetIsMoving(false);
	}

	/// <summary>
	/// isDead stops ShowHealthWidget from recreating the widget. isAlive is left to SetIsAlive.
	/// </summary>
	public virtual void Die()
	{
		anim.Play("UI_BattleTab_Die");
		isDead = true;
		if (healthWidget != null) Destroy(healthWidget.gameObject);
		Inspect_Clear();
	}

	/// <summary>
	/// Removes the widget and blocks its return without playing an animation or closing inspection.
	/// </summary>
	public virtual void HealthWidetDie()
	{
		isDead = true;
		if (healthWidget != null) Destroy(healthWidget.gameObject);
	}

	public virtual void DoExit()
	{
		anim.Play("UI_BattleTab_Exit");
		Inspect_Clear();
	}

	/// <summary>
	/// Must be started as a coroutine; the exit animation gets i seconds before the whole tab
	/// object is destroyed.
	/// </summary>
	public virtual IEnumerator ExitAndDestroy(float i)
	{
		if (healthWidget != null) Destroy(healthWidget.gameObject);
		DoExit();
		yield return new WaitForSeconds(i);
		Destroy(gameObject);
	}

	/// <summary>
	/// Skipped when locked or after FightOverWin. Animator.Play runs only on an active object;
	/// otherwise the call just logs.
	/// </summary>
	public virtual void DoEntry()
	{
		if (isLocked)
		{
			return;
		}
		if (fightOver)
		{
			return;
		}
		if (anim != null)
		{
			if (gameObject != null)
			{
				if (gameObject.activeInHierarchy)
				{
					anim.Play("UI_BattleTab_Enter");
				}
				else
				{
					Debug.Log(RuntimeServices.op_Addition(gameObject, " is inactive - do not player anim"), gameObject);
				}
			}
		}
		Inspect_Clear();
	}

	public virtual void ResetLerp()
	{
		lerp = 0f;
	}

	/// <summary>
	/// Caches the manager's targeting script, which the widget, ellipse and inventory-highlight
	/// code use later.
	/// </summary>
	public virtual void LinkCombatManagerScript(CombatManager script)
	{
		CombatManagerScript = script;
		CombatTargetingScript = CombatManagerScript.CombatTargetingScript;
	}

	public virtual void SetCharacter(Character me)
	{
		SetCharacter(me, true);
	}

	/// <summary>
	/// With takeControl, the icon registers itself on the character, lends its hit and shield
	/// effects to non-mobs, resets the tu bar sprite and asks the character to refresh its tab.
	/// Without it, only the display is seeded.
	/// </summary>
	public virtual void SetCharacter(Character me, bool takeControl)
	{
		character = me;
		if (character != null && !character.isMob && character.isHackProgram && !character.isNpc)
		{
			isPlayerHackCore = true;
		}
		if (takeControl)
		{
			me.SetBattleIcon(this);
		}
		EFFECT_Rare rareEffect = character.gameObject.GetComponent<EFFECT_Rare>();
		if ((bool)rareEffect && (bool)rareSprite)
		{
			bg.sprite = rareSprite;
		}
		EFFECT_Elite eliteEffect = character.gameObject.GetComponent<EFFECT_Elite>();
		if ((bool)eliteEffect && (bool)eliteSprite)
		{
			// The elite check runs after the rare check, so the elite sprite wins when both
			// effects are present.
			bg.sprite = eliteSprite;
		}
		if (takeControl)
		{
			if (!character.GetIsMob())
			{
				character.myHitFx = myHitFx;
				character.myShieldFx = myShieldFx;
			}
			ResetTuBarSprite();
		}
		name_text.text = character.GetName();
		// The maximum is set before the instant health value so the first bar fraction uses the
		// new maximum.
		SetHealthMax(character.hP_max);
		health_text.text = character.hP_current.ToString();
		SetHealthInstantly(character.hP_current);
		// The type label is ENEMY for mobs unless an elite effect gives a non-empty custom type,
		// and ALLY otherwise. A summoned effect overrides both.
		if (character.GetIsMob())
		{
			type_text.text = "<color=#D03536>ENEMY</color>";
			name_text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#D03536>", character.GetName()), "</color>");
			if ((bool)eliteEffect && eliteEffect.customEnemyType != string.Empty)
			{
				type_text.text = eliteEffect.customEnemyType;
			}
		}
		if (!character.GetIsMob())
		{
			type_text.text = "<color=#76ED39>ALLY</color>";
			name_text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#72caee>", character.GetName()), "</color>");
		}
		EFFECT_Summoned summonedEffect = character.gameObject.GetComponent<EFFECT_Summoned>();
		if ((bool)summonedEffect)
		{
			type_text.text = "<color=#e6fb39>SUMMON</color>";
		}
		if (takeControl)
		{
			character.UpdateTab();
		}
		UpdateEffects();
	}

	public virtual Character GetCharacter()
	{
		return character;
	}

	/// <summary>
	/// Stores the value and pushes it to the character; the displayed text only changes on
	/// UpdateTuDisplay.
	/// </summary>
	public virtual void SetTu(int amount)
	{
		tu = amount;
		character.SetTu(tu);
	}

	/// <summary>
	/// Adds a delta; for example, tu 30 and amount -10 give 20, which is then forwarded through
	/// SetTu.
	/// </summary>
	public virtual void AdjustTu(int amount)
	{
		tu += amount;
		SetTu(tu);
	}

	public virtual int GetTu()
	{
		return tu;
	}

	/// <summary>
	/// Clears preCharacter and snaps the tab to the origin.
	/// </summary>
	public virtual void ActiveCharacter()
	{
		preCharacter = null;
		DoForceZero();
	}

	public virtual void SetStun(bool stunned)
	{
		if ((bool)status_text)
		{
			if (stunned)
			{
				status_text.text = "STUN";
				status_text.gameObject.SetActive(true);
			}
			else
			{
				status_text.text = string.Empty;
				status_text.gameObject.SetActive(false);
			}
		}
	}

	public virtual void ShowTuBar(bool show)
	{
		tu_text.gameObject.SetActive(show);
	}

	public virtual void UpdateTuDisplay()
	{
		if ((bool)tu_text)
		{
			tu_text.text = tu.ToString();
		}
	}

	public virtual void TurnOffPortrait()
	{
	}

	public virtual void ResetTuBarSprite()
	{
	}

	public virtual void Clicked()
	{
	}

	public virtual bool GetIsAlive()
	{
		return isAlive;
	}

	/// <summary>
	/// Plays the death animation on false but leaves isDead unset, so the health widget can still
	/// be shown.
	/// </summary>
	public virtual void SetIsAlive(bool alive)
	{
		isAlive = alive;
		if (!isAlive && (bool)anim)
		{
			anim.Play("UI_BattleTab_Die");
		}
	}

	/// <summary>
	/// A locked icon always hides its highlight, whatever on says. Otherwise the highlight changes
	/// only while the player can act and is not inspecting. The manager is fetched lazily.
	/// </summary>
	public virtual void ToggleHighlight(bool on)
	{
		if (isLocked)
		{
			if (highlight != null && highlight.gameObject != null) highlight.gameObject.SetActive(false);
		}
		else
		{
			if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
			if (!CombatManagerScript) return;
			if (!CombatManagerScript.PlayerCanAct()) return;
			if (CombatManagerScript.GetIsInspecting()) return;
			if (highlight != null && highlight.gameObject != null) highlight.gameObject.SetActive(on);
		}
	}

	/// <summary>
	/// When locked, a mob's ellipses are cleared instead of toggling the highlight.
	/// </summary>
	public virtual void BattleInventoryHighlight(bool t)
	{
		if (isLocked)
		{
			if (character && character.GetIsMob()) CombatTargetingScript.ClearElipseArray();
		}
		else if (highlight != null && highlight.gameObject != null) highlight.gameObject.SetActive(t);
	}

	/// <summary>
	/// Only mobs get an inspect ellipse, and only while the player can act and is not inspecting.
	/// </summary>
	public virtual void ToggleElipse(bool on)
	{
		if (isLocked) return;
		if (!CombatManagerScript.PlayerCanAct()) return;
		if (CombatManagerScript.GetIsInspecting()) return;
		if ((bool)character)
		{
			if (on)
			{
				if (character.GetIsMob())
				{
					CombatTargetingScript.CreateInspectElipse(character, false);
				}
			}
			else if (character.GetIsMob())
			{
				CombatTargetingScript.ClearElipseArray();
			}
		}
	}

	/// <summary>
	/// fightOver makes later DoEntry calls return early. ResetTrigger clears a pending Open trigger
	/// so it cannot fire after the exit animation.
	/// </summary>
	public virtual void FightOverWin()
	{
		isMoving = false;
		fightOver = true;
		anim.ResetTrigger("Open");
		anim.Play("UI_BattleTab_Exit");
	}

	/// <summary>
	/// The colour is chosen from whether c is a mob; the text and the widget name come from the
	/// linked character.
	/// </summary>
	public virtual void SetName(string name, Character c)
	{
		if (c.GetIsMob())
		{
			name_text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#D03536>", character.GetName()), "</color>");
		}
		else
		{
			name_text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#72caee>", character.GetName()), "</color>");
		}
		if (healthWidget != null)
		{
			healthWidget.SetName(character.GetName());
		}
	}

    /// <summary>
    /// Only the target changes, clamped at 0; Update eases the display toward it. For a hack core,
    /// the masking target is refreshed from player info.
    /// </summary>
    public virtual void SetHealth(int amount)
    {
	    if (amount < 0) amount = 0;
	    _healthTarget = amount;
	    if (isPlayerHackCore)
	    {
		    SetMasking(Game.GetPlayerInfo().GetKey("HACK_MP"));
	    }
    }

    /// <summary>
    /// Current and target jump together, and the underlay is matched, so no drain trail appears.
    /// </summary>
    public virtual void SetHealthInstantly(int amount)
    {
	    if (amount < 0) amount = 0;
	    _healthTarget = amount;
	    _healthCurrent = amount;
	    if (health_bar) health_bar.size = Mathf.Clamp(_healthCurrent / _healthMax, 0,1);
	    if (health_bar_underlay) health_bar_underlay.size = health_bar.size;
	    if (isPlayerHackCore)
	    {
		    SetMaskingInstantly(Game.GetPlayerInfo().GetKey("HACK_MP"));
	    }
	    UpdateHealthVisualization();
    }

    public virtual void SetHealthMax(int amount)
    {
	    if (amount < 0) amount = 0;
	    _healthMax = amount;
	    if (isPlayerHackCore)
	    {
		    SetMaskingMax(Game.GetPlayerInfo().GetKey("HACK_MP_MAX"));
	    }
	    UpdateHealthVisualization();
    }

    /// <summary>
    /// No hack-core check here, but DoHealthUpdate ignores masking for other characters.
    /// </summary>
    public virtual void SetMasking(int amount)
    {
	    if (amount < 0) amount = 0;
	    _maskingTarget = amount;
    }

    public virtual void SetMaskingInstantly(int amount)
    {
	    if (!isPlayerHackCore) return;
	    if (amount < 0) amount = 0;
	    _maskingTarget = amount;
	    _maskingCurrent = amount;
	    if (masking_bar) masking_bar.size = Mathf.Clamp(_maskingCurrent / _maskingMax, 0, 1);
	    if (masking_bar_underlay) masking_bar_underlay.size = masking_bar.size;
	    UpdateMaskingVisualization();
    }

    public virtual void SetMaskingMax(int amount)
    {
	    if (!isPlayerHackCore) return;
	    if (amount < 0) amount = 0;
	    _maskingMax = amount;
	    UpdateMaskingVisualization();
    }

    /// <summary>
    /// The step per frame is deltaTime × max × scale. At 60 fps with max 100 and scale 0.5 that is
    /// about 0.83, so 100 → 40 takes 1.2 seconds. MoveTowards never overshoots the target.
    /// </summary>
    protected virtual void DoHealthUpdate()
    {
	    if (_healthCurrent != _healthTarget)
	    {
		    _healthCurrent = Mathf.MoveTowards(_healthCurrent, _healthTarget, Time.deltaTime * (_healthMax * healthSpeedScale));
	    }
	    UpdateHealthVisualization();
		if (!isPlayerHackCore) return;
	    if (_maskingCurrent != _maskingTarget)
	    {
		    _maskingCurrent = Mathf.MoveTowards(_maskingCurrent, _maskingTarget, Time.deltaTime * (_maskingMax * maskingSpeedScale));
	    }
	    UpdateMaskingVisualization();
    }

    /// <summary>
    /// The text shows the floored current value. The underlay drains toward a lower bar at the
    /// update speed per second but jumps straight up to a higher one, so damage leaves a trailing
    /// segment and heals do not. For example, bar 0.4, underlay 1 and mod 1 close the gap after 0.6
    /// seconds.
    /// </summary>
    protected virtual void UpdateHealthVisualization()
    {
	    if (health_text) health_text.text = Mathf.Floor(_healthCurrent).ToString();
	    if (health_bar) health_bar.size = Mathf.Clamp(_healthCurrent / _healthMax, 0,1);
	    if (healthWidget != null)
	    {
		    healthWidget.UpdateHealthBar(health_bar.size);
	    }
	    if (health_bar_underlay && health_bar && health_bar_underlay.size != health_bar.size)
	    {
		    if (health_bar_underlay.size > health_bar.size)
				health_bar_underlay.size = health_bar_underlay.size - Time.deltaTime * health_bar_updateSpeedMod;
		    if (health_bar_underlay.size < health_bar.size)
				health_bar_underlay.size = health_bar.size;
	    }
    }

    /// <summary>
    /// Mirrors the health visualization for masking, and only for a hack core.
    /// </summary>
    protected virtual void UpdateMaskingVisualization()
    {
	    if (!isPlayerHackCore) return;
	    if (masking_text) masking_text.text = Mathf.Floor(_maskingCurrent).ToString();
	    if (masking_bar) masking_bar.size = Mathf.Clamp(_maskingCurrent / _maskingMax, 0,1);
	    if (masking_bar_underlay.size != masking_bar.size)
	    {
		    if (masking_bar_underlay.size > masking_bar.size)
				masking_bar_underlay.size = masking_bar_underlay.size - Time.deltaTime * masking_bar_updateSpeedMod;
		    if (masking_bar_underlay.size < masking_bar.size)
				masking_bar_underlay.size = masking_bar.size;
	    }
    }

    /// <summary>
    /// Truncates to an int after clamping, so 2.9 becomes 2. Update then steps toward it one pip
    /// per frame.
    /// </summary>
    public virtual void SetShield(float amount)
    {
	    if (amount < 0)
	    {
		    amount = 0;
	    }
	    _shieldTarget = (int) amount;
    }

    public virtual void SetShieldInstantly(float amount)
    {
	    if (amount < 0)
	    {
		    amount = 0;
	    }
	    _shieldTarget = (int)amount;
	    _shieldCurrent = (int)amount;
	    UpdateShieldVisualization();
    }

    public virtual void SetShieldMax(float amount)
    {
	    if (amount < 0)
	    {
		    amount = 0;
	    }
	    _shieldMax = (int)amount;
	    UpdateShieldVisualization();
    }

    /// <summary>
    /// Moves one pip per frame; 5 → 2 takes three frames, and each step redraws the pips.
    /// </summary>
    protected virtual void DoShieldUpdate()
    {
	    if (_shieldCurrent != _shieldTarget)
	    {
		    if (_shieldCurrent < _shieldTarget)
		    {
			    _shieldCurrent++;
			    if (_shieldCurrent > _shieldTarget)
			    {
				    _shieldCurrent = _shieldTarget;
			    }
		    }
		    if (_shieldCurrent > _shieldTarget)
		    {
			    _shieldCurrent--;
			    if (_shieldCurrent < _shieldTarget)
			    {
				    _shieldCurrent = _shieldTarget;
			    }
		    }
		    if (_shieldCurrent < 0) _shieldCurrent = 0;
		    UpdateShieldVisualization();
	    }
    }

    /// <summary>
    /// The loops leave exactly max(_shieldMax, _shieldCurrent) pips, and the first _shieldCurrent
    /// of them are on. For example, max 3 and current 1 give three pips with one lit. At zero
    /// shield every pip is hidden, and nothing is drawn without shieldGrid.
    /// </summary>
    protected virtual void UpdateShieldVisualization()
    {
	    if (shieldGrid != null)
	    {
		    while (_shieldPipIcons.Count > _shieldMax && _shieldPipIcons.Count > _shieldCurrent)
		    {
			    RemoveShieldPipIcon();
		    }
		    while (_shieldPipIcons.Count < _shieldCurrent || _shieldPipIcons.Count < _shieldMax)
		    {
			    AddShieldPipIcon();
		    }
		    for (int i = 0; i < _shieldPipIcons.Count; i++)
		    {
			    _shieldPipIcons[i].gameObject.SetActive(true);
			    if (i < _shieldCurrent)
			    {
				    _shieldPipIcons[i].SetOn(true);
			    }
			    else
			    {
				    _shieldPipIcons[i].SetOn(false);
			    }
		    }
		    if (_shieldCurrent <= 0)
		    {
			    foreach (ShieldPipIcon s in _shieldPipIcons)
			    {
				    if (s)
				    {
					    s.gameObject.SetActive(false);
				    }
			    }
		    }
	    }
    }

    /// <summary>
    /// Appends a pip, logging a warning if the grid or prefab is missing. It is parented with
    /// worldPositionStays false and unit scale so the grid layout controls its placement.
    /// </summary>
    protected virtual void AddShieldPipIcon()
    {
	    if (shieldGrid == null)
	    {
		    Debug.LogWarning("Cannot add shield pip icon because no pip icon container was provided!");
	    }
	    else if (shieldPipPrefab == null)
	    {
		    Debug.LogWarning("Cannot add shield pip icon because no pip prefab was provided!");
	    }
	    GameObject pipObject = Object.Instantiate(shieldPipPrefab);
	    ShieldPipIcon component = pipObject.GetComponent<ShieldPipIcon>();
	    _shieldPipIcons.Add(component);
	    pipObject.transform.SetParent(shieldGrid.transform, false);
	    pipObject.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Removes and destroys the last pip; does nothing when the pool is empty.
    /// </summary>
    protected virtual void RemoveShieldPipIcon()
    {
	    if (_shieldPipIcons.Count > 0)
	    {
		    ShieldPipIcon shieldPipIcon = _shieldPipIcons[_shieldPipIcons.Count - 1];
		    _shieldPipIcons.Remove(shieldPipIcon);
		    Destroy(shieldPipIcon.gameObject);
	    }
    }
}
