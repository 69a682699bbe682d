/*
 * Drives a shield effect in two timed phases. Setting doManifest fades the shield material's tint
 * and core alphas up from zero. Once both reach their base values, a coroutine waits manifestDelay
 * and then sets doStrike. The strike phase tilts, lowers and shrinks the effect along one shared
 * progress value. After strikeDelay it passes the current world position to the VPsyker_Bolt
 * component on the same object.
 */
using System.Collections;
using UnityEngine;

public class AegisStrikeController : MonoBehaviour
{
    public Vector3 startPosition;
    public GameObject shield;
    public GameObject shieldMesh;
    public Material shield_material;
    public Color tintColor_base;
    public Color coreColor_base;
    private Color tintColor_current;
    private Color coreColor_current;
    public float manifestSpeedMod = 2f;
    public float manifestStateMaxSpeed = 7f;
    public float manifestTargetScalar = 0.5f;
    private float manifestScalar = 1.0f;
    public float manifestScalarSpeed = 1f;
    private float manifestStartScalar = 1.0f;
    public float manifestDelay = 1f;
    public float targetXRotation = 345;
    private float startXRotation = 270;
    public float rotationSpeed = 2f;
    private float derp = 0f;
    public float derpSmoothing = 1.5f;
    public float targetY = 0.2f;
    private float startY = 1f;
    public float fadeSpeed = 4f;
    public ParticleSystem shield_energyParticle_A;
    public ParticleSystem shield_energyParticle_B;
    public ParticleSystem shield_strikeParticle_A;
    public ParticleSystem shield_strikeParticle_B;
    public GameObject shield_impactParticle;

    public bool doManifest = false;
    public bool doStrike = false;
    public float strikeDelay = 1f;
    public bool doFade = false;
    private float debugTimer = 0f;
    public bool isHit = true;

    public void Start()
    {
        //parent properly
        transform.parent = GameObject.Find("BattleBox").transform;
        transform.position = startPosition;

        // Reading Renderer.material gives this object its own material instance, so the colour
        // changes below affect only this shield. Unity does not free that instance with the
        // object, which is why OnDestroy destroys it.
        shield_material = shieldMesh.GetComponent<Renderer>().material;

        tintColor_current = tintColor_base;
        coreColor_current = coreColor_base;
        // Both alphas start at zero, so the shield stays invisible until the manifest phase raises
        // them.
        tintColor_current.a = 0;
        coreColor_current.a = 0;

        // The lerp start values are read from the placed objects here, replacing the field
        // initialisers.
        manifestStartScalar = shield.transform.localScale.x;
        startXRotation = shield.transform.localEulerAngles.x;
        startY = transform.localPosition.y;

        shield_material.SetColor("_TintColor", tintColor_current);
        shield_material.SetColor("_CoreColor", coreColor_current);

        shield_energyParticle_A.enableEmission = true;
        shield_energyParticle_B.enableEmission = true;
    }

    public void Update()
    {
        debugTimer += Time.deltaTime;
        if (doManifest == true)
        {
            // Each alpha climbs at manifestSpeedMod per second, so with the default of 2 a base
            // alpha of 0.5 takes about 0.25 seconds. The last frame's step can push it slightly
            // past the base.
            if (tintColor_current.a < tintColor_base.a)//if powering up
            {
                tintColor_current.a += Time.deltaTime * manifestSpeedMod;
                shield_material.SetColor("_TintColor", tintColor_current);
            }
            if (coreColor_current.a < coreColor_base.a)//if powering up
            {
                coreColor_current.a += Time.deltaTime * manifestSpeedMod;
                shield_material.SetColor("_CoreColor", coreColor_current);
            }

            // Clearing doManifest means the delay coroutine is started only once. The return also
            // skips the strike block for this frame.
            if (tintColor_current.a >= tintColor_base.a && coreColor_current.a >= coreColor_base.a && doStrike == false)
            {
                StartCoroutine(DoManifestDelay());
                doManifest = false;
                return;
            }
        }

        if (doStrike == true)
        {
            Vector3 shieldRotation = shield.transform.localEulerAngles;
            // derp is the shared progress value for rotation, height and scale. Mathf.Lerp clamps
            // it to 0..1, so once derp passes 1 each value simply sits at its target.
            shieldRotation.x = Mathf.Lerp(startXRotation, targetXRotation, derp);
            shield.transform.localEulerAngles = shieldRotation;
            Vector3 localPosition = transform.localPosition;
            localPosition.y = Mathf.Lerp(startY, targetY, derp);
            transform.localPosition = localPosition;
            manifestScalar = Mathf.Lerp(manifestStartScalar, manifestTargetScalar, derp);
            transform.localScale = new Vector3(manifestScalar,
                                               manifestScalar,
                                               manifestScalar);
            // Adding and then multiplying makes progress accelerate. With rotationSpeed 2,
            // derpSmoothing 1.5 and 0.02 s frames, derp runs 0.06, 0.15, 0.285, 0.4875, 0.791,
            // 1.247, so the strike ends on the sixth frame.
            derp += Time.deltaTime * rotationSpeed;
            derp *= derpSmoothing;
            // Rotation and height are snapped exactly to their targets, and doStrike is cleared so
            // the bolt coroutine starts only once.
            if (derp >= 1)
            {
                shieldRotation = shield.transform.localEulerAngles;
                shieldRotation.x = targetXRotation;
                shield.transform.localEulerAngles = shieldRotation;
                localPosition = transform.localPosition;
                localPosition.y = targetY;
                transform.localPosition = localPosition;
                doStrike = false;
                StartCoroutine(DoStrikeDelay());
            }
        }
    }

    public void OnDestroy()
    {
        if (Game.IsQuitting) return;
        if (shield_material) { Object.DestroyImmediate(shield_material); }
    }

    private IEnumerator DoManifestDelay()
    {
        yield return new WaitForSeconds(manifestDelay);
        doStrike = true;
    }

    private IEnumerator DoStrikeDelay()
    {
        yield return new WaitForSeconds(strikeDelay);
        // A VPsyker_Bolt is needed on this same object. Its startPos is set to the world position
        // the strike ended at, and its go flag is set.
        VPsyker_Bolt particleScript = gameObject.GetComponent<VPsyker_Bolt>();

        particleScript.startPos = transform.position;
        particleScript.go = true;
    }
}
