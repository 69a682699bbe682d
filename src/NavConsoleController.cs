/*
 * Interactive console: a click within range hides the screen, plays an opening animation and
 * sound, and after a short delay enables the disc collider; SM_Break switches it to a broken
 * animation with looping particles.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NavConsoleController : MonoBehaviour {

    public MeshRenderer consoleScreen;
    public Collider screenCollider;

    public Animator animControl;

    public Collider discCollider;

    public ParticleSystem brokenSparks;
    public ParticleSystem brokenFlares;

    public float InteractRange;

    public NavConsoleController()
    {
        // Evaluates to 151 world units, compared against the straight-line distance from the
        // console to the player.
        InteractRange = 2 * 75 + 1;
    }

    bool reject = false;

    public virtual void OnMouseUpAsButton()
    {
        if (reject)
            return;

        PlayerControl playerControl = PlayerControl.GetInstance();

        float distanceToPlayer = Vector3.Distance(transform.position, playerControl.transform.position);
        if (distanceToPlayer > InteractRange)
            return;

        // Set before the coroutine starts so later clicks are ignored; a click out of range
        // returns earlier and leaves it false, so the player can click again.
        reject = true;

        StartCoroutine(Trigger());

        if (MusicPlayer.GetInstance())
            MusicPlayer.GetInstance().PlayAmbientEffect("event:/env/mission/02/blackbox_open", gameObject);
    }

    IEnumerator Trigger()
    {
        consoleScreen.enabled = false;
        screenCollider.enabled = false;

        yield return new WaitForSeconds(0.1f);

        animControl.SetTrigger("isOpen");

        // The disc collider becomes enabled about 1.1 seconds after the click.
        yield return new WaitForSeconds(1);
        discCollider.enabled = true;
    }

    public virtual void SM_Break()
    {
        animControl.SetTrigger("isBroken");

        if (brokenSparks != null)
        {
            brokenSparks.gameObject.SetActive(true);
            brokenSparks.loop = true;
        }

        if (brokenFlares != null)
        {
            brokenFlares.gameObject.SetActive(true);
            brokenFlares.loop = true;
        }

    }

    public virtual void Main()
    {

    }
}
