/*
 * Mob ability that applies a taunt to one target or, when singleTarget is false, to every
 * character in the combat manager's mob array. Execute plays an optional sound, picks a random mob
 * when randomTarget is set, shows a message and particle, then waits a second in total before
 * adding a one-duration EFFECT_Taunt to each target and completing.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public class NPCA_Taunt : MobAbility_Combat
{
	private GameObject particle;
	public bool singleTarget = true;
	public bool randomTarget = true;
	public string tauntSound = string.Empty;
	public GameObject tauntParticle;
	
	public override void Start()
	{
		_abilityName = "Taunt";
		_cooldown = 0;
		TargetsOpponents = true;
	}
	
	public override IEnumerator Execute()
	{
		base.SM_Init();
		// An empty tauntSound skips the opening sound.
		if ( tauntSound != string.Empty )
		{
			base.PlaySound( tauntSound, null );
		}
		
		if ( !_caster )
		{
			_caster = gameObject.GetComponent( typeof( Character ) ) as Character;
		}
		
		// Otherwise the _target already held is used.
		if ( randomTarget )
		{
			_target = CombatManagerScript.GetRandomMob();
		}
		
		yield return new WaitForSeconds(0.1f);

		DoAttackParticle();
		CreateMobAbilityMessage( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( _caster.GetName(), " taunts " ), _target.GetName() ), "!" ), 1 );
		base.PlaySound( "event:/abilities/soldier/as_one" );

		yield return new WaitForSeconds(0.9f);

		EFFECT_Taunt tauntEffect = null;
		if ( singleTarget )
		{
			// Each effect lists the character it is attached to as its own target.
			tauntEffect = ( _target.gameObject.AddComponent( typeof( EFFECT_Taunt ) ) as EFFECT_Taunt );
			tauntEffect.targets.Add( _target );
			tauntEffect.caster = _caster;
			tauntEffect.target = _target;
			tauntEffect.duration = 1;
			tauntEffect.Init();
		}
		else
		{
			Character[] targets = CombatManager.GetInstance().GetMobArray();
			foreach ( Character currentTarget in targets )
			{
				tauntEffect = ( currentTarget.gameObject.AddComponent( typeof( EFFECT_Taunt ) ) as EFFECT_Taunt );
				tauntEffect.targets.Add( currentTarget );
				tauntEffect.caster = _caster;
				tauntEffect.target = currentTarget;
				tauntEffect.duration = 1;
				tauntEffect.Init();
			}
		}
		
		StartCoroutine( Complete(0.1f) );
	}
	
	private void DoAttackParticle()
	{
		// Destroys the previous particle, so one ability instance keeps at most one taunt particle
		// alive.
		if ( particle )
		{
			Destroy( particle );
		}

		if ( tauntParticle )
		{
			particle = Instantiate( tauntParticle );
		}
	}
}
