/*
 * Holds a character's combo point count, capped at comboMax, and mirrors it on a floating holder
 * of point visuals. Init finds the bearer, spawns the holder prefab once under the battle box,
 * places it above the bearer's hit bone and records it. AddComboPoint and ConsumeComboPoint clamp
 * the count and redraw through UpdateComboPoints. Combat ending or removal destroys the point
 * visuals and every recorded holder, and a dying bearer with an improved nanite toxin hands its
 * points to that toxin to spread.
 */
using System;
using UnityScript.Lang;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class EFFECT_ComboPoint : Effect
{
	public int comboPoints;
	public int comboMax;
	public ComboPointHolderController comboPointHolder;
	public GameObject comboHolder;
	public ComboPointController[] comboArray;
	/// <summary>
	/// Every holder set up by Init is pushed here so that cleanup can destroy them all.
	/// </summary>
	public UnityScript.Lang.Array comboHolderArray;
	/// <summary>
	/// When set, ConsumeComboPoint leaves the count unchanged.
	/// </summary>
	public bool DEBUG_DoNotConsume;
	
	public EFFECT_ComboPoint()
	{
		comboMax = 5;
		comboHolderArray = new UnityScript.Lang.Array();
	}
	
	public virtual void PlayComboSound(int id)
	{
		if(id > 0)
		{
			// Counts above 5 reuse the fifth sound; zero or less plays nothing.
			id = Mathf.Clamp(id, 1, 5);
			PlaySound("event:/combat/enemy/combo_point_added_" + id, target);
		}
	}
	
	public override void Start()
	{
		isHidden = true;
		base.Start();
	}
	
	public override void OnEnable()
	{
		base.OnEnable();
		if(comboHolder) comboHolder.SetActive(true);
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		if(comboHolder) comboHolder.SetActive(false);
	}
	
	/// <summary>
	/// Sets the caster first, then runs the parameterless Init, which takes the component's own
	/// GameObject as target.
	/// </summary>
	public virtual void Init(Character c)
	{
		caster = c;
		Init();
	}
	
	public override void Init()
	{
		target = gameObject.GetComponent<Character>();
		if(!target) return;
		// A dead bearer gets no holder; the effect removes itself instead.
		if(target && !target.GetIsAlive()) RemoveEffect();
		else
		{
			if(!comboHolder) comboHolder = Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Ninja/ComboPoint/ComboPointHolder"), transform.position, Quaternion.identity) as GameObject;
			if(comboHolder)
			{
				comboHolder.transform.parent = CombatManager.GetInstance().BattleBox.transform;
				comboPointHolder = comboHolder.GetComponent<ComboPointHolderController>();
				if(comboPointHolder)
				{
					comboArray = comboPointHolder.comboArray;
					comboHolder.transform.position = target.myHitFx.transform.position;
					// The holder starts at the hit bone and is raised by the target's
					// comboPointOffset; the follower gets the same bone and offset so it keeps
					// that height.
					float raisedY = comboHolder.transform.position.y + target.comboPointOffset;
					Vector3 holderPosition = comboHolder.transform.position;
					holderPosition.y = raisedY;
					comboHolder.transform.position = holderPosition;
					comboPointHolder.FollowBone = target.myHitFx;
					comboPointHolder.offset = target.comboPointOffset;
					
					comboHolderArray.Push(comboPointHolder);
				}
			}
		}
	}
	
	public virtual int GetComboPointsOnTarget(Character t, Character c)
	{
		return GetComboPointsOnTarget(t);
	}
	
	/// <summary>
	/// Points belong to this effect's bearer, so any non-null character gets the same count; the
	/// caster argument of the overload above is ignored.
	/// </summary>
	public virtual int GetComboPointsOnTarget(Character target)
	{
		if(target) return comboPoints;
		return 0;
	}
	
	public virtual void AddComboPoint(int amount)
	{
		comboPoints += amount;
		// Example: 4 points plus 3 with comboMax 5 gives 5.
		if(comboPoints > comboMax) comboPoints = comboMax;
		
		UpdateComboPoints();
	}
	
	public virtual void ConsumeComboPoint(int amount)
	{
		if(DEBUG_DoNotConsume) return;
		
		comboPoints -= amount;
		if(comboPoints < 0) comboPoints = 0;
		
		UpdateComboPoints();
	}
	
	public virtual void UpdateComboPoints()
	{
		if(this && comboArray != null)
		{
			// Slots 1 to 5 map to array indices 0 to 4; slots up to the count are activated and
			// the rest deactivated, so 2 points lights the first two.
			for(int i = 1; i <= 5; i++)
			{
				if(i <= comboPoints)
				{
					if(comboArray[i-1]) comboArray[i-1].Activate(this);
				}
				else
				{
					if(comboArray[i-1]) comboArray[i-1].Deactivate();
				}
			}
		}
	}
	
	/// <summary>
	/// Points are spread only when the bearer also carries an improved toxin; the toxin itself
	/// checks that the bearer is dead.
	/// </summary>
	public override void TargetDied(Character t)
	{
		if(comboPoints > 0)
		{
			EFFECT_NaniteToxin toxin = gameObject.GetComponent<EFFECT_NaniteToxin>();
			if(toxin && toxin.improved)
				toxin.SpreadPoints(comboPoints);
		}
	}
	
	public override void SM_CombatOver()
	{
		if(this)
		{
			if(comboArray != null)
			{
				foreach(ComboPointController point in comboArray)
				{
					if(point != null) Destroy(point.gameObject);
				}
			}
			if(comboHolderArray != null)
			{
				foreach(object o in comboHolderArray)
				{
					if(o != null)
					{
						ComboPointHolderController cp = o as ComboPointHolderController;
						if(cp)
						{
							Destroy(cp.gameObject);
						}
					}
				}
			}
		}
	}
	
	public virtual void Reveal()
	{
		foreach(ComboPointController point in comboArray)
		{
			if(point != null) point.gameObject.SetActive(true);
		}
	}
	
	public virtual void Hide()
	{
		foreach(ComboPointController point in comboArray)
		{
			if(point != null) point.gameObject.SetActive(false);
		}
	}
	
	public override void RemoveEffect()
	{
		// Visual cleanup runs before Destroy so no holder outlives the effect.
		SM_CombatOver();
		Destroy(this);
	}
}
