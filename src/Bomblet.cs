/*
 * Drives one bomb on a countdown. BombletControl ticks it through BombaUpdate, and at zero the
 * bomb marks itself popped and passes itself to the control's BombExplode, which calls Explode and
 * SelfDestruct. The popped flag stops further ticks and lets the control destroy the object in
 * CleanList.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Bomblet : MonoBehaviour
{
	public GameObject mySparkLoc;
	public GameObject mySparkEffect;
	public GameObject myExplosionEffect;

	private float timer;
	public float idleTime=  1.5f;
	public bool cook;
	public bool doExplosionEffectAfterCook = true;
	public bool destroyOnExplosion = true;

	public bool isHit = true;
	
	public Vector3 explosionOffset;

	float derp;

	public bool DEBUG_printExplodeTime = false;

	GameObject explosion;

	public int bombaTimer;
	public BombletControl bombaBoss;
	public float bombDmg;
	bool popped;
	
	public Ability_UXO UXO;
	
	public GameObject[] bombletVisuals;
	
	public Animator anim;

	public virtual bool GetPopped()
	{
		return popped;
	}

	public virtual void Start ()
	{
		if (anim == null)
			anim = gameObject.GetComponent<Animator>();
		if (bombaBoss == null)
			bombaBoss = BombletControl.GetInstance();
	}

	public virtual void BombaUpdate (int a)
	{
		if (popped)
			return;
		bombaTimer -= a;
		if (bombaTimer <= 0 && bombaBoss != null)
		{
			popped = true;
			bombaBoss.BombExplode(this, bombDmg);
		}
	}

	/// <summary>
	/// True only for an unpopped bomb that t more ticks would bring to zero or below; a timer of 3
	/// gives true for t 3 and false for t 2.
	/// </summary>
	public virtual bool BombPreCheck (int t)
	{
		return (!popped ? bombaTimer-t > 0 ? false : true : false);
	}

	public virtual void  GrenadeArrived(){}

	public virtual void  GrenadeBounce()
	{
		Instantiate(mySparkEffect, mySparkLoc.transform.position, Quaternion.identity);
	}
	
	public virtual void Bomblet_Arrived ()
	{
		if (anim != null)
			anim.enabled = false;
		cook = true;
	}
	
	public virtual void SelfDestruct ()
	{
		popped = true;
		// Unity's bool check on this fails once the component has been destroyed, so the cleanup
		// is skipped then.
		if (this)
		{
			if (anim != null)
				Destroy(anim);
			for (var ui = 0; ui < bombletVisuals.Length; ui++)
				if (bombletVisuals[ui] != null)
					bombletVisuals[ui].SetActive(false);
		}
	}
	
	public virtual void SelfDestruct_Actual ()
	{
		popped = true;
	}
	
	public virtual void SM_SmokeOff ()
	{
		if (explosion != null)
		{
			Soldier_MarkTargetHandler flare = explosion.gameObject.GetComponent("Soldier_MarkTargetHandler") as Soldier_MarkTargetHandler;
			if (flare != null)
				flare.shutdown = true;
		}
	}

	public virtual void Explode() 
	{
		var doDestroy = true;
		if (isHit && this)
		{
			// Spawns the blast at the spark point plus explosionOffset; nothing is spawned when
			// isHit is false.
			explosion = Instantiate(myExplosionEffect, mySparkLoc.transform.position + explosionOffset, Quaternion.identity);
			
			if (CombatManager.GetInstance())
				CombatManager.GetInstance().AddToBattlebox(explosion);
			
			explosion.transform.localEulerAngles = Vector3.zero;
			gameObject.SendMessage("SM_Activate", null, SendMessageOptions.DontRequireReceiver);
			if (destroyOnExplosion == doDestroy)
				SelfDestruct();
		}
	}
	
	
	public virtual void Main ()
	{

	}
}
