/*
 * Drives a boss fight's visual effects: breath, barf and screen-splat particles, ground smoke,
 * helper triggers and an eye that widens, opens and closes. Start puts every particle effect into
 * its off state. The other public methods are separate triggers that turn effects on or off, and
 * Update runs the eye animation only while EyeTrigger's doBossEye flag is set. The three Pound
 * methods each fire at most once per component, guarded by their own flag.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class TrashBossDemoParticleController : MonoBehaviour
{
    /// <summary>
    /// Defaults that serialized Inspector values replace.
    /// </summary>
    public TrashBossDemoParticleController()
    {
        eyeOpen = true;
        bossEyeYMax = 13f;
        bossEyeXSpeed = 300f;
        bossEyeDefaultXScale = 8;
        bossEyeDefaultYScale = 2;
    }

    public ParticleSystem badBreath;

    public ParticleSystem bossBarf;

    public ParticleSystem bossSplat;

    public GameObject bossEye;

    private bool doBossEye;

    private bool eyeOpen;

    public float bossEyeYMax;

    public float bossEyeXSpeed;

    public float bossEyeDefaultXScale;

    public float bossEyeDefaultYScale;

    public GameObject TrashBoss_GroundSmoke;

    private bool spawn_left;

    private bool spawn_right;

    private bool spawn_both;

    public virtual void Start()
    {
        // ToggleBarf(-1) takes the branch without a yield, so it finishes inside StartCoroutine.
        // All three effects are off before the first frame.
        badBreath.enableEmission = false;
        StartCoroutine(ToggleBarf(-1));
        ToggleCamSplat(-1);
        // Layer 8 is set here and again every time the splat is switched on.
        bossSplat.gameObject.layer = 8;
    }

    public virtual void Update()
    {
        // Eye animation: the width grows until it reaches 100, the height opens at 80 per second
        // up to bossEyeYMax, then closes at 160 per second. Example with the defaults: from a
        // height of 2 it takes about 0.14 s to reach 13, then about 0.08 s to reach 0.
        if (doBossEye && (bool)bossEye)
        {
            Vector3 scale;
            // The width is not clamped, so the last frame can leave it somewhat above 100.
            if (!(bossEye.transform.localScale.x >= 100))
            {
                scale = bossEye.transform.localScale;
                scale.x = scale.x + bossEyeXSpeed * Time.deltaTime;
                bossEye.transform.localScale = scale;
            }
            if (!(bossEye.transform.localScale.y >= bossEyeYMax) && eyeOpen)
            {
                scale = bossEye.transform.localScale;
                scale.y = scale.y + 80f * Time.deltaTime;
                bossEye.transform.localScale = scale;
                // On reaching the top, the height is clamped to bossEyeYMax and eyeOpen flips, so
                // the next frames take the closing branch.
                if (!(bossEye.transform.localScale.y < bossEyeYMax) && eyeOpen)
                {
                    scale = bossEye.transform.localScale;
                    scale.y = bossEyeYMax;
                    bossEye.transform.localScale = scale;
                    eyeOpen = false;
                }
            }
            else if (!(bossEye.transform.localScale.y <= 0) && !eyeOpen)
            {
                scale = bossEye.transform.localScale;
                scale.y = scale.y - 160f * Time.deltaTime;
                bossEye.transform.localScale = scale;
                // Once closed, both scales return to their defaults and doBossEye clears, ending
                // the animation. The eye object stays active until EyeShutdown.
                if (!(bossEye.transform.localScale.y > 0) && !eyeOpen)
                {
                    scale = bossEye.transform.localScale;
                    scale.y = bossEyeDefaultYScale;
                    bossEye.transform.localScale = scale;
                    scale = bossEye.transform.localScale;
                    scale.x = bossEyeDefaultXScale;
                    bossEye.transform.localScale = scale;
                    eyeOpen = true;
                    doBossEye = false;
                }
            }
        }
    }

    /// <summary>
    /// Guarded by spawn_right, and no shown code resets it, so helper1 is triggered at most once.
    /// </summary>
    public virtual void PoundLeft()
    {
        if (spawn_right) { return; }
        spawn_right = true;
        if ((bool)BattleRoomScript_Boss01.GetInstance())
        {
            BattleRoomScript_Boss01.GetInstance().helper1.Trigger();
        }
    }

    /// <summary>
    /// Guarded by spawn_left, so helper2 is triggered at most once.
    /// </summary>
    public virtual void PoundRight()
    {
        if (spawn_left) { return; }
        spawn_left = true;
        if ((bool)BattleRoomScript_Boss01.GetInstance())
        {
            BattleRoomScript_Boss01.GetInstance().helper2.Trigger();
        }
    }

    public virtual void PoundBoth()
    {
        if (spawn_both) { return; }
        spawn_both = true;
        if ((bool)BattleRoomScript_Boss01.GetInstance())
        {
            BattleRoomScript_Boss01.GetInstance().helper3.Trigger();
            BattleRoomScript_Boss01.GetInstance().helper4.Trigger();
        }
    }

    /// <summary>
    /// With 1, the barf effect is activated and the splat flashes on for 0.01 s. Any other value
    /// only stops barf emission and switches the splat off; the barf object stays active.
    /// </summary>
    public virtual System.Collections.IEnumerator ToggleBarf(int numFlag)
    {
        if (numFlag == 1)
        {
            bossBarf.gameObject.SetActive(true);
            bossBarf.enableEmission = true;
            ToggleCamSplat(1);
            yield return new WaitForSeconds(0.01f);
            ToggleCamSplat(-1);
        }
        else
        {
            bossBarf.enableEmission = false;
            ToggleCamSplat(-1);
        }
    }

    public virtual void SmokeRight()
    {
        // Spawned at the origin, then moved to a fixed world position (x = -1 here, x = 1 in
        // SmokeLeft). The smoke is not parented.
        GameObject gameObject = UnityEngine.Object.Instantiate(TrashBoss_GroundSmoke, new Vector3(0, 0, 0), Quaternion.identity);
        gameObject.transform.position = new Vector3(-1, -0.64f, 0.1f);
    }

    public virtual void SmokeLeft()
    {
        GameObject gameObject = UnityEngine.Object.Instantiate(TrashBoss_GroundSmoke, new Vector3(0, 0, 0), Quaternion.identity);
        gameObject.transform.position = new Vector3(1, -0.64f, 0.1f);
    }

    public virtual void EyeTrigger()
    {
        if ((bool)bossEye)
        {
            bossEye.SetActive(true);
            doBossEye = true;
        }
    }

    /// <summary>
    /// On death only the eye is hidden; the other effects keep their current state.
    /// </summary>
    public virtual void SM_DoDeathDestroy()
    {
        EyeShutdown();
    }

    public virtual void EyeShutdown()
    {
        if ((bool)bossEye)
        {
            bossEye.SetActive(false);
        }
    }

    /// <summary>
    /// Only 1 turns the breath on; every other value turns it off.
    /// </summary>
    public virtual void BreathToggle(int numFlag)
    {
        if (numFlag == 1)
        {
            badBreath.enableEmission = true;
        }
        else
        {
            badBreath.enableEmission = false;
        }
    }

    /// <summary>
    /// Turning the splat off only stops emission; the object stays active.
    /// </summary>
    public virtual void ToggleCamSplat(int numFlag)
    {
        if (numFlag == 1)
        {
            bossSplat.gameObject.layer = 8;
            bossSplat.gameObject.SetActive(true);
            bossSplat.enableEmission = true;
        }
        else
        {
            bossSplat.enableEmission = false;
        }
    }
}
