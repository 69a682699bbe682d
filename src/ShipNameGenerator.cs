/*
 * Picks ship names at random from three lists filled in the inspector: general, corporate and
 * pirate. On the first pick made while a mission exists, Unity's global random generator is
 * reseeded from the mission's original seed, so the names follow that seed. GetInstance finds the
 * scene's generator once and caches it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using System.Collections.Generic;

[Serializable]
public class ShipNameGenerator : MonoBehaviour
{
	public List<string> ShipNames = new List<string>();

	public List<string> CorpShipNames = new List<string>();

	public List<string> PirateShipNames = new List<string>();

	private UnityEngine.Random rando = new UnityEngine.Random ();
	private float seed;

	public virtual string GetRandomShipName ()
	{
		// seed stays 0 until a mission is found, so each call retries; a mission seed that casts
		// to 0 also leaves it at 0, and the generator is reseeded again on the next call.
		if (seed == 0 && (bool)Game.GetMission())
		{
			seed = Game.GetMission().GetOriginalMissionSeed();
			UnityEngine.Random.seed = (int)seed;
		}
		// Range with int arguments excludes its maximum, so the index runs from 0 to Count - 1; an
		// empty list makes the indexer throw.
		string result = ShipNames[UnityEngine.Random.Range(0, ShipNames.Count)];
		return result;
	}

	public virtual string GetRandomCorpShipName ()
	{
		if (seed == 0 && (bool)Game.GetMission())
		{
			seed = Game.GetMission().GetOriginalMissionSeed();
			UnityEngine.Random.seed = (int)seed;
		}
		string result = CorpShipNames[UnityEngine.Random.Range(0, CorpShipNames.Count)];
		return result;
	}

	public virtual string GetRandomPirateShipName ()
	{
		if (seed == 0 && (bool)Game.GetMission())
		{
			seed = Game.GetMission().GetOriginalMissionSeed();
			UnityEngine.Random.seed = (int)seed;
		}
		string result = PirateShipNames[UnityEngine.Random.Range(0, PirateShipNames.Count)];
		return result;
	}

	[NonSerialized]
	private static ShipNameGenerator _instance;

	public static ShipNameGenerator GetInstance()
	{
		if (_instance == null)
		{
			_instance = (ShipNameGenerator)UnityEngine.Object.FindObjectOfType(typeof(ShipNameGenerator));
		}
		return _instance;
	}
}
