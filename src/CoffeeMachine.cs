/*
 * Drives an interactive coffee machine that greets and says goodbye as the player comes and goes,
 * playing animator triggers and sounds through the shared MusicPlayer. Start finds the MusicPlayer
 * and InteractiveProp, then Init runs a second later to register with the prop, move the node
 * anchor's role onto a CoffeeMachine_Trigger on the nearest NavNode, and take its own copy of the
 * sign material. TriggerEnter and TriggerExit, reached from either the reach messages or that
 * trigger, set doSignOn or doSignOff. Update then fades the sign colour over about one second.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class CoffeeMachine : MonoBehaviour
{
    public bool isLive;
    public AudioSource myGreeting;
    public AudioClip[] myGreetingClips;
    public float myGreetingDelay;
    public Animator myAnimator;
    public GameObject mySign;
    public Material mySignMat;
    public Color onColor;
    public Color offColor;
    /// <summary>
    /// Colour computed each frame during a fade; lerp is the fade progress, shared by fade-in and
    /// fade-out and reset to 0 when either one ends.
    /// </summary>
    private Color tempColor;
    private float lerp;
    public GameObject myNodeAnchor;
    public bool doSignOn;
    public bool doSignOff;
    private InteractiveProp IP;
    private MusicPlayer MP;
    public string FMOD_greeting;
    public string FMOD_goodbye;
    public string FMOD_idle;

    public CoffeeMachine()
    {
        isLive = true;
        myGreetingDelay = 1;
        FMOD_greeting = string.Empty;
        FMOD_goodbye = string.Empty;
        FMOD_idle = string.Empty;
    }

    public virtual void SM_PlayIdleEvent()
    {
        // Skips the idle sound when the MusicPlayer isn't found yet or no event name is set.
        if (MP != null && FMOD_idle != string.Empty)
            MP.PlayAmbientEffect(FMOD_idle, this.gameObject);
    }

    public virtual void Start()
    {
        if (!(bool)MP)
            MP = MusicPlayer.GetInstance();
        if (!(bool)IP)
            IP = this.gameObject.GetComponent<InteractiveProp>();
        // Setup is deferred to a coroutine, so TriggerEnter can run before mySignMat is fetched,
        // and then the sign does not fade.
        StartCoroutine(Init());
    }

    public virtual void Update()
    {
        // Lerp grows by the frame time, so a fade takes about one second: at 60 frames per second,
        // after 30 frames lerp is about 0.5 and the sign is halfway between the two colours.
        if (isLive)
        {
            if (doSignOn)
            {
                lerp += Time.deltaTime;
                tempColor = Color.Lerp(offColor, onColor, lerp);
                if (mySignMat != null)
                    mySignMat.SetColor("_Color", tempColor);
                if (!(lerp < 1.0))
                {
                    lerp = 0.0f;
                    doSignOn = false;
                    // Snaps to the exact end colour, since lerp usually overshoots 1 slightly, and
                    // returns so a pending fade-out starts next frame.
                    if ((bool)mySignMat)
                        mySignMat.SetColor("_Color", onColor);
                    return;
                }
            }
            if (doSignOff)
            {
                lerp += Time.deltaTime;
                tempColor = Color.Lerp(onColor, offColor, lerp);
                if (mySignMat != null)
                    mySignMat.SetColor("_Color", tempColor);
                if (!(lerp < 1.0))
                {
                    lerp = 0.0f;
                    doSignOff = false;
                    if ((bool)mySignMat)
                        mySignMat.SetColor("_Color", offColor);
                }
            }
        }
    }

    public virtual void OnDrawGizmos()
    {
        // Draws a 12-unit sphere at the anchor and a line to it, so the chosen node position shows
        // in the editor.
        if (!Application.isEditor)
            return;
        if (myNodeAnchor != null)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawSphere(myNodeAnchor.transform.position, 12f);
            Gizmos.DrawLine(this.transform.position, myNodeAnchor.transform.position);
        }
    }

    private IEnumerator Init()
    {
        yield return new WaitForSeconds(1f);
        if ((bool)IP)
            IP.AddListener(this);
        // With an anchor assigned, the nearest NavNode becomes the trigger point and the anchor
        // object is removed, so this runs once.
        if (!RuntimeServices.EqualityOperator(myNodeAnchor, false))
        {
            NavNode nearestNodeTo = Game.GetMap().FindNearestNodeTo(myNodeAnchor.transform.position);
            CoffeeMachine_Trigger coffeeMachineTrigger = nearestNodeTo.gameObject.AddComponent<CoffeeMachine_Trigger>();
            coffeeMachineTrigger.Init(this);
            UnityEngine.Object.Destroy(myNodeAnchor);
        }
        if (mySign == null)
            yield break;
        else
        {
            // Renderer.material gives this machine its own material instance, so colouring the
            // sign doesn't change other objects; OnDestroy destroys that copy.
            mySignMat = mySign.GetComponent<Renderer>().material;
            mySignMat.SetColor("_Color", offColor);
        }
    }

    public virtual void SM_PlayerWithinReach()
    {
        this.TriggerEnter();
    }

    public virtual void SM_PlayerLeftReach()
    {
        this.TriggerExit();
    }

    public virtual void TriggerEnter()
    {
        if (myAnimator != null)
            myAnimator.SetTrigger("isActive");
        if (MP != null && FMOD_greeting != string.Empty)
            MP.PlayAmbientEffect(FMOD_greeting, this.gameObject);
        // The sign fade starts only once a material exists; animation and greeting still play
        // without one.
        if (!(mySignMat != null))
            return;
        doSignOn = true;
    }

    public virtual void TriggerExit()
    {
        if (myAnimator != null)
            myAnimator.SetTrigger("isInactive");
        if (mySignMat != null)
            doSignOff = true;
        if (MP != null && FMOD_goodbye != string.Empty)
            MP.PlayAmbientEffect(FMOD_goodbye, this.gameObject);
    }

    public virtual void OnDestroy()
    {
        // While the game is quitting, the material is left alone.
        if (Game.IsQuitting)
            return;
        if ((bool)mySignMat)
            UnityEngine.Object.DestroyImmediate(mySignMat);
    }

    public virtual void Main()
    {
    }
}
