/*
 * Confusion debuff component on a Character. Init flags the target as confused, and Start fills in
 * a default name and description, posts a message and spawns a battle-icon particle. Each
 * SM_EffectLateUpdate call counts one turn down. When the count reaches zero, RemoveEffect unflags
 * the target, announces the recovery and clears every other confusion component on the same
 * object, so stacked copies end together.
 */
using UnityEngine;
using System;

[Serializable]
public class EFFECT_MA_Confuse : Effect
{
	private bool cleared;

	private CombatManager cms;

	public EFFECT_MA_Confuse()
	{
	}

	/// <summary>
	/// The float argument is ignored; only dur feeds the turn countdown.
	/// </summary>
	public override void Init(Character tar, Character cas, float a, int dur)
	{
		this.target = (tar);
		this.caster = (cas);
		this.duration = (dur);
		this.target.SetIsConfused(true);
		this.cms = (CombatManager.GetInstance());
	}

	public override void Start()
	{
		// Hidden instances skip all presentation but still run base.Start.
		if (!this.isHidden)
		{
			this.isDebuff = (true);
			if (this.display_name == string.Empty)
			{
				this.display_name = ("Confused");
			}
			if (this.display_description == string.Empty)
			{
				this.display_description = (("Randomly attacking allies and enemies. " +
					 duration) + " turn duration. ");
			}
			if (this.cms != null && this.target != null && this.target.GetIsAlive())
			{
				this.cms.CreateMessage((this.target.GetName() +
					(" is confused!")), 1);
			}
			if (this.target != null)
			{
				this.StartCoroutine(this.SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Other/Generic_ConfuseEffectParticle_BattleIcon"), this.target._battleIconScript));
			}
		}
		base.Start();
	}

	/// <summary>
	/// Rewrites the description so the shown turn count follows the decremented duration.
	/// </summary>
	private void Refresh()
	{
		this.display_description = (("Randomly attacking allies and enemies. " +
			 duration) + " turn duration. ");
	}

	private void ClearConfuse()
	{
		EFFECT_MA_Confuse[] components;
		EFFECT_MA_Confuse effectMACfuse;
		if (this.target != null)
		{
			components = this.target.gameObject.GetComponents<EFFECT_MA_Confuse>();
			for (int i = 0; i < components.Length; i++)
			{
				effectMACfuse = components[i];
				if (effectMACfuse != null && effectMACfuse != this)
				{
					effectMACfuse.ClearEffect();
				}
			}
		}
	}

	public override void SM_EffectLateUpdate()
	{
		// Example: with duration 2, the first call refreshes the text to 1 turn and the second
		// call removes the effect.
		this.duration--;
		if (this.duration <= 0)
		{
			this.RemoveEffect();
		}
		else
		{
			this.Refresh();
		}
	}

	public override float EffectUpdate()
	{
		return 0f;
	}

	public override void ClearEffect()
	{
		if (this.target != null)
		{
			this.target.SetIsConfused(false);
		}
		// The copies cleared by ClearConfuse end here without a message or further clearing, so
		// clearing does not recurse back through RemoveEffect.
		UnityEngine.Object.Destroy(this);
	}

	public override void RemoveEffect()
	{
		if (this.target != null)
		{
			this.target.SetIsConfused(false);
			// A dead target is unflagged, but gets no message and its other confusion copies are
			// left in place.
			if (this.target.GetIsAlive())
			{
				if (this.cms != null)
				{
					this.cms.CreateMessage((this.target.GetName() +
						(" is no longer confused.")), 1);
				}
				this.ClearConfuse();
			}
		}
		UnityEngine.Object.Destroy(this);
	}
}
