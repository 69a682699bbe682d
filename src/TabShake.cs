/*
 * Shakes this transform around originX/originY in local space and can tint an overlay while doing
 * so. A shake coroutine jitters the position each frame for a set time. It then hands over to a
 * decay phase in Update that cuts shake_intensity by 10% per frame. Once intensity is 0.05 or
 * below, the transform snaps to the origin, the overlay hides and the component disables itself.
 * Setting enabled to true on a disabled component runs OnEnable, which zeroes the origin.
 * Disabling runs OnDisable, which stops this component's coroutines and restores the origin.
 */
using UnityEngine;
using System.Collections;

public class TabShake : MonoBehaviour
{
    public float originX;
    public float originY;
    public float shake_intensity;
    bool doUpdate;
    bool setOrigin;
    bool doShakedown;
    float shakeDuration;
    public UnityEngine.UI.Image overlay;

    public TabShake()
    {
        shake_intensity = 0.05f;
        shakeDuration = 0.5f;
    }   // Final TabShake()

    public void OnEnable()
    {
        int v = 0;
        Vector3 pos = transform.localPosition;
        pos.x = v;
        transform.localPosition = pos;
        int w = 0;
        pos = transform.localPosition;
        pos.y = w;
        transform.localPosition = pos;
        originX = 0;
        originY = 0;
    }   // Final OnEnable()

    public void OnDisable()
    {
        StopAllCoroutines();
        float x = originX;
        Vector3 pos = transform.localPosition;
        pos.x = x;
        transform.localPosition = pos;
        float y = originY;
        pos = transform.localPosition;
        pos.y = y;
        transform.localPosition = pos;

        doUpdate = false;
        doShakedown = false;
        if (overlay != null)
        {
            overlay.gameObject.SetActive(false);
        }   // Final if()
    }   // Final OnDisable()

    public void Update()
    {
        // While shaking, each axis gets an independent random offset within plus or minus
        // shake_intensity every frame.
        if (doUpdate)
        {
            float x = originX + Random.Range(-shake_intensity, shake_intensity);
            Vector3 pos = transform.localPosition;
            pos.x = x;
            transform.localPosition = pos;
            float y = originY + Random.Range(-shake_intensity, shake_intensity);
            pos = transform.localPosition;
            pos.y = y;
            transform.localPosition = pos;
        }   // Final if()
        else
        {
            // During decay the position is not updated, so the transform holds its last jittered
            // offset until the snap. Starting from 0.5, the value 0.5·0.9^22 ≈ 0.049 ends decay
            // after 22 frames.
            if (doShakedown)
            {
                shake_intensity *= 0.9f;
                if (shake_intensity <= 0.05f)
                {
                    doShakedown = false;
                    if (overlay != null)
                    {
                        overlay.gameObject.SetActive(false);
                    }   // Final if()
                    float x = originX;
                    Vector3 pos = transform.localPosition;
                    pos.x = x;
                    transform.localPosition = pos;
                    float y = originY;
                    pos = transform.localPosition;
                    pos.y = y;
                    transform.localPosition = pos;
                    // Disabling runs OnDisable, which resets the position again and stops any
                    // coroutine still running on this component.
                    enabled = false;
                }   // Final if()
            }   // Final if()
        }   // Final else
    }   // Final Update()

    /// <summary>
    /// Run through StartCoroutine: i is the jitter range, d the seconds of shaking and c the
    /// overlay tint. If an earlier DoShake is still waiting, its wait ending also switches the
    /// shake into decay.
    /// </summary>
    public virtual IEnumerator DoShake(float i, float d, Color c)
    {
        enabled = true;
        doUpdate = true;
        doShakedown = false;
        shake_intensity = i;
        shakeDuration = d;
        if (overlay != null)
        {
            overlay.color = c;
            overlay.gameObject.SetActive(true);
        }   // Final if()

        float x = originX;
        Vector3 pos = transform.localPosition;
        pos.x = x;
        transform.localPosition = pos;
        float y = originY;
        pos = transform.localPosition;
        pos.y = y;
        transform.localPosition = pos;

        yield return new WaitForSeconds(shakeDuration);

        doUpdate = false;
        doShakedown = true;
    }   // Final DoShake()

    /// <summary>
    /// A light fixed-intensity shake that leaves the overlay alone. It waits for the shakeDuration
    /// field, which holds the value last set by DoShake or 0.5 by default. At 0.05, the first decay
    /// frame gives 0.045, so the shake settles one frame after the wait.
    /// </summary>
    public virtual IEnumerator SM_Shake(float duration)
    {
        enabled = true;
        doShakedown = false;
        doUpdate = true;
        shake_intensity = 0.05f;

        float x = originX;
        Vector3 pos = transform.localPosition;
        pos.x = x;
        transform.localPosition = pos;
        float y = originY;
        pos = transform.localPosition;
        pos.y = y;
        transform.localPosition = pos;

        yield return new WaitForSeconds(shakeDuration);

        doUpdate = false;
        doShakedown = true;
    }   // Final SM_Shake()

    public virtual void Main()
    {

    }   // Final Main()

}   // Final TabShake
