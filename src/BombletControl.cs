/*
 * Keeps the scene's single bomb manager, found once through FindObjectOfType and then cached.
 * Bombs join through RegisterBomblet, which queues them with a random timer. EffectUpdate and the
 * trigger effects call BombUpdate, which ticks the live bombs and then moves the queue into the
 * main list. A bomb that reaches zero calls BombExplode, which gathers living mobs within
 * bombDmgRange, explodes the bomb and has the Ability attack each mob.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BombletControl : Effect 
{
	public int bombMin = 3;
	public int bombMax = 5;
	public float bombDmg = 0.25f;
	public float bombRange;
	public float bombDmgRange;

	public List<Bomblet> bombas = new List<Bomblet>();

	/// <summary>
	/// Staging list that keeps bombas unchanged while BombUpdate's foreach runs over it, because
	/// List throws if it is changed during enumeration.
	/// </summary>
	private List<Bomblet> bombasToAdd = new List<Bomblet>();

	public Ability reference;

	public CombatManager cms;
	
	private float bombUpdateDelay = 0.1f;
	
	private bool init;
	
	public bool DEBUG_BombUpdate = false;

    [System.NonSerialized]
    static private BombletControl _instance;

	public override void Start ()
	{
		cms = CombatManager.GetInstance();
		GetInstance();
	}

	public virtual void DestroyAllBombs ()
	{
		foreach (Bomblet item in bombas)
		{
			if (item != null)
			{
				item.SelfDestruct();
			}
		}
		CleanList();
	}

	public virtual void CleanList ()
	{
		// Runs backwards so that RemoveAt does not shift entries that have not been visited yet.
		for (var ui = bombas.Count-1; ui >= 0; ui--)
		{
			if (bombas[ui].GetPopped())
			{
				Destroy(bombas[ui].gameObject);
				bombas.RemoveAt(ui);
			}
		}
	}
	
	public override float EffectUpdate ()
	{
		TriggerCheck();
		BombUpdate(1);
		return bombUpdateDelay;
	}

	/// <summary>
	/// Adds one hidden EFFECT_BombletTrigger to each living valid target other than the caster, and
	/// skips targets that already have one.
	/// </summary>
	void TriggerCheck ()
	{
		Character[] ui = cms.GetAllValidTargets();
		for (var c = 0; c < ui.Length; c++)
		{
			if (ui[c] && ui[c] != caster && ui[c].GetIsAlive() == true)
			{
				EFFECT_BombletTrigger p = ui[c].gameObject.GetComponent(typeof(EFFECT_BombletTrigger)) as EFFECT_BombletTrigger;
				if (p == null)
				{
					p = ui[c].gameObject.AddComponent(typeof(EFFECT_BombletTrigger)) as EFFECT_BombletTrigger;
					p.caster = caster;
					p.target = ui[c];
					p.bombUpdateDelay = bombUpdateDelay;
					p.reference = this;
				}
			}
		}
	}

	public virtual void BombUpdate (int a)
	{
		foreach (Bomblet item in bombas)
		{
			if (item)
			{
				item.BombaUpdate(a);
			}
		}
		// Queued bombs join after the tick, so a bomb registered before this call is not ticked on
		// this pass.
		CheckForNewBombs();
	}

	public virtual void CheckForNewBombs ()
	{
		foreach (Bomblet item in bombasToAdd)
		{
			if (item)
			{
				bombas.Add(item);
			}
		}
		bombasToAdd = new List<Bomblet>();
	}

	public virtual bool HasBombs ()
	{
		if (bombas != null)
		{
			foreach (Bomblet item in bombas)
			{
				if (item)
				{
					return true;
				}
			}
		}
		// Queued bombs count too, so a freshly registered bomb keeps the trigger effects ticking.
		return ((bombasToAdd.Count <= 0) ? false : true);
	}

	public virtual List<Bomblet> GetBombs ()
	{
		return bombas;
	}

	public virtual int GetBombCount ()
	{
		if (bombas != null)
		{
			var count = 0;
			foreach (Bomblet item in bombas)
			{
				if (item)
					count++;
			}
			return count;
		}
		else
			return 0;
	}

	public virtual void RegisterBomblet (Bomblet b)
	{
		if (b)
		{
			bombasToAdd.Add(b);
			b.bombaBoss = this;
			// The int version of Random.Range excludes its upper bound, so the +1 makes bombMax
			// reachable: 3 and 5 give 3, 4 or 5 ticks.
			b.bombaTimer = UnityEngine.Random.Range(bombMin, bombMax+1);
			// The first registration fetches the CombatManager and places the trigger effects at
			// once.
			if (!init)
			{
				if (!cms)
					cms = CombatManager.GetInstance();
				init = true;
				TriggerCheck();
			}
		}
	}

	public override void RemoveEffect ()
	{

	}

	public virtual void BombExplode (Bomblet b, float dmg)
	{
		var shouldDo = true;
		if (b)
		{
			if (!cms)
				cms = CombatManager.GetInstance();
			var targs = cms.GetMobArray();
			var close = new List<Character>();
			var theDis = 0f;
			for (var uj = 0; uj < targs.Length; uj++)
			{
				if (targs[uj] && (targs[uj].GetIsAlive() == shouldDo))
				{
					// Targets are collected before Explode and SelfDestruct, measured from the
					// bomb's current position.
					theDis = Vector3.Distance(b.gameObject.transform.position, targs[uj].transform.position);
					if (theDis <= bombDmgRange)
						close.Add(targs[uj]);
				}
			}
			b.Explode();
			if (reference)
				reference.PlaySound("event:/abilities/soldier/betty_xpl", "final", 1f);
			foreach (Character item in close)
			{
				// Checked again so that a target that died after collection is skipped.
				if (item && (item.GetIsAlive() == shouldDo) && reference)
				{
					reference.DoBombletAttack(dmg, caster, item, b);
				}
			}
			b.SelfDestruct();
		}
	}

    static public BombletControl GetInstance()
    {
        if (_instance == null)
            _instance = (BombletControl)FindObjectOfType(typeof(BombletControl));
        return _instance;
    }
}
