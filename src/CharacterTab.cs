/*
 * Shows one combatant's status tab: name, a health bar with a lagging underlay, shield pip icons,
 * barrier counters and the tab's fade. SetCharacter seeds everything instantly from a Character.
 * After that, SetHealth and SetShield only set targets while the component is enabled, and each
 * Update eases the current values and the canvas alpha toward them. Disable waits for health to
 * catch up before calling FinishDisable, while DisableInstantly snaps the values at once.
 * CombatOver stops updates, coroutines and the shatter sound, then hides the parent object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class CharacterTab : UnityEngine.MonoBehaviour
{
	public Text name_text;
	public GameObject shieldPipPrefab;
	public RectTransform shieldGrid;
	public Text health_text;
	public Scrollbar health_bar;
	public Scrollbar health_bar_underlay;
	public float health_bar_updateSpeedMod;
	public CanvasGroup tabCanvasGroup;
	protected Character _myCharacter;
	public float AlphaFadeSpeed;
	protected float _targetAlpha;
	public GameObject HealthBar;
	public float HealthBarMaxScale;
	public float _healthMax;
	public float _healthCurrent;
	public float _healthTarget;
	public GameObject ShieldPipIconContainer;
	public ShieldPipIcon ShieldPipIconPrefab;
	public float ShieldPipOffsetX;
	protected List<ShieldPipIcon> _shieldPipIcons;
	protected float _shieldMax;
	protected float _shieldCurrent;
	protected float _shieldTarget;
	public GameObject barrier;
	public Text barrierText;
	public Animator barrierAnim;
	private int barrierCurrent;
	private bool isHacking;
	public GameObject barrierHack;
	public Text barrierTextHack;
	public Animator barrierAnimHack;
	private int barrierCurrentHack;
	public TabShake TabShaker;
	protected bool _disableWhenDone;
	private bool doUpdate;
	private FMOD.Studio.EventInstance FMODevent;

	public CharacterTab()
	{
		health_bar_updateSpeedMod = 1f;
		AlphaFadeSpeed = 3f;
		HealthBarMaxScale = 128;
		_healthMax = 1;
		_healthCurrent = 1;
		_healthTarget = 1;
		ShieldPipOffsetX = 12;
		_shieldPipIcons = new List<ShieldPipIcon>();
		doUpdate = true;

	}

	/// <summary>
	/// Plays the barrier-shatter sound at the effect volume, then after five seconds stops it with
	/// a fade-out and releases it.
	/// </summary>
	public virtual IEnumerator Shatter()
	{
		FMODevent = FMODUnity.RuntimeManager.CreateInstance("event:/abilities/force_psyker/barrier_shatter");
		if (FMODevent != null)
		{
			FMODevent.setVolume(MusicPlayer.GetInstance().Get_EffectVolume());
			FMODevent.start();
		}


		yield return new WaitForSeconds(5f);
		FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		FMODevent.release();
	}

	public virtual void CombatOver()
	{
		isHacking = false;
		doUpdate = false;
		// Runs before the release below, so the Shatter coroutine cannot stop or release the same
		// event a second time afterwards.
		StopAllCoroutines();

		if (FMODevent != null)
		{
			FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent.release();
		}

		gameObject.transform.parent.gameObject.SetActive(false);
	}

	public virtual void SetCharacter(Character character)
	{
		doUpdate = true;
		_myCharacter = character;
		SetName(_myCharacter.DisplayName);
		// The maximum is set before the instant health value, so the bar ratio uses the new
		// maximum.
		SetHealthMax(_myCharacter.hP_max);
		SetHealthInstantly(_myCharacter.hP_current);
		SetShieldDisplay();
		if (barrierHack != null)
		{
			barrierHack.SetActive(false);
			// Hacking mode is read once per character assignment; it decides whether SetBarrier
			// and UpdateBarrier drive the hack barrier widgets or the normal ones.
			isHacking = CombatManager.GetInstance().GetIsHacking();
		}
	}

	private void SetShieldDisplay()
	{
		// Unity defers Destroy to the end of the frame, so the child count stays the same while
		// this loop walks it.
		if ((bool) shieldGrid && shieldGrid.transform.childCount > 0)
		{
			for (int i = 0; i < shieldGrid.transform.childCount; i++)
			{
				Destroy(shieldGrid.transform.GetChild(i).transform.gameObject);
			}
		}

		var enumerator = _shieldPipIcons.GetEnumerator();

		while (enumerator.MoveNext())
		{
			ShieldPipIcon icon = enumerator.Current;

			if (icon)
			{
				Destroy(icon.gameObject);
			}
		}

		// Because the list is replaced here, UpdateShieldVisualization below starts from zero
		// icons and builds the pips up to the new maximum.
		_shieldPipIcons = new List<ShieldPipIcon>();

		if (_myCharacter)
		{
			_shieldCurrent = _myCharacter.GetShieldMaxCapacity();
			SetShieldMax(_myCharacter.GetShieldMaxCapacity());
			SetShieldInstantly(_myCharacter.GetShieldCapacity());
		}
	}

	public virtual void Enable()
	{
		barrierCurrent = 0;
		barrierCurrentHack = 0;
		_disableWhenDone = false;
		doUpdate = true;
		SetShieldDisplay();
	}

	public virtual void Disable()
	{
		_disableWhenDone = true;
	}

	public virtual void DisableInstantly()
	{
		Disable();
		FinishDisable();
	}

	public virtual void Awake()
	{
		barrierCurrent = 0;
		barrierCurrentHack = 0;

		if (TabShaker == null)
		{
			TabShaker = GetComponent<TabShake>();
		}

		if (TabShaker != null)
		{
			TabShaker.enabled = false;
		}

		doUpdate = true;
	}

	public virtual void Update()
	{
		if (doUpdate == true)
		{
			DoHealthUpdate();
			DoShieldUpdate();
			DoAlphaUpdate();
			DoDisableUpdate();
		}
	}
	
	public virtual void SetName(string name)
	{
		if (name_text) name_text.text = name;
	}

	public virtual void SetHealth(float amount)
	{
		// Update does not run while the component is disabled, so the value is applied at once
		// instead of becoming a target that would never be reached.
		if (!enabled)
		{
			SetHealthInstantly(amount);
		}
		else
		{
			if (amount < 0) amount = 0;
			_healthTarget = amount;
		}
	}
	
	public virtual void SetHealthInstantly(float amount)
	{
		if (amount < 0) amount = 0;
		_healthTarget = amount;
		_healthCurrent = amount;
		UpdateHealthVisualization();
		if (health_bar) health_bar.size = Mathf.Clamp((_healthCurrent * 1f / (_healthMax * 1f)), 0, 1);
		// The underlay is snapped to the bar, so an instant change plays no drain animation.
		if (health_bar_underlay) health_bar_underlay.size = health_bar.size;
	}

	public virtual void SetHealthMax(float amount)
	{
		if (amount < 0) amount = 0;
		_healthMax = amount;
		UpdateHealthVisualization();
	}

	protected virtual void DoHealthUpdate()
	{
		if (HealthNeedsUpdating())
		{
			// Steps toward the target by the gap plus a constant 12 per second. With a gap of 50
			// at 60 fps the step is 62/60, about 1.03. The constant keeps small gaps from
			// stalling, and the clamp below lands the value exactly on the target.
			float delta = _healthTarget - _healthCurrent;
			float modder = 12;
			if (delta < 0) modder *= -1;
		
			float change = (delta + modder) * Time.deltaTime;
		
			if (Mathf.Abs(change) > Mathf.Abs(delta))
			{
				change = delta;
			}
		
			_healthCurrent += change;
			if (_healthCurrent < 0) _healthCurrent = 0;
		}

		UpdateHealthVisualization();
	}

	protected virtual bool HealthNeedsUpdating()
	{
		return !(_healthCurrent == _healthTarget);
	}
	
	protected virtual void UpdateHealthVisualization()
	{
		if (health_text) health_text.text = Mathf.Floor(_healthCurrent).ToString();
		if (health_bar) health_bar.size = Mathf.Clamp((_healthCurrent*1f / (_healthMax*1f)), 0,1);
		
		// When health drops, the underlay drains toward the bar at health_bar_updateSpeedMod per
		// second to show recent damage. When health rises, or a drain overshoots, the second check
		// snaps the underlay to the bar.
		if (health_bar_underlay && health_bar && health_bar_underlay.size != health_bar.size)
		{
			if (health_bar_underlay.size > health_bar.size)
			{
				health_bar_underlay.size = health_bar_underlay.size - (Time.deltaTime * health_bar_updateSpeedMod);
			}
			if (health_bar_underlay.size < health_bar.size)
			{
				health_bar_underlay.size = health_bar.size;
			}
		}	
	}

	public virtual void SetShield(float amount)
	{
		if (!enabled)
		{
			SetShieldInstantly(amount);
		}
		else
		{
			if (amount < 0) amount = 0;
			_shieldTarget = amount;
		}
	
	}
	
	public virtual void SetShieldInstantly(float amount)
	{
		if (amount < 0) amount = 0;
		_shieldTarget = amount;
		_shieldCurrent = amount;
		UpdateShieldVisualization();
	}

	public virtual void SetShieldMax(float amount)
	{
		if (amount < 0) amount = 0;
		_shieldMax = amount;
		UpdateShieldVisualization();
	}

	protected virtual void DoShieldUpdate()
	{
		// Shield moves one point per frame toward the target, so the frame rate sets its speed;
		// each branch clamps so it stops exactly on the target.
		if (_shieldCurrent != _shieldTarget)
		{
			if (_shieldCurrent < _shieldTarget)
			{
				_shieldCurrent += 1;
				if (_shieldCurrent > _shieldTarget) _shieldCurrent = _shieldTarget;
			}
			if (_shieldCurrent > _shieldTarget)
			{
				_shieldCurrent -= 1;
				if (_shieldCurrent < _shieldTarget) _shieldCurrent = _shieldTarget;
			}

			if (_shieldCurrent < 0) _shieldCurrent = 0;
			UpdateShieldVisualization();
		}
	}

	protected virtual bool ShieldNeedsUpdating()
	{
		return !(_shieldCurrent == _shieldTarget);
	}
	
	protected virtual void UpdateShieldVisualization()
	{
		if (shieldGrid != null)
		{
			// The pip count is compared against the float _shieldMax, so a maximum of 2.5 ends
			// with 3 pips.
			while (_shieldPipIcons.Count > _shieldMax)
			{
				RemoveShieldPipIcon();
			}
		
			while (_shieldPipIcons.Count < _shieldMax)
			{
				AddShieldPipIcon();
			}
		
			for (int i = 0; i < _shieldPipIcons.Count; i++)
			{
				// Pips whose index is below _shieldCurrent are lit, so a current value of 2 lights
				// pips 0 and 1.
				if (i < _shieldCurrent)
				{
					_shieldPipIcons[i].SetOn(true);
				}
				else
				{
					_shieldPipIcons[i].SetOn(false);
				}
			}
		}
	}

	protected virtual void AddShieldPipIcon()
	{
		if (shieldGrid == null)
		{
		}
		else if (shieldPipPrefab == null) Debug.LogWarning("Cannot add shield pip icon because no pip prefab was provided!");

		GameObject o = Instantiate<GameObject>(shieldPipPrefab);
		ShieldPipIcon icon = o.GetComponent<ShieldPipIcon>();
		_shieldPipIcons.Add(icon);

		o.transform.SetParent(shieldGrid.transform, false);
		o.transform.localScale = Vector3.one;

		GridLayoutGroup grid = o.transform.parent.gameObject.GetComponent<GridLayoutGroup>();
		grid.enabled = false;
		// Only the z of the local position is reset to 0; x and y keep the values they had.
		o.transform.localPosition = o.transform.localPosition = new Vector3(o.transform.localPosition.x, o.transform.localPosition.y, 0);
		grid.enabled = true;
	}

	protected virtual void RemoveShieldPipIcon()
	{
		if (_shieldPipIcons.Count > 0)
		{
			// Icons are removed from the end, so the lower-index pips, which are lit first, stay.
			ShieldPipIcon icon = _shieldPipIcons[_shieldPipIcons.Count - 1];
			_shieldPipIcons.Remove(icon);
			if (icon) Destroy(icon.gameObject);
		}
	}

	public virtual ShieldPipIcon GetShieldPip_ByPosition(int pos)
	{
		ShieldPipIcon returnValue = null;

		if (pos >= 0 && pos < _shieldPipIcons.Count && _shieldPipIcons.Count > 0)
		{
			returnValue = _shieldPipIcons[pos];
		}

		return returnValue;
	}

	public virtual void SetBarrier(bool active)
	{
		if (isHacking && barrierHack)
			barrierHack.SetActive(active);
		else if (barrier)
			barrier.SetActive(active);
	}

	public virtual void UpdateBarrier(int a)
	{
		if (isHacking)
		{
			if (barrierHack && barrierTextHack)
			{
				// The damage animation plays only when the new value is below the stored one. The
				// raw value, negatives included, is stored before the text is clamped to 0 and
				// capped at "9999+".
				if (barrierCurrentHack > a && barrierAnimHack)
				{
					// Play Hit animation
					barrierAnimHack.Play("Barrier_Damage");
				}

				barrierCurrentHack = a;

				if(a < 0)
					a = 0;

				if (a > 9999)
					barrierTextHack.text = "9999+";
				else
					barrierTextHack.text = a.ToString();
			}
		}
		else
		{
			if (barrier && barrierText)
			{
				// Same rule as the hack branch, applied to the normal barrier widgets.
				if (barrierCurrent >a && barrierAnim)
				{
					// Play Hit animation
					barrierAnim.Play("Barrier_Damage");
				}

				barrierCurrent = a;

				if (a < 0)
					a = 0;

				if (a > 9999)
					barrierText.text = "9999+";
				else
					barrierText.text = a.ToString();
			}
		}
	}

	public virtual void FadeIn()
	{
		_targetAlpha = 1f;
	}

	public virtual void FadeOut()
	{
		_targetAlpha = 0;
	}

	public virtual void FadeHalf()
	{

	}

	protected virtual void DoAlphaUpdate()
	{
		if (AlphaNeedsUpdating())
		{
			float delta = Time.deltaTime * AlphaFadeSpeed;
			// Alpha moves at AlphaFadeSpeed per second toward the target, so at the default of 3 a
			// full fade takes about a third of a second.
			if (tabCanvasGroup.alpha > _targetAlpha) delta *= -1;
			tabCanvasGroup.alpha = Mathf.Clamp01(tabCanvasGroup.alpha + delta);
		}
	}

	protected virtual bool AlphaNeedsUpdating()
	{
		return (tabCanvasGroup != null && !(tabCanvasGroup.alpha == _targetAlpha));
	}
	
	protected virtual void DoDisableUpdate()
	{
		// Disabling waits only for the health animation, not the shield one; FinishDisable then
		// snaps both to their targets.
		if (_disableWhenDone && !HealthNeedsUpdating()) FinishDisable();
	}
	
	protected virtual void FinishDisable()
	{
		SetHealthInstantly(_healthTarget);
		SetShieldInstantly(_shieldTarget);
		_disableWhenDone = false;
	}

	public virtual void DoShake()
	{
		// Awake leaves the shaker disabled, so it is switched on here before this component runs
		// its SM_Shake coroutine.
		if (TabShaker != null)
		{
			TabShaker.enabled = true;
			StartCoroutine(TabShaker.SM_Shake(5f));
		}
	}
}
