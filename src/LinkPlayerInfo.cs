/*
 * At Start, registers the assigned PlayerInfo with Game, unless none is assigned.
 */
using UnityEngine;

[System.Serializable]
public class LinkPlayerInfo : UnityEngine.MonoBehaviour
{
	public PlayerInfo	playerInfo ;

	public LinkPlayerInfo()
	{
	}

	public virtual void Start()
	{
		if ( playerInfo != null )
		{
			Game.SetPlayerInfo( playerInfo ) ;
		}
	}

	public virtual void Main()
	{
	}
}
