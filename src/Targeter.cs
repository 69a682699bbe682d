/*
 * Spins a marker, scales it in from zero to targetScale, and after Remove scales it out and
 * destroys it.
 */
using UnityEngine;

public class Targeter : MonoBehaviour
{
    bool doDeploy;
    bool doRemove;

    /// <summary>
    /// Zero until Init supplies the full size, so a Targeter that never gets Init stays at zero
    /// scale.
    /// </summary>
    Vector3 targetScale;

    float lerp;

    public Targeter()
    {
        doDeploy = true;
        targetScale = new Vector3(0f, 0f, 0f);
    }   // Final Targeter()

    public virtual void Awake()
    {
        transform.localScale = Vector3.zero;
        doDeploy = true;
        lerp = 0;
    }   // Final Awake()

    public virtual void Init(Vector3 tar)
    {
        targetScale = tar;
        transform.localScale = Vector3.zero;
    }   // Final Init()

    public virtual void Update()
    {
        bool t = true;
        // Rotate works in local space by default: 60 degrees per second about the object's up
        // axis.
        transform.Rotate(Vector3.up, Time.deltaTime * 60f);
        if (doDeploy == t)
        {
            if (lerp <= 1)
            {
                // Each frame covers 20% of the remaining gap, giving 0.2, 0.36, 0.488 and so on,
                // easing toward targetScale.
                lerp += (1 - lerp) * 0.2f;
                transform.localScale = Vector3.Lerp(Vector3.zero, targetScale, lerp);
                if (lerp >= 1)
                {
                    lerp = 1;
                    doDeploy = false;
                    transform.localScale = targetScale;
                }   // Final if()
            }   // Final if()
        }   // Final if()
        if (doRemove == t)
        {
            doDeploy = false;
            if (lerp >= 0)
            {
                // Shrinking from 1 goes 0.6, 0.28, 0.024, -0.18, so the marker is destroyed on the
                // fourth frame. Vector3.Lerp clamps the negative step to zero scale.
                lerp -= (1 + lerp) * 0.2f;
                transform.localScale = Vector3.Lerp(Vector3.zero, targetScale, lerp);
                if (lerp <= 0)
                {
                    lerp = 0;
                    doRemove = false;
                    GameObject.Destroy(gameObject);
                    transform.localScale = Vector3.zero;
                }   // Final if()
            }   // Final if()
        }   // Final if()
    }   // Final Update()

    /// <summary>
    /// Setting lerp to 1 means a marker removed mid-deploy jumps to the 0.6 step on the next frame,
    /// whatever its current size.
    /// </summary>
    public virtual void Remove()
    {
        doDeploy = false;
        doRemove = true;
        lerp = 1;
    }   // Final Remove()

    public virtual void Main()
    {

    }   // Final Main()

}   // Final Targeter
