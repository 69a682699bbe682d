/*
 * Plays the hyperthread sound, waits half a second and completes. HotswapComplete lets other code
 * finish the program directly.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Program_Hotswap : Program
{
	
	public Program_Hotswap()
	{

	}


	public override int GetTuCost()
	{
		return (int)_tuMod;
	}

	public override void Init()
	{
		base.Init ();
	}


	public override IEnumerator Execute()
	{
		PlaySound("event:/abilities/hacker/hyperthread");

		yield return new WaitForSeconds(.5f);

		Complete(.1f);
	}

	public virtual void HotswapComplete()
	{
		Complete(.1f);
	}

}
