/*
 * Registers the assigned Animator with the exploration AI on Start, and with the combat animation
 * controller when SM_CombatStart is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddToAnimator_OnCombatStart : MonoBehaviour {

    public Animator anim;

	public virtual void SM_CombatStart () {



        MobCombatAnimController anima = this.gameObject.GetComponent<MobCombatAnimController>();

        if (anima)
            anima.AddAnim(anim);

    }

	public virtual void Start () {
        Enemy_AI_Explore anima = this.gameObject.GetComponent<Enemy_AI_Explore>();

        if (anima)
            anima.AddAnim(anim);
    }
}
