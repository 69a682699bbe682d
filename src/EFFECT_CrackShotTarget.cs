/*
 * Debuff that marks a Crack Shot target. SM_Init spawns a particle that follows the target's
 * Hit_FX bone, and removal or the target's death destroys both the particle and this component.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_CrackShotTarget : Effect 
{
	public GameObject particleEffect;
	public Transform myTransform;

	public override void SM_Init ()
	{
		CreateParticleEffect();
	}

	public override void Start ()
	{
		showAsDebuff = true;
		display_name = "Crack Shot Target";
		// Needs caster to be set before Start runs.
		display_description = "Targeted for a Crack Shot attack by " + caster.GetName() + "... ";
		base.Start();
	}

	public override void RemoveEffect ()
	{
		DestroyParticle();
		Destroy(this);
	}
	
	public override void CreateParticleEffect ()
	{
		particleEffect = Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/CrackShot/CrackShot_Particle"), transform.position, Quaternion.identity) as GameObject;
		// The bone lookup runs only when no transform was assigned, and the result then stays
		// cached.
		if (myTransform == null)
			myTransform = FindBone("Hit_FX").transform;
		particleEffect.GetComponent<FollowTransform>().targetTransform = myTransform;
	}

	public override void DestroyParticle ()
	{
		if (particleEffect)
			Destroy(particleEffect);
	}
	
	public override void TargetDied (Character t)
	{
		RemoveEffect();
	}
}
