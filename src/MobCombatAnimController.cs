/*
 * Drives one or more Animators for a combat mob. It turns named actions into Animator bool
 * parameters or direct state plays, then clears each bool once the matching tagged state is
 * playing. Init takes the first child Animator, adds it to anims and links this controller to the
 * Character; AddAnim appends more Animators, and every later call goes to each of them. Each
 * frame, Update checks layer 0 of every live Animator and resets the one-shot flag for the tagged
 * state it is in. After "isDying", PlayAnim ignores requests, but Play, SetAnimState, SetTrigger
 * and SetBool still apply.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobCombatAnimController : MonoBehaviour {
	
	public Animator anim;
	
	private Character myCharacter;

	/// <summary>
	/// Set by the "isDying" action and never cleared here; once true, PlayAnim returns at once.
	/// </summary>
	private bool isDying;
	/// <summary>
	/// When false, "takeDamage" plays no flinch; "takeDamageSilent" does not check it.
	/// </summary>
	public bool canFlinch;
	
	/// <summary>
	/// Every call fans out to each Animator here; destroyed entries fail the truth test in the
	/// loops and are skipped.
	/// </summary>
	public List<Animator> anims;
	
	/// <summary>
	/// Empty means a random flinch is chosen; any other value is a state name played instead on
	/// "takeDamage".
	/// </summary>
	private string flinchOverride = string.Empty;
	
	public MobCombatAnimController ()
	{
		this.canFlinch = true;
		this.anims = new List<Animator>();
	}

	public virtual void Init (Character chara)
	{
		this.myCharacter = chara;
		// GetComponentInChildren also searches this GameObject itself and returns the first
		// Animator found, or null; a null entry is then skipped by every loop.
		this.anim = gameObject.GetComponentInChildren<Animator>();
		this.anims.Add(this.anim);
		
		myCharacter.LinkMobCombatAnimControllerScript(this);
	}
	
	public virtual void  AddAnim ( Animator a  )
	{
		anims.Add(a);
	}
	
	public virtual void  Update ()
	{
		foreach( Animator a in this.anims )
		{
            if( a )
            {
                this.UpdateAnim(a);
            }
		}
	}
	
	public virtual void  UpdateAnim ( Animator a  )
	{
        // Only layer 0 is read, and only the first matching tag is handled per call; a flag is
        // cleared once its state has been entered, so it does not stay set after the state starts.
        if(a.GetCurrentAnimatorStateInfo(0).IsTag("Deploy")){
            a.SetBool("isDeploying", false);
        } else if(a.GetCurrentAnimatorStateInfo(0).IsTag("Flinch01")){
            a.SetBool("isFlinching", false);
        } else if(a.GetCurrentAnimatorStateInfo(0).IsTag("Flinch02")){
            a.SetBool("isFlinching", false);
        } else if(a.GetCurrentAnimatorStateInfo(0).IsTag("Flinch03")){
			a.SetBool("isFlinching", false);
		} else if(a.GetCurrentAnimatorStateInfo(0).IsTag("RangedAttack")){
            a.SetBool("isRangedAttacking", false);		
        } else if(a.GetCurrentAnimatorStateInfo(0).IsTag("MeleeAttack")){
            a.SetBool("isMeleeAttacking", false);
        } else if(a.GetCurrentAnimatorStateInfo(0).IsTag("Cast01")){
            a.SetBool("isCasting", false);
        } else if(a.GetCurrentAnimatorStateInfo(0).IsTag("SpecialA")){
            a.SetBool("isSpecialA", false);
        } else if(a.GetCurrentAnimatorStateInfo(0).IsTag("SpecialB")){
            a.SetBool("isSpecialB", false);
        } else if(a.GetCurrentAnimatorStateInfo(0).IsTag("SprayAttack")){
            a.SetBool("isSpraying", false);
        } else if(a.GetCurrentAnimatorStateInfo(0).IsTag("Attack03")){
            a.SetBool("isAttack03", false);
        }
	}
	
	public virtual void  PlayAnim ( string animName  )
	{
		// Death blocks all later action requests here, including a second "isDying".
		if (this.isDying) return;
		foreach (Animator a in this.anims)
		{
            if ( a ) this.PlayAnimOn(a, animName);
		}
	}
	
	public virtual void  Play ( string animName  )
	{
		foreach (Animator a in this.anims)
		{
            if ( a ) a.Play(animName);
		}
	}
	
	public virtual void  SetFlinchOverride ( string f  )
	{
		this.flinchOverride = f;
	}
	
	private void PlayAnimOn ( Animator a, string animName  )
	{
		// Names not listed reach default and do nothing; "isWalking", "stunned", "afflicted" and
		// "isExploding" set bools that UpdateAnim never clears.
		switch( animName )
		{
			case "isWalking":
			    a.SetBool("isWalking", true );
			    break;
			case "isWalkingFalse":
			    a.SetBool("isWalking", false );
			    break;
			case "rangedAttack":
				a.SetBool("isRangedAttacking", true );
				break;
			case "meleeAttack":
				a.SetBool("isMeleeAttacking", true );
				break;
			case "attack03":
				a.SetBool("isAttack03", true );
				break;
			case "castAttack":
				a.SetBool("isCasting", true );
				break;
			case "takeDamageSilent":
				a.Play("FlinchSilent");
				break;
			case "takeDamage":
				if(canFlinch){
				    if(flinchOverride != string.Empty)
				    {
				        a.Play(flinchOverride);
				    }else if(Random.Range(0, 101) <= 50)
				    {
				        a.Play("Flinch02");
				    }else
				    {
				        a.Play("Flinch01");
				    }
				}
				break;
			case "isDying":
				// PlayAnim checks isDying only on entry, so every Animator in this same call still
				// gets the death animation.
				isDying = true;
			    a.Play("DeathAnimation");
				a.SetBool("isDying", true );
				break;
			case "doDeploy":
				a.SetBool("isDeploying", true);
				break;
			case "specialA":
				a.SetBool("isSpecialA", true );
				break;
			case "specialB":
			    a.SetBool("isSpecialB", true );
			    break;
			case "stunned":
				a.SetBool("isStunned", true );
				break;
			case "afflicted":
				a.SetBool("isAfflicted", true );
				break;
			case "isExploding":
			    a.SetBool("isExploding", true );
			    break;
			case "sprayAttack":
			    a.SetBool("isSpraying", true );
			    break;
			default: break;
		}
	}
	
	public virtual void  SetAnimState ( string state  )
	{
		foreach (Animator a in this.anims)
		{
            if ( a ) a.Play(state);
		}
	}
	
	public virtual void  SetTrigger ( string trigger  )
	{
		foreach (Animator a in this.anims )
		{
            if ( a ) a.SetTrigger(trigger);
		}
	}
	
	public virtual void  SetBool ( string @bool, bool value  )
	{
		foreach (Animator a in this.anims )
		{
            if ( a ) a.SetBool(@bool, value);
		}
	}
	
	public virtual void  ExitState ( string state  )
	{
		// A bool is cleared only on Animators already in the tagged idle state on layer 0; one
		// still transitioning keeps its flag set.
		switch( state )
		{
			case "stunned":
				foreach (Animator a in this.anims )
				{
                    if(a){
                        if(a.GetCurrentAnimatorStateInfo(0).IsTag("StunnedIdle")){
                            a.SetBool("isStunned", false);
                        }
					}
				}
				break;
			case "afflicted":
				foreach (Animator a in this.anims )
				{
                    if(a){
                        if(a.GetCurrentAnimatorStateInfo(0).IsTag("AfflictedIdle")){
                            a.SetBool("isAfflicted", false);
                        }
					}
				}
				break;
			default: break;
		}

	}
	
	public virtual void  MOBANIM_SM ( string m  )
	{
        // DontRequireReceiver means no error is raised when nothing on this GameObject has a
        // method named m.
        this.gameObject.SendMessage(m, SendMessageOptions.DontRequireReceiver);
	}

}
