/*
 * Destroys or activates its GameObject when combat starts, either on an SM_CombatStart call or at
 * Start if its parent Character is already in combat.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Destroy_OnCombatStart : UnityEngine.MonoBehaviour
{
	public bool	destroy	= true;
	public float	delay	= 0f;

	public virtual void SM_CombatStart()
	{
		if ( destroy )
		{
			// The delay is in seconds.
			UnityEngine.Object.Destroy( gameObject, delay );
		}
		else
		{
			gameObject.SetActive( true );
		}
	}

	public virtual void Start()
	{
		if ( (bool)gameObject.GetComponentInParent<Character>() && gameObject.GetComponentInParent<Character>().GetInCombat() )
		{
			if ( destroy )
			{
				UnityEngine.Object.Destroy( gameObject, delay );
			}
			else
			{
				gameObject.SetActive( true );
			}
		}
	}

	public virtual void Main()
	{
	}
}
