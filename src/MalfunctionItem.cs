/*
 * Serializable pair of title and description for one malfunction.
 */
using System;
using UnityEngine;

[Serializable]
public class MalfunctionItem
{
	public string Title;
	public string Description;
	
	public MalfunctionItem()
	{
		
	}
}
