/*
 * Stacking debuff that turns into a syndrome. Each positive AddStackCount checks whether the stack
 * count has reached triggerSyndromeAtStackCount. If it has, one randomly chosen syndrome name goes
 * to SyndromeManager and the component destroys itself. Start rebuilds the name with the current
 * stack numeral, so it is rerun after each stack change and on every EffectUpdate. Without a
 * reference ability, the component destroys itself on Start.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class EFFECT_Mutagen : Effect
{
	public MobAbility_Combat reference;

	public int triggerSyndromeAtStackCount;

	public List<string> syndromes;

	private SyndromeManager SM;

	public EFFECT_Mutagen()
	{
		// By default the fifth stack triggers a syndrome.
		this.triggerSyndromeAtStackCount = (5);
		this.syndromes = new List<string>();
	}

	public override void Init(Character t, Character c)
	{
		this.target = (t);
		this.caster = (c);
	}

	public override void Start()
	{
		if (this.reference == null)
		{
			UnityEngine.Object.Destroy(this);
		}
		else
		{
			this.isDebuff = (true);
			if (this.target == null)
			{
				this.target = (this.gameObject.GetComponent<Character>());
			}
			this.display_name = (("Unstable Mutagen ") +
				 TextFormatter.IntToNumeral(this.GetStackCount()));
			if (this.display_description == string.Empty)
			{
				this.display_description = ("You're not sure what this stuff is, but it smells terrible... Better clean it off quick!");
			}
			if (this.internal_name == string.Empty)
			{
				this.internal_name = ("UNSTABLE_MUTAGEN");
			}
			if (this.SM == null)
			{
				this.SM = (SyndromeManager.GetInstance());
			}
			base.Start();
		}
	}

	public override void AddStackCount(int i)
	{
		base.AddStackCount(i);
		if (i > 0 && this.target != null && this.target.GetIsAlive() && this.GetStackCount() >= this.triggerSyndromeAtStackCount && this.syndromes.Count > 0 && this.SM != null)
		{
			// Integer Random.Range excludes the upper bound, so any index from 0 to Count-1 can be
			// picked.
			int index = (UnityEngine.Random.Range(0, this.syndromes.Count));
			this.SM.ApplySyndrome(this.syndromes[index], this.target);
			UnityEngine.Debug.Log((("Mutagen applies syndrome " + 
				index + "") +
				 " to " + this.target.GetName() + "") +
				 ("!"));
			this.RemoveEffect();
		}
		else
		{
			// Below the threshold, or on a negative change, Start refreshes the numeral. A count
			// of zero or less then removes the effect.
			this.Start();
			if (this.GetStackCount() <= 0)
			{
				this.RemoveEffect();
			}
		}
	}

	public override float EffectUpdate()
	{
		if (this.target == null)
		{
			// Recovers the target from the same GameObject when Init was not called.
			this.target = (this.gameObject.GetComponent<Character>());
		}
		if (this.target == null)
		{
			this.RemoveEffect();
			return 0f;
		}
		if (!this.target.GetIsAlive())
		{
			this.RemoveEffect();
			return 0f;
		}
		this.Start();
		return 0f;
	}

	public override void RemoveEffect()
	{
		UnityEngine.Object.Destroy(this);
	}
}
