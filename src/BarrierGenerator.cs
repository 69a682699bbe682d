/*
 * Toggles a barrier that blocks movement between navigation nodes, and drives its visuals. The
 * public SM_ entry points call Block or Unblock, which check and flip isBlocking, may play a
 * sound, and then call Set. Set finds the nodes nearest the two blocker objects and marks each
 * node's movement toward the barrier as blocked or open. It also switches particles, animation,
 * lights and extra objects, and passes the same state to every linked barrier without sound.
 * Because isBlocking changes before Set runs, a chain of linked barriers that leads back to this
 * one stops there instead of looping.
 */
using System;
using UnityEngine;

[Serializable]
public class BarrierGenerator : MonoBehaviour
{
    /// <summary>
    /// Barriers switched along with this one. They receive the same state through SM_BlockAlso or
    /// SM_UnblockAlso, so they play no sound of their own.
    /// </summary>
    public BarrierGenerator[] alsoTrigger;
    public GameObject[] alsoEnable;
    public GameObject navBlockerA;
    public GameObject navBlockerB;
    private NavNode nodeA;
    private NavNode nodeB;
    private Map map;
    private bool isBlocking;
    public ParticleSystem particle;
    public Animator anim;
    public Light[] lights;
    private Vector3 d;
    private Vector3 dalt;
    private string blockSound;
    private string unblockSound;
    private MusicPlayer mp;

    public BarrierGenerator()
    {
        blockSound = "event:/env/mission/08/barrier_on";
        unblockSound = "event:/env/mission/08/barrier_off";
    }

    /// <summary>
    /// Plays the given sound on this object through the cached MusicPlayer instance, fetching the
    /// instance on first use. The return value is always null.
    /// </summary>
    private MusicPlayer MP(string s)
    {
        if (!mp)
        {
            mp = MusicPlayer.GetInstance();
        }
        if (mp)
        {
            mp.PlayAmbientEffect(s, gameObject);
        }
        return null;
    }

    /// <summary>
    /// Finds the navigation nodes nearest each blocker object. It runs on every Set, so a moved
    /// blocker picks up its current nearest node.
    /// </summary>
    private void Init()
    {
        if (!map)
        {
            map = Game.GetMap();
        }
        if (map)
        {
            if (navBlockerA)
            {
                nodeA = map.FindNearestNodeTo(navBlockerA.transform.position);
            }
            if (navBlockerB)
            {
                nodeB = map.FindNearestNodeTo(navBlockerB.transform.position);
            }
        }
    }

    public void SM_Toggle()
    {
        if (isBlocking)
        {
            Unblock(true);
        }
        else
        {
            Block(true);
        }
    }

    public void SM_Block()
    {
        Block(true);
    }

    public void SM_Unblock()
    {
        Unblock(true);
    }

    /// <summary>
    /// Called by a linked barrier's cascade. It works like SM_Block but makes no sound.
    /// </summary>
    public void SM_BlockAlso()
    {
        Block(false);
    }

    public void SM_UnblockAlso()
    {
        Unblock(false);
    }

    /// <summary>
    /// Does nothing when already blocking, so repeated or cyclic calls play no sound and do no work
    /// twice.
    /// </summary>
    private void Block(bool sound)
    {
        if (!isBlocking)
        {
            if (sound)
            {
                MP(blockSound);
            }
            isBlocking = true;
            Set(true);
        }
    }

    private void Unblock(bool sound)
    {
        if (isBlocking)
        {
            if (sound)
            {
                MP(unblockSound);
            }
            isBlocking = false;
            Set(false);
        }
    }

    /// <summary>
    /// Jumps straight to the resting animation state that matches the current flag, so a re-enabled
    /// barrier shows no Block or Unblock transition.
    /// </summary>
    public void OnEnable()
    {
        if (anim)
        {
            if (isBlocking)
            {
                anim.Play("Blocking");
                anim.SetBool("isBlocked", true);
            }
            else
            {
                anim.Play("Unblocked");
                anim.SetBool("isBlocked", false);
            }
        }
    }

    private void Set(bool blocked)
    {
        Init();
        if (nodeA)
        {
            // Horizontal unit direction from the node toward the barrier. For example, a barrier
            // at (2,1,0) and a node at (0,0,0) give (2,0,0), which normalizes to (1,0,0). Zeroing
            // y keeps height differences out of the direction.
            d = transform.position - nodeA.transform.position;
            d.y = 0;
            d.Normalize();
            nodeA.SetBlockedMovement_Enter(d, blocked);
            nodeA.SetLinkDraw(blocked);
        }
        if (nodeB)
        {
            dalt = transform.position - nodeB.transform.position;
            dalt.y = 0;
            dalt.Normalize();
            nodeB.SetBlockedMovement_Enter(dalt, blocked);
            nodeB.SetLinkDraw(blocked);
        }
        if (particle)
        {
            var em = particle.emission;
            em.enabled = blocked;
        }
        if (anim)
        {
            if (!blocked)
            {
                anim.Play("Unblock");
            }
            else
            {
                anim.Play("Block");
            }
            anim.SetBool("isBlocked", blocked);
        }
        // Lights and extra objects are on only while blocked, and null entries are skipped.
        int i = 0;
        Light[] arr_light = lights;
        for (int count = arr_light.Length; i < count; i++)
        {
            Light elem = arr_light[i];
            if (elem) elem.enabled = blocked;
        }
        int j = 0;
        GameObject[] arr_go = alsoEnable;
        for (int count = arr_go.Length; j < count; j++)
        {
            GameObject elem = arr_go[j];
            if (elem) elem.SetActive(blocked);
        }
        // Linked barriers follow this barrier's new state. Their own isBlocking check ignores the
        // call if they already match it.
        if (!blocked)
        {
            int k = 0;
            BarrierGenerator[] arr_bg = alsoTrigger;
            for (int count = arr_bg.Length; k < count; k++)
            {
                BarrierGenerator elem = arr_bg[k];
                if (elem) elem.SM_UnblockAlso();
            }
        }
        else
        {
            int l = 0;
            BarrierGenerator[] arr_bg = alsoTrigger;
            for (int count = arr_bg.Length; l < count; l++)
            {
                BarrierGenerator elem = arr_bg[l];
                if (elem) elem.SM_BlockAlso();
            }
        }
        isBlocking = blocked;
    }
}
