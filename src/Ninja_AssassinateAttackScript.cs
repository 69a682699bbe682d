/*
 * Stages a darkening effect in two timed phases: after a short wait it turns the battle room light
 * off and eases the scene ambient light toward targetColor, then widens and brightens a spotlight.
 * Complete can stop this at any point and eases the ambient light back to the color captured in
 * Start before destroying the GameObject. Update runs each phase off a flag set by a coroutine,
 * and all phases share one lerp value that is zeroed at every handoff.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Ninja_AssassinateAttackScript : MonoBehaviour
{
    public Color sceneAmbientColor;
    public Color targetColor;
    private float lerp;
    public bool phaseOne;
    public float phaseOneSpeed = 1f;
    public bool phaseTwo;
    public float phaseTwoSpeed = 1f;
    private Color tempColor;
    public Light mySpotlight;
    public float targetSpotLightAngle = 30;
    public bool reset;
    public virtual void Start()
    {
        sceneAmbientColor = RenderSettings.ambientLight;
        mySpotlight.spotAngle = 0;
        mySpotlight.intensity = 0;
        StartCoroutine(DoPhaseOne());
    }

    public virtual void Update()
    {
        bool range = true;
        if (phaseOne == range)
        {
            // Each frame lerp moves 10% of the way to 1 and also gains deltaTime; from 0 at 0.016
            // s per frame it goes 0.116, then 0.220, passing 1 after about 19 frames.
            lerp += (1 - lerp) * 0.1f;
            lerp += Time.deltaTime;
            RenderSettings.ambientLight = Color.Lerp(sceneAmbientColor, targetColor, lerp);
            if (lerp >= 1)
            {
                lerp = 0;
                RenderSettings.ambientLight = targetColor;
                phaseOne = false;
                StartCoroutine(DoPhaseTwo());
            }
        }

        if (phaseTwo == range)
        {
            lerp += (1 - lerp) * 0.1f;
            lerp += Time.deltaTime;
            // Intensity adds lerp × 8 on top of its previous value every frame, so it keeps rising
            // until the phase ends.
            mySpotlight.intensity = mySpotlight.intensity + (lerp * 8f);
            mySpotlight.spotAngle = Mathf.Lerp(0, targetSpotLightAngle, lerp);
            if (lerp >= 1)
            {
                lerp = 0;
                mySpotlight.spotAngle = targetSpotLightAngle;
                phaseTwo = false;
            }
        }

        if (reset == range)
        {
            lerp += (1 - lerp) * 0.2f;
            lerp += Time.deltaTime;
            RenderSettings.ambientLight = Color.Lerp(tempColor, sceneAmbientColor, lerp);
            if (lerp >= 1)
            {
                lerp = 0;
                RenderSettings.ambientLight = sceneAmbientColor;
                Destroy(gameObject);
            }
        }
    }

    public virtual IEnumerator DoPhaseOne()
    {
        yield return new WaitForSeconds(0.05f);
        if (BattleRoomScript.GetInstance()) BattleRoomScript.GetInstance().TurnLightOff(true);
        phaseOne = true;
    }

    public virtual IEnumerator DoPhaseTwo()
    {
        yield return new WaitForSeconds(0.05f);
        phaseTwo = true;
    }

    public virtual void Reset()
    {
    }

    public virtual void Complete()
    {
        print("assassinate attempt is complete");
        StopAllCoroutines();
        phaseOne = false;
        phaseTwo = false;
        // The current ambient color is captured so the reset fade starts from wherever the phases
        // left it.
        tempColor = RenderSettings.ambientLight;
        lerp = 0;
        reset = true;
        if (BattleRoomScript.GetInstance()) BattleRoomScript.GetInstance().TurnLightOff(false);
    }

    public virtual void Main()
    {
    }
}
