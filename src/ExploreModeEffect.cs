/*
 * Base component for explore-mode effects. Every hook is a no-op, IsExpired always returns false,
 * and Destroy removes this component; subclasses override the hooks they need.
 */
using UnityEngine;
using System;

[Serializable]
public class ExploreModeEffect : MonoBehaviour
{
	public Character Caster;
	
	
	
	
	
	
	public virtual void SetCaster(Character caster)
	{
		Caster = caster;
	}
	
	public virtual void InitialExecute(Character target)
	{
	}
	
	public virtual void ExploreExecute(Character target)
	{
		
	}
	
	public virtual void CombatExecute(Character[] mobs)
	{
	}
	
	public virtual bool IsExpired()
	{
		return false;
	}
	
	public virtual void Destroy()
	{
		Destroy(this);
	}
}
