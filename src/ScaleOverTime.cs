/// <summary>
/// Animates a transform's local scale from its current value to a target over 1/scaleSpeed seconds,
/// and can remove itself afterwards. Start fixes the start and target scales and begins scaling,
/// and Update interpolates. Negate reverses a percent-based change by rerunning Start from the
/// current scale.
/// </summary>
[System.Serializable]
public class ScaleOverTime : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// (-1,-1,-1) marks this as unset, and Start then replaces it with the transform's current
    /// scale.
    /// </summary>
    public UnityEngine.Vector3 startScale = new UnityEngine.Vector3(-1f, -1f, -1f);
    public float percent;
    public UnityEngine.Vector3 targetScale = UnityEngine.Vector3.zero;
    private UnityEngine.Vector3 currentScale = new UnityEngine.Vector3(0f, 0f, 0f);
    public bool useCharacterStartScale = true;
    public float scaleSpeed = 1f;
    private float lerp;
    public UnityEngine.Transform trans;
    public bool DestroyOnComplete;
    private bool scaling;
    public bool DEBUG_Negate;
    private Character c;

    /// <summary>
    /// Restores startScale and removes only this component, not its GameObject.
    /// </summary>
    public virtual void SM_Died()
    {
        if (trans != null)
        {
            trans.localScale = startScale;
            Destroy(this);
        }
    }

    public virtual void Start()
    {
        if (!this.trans)
        {
            this.trans = this.gameObject.transform;
        }
        if (useCharacterStartScale)
        {
            if (!this.c)
                this.c = this.gameObject.GetComponent<Character>();
            if ((bool)this.c)
                startScale = this.c.baseCombatScale;
        }
        if (trans)
        {
            if (this.startScale == -UnityEngine.Vector3.one)
            {
                this.startScale = this.trans.localScale;
            }
            this.currentScale = this.trans.localScale;
            // A mirrored (negative x) object flips a positive startScale.x, so percent growth keeps the
            // mirror sign.
            if (this.currentScale.x < 0f && this.startScale.x > 0f)
            {
                this.startScale.x = -this.startScale.x;
            }
            // A zero target with a nonzero percent grows X and Y by percent of startScale and
            // keeps Z. For example, current (1,1,1), start (1,1,1) and percent 0.5 give
            // (1.5,1.5,1). If both are zero, the target stays zero and the object shrinks to
            // nothing.
            if (this.targetScale == UnityEngine.Vector3.zero && this.percent != 0f)
            {
                this.targetScale.x = this.currentScale.x + this.startScale.x * this.percent;
                this.targetScale.y = this.currentScale.y + this.startScale.y * this.percent;
                this.targetScale.z = this.currentScale.z;
            }
            this.scaling = true;
        }
        else
        {
            UnityEngine.Object.Destroy(this);
        }
    }

    public virtual void Update()
    {
        if (this.DEBUG_Negate)
        {
            this.DEBUG_Negate = false;
            this.Negate();
            return;
        }
        if (this.scaling && this.trans)
        {
            // Lerp clamps t to 1. With scaleSpeed 2 the change finishes in half a second and then
            // snaps exactly to the target.
            this.lerp += UnityEngine.Time.deltaTime * this.scaleSpeed;
            this.trans.localScale = UnityEngine.Vector3.Lerp(this.currentScale, this.targetScale, this.lerp);
            if (this.lerp >= 1f)
            {
                this.lerp = 0f;
                this.scaling = false;
                this.trans.localScale = this.targetScale;
                if (this.DestroyOnComplete)
                {
                    UnityEngine.Object.Destroy(this);
                }
            }
        }
    }

    public virtual void Negate()
    {
        if (this.trans)
        {
            this.percent = -this.percent;
            // When a Character supplies baseCombatScale, Start replaces this startScale again, so
            // the reversal uses the same step size as the growth.
            this.startScale = this.trans.localScale;
            this.targetScale = UnityEngine.Vector3.zero;
            this.Start();
        }
    }
}
