/// <summary>
/// Bobs the attached camera up and down while movement is flagged. SetIsMoving switches the effect
/// on or off, and Update moves local Y along a sine wave around midpoint, scaled by horizontal
/// input plus bobbingIntensity. Start first lifts the world Y to midpoint plus 55.
/// </summary>
[System.Serializable]
public class CamUtility : UnityEngine.MonoBehaviour
{
    private bool isMoving;
    private float timer;
    private float bobbingSpeed;
    private float bobbingAmount;
    private float midpoint;
    private float bobbingIntensity;

    public virtual void Start()
    {
        float height = this.midpoint + 55f;
        UnityEngine.Transform camTrans = base.transform;
        camTrans.position = new UnityEngine.Vector3(camTrans.position.x, height, camTrans.position.z);
    }

    public virtual void SetIsMoving(bool moving)
    {
        this.isMoving = moving;
    }

    public virtual void Update()
    {
        // With isMoving false, Update leaves the position untouched, so the camera stays wherever
        // the last bobbing frame put it.
        if (this.isMoving)
        {
            float wave = 0f;
            float axis = UnityEngine.Input.GetAxis("Horizontal");
            float intensity = this.bobbingIntensity;
            if (UnityEngine.Mathf.Abs(axis) == 0f && UnityEngine.Mathf.Abs(intensity) == 0f)
            {
                this.timer = 0f;
            }
            else
            {
                // The sine is sampled before timer advances by bobbingSpeed each frame. Wrapping
                // timer at one period (2π) keeps it small without changing the wave.
                wave = UnityEngine.Mathf.Sin(this.timer);
                this.timer += this.bobbingSpeed;
                if (this.timer > 6.28318548f)
                {
                    this.timer -= 6.28318548f;
                }
            }

            if (wave != 0f)
            {
                float offset = wave * this.bobbingAmount;
                // Combined input strength is clamped to 1. Axis 0.5 plus intensity 0.8 gives 1.3,
                // which is clamped, so the full bobbingAmount swing applies.
                float strength = UnityEngine.Mathf.Abs(axis) + UnityEngine.Mathf.Abs(intensity);
                strength = UnityEngine.Mathf.Clamp(strength, 0f, 1f);
                offset *= strength;
                float newY = this.midpoint + offset;
                UnityEngine.Transform camTrans = base.transform;
                camTrans.localPosition = new UnityEngine.Vector3(camTrans.localPosition.x, newY, camTrans.localPosition.z);
            }
            else
            {
                float restY = this.midpoint;
                UnityEngine.Transform camTrans = base.transform;
                camTrans.localPosition = new UnityEngine.Vector3(camTrans.localPosition.x, restY, camTrans.localPosition.z);
            }
        }
    }
}
