using UnityEngine;

public class EFFECT_BuzzsawBleed : Effect
{
	/// <summary>
	/// -1 marks it unset; Init always raises it to at least 1.
	/// </summary>
	public float	damage				= -1;
	
	private GameObject myParticle;
	private	ParticleManager ParticleManagerScript;

	public override void Start ()
	{
		isDebuff = true;
		display_name = "Bleed";
		// Start builds the text from damage and duration, so Init must run first.
		display_description = "Bleeding for " + Mathf.Round ( damage )+ " damage every turn for " + duration + " turns. ";
		
		base.Start ();
	}

	public override void Init ( Character tar, Character cas, float dam, int dur )
	{
		isDebuff		= true;
		
		effectType		= EffectType.Bleed;
		
		// Get a ref to the particle manager script
		ParticleManagerScript = GameObject.Find ( "BattleBits" ).GetComponent <ParticleManager> ();
		
		duration		= dur;
		// Rounded, then floored at 1; 0.4 becomes 1 and 2.6 becomes 3.
		damage			= Mathf.Round ( dam );
		
		if ( damage <= 1 ) damage = 1;
		
		target			= tar;		// The target is the enemy / incapacitated player
		caster			= cas;		// The caster is the player
		
		// Because I only want the Rend Bleed to do damage slightly later
		_effectDelay = 0.5f;
		
		CreateParticle ();
	}

	/// <summary>
	/// Creates the particle.
	/// </summary>
	public override void CreateParticle ()
	{
		myParticle = ( GameObject ) Instantiate ( Resources.Load ("Prefabs/EFX/Effects/Abilities/Soldier/Grenade/Soldier_FireEffect"),
		                                          target.transform.position, Quaternion.identity );
		myParticle.transform.parent = target.transform;
	}

	/// <summary>
	/// Override this instance to add Typ Color.
	/// </summary>
	public override float EffectUpdate ()
	{
		// The tick counts down first, so a duration of 3 deals three hits.
		duration--;
		
		// Stop this bloody effect from running infinitely when a target dies and has a bleed effect on duration...
		if ( !target.GetIsAlive () )
		{
			RemoveEffect ();
			return 0;
		}
		
		else
		{
			target.SetDamageSource ( display_name );
			
			StartCoroutine ( target.TakeDamage ( caster, damage, false, false, true, true, ElementType.Physical ) );
			
			if ( duration <= 0 )
			{
				RemoveEffect ();
				return 0;
			}
			
			else return _effectDelay;
		}
	}

	/// <summary>
	/// Destroys the particle.
	/// </summary>
	public override void DestroyParticle ()
	{
		// myParticle is not checked for null here, unlike the poison effect.
		FireEffectController fireScript = myParticle.GetComponent <FireEffectController> ();

		if ( fireScript != null ) fireScript.RemoveEffect ();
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
