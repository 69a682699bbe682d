/*
 * A character health tab that stays hidden and fades in for TempDisplayTime seconds whenever
 * health or shield changes, unless AlwaysDisplay is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerTabExplore : CharacterTab
{
    public bool AlwaysDisplay;
    public float TempDisplayTime = 3.0f;    // the amount of time the health bar will display after changing values

    float _tempTimer;
    
    bool _muteNextChange;

    /// <summary>
    /// Empty override so the base class Awake logic does not run for this tab.
    /// </summary>
    public override void Awake() { /* prevents default behavior in base class */ }
    
    /// <summary>
    /// A dead character hides the tab; a living one has the bar snapped to current HP without
    /// animating.
    /// </summary>
    public virtual void OnEnable()
    {
        if (_myCharacter)
        {
            if (!_myCharacter.GetIsAlive())
            {
                gameObject.SetActive(false);
            } else SetHealthInstantly(_myCharacter.hP_current);
        }

        UpdateHealthVisualization();
    }

    /// <summary>
    /// Suppresses the fade-in for the next SetHealth or SetShield call only; either call clears the
    /// flag.
    /// </summary>
    public virtual void MuteNextChange() { _muteNextChange = true; }

    // fades out once the display time has run out
    public override void Update()
    {
        base.Update();

        // The timer counts down only while positive, so FadeOut runs once per display period. Each
        // new change restarts it from TempDisplayTime.
        if(!AlwaysDisplay)
        if (_tempTimer > 0f)
        {
            _tempTimer -= Time.deltaTime;
            if (_tempTimer <= 0f)
            {
                FadeOut();
            }
        }
    }

    protected override void UpdateShieldVisualization() { return; }

    public override void SetHealth(float amount)
    {
        base.SetHealth(amount);

        // The comparison with _healthCurrent happens after base.SetHealth, so it sees whatever
        // value that call left there.
        if (enabled)
        if (!AlwaysDisplay && _muteNextChange == false)
        if (amount != _healthCurrent)
        {
            FadeIn();
            _tempTimer = TempDisplayTime;
        }

        _muteNextChange = false;
    }

    public override void SetShield(float amount)
    {
        base.SetShield(amount);

        if (enabled)
        if (!AlwaysDisplay && _muteNextChange == false)
        if (amount != _shieldCurrent)
        {
            FadeIn();
            _tempTimer = TempDisplayTime;
        }

        _muteNextChange = false;
    }
}
