/*
 * Plain serializable record holding a position as three floats, state flags, a tag and an untyped
 * object reference.
 */
using UnityEngine;

[System.Serializable]
public class Enemy_AI_ExploreData
{
	public float x;
	public float y;
	public float z;
	public bool isPrimed = false;
	public bool isActive = false;
	public bool IsHiding = false;
	public string MobTag;
	public System.Object MobReference;
	public bool IsAlive = true;
	
}
