/*
 * A scientist attacks every player character in turn. SetStats marks the ability as not selectable
 * and calls FindLinks, which caches the first child named Mouth. Execute shows a message and the
 * animation, then walks the player array. For each player it rolls to hit and deals damage or
 * shows a miss popup, pausing after each one before ending the turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MA_Spew_InfectedScientist : MobAbility_Combat
{
	public string myShootEffect = "Prefabs/EFX/Effects/Enemies/BountyHunter/BountyHunter_Shot";

	public GameObject myShootBone;

	public string muzzleEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopShootFlash";

	public Vector3 shootTarget = new Vector3(0f, 0f, 0f);

	public override void SetStats()
	{
		_abilityName = "Spew";
		_cooldown = 0;
		_animString = "rangedAttack";
		_tuCost = 150;
		_dmgMod = 0.8f;
		NotSelectable = true;
		FindLinks();
	}

	public override void FindLinks()
	{
		Component[] componentsInChildren = null;
		componentsInChildren = this.GetComponentsInChildren(typeof(Transform));
		int i = 0;
		for (int length = componentsInChildren.Length; i < length; i++)
		{
			// The loop stops at the first match, so a later Mouth child is ignored.
			if (componentsInChildren[i].name == "Mouth")
			{
				this.myShootBone = componentsInChildren[i].gameObject;
				break;
			}
		}
	}

	public override IEnumerator Execute()
	{
		bool isHit = true;
		// The Character is fetched lazily, because HitCheck and InflictDamage need it as the
		// attacker.
		if (!this.mob)
		{
			this.mob = this.gameObject.GetComponent<Character>();
		}
		CreateMobAbilityMessage(this._caster.GetName() + " uses " + this._abilityName, 1f);
		yield return new WaitForSeconds(0.4f);
		this.DoAbilityAnimation();
		yield return new WaitForSeconds(1.1f);
		PlayerCharacter[] playerCharacterArray = (PlayerCharacter[])CombatManagerScript.GetPlayerArray();
		for (int i = 0; i < playerCharacterArray.Length; i++)
		{
			// Empty slots are skipped with no delay, so the attack's length depends on how many
			// players are present.
			if (playerCharacterArray[i] != null)
			{
				// target is overwritten for each player. After the loop it points to the last
				// player that is not null.
				this.target = playerCharacterArray[i];
				if (CombatManagerScript.HitCheck(this.mob, this.target, 0f) == isHit)
				{
					float damage = Random.Range(dmgMin, dmgMax);
					// No caster modifier is applied, so a roll of 10 becomes 8.
					damage *= _dmgMod;
					this.InflictDamage(this.target, this.mob, damage, _critChance, false, false);
				}
				else
				{
					CombatManagerScript.CreatePopUpMessageFloating(this.target, "MISS");
				}
				yield return new WaitForSeconds(0.2f);
			}
		}
		StartCoroutine(Complete(0.1f));
	}

	public virtual void BeginSpit()
	{
	}

	public virtual void EndSpit()
	{
	}
}
