/*
 * A mushroom blows itself up. It damages and stuns every player character, then deals damage to
 * itself equal to its own current hit points. SM_ShroomExplode runs the timed blast sequence,
 * which MA_Grow_Shroom sends on its third grow. SM_ScientistDied kills the shroom silently when
 * MA_ShroomKeeper passes that message to each mob.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MA_Explode_Red_Shroom : MobAbility_Combat
{
	private Character shroom;

	private int _tuPenalty;

	public override void SetStats()
	{
		_abilityName = "Explode";
		_cooldown = 0;
		_animString = "isExploding";
		_tuCost = 0;
		_dmgMod = 2f;
		NotSelectable = true;
	}

	/// <summary>
	/// The shroom's Character is looked up only if the blast sequence has not already cached it.
	/// </summary>
	public override void SM_ScientistDied()
	{
		if (!this.shroom)
		{
			this.shroom = this.gameObject.GetComponent<Character>();
		}
		// Dealing exactly the current hit points is meant to bring the shroom to zero.
		this.InflictDamage(this.shroom, this.shroom, this.shroom.hP_current, 0, false, false);
	}

	public override IEnumerator SM_ShroomExplode()
	{
		this.shroom = this.gameObject.GetComponent<Character>();
		this.mob = this.shroom;
		CreateMobAbilityMessage(this.shroom.GetName() + " explodes! ", 1f);
		yield return new WaitForSeconds(0.4f);
		this.DoAbilityAnimation();
		yield return new WaitForSeconds(1f);
		PlayerCharacter[] playerCharacterArray = (PlayerCharacter[])CombatManagerScript.GetPlayerArray();
		foreach (PlayerCharacter playerCharacter in playerCharacterArray)
		{
			// The roll is doubled by _dmgMod, so a roll of 10 deals 20 to each player.
			float damage = Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			this.InflictDamage(playerCharacter, this.shroom, damage, 0, false, false);
			ApplyEffect(playerCharacter);
		}
		// The shroom kills itself only after every player has been hit, and before the turn
		// completes.
		this.InflictDamage(this.shroom, this.shroom, this.shroom.hP_current, 0, false, false);
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(Complete(0.1f));
	}

	/// <summary>
	/// An existing stun is removed and a new one is added, so the penalty starts again at 100 TU
	/// rather than adding to the old stun.
	/// </summary>
	public override void ApplyEffect(Character target)
	{
		EFFECT_Stun stun = target.gameObject.GetComponent<EFFECT_Stun>();
		if (stun != null)
		{
			stun.RemoveEffect();
			stun = target.gameObject.AddComponent<EFFECT_Stun>();
		}
		else
		{
			stun = target.gameObject.AddComponent<EFFECT_Stun>();
		}
		stun.Init(target, this.shroom, this._tuPenalty);
	}

	public virtual void DoMeleeSwipeEffect()
	{
	}

	public MA_Explode_Red_Shroom()
	{
		this._tuPenalty = 100;
	}
}
