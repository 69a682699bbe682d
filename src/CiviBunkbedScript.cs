/*
 * Randomly furnishes a bunk bed once, at Start. Each of the top sheet, bottom sheet and side shelf
 * is shown either by its own roll or by its override flag, and each shown sheet is one of two
 * variants. The code only ever activates these objects and never hides them.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class CiviBunkbedScript : MonoBehaviour
{
	public GameObject topSheetA;

	public GameObject topSheetB;

	public GameObject bottomSheetA;

	public GameObject bottomSheetB;

	public GameObject sideShelf;

	public bool topSheetOverride;

	public bool bottomSheetOverride;

	public bool shelfOverride;

	public float sheetChanceTop;

	public float sheetChanceBottom;

	public float sideShelfChance;

	public CiviBunkbedScript()
	{
		sheetChanceTop = 50f;
		sheetChanceBottom = 50f;
		sideShelfChance = 50f;
	}

	public virtual void Start()
	{
		// A roll of 0..99 at or above the chance value shows the sheet, so 50 shows it on 50 of
		// 100 rolls and 80 on 20.
		if (UnityEngine.Random.Range(0, 100) >= sheetChanceTop || topSheetOverride)
		{
			// Rolls 51..99 pick variant A (49 values) and 0..50 pick B (51 values).
			if (UnityEngine.Random.Range(0, 100) > 50)
			{
				topSheetA.SetActive(true);
			}
			else
			{
				topSheetB.SetActive(true);
			}
		}
		if (UnityEngine.Random.Range(0, 100) >= sheetChanceBottom || bottomSheetOverride)
		{
			if (UnityEngine.Random.Range(0, 100) > 50)
			{
				bottomSheetA.SetActive(true);
			}
			else
			{
				bottomSheetB.SetActive(true);
			}
		}
		// The shelf is also skipped when sideShelf is unassigned.
		if ((UnityEngine.Random.Range(0, 100) >= sideShelfChance || shelfOverride) && (bool)sideShelf)
		{
			sideShelf.SetActive(true);
		}
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
