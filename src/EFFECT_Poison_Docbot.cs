using UnityEngine;

public class EFFECT_Poison_Docbot : Effect
{
	public float	damage				= -1;
	
	private GameObject myParticle;
	private	ParticleManager ParticleManagerScript;

	public override void Start ()
	{
		// Values given before Start are kept; only empty name or text gets the defaults.
		if ( display_name == string.Empty ) display_name = "Poison";
		
		if ( display_description == string.Empty ) display_description = "Deals " + damage + " " + TextFormatter.FormatElementColor ( elementType.ToString (), elementType ) + " damage every turn for " + duration + " turns. ";
		
		base.Start ();
	}

	public override void Init ( Character tar, Character cas, int dam, int dur )
	{
		// Integer damage is routed to the float overload so rounding and the floor of 1 apply.
		Init ( tar, cas, (float) dam, dur );
	}

	public override void Init ( Character tar, Character cas, float dam, int dur )
	{
		isDebuff		= true;
		effectType		= EffectType.Poison;

		// Get a ref to the particle manager script
		ParticleManagerScript = GameObject.Find ( "BattleBits" ).GetComponent <ParticleManager> ();

		duration		= dur;
		// Rounded, then floored at 1; 0.4 becomes 1 and 2.6 becomes 3.
		damage			= Mathf.Round ( dam );
		
		if ( damage <= 1 ) damage = 1;
		
		target			= tar;		// The target is the enemy / incapacitated player
		caster			= cas;		// The caster is the player
		
		CreateParticle ();
	}

	/// <summary>
	/// Creates the particle.
	/// </summary>
	public override void CreateParticle ()
	{
		myParticle = ( GameObject ) Instantiate ( Resources.Load ("Prefabs/EFX/Effects/Abilities/Soldier/Grenade/Soldier_FireEffect"), target.transform.position, Quaternion.identity );
		myParticle.transform.parent = target.transform;
	}

	/// <summary>
	/// Override this instance to add Typ Color.
	/// </summary>
	public override float EffectUpdate ()
	{
		duration--;
		
		// Stop this bloody effect from running infinitely when a target dies and has a bleed effect on duration...
		if ( !target.GetIsAlive () )
		{
			RemoveEffect ();
			
			// Unlike the bleed, the delay is returned even after removal.
			return _effectDelay;
		}
		
		else
		{
			target.SetDamageSource ( display_name );
			
			// Deals the effect's own elementType instead of a fixed element.
			StartCoroutine ( target.TakeDamage ( caster, damage, false, false, true, true, elementType ) );
			
			// The last tick still does damage before removal.
			if ( duration <= 0 ) RemoveEffect ();

			return _effectDelay;
		}
	}

	/// <summary>
	/// Destroys the particle.
	/// </summary>
	public override void DestroyParticle ()
	{
		if ( myParticle )
		{
			FireEffectController fireScript = myParticle.GetComponent <FireEffectController> ();

			if ( fireScript != null ) fireScript.RemoveEffect ();
		}
	}

	/// <summary>
	/// Removes the effect.
	/// </summary>
	public override void RemoveEffect ()
	{
		DestroyParticle ();
		Destroy ( this );
	}
}
