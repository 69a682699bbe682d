/*
 * Animates an ellipse that grows in x and y after Init, then shrinks and destroys itself after
 * Remove.
 */
using UnityEngine;

public class MobElipse : MonoBehaviour
{
    private float pulse;
    private bool isActive;
    /// <summary>
    /// Stays 0 until Init is called, so without Init the ellipse never grows.
    /// </summary>
    private float maxScalar;

    public MobElipse()
    {
        pulse = -1f;
        isActive = true;
    }   // Final MobElipse()

    public virtual void Start()
    {

    }   // Final Start()

    public virtual void Init(float scale)
    {
        maxScalar = scale;
    }   // Final Init()

    /// <summary>
    /// Growth adds 3 units per second to x and y and snaps both to maxScalar on overshoot. Only x
    /// is compared. Going from 0 to a maxScalar of 1.5 takes 0.5 s.
    /// </summary>
    public virtual void Update()
    {
        bool sl = true;
        if (isActive == sl)
        {
            if (gameObject.transform.localScale.x < maxScalar)
            {
                float s = gameObject.transform.localScale.x + Time.deltaTime * 3f;
                Vector3 pos = gameObject.transform.localScale;
                pos.x = s;
                gameObject.transform.localScale = pos;
                s = gameObject.transform.localScale.y + Time.deltaTime * 3f;
                pos = gameObject.transform.localScale;
                pos.y = s;
                gameObject.transform.localScale = pos;
                if (gameObject.transform.localScale.x > maxScalar)
                {
                    s = maxScalar;
                    pos = gameObject.transform.localScale;
                    pos.x = s;
                    gameObject.transform.localScale = pos;
                    s = maxScalar;
                    pos = gameObject.transform.localScale;
                    pos.y = s;
                    gameObject.transform.localScale = pos;
                }   // Final if()
            }   // Final if()
        }   // Final if()
        else
        {
            // Shrinks at 8 units per second, so a scale of 1.5 is gone in about 0.19 s. Once x
            // reaches 0, both axes are zeroed and the GameObject is destroyed. z is never changed.
            float x = gameObject.transform.localScale.x - Time.deltaTime * 8f;
            Vector3 pos = gameObject.transform.localScale;
            pos.x = x;
            gameObject.transform.localScale = pos;
            float y = gameObject.transform.localScale.y - Time.deltaTime * 8f;
            pos = gameObject.transform.localScale;
            pos.y = y;
            gameObject.transform.localScale = pos;
            if (gameObject.transform.localScale.x <= 0)
            {
                int v = 0;
                pos = gameObject.transform.localScale;
                pos.x = v;
                gameObject.transform.localScale = pos;
                int w = 0;
                pos = gameObject.transform.localScale;
                pos.y = w;
                gameObject.transform.localScale = pos;
                GameObject.Destroy(gameObject);
            }   // Final if()
        }   // Final else
    }   // Final Update()

    /// <summary>
    /// Switches Update to the shrink-and-destroy branch; nothing here sets isActive back to true.
    /// </summary>
    public virtual void Remove()
    {
        isActive = false;
    }   // Final Remove()

    public virtual void Main()
    {

    }   // Final Main()

}   // Final MobElipse
