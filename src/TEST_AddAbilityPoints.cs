/*
 * At Start, gives each non-null character script of the assigned PlayerMain 20 unspent ability
 * points; Player must be set.
 */
using UnityEngine;

[System.Serializable]
public class TEST_AddAbilityPoints : UnityEngine.MonoBehaviour
{
	public PlayerMain	Player	;

	public virtual void Start()
	{
		var	list	= Player.GetCharacterScripts();
		for ( int i = 0; i < list.Count; i++ )
		{
			var character	= list[i];
			if ( character != null )
			{
				character.Abilities.AdjustUnspentPoints( 20 );
			}
		}
	}

	public virtual void Main()
	{
	}
}
