/*
 * FactionReputationData is the flat save form of a FactionReputation, naming the faction by its
 * Internal string instead of holding a reference. Serialize, Deserialize and LoadFrom convert
 * between the two forms. FactionReputation pairs a faction with an integer reputation and status
 * flags, and maps the value to one of nine bands and to a red-white-green color. ReputationPackage
 * gathers changes, one per faction when added through AddChange, and ApplyChanges passes each one
 * to FactionManager.AdjustReputation.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FactionReputationData
{
	public string Internal;
	public int Reputation;
	public bool Discovered;
	public bool Trusted;
	public bool Betrayed;
	public bool Hated;
	public bool Deceitful;
}

[System.Serializable]
public class FactionReputation
{
	public Faction faction;
	public int Reputation;

	[System.NonSerialized]
	public static float MinReputation = -100;
	[System.NonSerialized]
	public static float MaxReputation = 100;
	public bool Discovered;
	public bool Trusted;
	public bool Betrayed;
	public bool Hated;
	public bool Deceitful;

	[System.Serializable]
	public enum RepCategory { Wanted, Hated, Hostile, Suspicious, Neutral, Valued, Respected, Trusted, Allied }
	public RepCategory Rep;

	public FactionReputation () { }
	/// <summary>
	/// Whichever branch supplies the value, the status flags are always copied from the faction
	/// passed in.
	/// </summary>
	public FactionReputation (Faction fact, float rep)
	{
		faction = fact;
		// If it's a primary faction, go ahead and pull the rep from the faction itself.
		if (faction && faction.isMajor && faction.isLive && faction.Discovered) {
			
			// Recalc any dynamic rep changes from subfaction.
			faction.CalculcateSubFactionRep ();
			
			rep = faction.Reputation;
		}
		// The cast truncates toward zero, so 12.9 becomes 12 and -12.9 becomes -12.
		Reputation = (int)rep;
		
		Discovered = fact.Discovered;
		Trusted = fact.Trusted;
		Betrayed = fact.Betrayed;
		Hated = fact.Hated;
		Deceitful = fact.Deceitful;
	}

	/// <summary>
	/// Lower edges are strict and upper edges inclusive: below -75 Wanted, -75 to -51 Hated, -50 to
	/// -26 Hostile, -25 to -11 Suspicious, -10 to 10 Neutral, 11 to 25 Valued, 26 to 50 Respected,
	/// 51 to 75 Trusted, above 75 Allied. This also sets Rep, so Rep is only current after this
	/// method is called.
	/// </summary>
	public virtual string Category ()
	{
		string cat = "Neutral";
		Rep = RepCategory.Neutral;
		if (Reputation < -75) {
			cat = "Wanted";
			Rep = RepCategory.Wanted;
		} else if (Reputation < -50) {
			cat = "Hated";
			Rep = RepCategory.Hated;
		} else if (Reputation < -25) {
			cat = "Hostile";
			Rep = RepCategory.Hostile;
		} else if (Reputation < -10) {
			cat = "Suspicious";
			Rep = RepCategory.Suspicious;
		} else if (Reputation <= 10) {
			cat = "Neutral";
			Rep = RepCategory.Neutral;
		} else if (Reputation <= 25) {
			cat = "Valued";
			Rep = RepCategory.Valued;
		} else if (Reputation <= 50) {
			cat = "Respected";
			Rep = RepCategory.Respected;
		} else if (Reputation <= 75) {
			cat = "Trusted";
			Rep = RepCategory.Trusted;
		} else {
			cat = "Allied";
			Rep = RepCategory.Allied;
		}

		return cat;
	}

	public virtual Color GetColor ()
	{

		Gradient gradient = new Gradient ();

		// Blend color from red at 0% to white at 50% to green at 100%
		GradientColorKey[] colorKey;
		colorKey = new GradientColorKey[3];
		colorKey [0].color = Color.red;
		colorKey [0].time = 0.0f;
		colorKey [1].color = Color.white;
		colorKey [1].time = 0.5f;
		colorKey [2].color = Color.green;
		colorKey [2].time = 1.0f;

		// Keep alpha fully opaque from 0% to 100%
		GradientAlphaKey[] alphaKey;
		alphaKey = new GradientAlphaKey[2];
		alphaKey [0].alpha = 1.0f;
		alphaKey [0].time = 0.0f;
		alphaKey [1].alpha = 1.0f;
		alphaKey [1].time = 1.0f;

		gradient.SetKeys (colorKey, alphaKey);

		// This maps -100..100 onto 0..1. Reputation 0 gives 100/200 = 0.5 (white), -100 gives 0
		// (red), and 50 gives 0.75, halfway from white to green.
		float step = (Mathf.Abs (MinReputation) + Reputation) / (Mathf.Abs (MinReputation) + MaxReputation);

		return gradient.Evaluate (step);
	}

	public virtual object Serialize ()
	{
		FactionReputationData dataObj = new FactionReputationData ();
		dataObj.Internal = faction.Internal;
		dataObj.Reputation = Reputation;
		dataObj.Discovered = Discovered;
		dataObj.Trusted = Trusted;
		dataObj.Betrayed = Betrayed;
		dataObj.Hated = Hated;
		dataObj.Deceitful = Deceitful;
		
		return dataObj;
	}

	public virtual void Deserialize (object dataObject)
	{
		// The argument must be a FactionReputationData; the as cast yields null for any other
		// type.
		FactionReputationData data = dataObject as FactionReputationData;

		faction = Faction.GetFaction(data.Internal);
		Reputation = data.Reputation;
		Discovered = data.Discovered;
		Trusted = data.Trusted;
		Betrayed = data.Betrayed;
		Hated = data.Hated;
		Deceitful = data.Deceitful;

	}

	public static FactionReputation LoadFrom (object dataObject)
	{
		// The empty constructor is used, so no subfaction recalculation or flag copying happens;
		// every value comes from the saved data.
		FactionReputation reputation = new FactionReputation ();
		reputation.Deserialize (dataObject);
		return reputation;
	}

	/// <summary>
	/// Main function that does nothing.
	/// </summary>
	public virtual void Main()
	{
	}
}

[System.Serializable]
public class ReputationPackage
{
	public List<FactionReputation> ReputationChanges;
	public Faction Assigner;
	public Faction Target;

	public ReputationPackage ()
	{
		ReputationChanges = new List<FactionReputation> ();
	}

	/// <summary>
	/// Only negative changes for f are raised to 0; positive changes stay as they are.
	/// </summary>
	public virtual void NegateRepLossWith (Faction f)
	{
		if (!f)
			return;
		foreach (FactionReputation rep in ReputationChanges) {
			if (rep != null && rep.faction == f) {
				if (rep.Reputation < 0) {
					rep.Reputation = 0;
				}
			}
		}
	}

	public virtual bool Contains (Faction f)
	{
		if (!f)
			return false;
		foreach (FactionReputation rep in ReputationChanges) {
			if (rep != null && rep.faction == f) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// An existing entry is replaced, not accumulated, so AddChange(f, 5) followed by AddChange(f,
	/// -3) leaves -3. A new entry goes through the FactionReputation constructor, so a major, live,
	/// discovered faction stores its current reputation instead of the argument.
	/// </summary>
	public virtual void AddChange (Faction subjectFaction, int reputation)
	{
		FactionReputation rep = null;
		foreach (FactionReputation r in ReputationChanges) {
			if (r.faction == subjectFaction) {
				rep = r;
				break;
			}
		}
		
		if (rep == null) {
			rep = new FactionReputation (subjectFaction, reputation);
			ReputationChanges.Add (rep);
		} else {
			rep.Reputation = reputation;
		}
		
	}

	/// <summary>
	/// Only the first matching entry is removed. The break is required because changing the list
	/// and then continuing the foreach would throw.
	/// </summary>
	public virtual void RemoveFactionFromPackage (Faction faction)
	{
		foreach (FactionReputation rep in ReputationChanges) {
			if (rep.faction == faction) {
				ReputationChanges.Remove (rep);
				break;
			}
		}
	}

	/// <summary>
	/// Each stored value is passed to the manager as an adjustment, and null entries are skipped.
	/// </summary>
	public virtual void ApplyChanges ()
	{
		FactionManager manager = FactionManager.GetInstance ();
		foreach (FactionReputation rep in ReputationChanges) {
			if (rep != null) {
				manager.AdjustReputation (rep.faction, rep.Reputation);
			}
		}
	}
}
