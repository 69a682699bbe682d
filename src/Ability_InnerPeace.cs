/*
 * Inner Peace is a passive ability. Its per-level numbers live in this class, and UpdatePassive
 * copies them into a PASSIVE_InnerPeace component on the owner's GameObject. Init and
 * SetLeveledStats both end by calling UpdatePassive, so _owner must be assigned before they run,
 * or no component is found or added. Peace and Lifesave play the sound, camera and particle
 * effects. From two points upward, Peace also gives regeneration to the lowest-health wounded
 * ally. The three text methods build tooltip strings from the current stats, with colour tags
 * around the numbers.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class Ability_InnerPeace : Ability
{
	/// <summary>
	/// Cached component: UpdatePassive finds or adds it on the first call, and later calls reuse
	/// it.
	/// </summary>
	private PASSIVE_InnerPeace _passiveEffect;
	float heal = 0.15f;
	int regen = 15;
	int limit = 2;
	/// <summary>
	/// SetLeveledStats never changes deathHeal or deathEnergy, so they stay 0.2 and 30 at every
	/// level.
	/// </summary>
	float deathHeal = 0.2f;
	int deathEnergy = 30;
	public GameObject p_peace;
	public GameObject p_lifesave;
	public float allyHeal;

	int activationLevel = 20;

	public override void Init ()
	{
		_name = "Inner Peace";
		IsPassive = true;

		// Applying the stats here also syncs the passive component, because SetLeveledStats ends
		// with UpdatePassive.
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats (int points)
	{
		// Cases 0 and 1 set the same values. Any other count hits default and keeps the current
		// fields, but UpdatePassive still pushes them. For example, 2 points gives a 7% heal, 25
		// regen, 2 uses and activation below 15.
		switch(points)
		{
		case 0:
			heal = 0.05f;
			regen = 20;
			limit = 1;
			allyHeal = 0.03f;
			activationLevel = 10;
			break;
		case 1:
			heal = 0.05f;
			regen = 20;
			limit = 1;
			allyHeal = 0.03f;
			activationLevel = 10;
			break;
		case 2:
			heal = 0.07f;
			regen = 25;
			limit = 2;
			allyHeal = 0.03f;
			activationLevel = 15;
			break;
		case 3:
			heal = 0.10f;
			regen = 30;
			limit = 3;
			allyHeal = 0.05f;
			activationLevel = 20;
			break;
		default:
			break;
		}

		UpdatePassive();
	}

	public override void UpdatePassive ()
	{
		// When _owner is null this only logs, then sets fields on _passiveEffect only if it was
		// set before.
		if(_owner == null)
			Debug.LogError("Owner is null!");
		else
		{
			if(_passiveEffect == null)
			{
				// An existing component is reused before one is added, so calling this again does
				// not stack duplicates.
				_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_InnerPeace>();
				if(_passiveEffect == null)
					_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_InnerPeace>();
			}
		}

		if(_passiveEffect == null)
			return;

		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect.heal = heal;
		_passiveEffect.regen = regen;
		_passiveEffect.limit = limit;
		_passiveEffect.activationLevel = activationLevel;
		_passiveEffect.reference = this;

		// Below 3 points the death-save fields are never written, so the component keeps whatever
		// values it already holds.
		if(PointsInvested() >= 3)
		{
			_passiveEffect.deathHeal = deathHeal;
			_passiveEffect.deathEnergy = deathEnergy;
		}
	}

	public virtual void Peace ()
	{
		PlaySound("event:/abilities/force_psyker/inner_peace");

		GameObject.Instantiate(p_peace, new Vector3(0, 0.5f, 2), Quaternion.identity);

		if(PointsInvested() >= 2)
			HealAlly();
	}

	void HealAlly()
	{
		Character[] roster = CombatManager.GetInstance().GetPlayerArray();
		Character target = null;

		// Picks the living player with the lowest current health among those below max health. On
		// a tie the earlier entry stays. For example, 40 hp then 25 hp selects the 25 hp player.
		foreach(Character player in roster)
		{
			if(player && player.GetIsAlive() && player.GetHealth() < player.GetMaxHealth())
			{
				if(!target)
					target = player;
				else if(player.GetHealth() < target.GetHealth())
					target = player;
			}
		}
		// The player-and-NPC roster is searched only when no wounded living player was found.
		if(!target)
		{
			roster = CombatManager.GetInstance().GetPlayerAndNpcArray();
			foreach(Character player in roster)
			{
				if(player && player.GetIsAlive() && player.GetHealth() < player.GetMaxHealth())
				{
					if(!target)
					{
						target = player;
						Debug.Log("+NPC : INITIAL lowest health character set to " + target.GetName() + " with " + target.GetHealth() + " hp");
					}
					else if(player.GetHealth() < target.GetHealth())
					{
						target = player;
						Debug.Log("+NPC : LOWER " + target.GetName() + " with " + target.GetHealth() + " hp");
					}
				}
			}
		}

		// Nobody wounded means no regeneration is applied. allyHeal is a fraction, for example
		// 0.05 for 5%.
		if(target)
			ApplyRegen(target, _caster, allyHeal);
	}

	public virtual void Lifesave(Character c)
	{
		Peace();

		if(p_lifesave)
			GameObject.Instantiate(p_lifesave, new Vector3(0, 0.5f, 2), Quaternion.identity);

		Game.PlayBattleCamAnim("BattleCam_Hacker_ExMachina");

		// _caster is replaced by c only when c exists and is alive, before the shout.
		if(c && c.GetIsAlive())
		{
			_caster = c;
			DoShout ();
		}
	}

	public override string GetDescriptiveText ()
	{
		string text = string.Empty;

		// Fractions are shown as rounded percentages, so a heal of 0.07 prints as 7%.
		text += "If your " + forceWord + " drops below " + lC + activationLevel + lCe + ", ";
		text += "heal for " + lC + Mathf.Round(heal * 100) + "%" + lCe + " of your health ";

		// At two points an ally clause is appended after regen, so the joining word changes from
		// "and" to a comma.
		if(PointsInvested() < 2)
			text += "and ";
		else
			text += ", ";

		text += "generate " + lC + regen + lCe + " "+forceWord+"";

		if(PointsInvested() >= 2)
			text += ", and grant your ally with the lowest health " + regenWord + ", healing at the start of their turn for "+lC+Mathf.Round(allyHeal*100)+"%"+lCe+" of their max health";

		text += ".\n\n" + _name + " can activate " + lC + limit + lCe;

		// Chooses "time" or "times" to match the limit.
		if(limit == 1)
			text += " time per combat.";
		else
			text += " times per combat.";

		if(PointsInvested() >= 3)
			text += "\n\nOnce per combat, if struck by a killing blow, heal " + lC + Mathf.Round(deathHeal*100) + "%" + lCe + " of your health and gain " + lC + deathEnergy + lCe + " " + forceWord + ". ";

		return text;
	}
	
	public override string GetMenuText ()
	{
		string text = GetDescriptiveText();

		// The upgrade previews are appended when the points are below the stated threshold.
		if(PointsInvested() < 1)
			text += "\n" +_rankTwoTextPreview+ lG + "On activation, grant your ally with the lowest health Regeneration, healing at the start of their turn for " + Mathf.Round(allyHeal * 100) + "% of their max health." + lCe;

		if(PointsInvested() < 2)
		{
			text += "\n" +_rankThreeTextPreview+ lG + "Once per combat, if struck by a killing blow, ";
			text += "heal " + Mathf.Round(deathHeal*100) + "% of your health and gain " + deathEnergy + " Force Energy. " + lCe;
		}
		return text;
	}

	public override string GetMenuText_NextLevel ()
	{
		string text = string.Empty;
		
		text += "If your " + forceWord + " drops below " + lC + activationLevel + lCe + ", ";
		text += "heal for " + lC + Mathf.Round(heal * 100) + "%" + lCe + " of health and ";
		text += "generate " + lC + regen + lCe + " "+forceWord+". ";
		text += _name + " can activate " + lC + limit + lCe + " times per combat.";
		
		// Only the next rank's text is added, matched on the exact point count.
		if(PointsInvested() == 1)
			text += "\n" +_rankTwoText+ lC + "On activation, grant your ally with the lowest health Regeneration, healing at the start of their turn for " + Mathf.Round(allyHeal * 100) + "% of their max health." + lCe;
		
		if(PointsInvested() == 2)
		{
			text += "\n" +_rankThreeText+ lC + "Once per combat, if struck by a killing blow, ";
			text += "heal " + Mathf.Round(deathHeal*100) + "% of your health and gain " + deathEnergy + " Force Energy. " + lCe;
		}

		return text;
	}
}
