/*
 * Changes the hacking deck's MP and HP when the event fires. MP and HP are fractions of the
 * player's HACK_MP_MAX and HACK_HP_MAX keys. Each nonzero fraction is turned into a whole-point
 * change of at least one point, either way. It is then applied through HackingControl with a
 * screen shake, an optional sound and a popup message. The singletons are looked up on the first
 * trigger that needs them and cached in the private fields.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable()]
public class EventEffect_HackingModDeck : EventEffect
{
    /// <summary>
    /// Fractions of the deck's maximum. A negative value is damage, a positive value heals, and
    /// zero skips that stat.
    /// </summary>
    public float MP;
    public float HP;
    public Color effectColor = Color.red;
    public float effectShakePower = 0.1f;
    public float effectShakeTime = 1f;
    public float delay;
    /// <summary>
    /// Sound names for each case. An empty name plays no sound.
    /// </summary>
    public string FMOD_MP_DMG = string.Empty;
    public string FMOD_HP_DMG = string.Empty;
    public string FMOD_MP_HEAL = string.Empty;
    public string FMOD_HP_HEAL = string.Empty;
    private EventPopup EP;
    private HackingControl HC;
    private MusicPlayer MusicP;
    public EventClass eventClass;
    private PopupMessage pm;

    public override void TriggerEffect(EventClass caller)
    {
        // A null caller only logs the effect, and nothing changes.
        if ((bool)caller)
        {
            if (MusicP == null)
                this.MusicP = MusicPlayer.GetInstance();
            if (EP == null)
                this.EP = EventPopup.GetInstance();
            if (HC == null)
                this.HC = HackingControl.GetInstance();
            if (pm == null)
                this.pm = PopupMessage.GetInstance();
            // Without the event popup or the hacking control nothing is applied. Music and the
            // popup message are optional.
            if (EP != null && HC != null)
            {
                if (MP != 0.0)
                {
                    // For example, a maximum of 40 and MP of 0.3 give 12 points, and MP of -0.01
                    // gives -0.4.
                    float amount = Game.GetPlayerInfo().GetKey("HACK_MP_MAX") * this.MP;
                    // Values between -1 and 0 become -1, and values between 0 and 1 become 1, so
                    // -0.4 becomes one point of damage.
                    if ((double)amount >= 0.0 || (double)amount <= -1.0)
                    {
                        if ((double)amount > 0.0 && (double)amount < 1.0)
                            amount = 1f;
                    }
                    else
                        amount = -1f;
                    // Mathf.Round rounds halves to the even number, so 2.5 becomes 2.
                    float rounded = Mathf.Round(amount);
                    // Damage and healing use the same shake and color. The message shows the
                    // damage as a positive number.
                    if ((double)rounded < 0.0)
                    {
                        this.EP.DoScreenShake(this.effectShakePower, this.effectShakeTime, this.effectColor);
                        this.HC.AdjustDeckMP((int)rounded);
                        if (MusicP != null && this.FMOD_MP_DMG != string.Empty)
                            this.MusicP.PlaySound(this.FMOD_MP_DMG);
                        if (pm != null)
                            this.pm.ShowMessage(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Deck suffers ", Mathf.Abs(rounded)), " MP damage"));
                    }
                    else if ((double)rounded > 0.0)
                    {
                        this.EP.DoScreenShake(this.effectShakePower, this.effectShakeTime, this.effectColor);
                        this.HC.AdjustDeckMP((int)rounded);
                        if (MusicP != null && this.FMOD_MP_HEAL != string.Empty)
                            this.MusicP.PlaySound(this.FMOD_MP_HEAL);
                        if (pm != null)
                            this.pm.ShowMessage(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Deck regains ", Mathf.Round(rounded)), " MP"));
                    }
                }
                // HP follows the same steps as MP, with its own maximum key and sounds.
                if (HP != 0.0)
                {
                    float amount = Game.GetPlayerInfo().GetKey("HACK_HP_MAX") * this.HP;
                    if ((double)amount >= 0.0 || (double)amount <= -1.0)
                    {
                        if ((double)amount > 0.0 && (double)amount < 1.0)
                            amount = 1f;
                    }
                    else
                        amount = -1f;
                    float rounded = Mathf.Round(amount);
                    if ((double)rounded < 0.0)
                    {
                        this.EP.DoScreenShake(this.effectShakePower, this.effectShakeTime, this.effectColor);
                        this.HC.AdjustDeckHP((int)rounded);
                        if (MusicP != null && this.FMOD_HP_DMG != string.Empty)
                            this.MusicP.PlaySound(this.FMOD_HP_DMG);
                        if (pm != null)
                            this.pm.ShowMessage(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Deck suffers ", Mathf.Abs(rounded)), " HP damage"));
                    }
                    else if ((double)rounded > 0.0)
                    {
                        this.EP.DoScreenShake(this.effectShakePower, this.effectShakeTime, this.effectColor);
                        this.HC.AdjustDeckHP((int)rounded);
                        if (MusicP != null && this.FMOD_HP_HEAL != string.Empty)
                            this.MusicP.PlaySound(this.FMOD_HP_HEAL);
                        if (pm != null)
                            this.pm.ShowMessage(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Deck regains ", Mathf.Round(rounded)), " HP"));
                    }
                }
            }
        }
        else
            UnityEngine.Debug.Log(RuntimeServices.op_Addition("Event Effect triggered but caller was null: ", this));
    }
}
