using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Registry of the Faction assets and keeper of the player's standing with them. The standing
/// itself (Reputation, Discovered, favor and the status flags) lives on each Faction, as
/// Faction.cs asks; this manager changes it, reads it out as FactionReputation objects and saves
/// it into FactionManagerData. It sits on the PlayerInfo object (a loaded save makes a fresh one
/// from Resources "Prefabs/LoadedFactionManager").
/// </summary>
[Serializable]
public class FactionManager : MonoBehaviour
{
	public List<Faction> Factions = new List<Faction>();

	// Discovered flags as the assets first came, so a restart can put them back.
	[NonSerialized] private static Dictionary<Faction, bool> defaultDiscovered = new Dictionary<Faction, bool>();

	public virtual void Awake()
	{
		// The newest manager wins: a loaded save replaces the one built before it.
		_instance = this;
		RememberDefaults();
	}

	private void RememberDefaults()
	{
		foreach (Faction f in Factions)
		{
			if (f && !defaultDiscovered.ContainsKey(f))
				defaultDiscovered[f] = f.Discovered;
		}
	}

	public static List<Faction> GetFactions()
	{
		FactionManager fm = GetInstance();
		if (!fm) return new List<Faction>();
		return fm.Factions;
	}

	public virtual Faction GetFactionByInternalName(string internalName)
	{
		foreach (Faction f in Factions)
		{
			if (f && f.Internal == internalName)
				return f;
		}
		return null;
	}

	/// <summary>
	/// Live factions the player has discovered.
	/// </summary>
	public virtual List<Faction> GetKnownFactions()
	{
		List<Faction> known = new List<Faction>();
		foreach (Faction f in Factions)
		{
			if (f && f.isLive && f.Discovered)
				known.Add(f);
		}
		return known;
	}

	/// <summary>
	/// The enemies of f that can be picked as a target now: live, discovered and allowed as a
	/// random target. A new list; the weights stay on the entries.
	/// </summary>
	public virtual List<Faction.EnemyFaction> GetEnemyFactions(Faction f)
	{
		List<Faction.EnemyFaction> enemies = new List<Faction.EnemyFaction>();
		if (!f) return enemies;
		foreach (Faction.EnemyFaction ef in f.EnemyFactions)
		{
			if (ef != null && ef.faction && ef.faction.isLive && ef.faction.Discovered && ef.faction.CanBeRandomTarget)
				enemies.Add(ef);
		}
		return enemies;
	}

	// ------------------------------------------------------------------ reputation

	/// <summary>
	/// A snapshot of the standing with f (a major faction is first recomputed from its
	/// sub-factions); null for no faction.
	/// </summary>
	public virtual FactionReputation GetFactionReputation(Faction f)
	{
		if (!f) return null;
		return new FactionReputation(f, f.Reputation);
	}

	public virtual List<FactionReputation> GetReputations()
	{
		List<FactionReputation> reps = new List<FactionReputation>();
		foreach (Faction f in GetKnownFactions())
			reps.Add(GetFactionReputation(f));
		return reps;
	}

	public virtual float GetReputation(Faction f)
	{
		FactionReputation rep = GetFactionReputation(f);
		return rep != null ? rep.Reputation : 0;
	}

	/// <summary>
	/// The standing's name, e.g. "Neutral" or "Hostile".
	/// </summary>
	public virtual string GetRepString(Faction f)
	{
		FactionReputation rep = GetFactionReputation(f);
		return rep != null ? rep.Category() : string.Empty;
	}

	public virtual void AdjustReputation(Faction f, int amount)
	{
		AdjustReputation(f, amount, true);
	}

	/// <summary>
	/// Without canBreakNeutral a change may not cross zero, as for favor in EventEffect_ModFavor:
	/// one that would cross it stops there, one that leads away from zero at zero does nothing.
	/// The result stays within the reputation range.
	/// </summary>
	public virtual void AdjustReputation(Faction f, int amount, bool canBreakNeutral)
	{
		if (!f) return;
		int current = f.Reputation;
		int result = current + amount;

		if (!canBreakNeutral)
		{
			if (amount < 0)
				result = current >= 0 ? Mathf.Max(result, 0) : result;
			else if (amount > 0)
				result = current <= 0 ? Mathf.Min(result, 0) : result;
		}

		SetReputation(f, result);
	}

	public virtual void SetReputation(Faction f, int reputation)
	{
		if (!f) return;
		f.Reputation = (int)Mathf.Clamp(reputation, FactionReputation.MinReputation, FactionReputation.MaxReputation);
		// A sub-faction's standing feeds its parent's.
		if (f.partOf) f.partOf.CalculcateSubFactionRep();
	}

	/// <summary>
	/// The standing of a new game: every faction back to its DefaultReputation with no status
	/// flags and no favor.
	/// </summary>
	public virtual void LoadDefaultReputations()
	{
		foreach (Faction f in Factions)
		{
			if (!f) continue;
			f.Reputation = f.DefaultReputation;
			f.ResetFlags();
			f.SetFavor(0);
		}
		foreach (Faction f in Factions)
		{
			if (f) f.CalculcateSubFactionRep();
		}
	}

