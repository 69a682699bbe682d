/*
 * Moves a bullet in a straight line from its current target to a random next mob. On each arrival
 * it calls the ability's BBHit, then picks the next target. It calls BounceComplete and destroys
 * itself when the bounces run out or no target is found.
 */
using UnityEngine;
[System.Serializable]
public class BouncingBulletController : MonoBehaviour
{
	public Ability_TrickShot Reference;
	public Character Caster;
	public Character Target;
	/// <summary>
	/// HitMax holds the bounces left. StackMax holds the extra bounces that a BBHit result of 1 can
	/// still add.
	/// </summary>
	public int HitMax, StackMax;
	private int hitCounter;

	public float Speed = 1;
	private float derp;
	public Vector3 startLoc = new Vector3 (0, 0, 0);
	private Vector3 targetLoc = new Vector3 (0, 0, 0);
	private bool isBouncing = true;
	private bool isComplete;
	public bool DEBUG_alwaysCrit = true;
	
	public void Init ()
	{
		hitCounter = 0;
		SelectNextTarget ();
	}
	
	// Update is called once per frame
	public void Update ()
	{
		
		if (isBouncing && Target) {
			// derp goes from 0 to 1 at Speed per second, so at Speed 1 each leg takes one second.
			// isBouncing stays false until the next target is chosen.
			transform.position = Vector3.Lerp (startLoc, targetLoc, derp);
			derp += Time.deltaTime * Speed;
			
			if (derp >= 1) {
				derp = 0;
				isBouncing = false;
				HitTarget ();
			}
		}
	}
	
	void HitTarget ()
	{
		hitCounter++;
		
		Reference.ParticleManagerScript.CreatePlayerWeaponParticle (Caster, Target);
		
		int hitResult = Reference.BBHit (Target);

		// The increment cancels the decrement below. For example, with HitMax 5 and StackMax 5, a
		// scoring hit leaves 5 bounces and StackMax 4, while a plain hit leaves 4.
		if (hitResult > 0 && StackMax > 0) {
			StackMax--;
			HitMax++;
		}
		
		Reference.PlaySound ("event:/abilities/smuggler/trick_shot_bounce", Target);
		HitMax--;
		
		if (HitMax <= 0) {
			if (isComplete)
				return;
			isComplete = true;
			Complete ();
		} else
			SelectNextTarget ();
	}
	
	void SelectNextTarget ()
	{
		Character prevTarget = Target;
		Target = CombatManager.GetInstance ().GetRandomMob (Target);
		
		if (!Target) {
			// Both end paths share this flag so the ability is notified only once.
			if (isComplete)
				return;
			isComplete = true;
			Complete ();
		} else {
			startLoc = prevTarget.myHitFx.transform.position;
			Vector3 offset = new Vector3 (Random.Range (-.2f, .2f), Random.Range (-.2f, .2f), Random.Range (-.2f, .2f));
			targetLoc = Target.myHitFx.transform.position + offset;
			isBouncing = true;
		}
	}
	
	void Complete ()
	{
		Reference.BounceComplete ();
		Destroy (this.gameObject);
	}
}
