/*
 * Moves a bouncing mine's attackEffect between targets. DoBounce sets a new target and path,
 * Update animates the arc and reports BettyArrived to the Ability_BouncingBetty reference, and
 * EffectUpdate calls the reference's TargetAction with a 1.0 delay.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_BouncingBetty : Effect 
{
	
	public GameObject attackEffect;

	public Ability_BouncingBetty reference;
	
	bool isBouncing;
	Vector3 bounceStart = new Vector3 (0, 0, 0);
	Vector3 bounceEnd = new Vector3 (0, 0, 0);
	float bounceLerp;
	float bounceSpeed = 2.0f;
	public float arc = 0.1f;

	public override float EffectUpdate ()
	{
		var theD = 0f;
		_effectDelay = 1.0f;
		if (!target)
			target = gameObject.GetComponent(typeof(Character)) as Character;
		if (target)
		{
			reference.TargetAction(target, this);
		}
		else
		{
			Debug.Log("Bouncing Betty effect could not find Character component on: " + gameObject);
			RemoveEffect();
			return theD;
		}
		return _effectDelay;
	}
	
	public override void RemoveEffect ()
	{
		// Does not destroy the component; EndEffect does that.
		if (reference)
			reference.TargetAction(target, this);
	}

	public virtual void EndEffect ()
	{
		Destroy(this);
	}

	public virtual void DoBounce (Character newTarget)
	{
		if (!newTarget)
			return;
		bounceLerp = 0;
		bounceStart = attackEffect.transform.position;
		bounceEnd = newTarget.gameObject.transform.position;
		target = newTarget;
		isBouncing = true;
	}

	public override void Update ()
	{
		var ok = true;
		if (!attackEffect)
		{
			isBouncing = false;
			Debug.Log("Safety! attackEffect is null - destroy bouncing betty");
			if (reference)
				reference.BettyDestroyed();
		}
		if ((isBouncing == ok) && attackEffect)
		{
			// The arc pivots on a point that lies arc units below the midpoint. Slerping the
			// offsets from that pivot and then adding it back curves the path away from the pivot.
			Vector3 middle = (bounceStart + bounceEnd) * 0.5f;
			middle -= new Vector3 (0, arc, 0);

			Vector3 x1 = bounceStart - middle;
			Vector3 x2 = bounceEnd - middle;

			// A bounceSpeed of 2 finishes a bounce in about half a second.
			bounceLerp += Time.deltaTime * bounceSpeed;
			
			attackEffect.transform.position = Vector3.Slerp(x1, x2, bounceLerp);
			attackEffect.transform.position = attackEffect.transform.position + middle;

			if (bounceLerp >= 1.0f)
			{
				// Snaps exactly onto the target, since bounceLerp can pass 1.
				attackEffect.transform.position = bounceEnd;
				if (reference)
					reference.BettyArrived(target, this);
				bounceLerp = 0;
				isBouncing = false;
			}
		}
	}
}
