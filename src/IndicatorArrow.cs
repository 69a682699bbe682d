/*
 * Bobs the object upward from its starting local height in repeated arcs.
 */
using UnityEngine;

public class IndicatorArrow : MonoBehaviour
{
    private float direction;
    public float amplitudeY;
    public float omegaY;

    public float index;
    public float y;
    public float myY;

    public IndicatorArrow()
    {
        direction = 1f;
        amplitudeY = 13f;
        omegaY = 3f;
    }   // Final IndicatorArrow()

    public virtual void Start()
    {
        myY = transform.localPosition.y;
    }   // Final Start()

    public virtual void Update()
    {
        index += Time.deltaTime;
        // |13·sin(3t)| bounces between myY and myY+13 about every 1.05 s (π/3). Local x and z are
        // forced to 0 every frame.
        y = myY + Mathf.Abs(amplitudeY * Mathf.Sin(omegaY * index));
        transform.localPosition = new Vector3(0f, y, 0f);
    }   // Final Update()

    public virtual void Main()
    {

    }   // Final Main()

}   // Final IndicatorArrow