	/// <summary>
	/// Puts every faction's Discovered flag back to what the asset had when first seen.
	/// </summary>
	public virtual void ResetDiscovered()
	{
		RememberDefaults();
		foreach (Faction f in Factions)
		{
			if (f) f.SetIsDiscovered(defaultDiscovered[f]);
		}
	}

	// ------------------------------------------------------------------ favor and operations

	public virtual void ResetOpStatus()
	{
		foreach (Faction f in Factions)
		{
			if (f) f.ResetOpStatus();
		}
	}

	public virtual void CheckFactionOperations()
	{
		foreach (Faction f in GetKnownFactions())
			f.CheckFactionOperations();
	}

	/// <summary>
	/// One turn of favor: a known faction that likes the player gains a point, one that dislikes
	/// the player loses one (AdjustFavor honours each faction's favor switches).
	/// </summary>
	public virtual void UpdateFavor()
	{
		foreach (Faction f in GetKnownFactions())
		{
			if (f.Reputation > 0) f.AdjustFavor(1);
			else if (f.Reputation < 0) f.AdjustFavor(-1);
		}
	}

	// ------------------------------------------------------------------ auction

	/// <summary>
	/// Known factions that trade at auction may bid on the item, more readily the better they like
	/// the player, three bids at most. A bid is credits, or fewer credits with reputation or favor;
	/// a bidder with a known enemy may ask the player to take a reputation loss with it. The menu
	/// shows the bids, or its no-bids prompt. The menu seeds Random from the item beforehand, so
	/// the same item draws the same bids.
	/// </summary>
	public virtual void GetAuctionOffersOn(InventoryItem item, Menu_Auction menu)
	{
		if (!item || !menu) return;

		int retail = ItemGenerator.GetInstance() ? ItemGenerator.GetInstance().GetRetailCostForItem(item.ItemLevel) : 0;
		float levelBonus = item.GenLevel * 0.05f;

		int bids = 0;
		foreach (Faction from in GetKnownFactions())
		{
			if (bids >= 3) break;
			if (!from.CanAuction) continue;

			int chance = Mathf.Clamp(50 + from.Reputation / 2, 10, 90);
			if (Random.Range(1, 101) > chance) continue;

			int credits = (int)(retail * (Random.Range(0.25f, 0.35f) + Random.Range(levelBonus, levelBonus * 1.2f)));
			int rep = 0;
			int favor = 0;
			switch (Random.Range(0, 3))
			{
				case 1:
					credits = (int)(credits * 0.6f);
					rep = Random.Range(1, 4);
					break;
				case 2:
					if (from.usesFavor)
					{
						credits = (int)(credits * 0.6f);
						favor = Random.Range(1, 3);
					}
					break;
			}
			if (credits < 1) credits = 1;

			Faction vs = null;
			int repLoss = 0;
			List<Faction.EnemyFaction> enemies = GetEnemyFactions(from);
			if (enemies.Count > 0 && Random.Range(0, 2) == 1)
			{
				vs = enemies[Random.Range(0, enemies.Count)].faction;
				repLoss = -Random.Range(1, 4);
			}

			menu.CreateOffer(from, vs, repLoss, credits, rep, favor, null);
			bids++;
		}

		if (bids > 0)
			menu.StartCoroutine(menu.BidsPlaced(bids));
		else
			menu.NoBidsPlaced();
	}

	// ------------------------------------------------------------------ saving

	public virtual object Serialize()
	{
		FactionManagerData data = new FactionManagerData();
		foreach (Faction f in Factions)
		{
			if (!f) continue;
			FactionSaveData fsd = new FactionSaveData();
			fsd.Internal = f.Internal;
			fsd.Reputation = f.Reputation;
			fsd.Discovered = f.Discovered;
			fsd.favor = f.favor;
			fsd.Deceitful = f.Deceitful;
			fsd.Hated = f.Hated;
			fsd.Betrayed = f.Betrayed;
			fsd.Trusted = f.Trusted;
			data.FacRep.Add(fsd);
		}
		return data;
	}

	/// <summary>
	/// Writes a saved standing onto fm's factions, matched by internal name; factions the save does
	/// not mention keep theirs. fm becomes the manager the game talks to.
	/// </summary>
	public static void LoadFrom(FactionManager fm, object dataObject)
	{
		if (!fm) return;
		_instance = fm;
		fm.RememberDefaults();

		FactionManagerData data = dataObject as FactionManagerData;
		if (data == null || data.FacRep == null) return;

		foreach (FactionSaveData fsd in data.FacRep)
		{
			if (fsd == null) continue;
			Faction f = fm.GetFactionByInternalName(fsd.Internal);
			if (!f) continue;
			f.Reputation = fsd.Reputation;
			f.Discovered = fsd.Discovered;
			f.favor = fsd.favor;
			f.Deceitful = fsd.Deceitful;
			f.Hated = fsd.Hated;
			f.Betrayed = fsd.Betrayed;
			f.Trusted = fsd.Trusted;
		}
	}

	[NonSerialized] public static FactionManager _instance;

	public static FactionManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = (FactionManager)Object.FindObjectOfType(typeof(FactionManager));
			if (_instance == null)
				Debug.LogError("FactionManager.GetInstance(): No FactionManager component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
		}
		return _instance;
	}
}
