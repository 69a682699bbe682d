/*
 * A mushroom grows larger on each turn. The Execute coroutine counts its uses. On the first two it
 * plays a message and an animation, then calls TriggerGrow. TriggerGrow sets a start scale and a
 * target scale, and Update lerps between them each frame. On the third use it sends
 * SM_ShroomExplode instead, and that handler ends the turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MA_Grow_Shroom : MobAbility_Combat
{
	private int growCount;

	private Vector3 targetSize = new Vector3(0.05f, 0.05f, 0.05f);

	private Vector3 growAmount = new Vector3(0.05f, 0.05f, 0.05f);

	private bool isGrowing;

	private float lerp;

	private Vector3 capSize = new Vector3(0.05f, 0.05f, 0.05f);

	private float growSpeedBoost = 4f;

	private bool captured;

	public override void SetStats()
	{
		_abilityName = "Grow";
		_cooldown = 0;
		_animString = "castAttack";
		_tuCost = 150;
	}

	/// <summary>
	/// growSpeedBoost of 4 makes lerp reach 1 after about a quarter second of frame time, then the
	/// scale snaps exactly to the target.
	/// </summary>
	public override void Update()
	{
		if (this.isGrowing == true)
		{
			this.lerp += Time.deltaTime * this.growSpeedBoost;
			this.gameObject.transform.localScale = Vector3.Lerp(this.capSize, this.targetSize, this.lerp);
			if (this.lerp >= 1f)
			{
				this.gameObject.transform.localScale = this.targetSize;
				this.lerp = 0f;
				this.isGrowing = false;
			}
		}
	}

	public override IEnumerator Execute()
	{
		// Mirroring is worked out once. A shroom whose parent sits at positive x gets negative x
		// scales, so it stays flipped while growing.
		if (!this.captured)
		{
			this.captured = true;
			if (this.transform.parent.transform.localPosition.x > 0f)
			{
				this.targetSize.x = this.targetSize.x * -1f;
				this.growAmount.x = this.growAmount.x * -1f;
				this.capSize.x = this.capSize.x * -1f;
				Vector3 startScale = this.gameObject.transform.localScale;
				startScale.x = -Mathf.Abs(startScale.x);
				this.gameObject.transform.localScale = startScale;
			}
		}
		this.growCount++;
		// Only the third call explodes. Complete is not started on this path, because the explode
		// handler starts it.
		if (this.growCount == 3)
		{
			this.gameObject.SendMessage("SM_ShroomExplode", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			CreateMobAbilityMessage(this._caster.GetName() + " grows larger... ", 1f);
			yield return new WaitForSeconds(0.4f);
			this.DoAbilityAnimation();
			yield return new WaitForSeconds(1f);
			this.TriggerGrow();
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(Complete(0.1f));
		}
	}

	/// <summary>
	/// Growth is added to the current scale, not the starting one. For example, 0.05 plus 0.05
	/// gives a target of 0.10, and the next grow from 0.10 gives 0.15.
	/// </summary>
	private void TriggerGrow()
	{
		this.capSize = this.gameObject.transform.localScale;
		this.targetSize = this.growAmount + this.capSize;
		this.lerp = 0f;
		this.isGrowing = true;
	}

	public virtual void DoMeleeSwipeEffect()
	{
	}
}
