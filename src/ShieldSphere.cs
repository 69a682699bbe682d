/*
 * Grows a shield sphere from zero to targetScale, optionally spins it, then fades its colour and
 * light and destroys it. Spawners such as the particle manager set targetScale and shieldLocator
 * right after instantiation, before Start reads targetScale. The object then follows the locator
 * each frame. Fading starts one second after spawning, whether or not deployment has finished.
 */
#pragma warning disable 168, 219, 618
#pragma warning disable 108  // new keyword hides inherited member
#pragma warning disable 114  // new keyword hides inherited member
#pragma warning disable 108 // hides inherited member
#pragma warning disable 114 // hides inherited member
[System.SerializableAttribute()]
public class ShieldSphere : UnityEngine.MonoBehaviour
{
    public bool doRotation;
    private bool doDeploy;
    private bool doFade;
    private UnityEngine.Material myMaterial;
    public UnityEngine.Vector3 targetScale;
    private float lerp;
    private float timer;
    private UnityEngine.Color baseColor;
    private float baseAlpha;
    public UnityEngine.Light myLight;
    public bool notSphere;
    public float fadeSpeed;
    public bool isPersistent;
    public UnityEngine.GameObject shieldLocator;

    public ShieldSphere()
    {
        doDeploy = true;
        targetScale = new UnityEngine.Vector3(0, 0, 0);
        fadeSpeed = 3f;
    }

    public virtual void Start()
    {
        myMaterial = this.transform.GetComponentInChildren<UnityEngine.Renderer>().material;
        baseColor = myMaterial.color;
        baseAlpha = baseColor.a;
        // Unequal x and y target scales mark the shape as not a sphere, which switches the spin
        // axis to up. A sphere instead gets a random starting roll when rotation is on.
        if (!UnityEngine.Mathf.Approximately(targetScale.x, targetScale.y))
            notSphere = true;
        else
            if ((doRotation == true))
            transform.Rotate(UnityEngine.Vector3.forward * UnityEngine.Random.Range(0, 360));
        return;
    }

    public virtual void Update()
    {
        bool trueValue = true;
        if ((notSphere == false))
        {
            if ((doRotation == true))
                transform.Rotate(UnityEngine.Vector3.forward);
        }
        else
            if ((doRotation == true))
            transform.Rotate(UnityEngine.Vector3.up);
        if (((doDeploy == trueValue) && !(lerp > 1)))
        {
            // Same easing as the riot shield: 30% of the remaining gap per frame, snapping to
            // targetScale once lerp reaches 1.
            lerp += (1 - lerp) * 0.3f;
            transform.localScale = UnityEngine.Vector3.Lerp(UnityEngine.Vector3.zero, targetScale, lerp);
            if (!(lerp < 1))
            {
                lerp = 1;
                doDeploy = false;
                transform.localScale = targetScale;
            }
        }
        // Example with alpha 1 and the default fadeSpeed 3: fading begins at one second and alpha
        // reaches zero about a third of a second later, when the object is destroyed. The light
        // dims by the same amount per second.
        timer += UnityEngine.Time.deltaTime;
        if ((timer >= 1f))
            doFade = true;
        if ((doFade == trueValue))
        {
            baseColor.a -= UnityEngine.Time.deltaTime * fadeSpeed;
            myMaterial.SetColor("_Color", baseColor);
            if ((bool)myLight)
                myLight.intensity -= UnityEngine.Time.deltaTime * fadeSpeed;
            if ((baseColor.a <= 0))
                UnityEngine.Object.Destroy(gameObject);
        }
        if ((bool)shieldLocator)
            transform.position = shieldLocator.transform.position;
    }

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
