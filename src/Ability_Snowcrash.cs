/*
 * Implements a charge-based area ability: stuns landed while the ability has points invested add
 * charges up to a cap, and once the cap is reached the ability can be used on every enemy.
 * CombatStart finds a Hacker in the player roster and attaches a passive component that points
 * back to this ability. Execute spends all charges, rolls a hit on each living mob and gives each
 * hit mob a fresh Snowcrash effect that references this ability. SnowcrashOn picks one of four
 * afflictions at random, and charm and confuse first roll against a success chance that shrinks
 * with each charm the target has already had.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System.Collections;
[System.Serializable]
public class Ability_Snowcrash : Ability
{
	private int slowAmount;
	private int stunAmount;
	private int dazeAmount;
	/// <summary>
	/// Each charm a target has already received lowers its later charm and confuse success chance
	/// by this many percentage points.
	/// </summary>
	private int _charmResist;
	/// <summary>
	/// Passed to the charm effect as its break value.
	/// </summary>
	private int _charmBreak;
	/// <summary>
	/// When above zero, SnowcrashOn uses this value as the affliction roll instead of a random one.
	/// </summary>
	public int DEBUG_Always;
	private string _useReqMetTextAlt;
	/// <summary>
	/// Charges only go up in SM_StunApplied and are reset to zero at mission start and on use.
	/// </summary>
	public int charges;
	private int chargesNeeded;
	private PASSIVE_Snowcrash _passiveEffect;
	
	public Ability_Snowcrash ()
	{
		slowAmount = 50;
		stunAmount = 50;
		dazeAmount = 50;
		_charmResist = 30;
		_charmBreak = 10;
		_useReqMetTextAlt = @"Requires 10 charges to activate";
		chargesNeeded = 10;
	}
	
	public override bool RequirementsAreMet ( Character caster , Character target )
	{
		// Activation depends only on stored charges, not on the caster or the target.
		return charges >= chargesNeeded;
	}
	
	public virtual void SM_StunApplied ( Character c )
	{
		// Without invested points, stuns never build charges.
		if ( PointsInvested() <= 0 )
		{
			return;
		}
		charges++;
		// Clamping caps charges at chargesNeeded, so extra stuns after ten are wasted, and the
		// tooltip never shows more than 10 / 10.
		charges = Mathf.Clamp ( charges , 0 , chargesNeeded );
	}
	
	public override void CombatStart ()
	{
		if ( PointsInvested() <= 0 )
		{
			return;
		}
		if ( ! (bool)CombatManagerScript )
		{
			CombatManagerScript = CombatManager.GetInstance();
		}
		// Clearing the caster first means a roster with no Hacker leaves _caster null, so no
		// passive is attached for this combat.
		_caster = null;
		Character[] roster = null;
		if ( (bool)CombatManagerScript )
		{
			roster = CombatManagerScript.GetPlayerArray();
			Character c;
			int i = 0;
			int count = roster.Length;
			for ( ; i < count; ++i )
			{
				c = roster[i];
				// Takes the first non-null Hacker in roster order, whether or not it is alive;
				// being alive is checked only after the loop.
				if ( (bool) c && (c as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.Hacker )
				{
					_caster = c;
					break;
				}
			}
		}
		if ( ((bool) _caster && _caster.GetIsAlive() == true) )
		{
			// The passive is added to the caster's game object and gets references to this ability
			// and the caster.
			_passiveEffect = _caster.gameObject.AddComponent<PASSIVE_Snowcrash>();
			_passiveEffect.reference = this;
			_passiveEffect.caster = _caster;
		}
	}
	
	public override void Init ()
	{
		_name = "Snowcrash";
		_cooldown = 10;
		_tuMod = 0.25f;
		SetLeveledStats( this.PointsInvested() );
	}
	
	public override void SetLeveledStats ( int points )
	{
		// Zero and one points share the base duration, and point counts outside 0 to 3 leave
		// _duration unchanged.
		switch (points)
		{
			case 1:
			case 0:
			{
				_duration = 3;
				break;
			}
			case 2:
			{
				_duration = 4;
				break;
			}
			case 3:
			{
				_duration = 5;
				break;
			}
		}
	}
	
	public override string GetDescriptiveText ()
	{
		string text = string.Empty;
		// Builds the description from colour-tag fields (lC and lCe) wrapped around the charge
		// count and the duration.
		text = stunWord + " targets to charge this ability. At " + lC + chargesNeeded + lCe + " charges, activate to ";
		text = text + ("infect foes with Snowcrash for " + lC + _duration + lCe + Turns( this._duration ) + ".\n\n");
		// The rank-two line says the affliction also happens at once, which matches Execute
		// calling ApplyImmediate at two or more points.
		if ( this.PointsInvested() >= 2 )
		{
			text = text + "Immediately and each ";
		}
		else
		{
			text = text + "Each ";
		}
		text = text + ("turn, targets are randomly afflicted by " + charmWord + ", " + confuseWordAlt + ", " + slowWord + " or " + stunWord + ".");
		if ( this.PointsInvested() >= 3 )
		{
			text = text + "\n\nOn infection, all enemies attempt to immediately attack each other.";
		}
		return text;
	}
	
	public override string GetMenuText ()
	{
		string text = GetDescriptiveText();
		// Preview lines for higher ranks are added according to the current points invested.
		if ( this.PointsInvested() < 1 )
		{
			text = text + ("\n" + _rankTwoTextPreview + lG + "Snowcrash applies an effect immediately." + lCe);
		}
		if ( this.PointsInvested() < 2 )
		{
			text = text + ("\n" + _rankThreeTextPreview + lG + "Snowcrash causes all enemies to immediately attempt to attack each other." + lCe);
		}
		return text;
	}
	
	public override string GetMenuText_NextLevel ()
	{
		string text = string.Empty;
		// Uses the current _duration, which SetLeveledStats sets from the points invested.
		text = text + ("Infect all targets with Snowcrash for " + lC + _duration + lCe + Turns( this._duration ) + ".\n");
		if ( PointsInvested() == 1 )
		{
			text = text + (_rankTwoText + lC + "Snowcrash applies an effect immediately." + lCe);
		}
		if ( PointsInvested() == 2 )
		{
			text = text + (_rankThreeText + lC + "Snowcrash causes all enemies to immediately attempt to attack each other." + lCe);
		}
		return text;
	}
	
	public override int GetTuCost ()
	{
		// The weapon cost is scaled by _tuMod and rounded to a multiple of five before the caster
		// modifier is added; for example a TUCost of 40 gives 40 / 5 = 8, times 0.25 = 2, times 5
		// = 10, plus _casterTuMod.
		int tu = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		// The cost never drops below 5, even when the caster modifier is negative.
		if ( tu < 5 )
		{
			tu = 5;
		}
		return tu;
	}
	
	public override int GetTooltip ( FloatingTooltipController tooltip )
	{
		int everythingIsFine = -1;
		everythingIsFine = GetTuCost();
		hC = this.GetHitChance();
		string hitDescription = this.GetHitString( hC );
		tooltip.text_TU.text = everythingIsFine.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_hit.text = hitDescription;
		// With full charges the special text describes the effect; otherwise the damage field
		// shows progress such as "3 / 10".
		if ( this.charges >= chargesNeeded )
		{
			tooltip.text_special.text = "Afflict all targets with Snowcrash for " + DurationTurns( this._duration ) + ". ";
			if ( this.PointsInvested() >= 2 )
			{
				tooltip.text_special.text = tooltip.text_special.text + "Targets suffer Charm, Confuse, Slow, or Stun each turn";
				if ( this.PointsInvested() >= 3 )
				{
					tooltip.text_special.text = tooltip.text_special.text + " and immediately attack each other.";
				}
				else
				{
					tooltip.text_special.text = tooltip.text_special.text + ".";
				}
			}
			else
			{
				tooltip.text_special.text = tooltip.text_special.text + "Targets suffer Charm, Confuse, Slow, or Stun on their turn. ";
			}
		}
		else
		{
			tooltip.text_damage.text = charges + " / " + chargesNeeded;
			tooltip.text_damage_header.text = "CHARGES";
			tooltip.text_special.text = "Insufficient charges to activate. Stun targets to add charges!";
		}
		tooltipCreated = tooltip;
		// Old targeting ellipses are cleared, and an ellipse is then drawn under every mob in the
		// mob array, because the ability targets them all.
		CombatTargetingScript.ClearElipseArray();
		UpdateMobSlots();
		Character[] mobs = null;
		mobs = CombatManagerScript.GetMobArray();
		Character m;
		int i = 0;
		int count = mobs.Length;
		for ( ; i < count; ++i )
		{
			m = mobs[i];
			CombatTargetingScript.CreateElipse( m , false );
		}
		if ( this.charges < chargesNeeded )
		{
			// Too few charges still builds the whole tooltip, then reports failure with the charge
			// message.
			AbilityFail( _useReqMetTextAlt );
		}
		return everythingIsFine;
	}
	
	public override IEnumerator Execute ()
	{
		DoChromaEffect();
		// Charges are spent before any hit roll, so a use that misses every mob still costs all
		// ten charges.
		charges = 0;
		PlaySound( @"event:/abilities/hacker/snowcrash" , _target );
		DoAttackParticle();
		DoChromaEffect();
		yield return new WaitForSeconds( 0.5f );
		DoScreenShake( 0.02f , 1f );
		Character[] mobs = null;
		Character c;
		mobs = CombatManagerScript.GetMobArray();
		int i = 0;
		int count = mobs.Length;
		for ( ; i < count; ++i )
		{
			c = mobs[i];
			if ( ((bool) c && c.GetIsAlive()) )
			{
				// Each living mob gets its own hit roll with the ability's hit modifier, and a
				// miss only plays the miss feedback.
				if ( CombatManagerScript.HitCheck( _caster , c , _hitMod ) == true )
				{
					c.DoFlinch();
					EFFECT_Snowcrash effect = c.gameObject.GetComponent<EFFECT_Snowcrash>();
					// Any Snowcrash effect already on the target is removed first, so a new use
					// restarts the duration instead of stacking a second copy.
					if ( (bool) effect )
					{
						effect.RemoveEffect();
					}
					effect = c.gameObject.AddComponent<EFFECT_Snowcrash>();
					effect.duration = _duration;
					effect.caster = _caster;
					effect.target = c;
					effect.reference = this;
					// At two points the effect fires once right away, and at three points a target
					// that is still alive and able to act also makes a chaos attack at once.
					if ( this.PointsInvested() >= 2 )
					{
						effect.ApplyImmediate();
						if ( ((this.PointsInvested() >= 3 && (bool)c) && c.GetIsAlive()) && c.CanAct() )
						{
							c.GetBattleAi().ChaosAttack();
						}
					}
					// The short pause happens only after a hit, so misses resolve without delay.
					yield return new WaitForSeconds( 0.1f );
				}
				else
				{
					DoAbility_Miss( c , 0 );
				}
			}
		}
		Complete( 1f );
	}
	
	public override void MissionStart ()
	{
		charges = 0;
	}
	
	public virtual void SnowcrashOn ( Character t )
	{
		Ability_Snowcrash self = this;
		if ( (bool) t )
		{
			// The integer overload excludes the upper bound, so r is 1 to 4 with equal odds for
			// charm, confuse, slow and stun.
			int r = UnityEngine.Random.Range( 1 , 5 );
			// A debug value above 4 matches no case, so the target receives nothing.
			if ( DEBUG_Always > 0 )
			{
				r = DEBUG_Always;
				Debug.Log( "DEBUG_Always set to: " + DEBUG_Always , gameObject );
			}
			switch (r)
			{
				case 1:
				{
					// Charm and confuse run as coroutines because they wait before applying, while
					// slow and stun apply at once.
					StartCoroutine( self.Apply_Charm(t) );
					break;
				}
				case 2:
				{
					StartCoroutine( self.Apply_Confuse(t) );
					break;
				}
				case 3:
				{
					self.Apply_Slow(t);
					break;
				}
				case 4:
				{
					self.Apply_Stun(t);
					break;
				}
			}
		}
	}
	
	private void Apply_Slow ( Character t )
	{
		EFFECT_ModTuCosts mod = t.gameObject.AddComponent<EFFECT_ModTuCosts>();
		mod.display_name = "Snowcrash Slow";
		// Applies slowAmount (50) through a TU-cost modifier, with the final argument passed as 1.
		mod.Init( t , _caster , slowAmount , 1 );
	}
	
	private void Apply_Stun ( Character t )
	{
		ApplyStun( t , _caster , stunAmount );
	}
	
	private IEnumerator Apply_Charm ( Character t )
	{
		bool isSuccess = false;
		// The roll runs from 1 to 100 and succeeds when it is at most the success chance, so a
		// chance of 70 succeeds on 70 of the 100 rolls.
		int roll = UnityEngine.Random.Range( 1 , 101 );
		int success = SuccessChance( t );
		// A success chance of zero skips the roll and shows IMMUNE instead of RESIST.
		if ( success > 0 )
		{
			if ( roll <= success )
			{
				isSuccess = true;
			}
			if ( isSuccess == true )
			{
				CreateCharmParticle( t , true );
				PlaySound( @"event:/abilities/hacker/root_hack" , @"hit" , 1f , t );
			}
			else
			{
				CreateCharmParticle( t , false );
				PlaySound( @"event:/abilities/hacker/root_hack" , @"hit" , 0f , t );
				CombatManagerScript.CreatePopUpMessageFloating( t , "RESIST" );
				ShowCombatLog( t , "resisted Charm!" );
			}
			if ( isSuccess == true )
			{
				// The charm is applied 0.9 seconds after the hit particle and sound play.
				yield return new WaitForSeconds( 0.9f );
				StartCoroutine( ApplyCharmEffect(t) );
			}
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating( t , "IMMUNE" );
			ShowCombatLog( t , "is immune to Charm!" );
		}
	}
	
	public virtual void CreateCharmParticle ( Character t , bool isHit )
	{
		GameObject spawned = ParticleManagerScript.CreateParticleByPath( "Prefabs/EFX/Effects/Abilities/Hacker/RootHack/Hacker_RootHack" , t , false );
		Component[] bones = null;
		// Searches every child transform for one named "Head"; if none is found, the particle
		// stays where the particle manager created it.
		bones = t.gameObject.GetComponentsInChildren( typeof(Transform) );
		Transform bone;
		GameObject headBone;
		int i = 0;
		int count = bones.Length;
		for ( ; i < count; ++i )
		{
			bone = (Transform) bones[i];
			if ( bone.name == "Head" )
			{
				headBone = bone.gameObject;
				spawned.transform.position = headBone.transform.position + new Vector3( 0f , 0f , -0.1f );
				break;
			}
		}
		spawned.GetComponent<HackerSpell>().isHit = isHit;
	}
	
	public override IEnumerator ApplyCharmEffect ( Character t )
	{
		GameObject myBone = null;
		// Raising the charm count makes this target harder to charm or confuse later through
		// SuccessChance.
		t.ModCharmCount( 1 );
		EFFECT_Confusion chd = t.gameObject.AddComponent<EFFECT_Confusion>();
		chd._break = _charmBreak;
		chd.display_name = "Snowcrash Charm";
		// Charm is built on the confusion effect, with the break value set and a different display
		// name.
		chd.Init( t , _caster , 1 , true );
		GameObject myParticle = ParticleManagerScript.CreateParticleByPath( "Prefabs/EFX/Effects/Abilities/Hacker/RootHack/Hacker_charmedEffect" , t , false );
		Component[] bones = null;
		bones = t.gameObject.GetComponentsInChildren( typeof(Transform) );
		Transform bone;
		int i = 0;
		int count = bones.Length;
		for ( ; i < count; ++i )
		{
			bone = (Transform) bones[i];
			if ( bone.name == "Head" )
			{
				myBone = bone.gameObject;
				myParticle.transform.parent = myBone.transform;
				myParticle.transform.localPosition = Vector3.zero;
				myParticle.transform.localScale = Vector3.one;
				break;
			}
		}
		// If no Head bone exists, myBone stays null and the particle is neither parented nor given
		// a bone to follow.
		myParticle.GetComponent<RootHackEffectController>().myFollowBone = myBone;
		yield return new WaitForSeconds( 0.1f );
		if ( (bool) t.SpeechBubble )
		{
			t.SpeechBubble.ShowIcon( @"Heart" , 1f );
		}
		// The particle is handed to the effect only after the 0.1 second wait.
		chd.spawnedParticle = myParticle;
	}
	
	private IEnumerator Apply_Confuse ( Character t )
	{
		bool isSuccess = false;
		int roll = UnityEngine.Random.Range( 1 , 101 );
		// Confuse uses the same success chance as charm but does not raise the charm count, so a
		// confuse never makes later attempts harder.
		int success = SuccessChance( t );
		if ( success > 0 )
		{
			if ( roll <= success )
			{
				isSuccess = true;
			}
			if ( isSuccess == true )
			{
				CreateConfuseParticle( t , true );
				PlaySound( @"event:/abilities/hacker/scramble" , @"hit" , 1f , t );
			}
			else
			{
				CreateConfuseParticle( t , false );
				PlaySound( @"event:/abilities/hacker/scramble" , @"hit" , 0f , t );
				CombatManagerScript.CreatePopUpMessageFloating( t , "RESIST" );
				ShowCombatLog( t , "resisted Confusion!" );
			}
			if ( isSuccess == true )
			{
				yield return new WaitForSeconds( 0.9f );
				ApplyConfuseEffect( t );
			}
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating( t , "IMMUNE" );
			ShowCombatLog( t , "is immune to Confusion!" );
		}
	}
	
	public virtual void CreateConfuseParticle ( Character t , bool isHit )
	{
		GameObject spawned = ParticleManagerScript.CreateParticleByPath( "Prefabs/EFX/Effects/Abilities/Hacker/Scramble/Hacker_Scramble" , t , false );
		Component[] bones = null;
		bones = t.gameObject.GetComponentsInChildren( typeof(Transform) );
		Transform bone;
		GameObject headBone;
		int i = 0;
		int count = bones.Length;
		for ( ; i < count; ++i )
		{
			bone = (Transform) bones[i];
			if ( bone.name == "Head" )
			{
				headBone = bone.gameObject;
				spawned.transform.position = headBone.transform.position + new Vector3( 0f , 0f , -0.1f );
				break;
			}
		}
		spawned.GetComponent<HackerSpell>().isHit = isHit;
	}
	
	public virtual void ApplyConfuseEffect ( Character t )
	{
		EFFECT_Confusion chd = t.gameObject.AddComponent<EFFECT_Confusion>();
		chd.display_name = "Snowcrash Confusion";
		// Unlike the charm path, no break value is set before Init.
		chd.Init( t , _caster , 1 , true );
	}
	
	private int SuccessChance ( Character t )
	{
		// Starts at 100 and subtracts elite and rare charm modifiers, then 30 per charm already
		// received, with a floor at 0; for example one earlier charm on a plain target gives 70,
		// and four give 100 - 120, which is clamped to 0, so the target is immune.
		int sc = 100;
		EFFECT_Elite elite = t.gameObject.GetComponent<EFFECT_Elite>();
		if ( (bool) elite )
		{
			sc -= elite._charmMod;
		}
		EFFECT_Rare rare = t.gameObject.GetComponent<EFFECT_Rare>();
		if ( (bool) rare )
		{
			sc -= rare._charmMod;
		}
		sc -= t.GetCharmCount() * _charmResist;
		if ( sc < 0 )
		{
			sc = 0;
		}
		return sc;
	}
	
	public override void DoAttackParticle ()
	{
		Game.PlayBattleCamAnim( @"BattleCam_Hacker_Snowcrash" );
		// The attack particle is created at the world origin with no rotation, not at any target.
		GameObject attackParticle = (GameObject) UnityEngine.Object.Instantiate( Resources.Load( "Prefabs/EFX/Effects/Abilities/Hacker/SnowCrash/Hacker_SnowCrash_Attack" ) , Vector3.zero , Quaternion.identity );
	}
}
