/*
 * Animates a shield mesh that grows from nothing to its authored scale when it appears and fades
 * out once told to. Start captures the scale set on the object as targetScale and collapses the
 * object to zero. Update then eases the scale up. After Remove is called, Update drains the
 * material's _AllPower value and destroys the object three seconds later.
 */
using UnityScript.Lang;

#pragma warning disable 168, 219, 618
#pragma warning disable 108  // new keyword hides inherited member
#pragma warning disable 114  // new keyword hides inherited member
#pragma warning disable 108 // hides inherited member
#pragma warning disable 114 // hides inherited member
[System.SerializableAttribute()]
public class RiotShieldController : UnityEngine.MonoBehaviour
{
    private bool doDeploy;
    private bool doFade;
    private UnityEngine.Material myMaterial;
    public UnityEngine.Vector3 targetScale;
    private float lerp;
    private float timer;
    public bool notSphere;
    public bool isPersistent;

    /// <summary>
    /// Start overwrites targetScale with the object's own scale, so the value set here is only the
    /// pre-Start default.
    /// </summary>
    public RiotShieldController()
    {
        doDeploy = true;
        targetScale = new UnityEngine.Vector3(0, 0, 0);
    }

    public virtual void Start()
    {
        myMaterial = this.gameObject.GetComponent<UnityEngine.Renderer>().material;
        doDeploy = true;
        targetScale = transform.localScale;
        transform.localScale = UnityEngine.Vector3.zero;
        return;
    }

    public virtual void Update()
    {
        bool trueValue = true;
        if (((doDeploy == trueValue) && !(lerp > 1)))
        {
            // Each frame closes 30% of the remaining gap, regardless of frame time: lerp goes 0,
            // 0.3, 0.51, 0.657 and so on. Once it reaches 1, the scale is snapped to targetScale
            // and growth stops.
            lerp += (1 - lerp) * 0.3f;
            transform.localScale = UnityEngine.Vector3.Lerp(UnityEngine.Vector3.zero, targetScale, lerp);
            if (!(lerp < 1))
            {
                lerp = 1;
                doDeploy = false;
                transform.localScale = targetScale;
            }
        }
        if ((doFade == trueValue))
        {
            // _AllPower drops by 2 per second. The timer, not the material value, decides when the
            // object is destroyed.
            myMaterial.SetFloat("_AllPower", myMaterial.GetFloat("_AllPower") - UnityEngine.Time.deltaTime * 2);
            timer += UnityEngine.Time.deltaTime;
            if ((timer >= 3f))
                UnityEngine.Object.Destroy(this.gameObject);
        }
        return;
    }

    public virtual void Remove()
    {
        doFade = true;
    }

    /// <summary>
    /// Removes only this component, leaving the shield object and its current scale in the scene.
    /// </summary>
    public virtual void KillYourself()
    {
        UnityEngine.Object.Destroy(this);
    }
    public virtual void Main()
    {
    }
}
#pragma warning restore 168, 219, 618
#pragma warning restore 108  // new keyword hides inherited member
#pragma warning restore 114  // new keyword hides inherited member
#pragma warning restore 108 // hides inherited member
#pragma warning restore 114 // hides inherited member
