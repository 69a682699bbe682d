/*
 * Rewrites story state for testing from Inspector flags. The user ticks an APPLY_ group flag and
 * one of its option flags, then calls ApplyEdits. ApplyEdits can first set the progression index
 * and level the whole party. It then clears all story flags on the StoryProgression component on
 * the same GameObject and writes a key for each applied group. ClearAll resets the group and
 * option flags but leaves APPLY and the two OPTIONAL fields unchanged.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class DEBUG_StoryProgression : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// A negative value leaves the progression index alone. ApplyEdits resets it to -1 after use,
	/// so each value is applied once.
	/// </summary>
	public int	OPTIONAL_ProgressionIndex	= -1;
	/// <summary>
	/// Zero or less leaves levels alone. ApplyEdits resets it to 0 after use.
	/// </summary>
	public int	OPTIONAL_PartyLevel	= 0;
	private StoryProgression	sP	;
	public bool	APPLY	= false;
	public bool	APPLY_MED	= false;
	public bool	_MEDS_Brighthall	= false;
	public bool	_MEDS_Chimera	= false;
	public bool	_MEDS_STIX	= false;
	public bool	APPLY_PROTO	= false;
	public bool	_PROTO_Killed	= false;
	public bool	_PROTO_Rebuild	= false;
	public bool	APPLY_MANIFEST	= false;
	public bool	_MANIFEST_ToDablue	= false;
	public bool	_MANIFEST_ToWU	= false;
	public bool	APPLY_MEMBERLIST	= false;
	public bool	_MEMBERLIST_ToDablue	= false;
	public bool	_MEMBERLIST_ToWU	= false;
	public bool	APPLY_POTENTIALS	= false;
	public bool	_POTENTIALS_ToDablue	= false;
	public bool	_POTENTIALS_ToWU	= false;
	public bool	APPLY_BLACKBOX	= false;
	public bool	_BB_Aurora	= false;
	public bool	_BB_WorkersUnited	= false;
	public bool	_BB_Horizon	= false;
	public bool	APPLY_RIGGO	= false;
	public bool	_RIGGO_Killed	= false;
	public bool	_RIGGO_Alive	= false;
	public bool	_RIGGO_MedKit	= false;
	public bool	APPLY_HOUSEKEEPER	= false;
	public bool	_HK_Killed	= false;
	public bool	APPLY_LOGS	= false;
	public bool	_LOGS_Aurora	= false;
	public bool	_LOGS_WU	= false;
	public bool	_LOGS_Horizon	= false;

	public DEBUG_StoryProgression()
	{
		OPTIONAL_ProgressionIndex	= -1;
	}

	public virtual void Start()
	{
		// ApplyEdits repeats this lookup if sP is still missing, for example when ApplyEdits runs
		// before Start.
		sP	= gameObject.GetComponent<StoryProgression>();
	}

	public virtual void ClearAll()
	{
		APPLY_MED	= false;
		_MEDS_Brighthall	= false;
		_MEDS_Chimera	= false;
		_MEDS_STIX	= false;
		APPLY_PROTO	= false;
		_PROTO_Killed	= false;
		_PROTO_Rebuild	= false;
		APPLY_MANIFEST	= false;
		_MANIFEST_ToDablue	= false;
		_MANIFEST_ToWU	= false;
		APPLY_MEMBERLIST	= false;
		_MEMBERLIST_ToDablue	= false;
		_MEMBERLIST_ToWU	= false;
		APPLY_POTENTIALS	= false;
		_POTENTIALS_ToDablue	= false;
		_POTENTIALS_ToWU	= false;
		APPLY_BLACKBOX	= false;
		_BB_Aurora	= false;
		_BB_WorkersUnited	= false;
		_BB_Horizon	= false;
		APPLY_RIGGO	= false;
		_RIGGO_Killed	= false;
		_RIGGO_Alive	= false;
		_RIGGO_MedKit	= false;
		APPLY_HOUSEKEEPER	= false;
		_HK_Killed	= false;
		APPLY_LOGS	= false;
		_LOGS_Aurora	= false;
		_LOGS_WU	= false;
		_LOGS_Horizon	= false;
	}

	public virtual void ApplyEdits()
	{
		if ( !sP )
		{
			 sP	= gameObject.GetComponent<StoryProgression>();
		}
		if ( OPTIONAL_ProgressionIndex >= 0 )
		{
			Game.GetPlayerInfo().SetProgressionIndex( OPTIONAL_ProgressionIndex );
			 OPTIONAL_ProgressionIndex	= -1;
		}
		if ( OPTIONAL_PartyLevel > 0 )
		{
			PlayerCharacter		character	;
			IEnumerator	enumerator	= UnityRuntimeServices.GetEnumerator( Game.GetPlayerInfo().Party.AllCharacters );
			while ( enumerator.MoveNext() )
			{
				 character	= ( (PlayerCharacter)enumerator.Current );
				if ( (bool)character )
				{
					// A character above the target is set to it directly, and one below levels up
					// one Ding at a time. With a target of 5, a level-2 character calls Ding three
					// times. The loop relies on each Ding raising _level.
					if ( character._level > OPTIONAL_PartyLevel )
					{
						 character._level	= OPTIONAL_PartyLevel;
					}
					while ( character._level < OPTIONAL_PartyLevel )
					{
						character.Ding();
					}
					// Hit points are reinitialised for every character, including those already at
					// the target level.
					character.InitHp();
				}
			}
			OPTIONAL_PartyLevel	= 0;
		}
		if ( (bool)sP )
		{
			// Story flags are cleared before any key is written, even when no APPLY group is
			// ticked.
			sP.ClearStoryFlags();
			if ( APPLY_MED )
			{
				// Three-way groups use an else-if chain: the first ticked option wins (Brighthall
				// 0, Chimera 1, STIX -1). If none is ticked, the group writes no key.
				if ( _MEDS_Brighthall )
				{
					sP.SetKey( "01_med", 0 );
				}

				else if ( _MEDS_Chimera )
				{
					sP.SetKey( "01_med", 1 );
				}

				else if ( _MEDS_STIX )
				{
					sP.SetKey( "01_med", -1 );
				}
			}
			if ( APPLY_PROTO )
			{
				if ( _PROTO_Killed )
				{
					sP.SetKey( "01_proto", 1 );
				}

				else if ( _PROTO_Rebuild )
				{
					sP.SetKey( "01_proto", 0 );
				}
			}
			if ( APPLY_MANIFEST )
			{
				// Two-key groups always write both keys, writing 0 for an unticked option.
				if ( _MANIFEST_ToDablue )
				{
					sP.SetKey( "02_hfil_man_DY", 1 );
				}
				else
				{
					sP.SetKey( "02_hfil_man_DY", 0 );
				}
				if ( _MANIFEST_ToWU )
				{
					sP.SetKey( "02_hfil_man_WU", 1 );
				}
				else
				{
					sP.SetKey( "02_hfil_man_WU", 0 );
				}
			}
			if ( APPLY_MEMBERLIST )
			{
				if ( _MEMBERLIST_ToDablue )
				{
					sP.SetKey( "02_hfil_mem_DY", 1 );
				}
				else
				{
					sP.SetKey( "02_hfil_mem_DY", 0 );
				}
				if ( _MEMBERLIST_ToWU )
				{
					sP.SetKey( "02_hfil_mem_WU", 1 );
				}
				else
				{
					sP.SetKey( "02_hfil_mem_WU", 0 );
				}
			}
			if ( APPLY_POTENTIALS )
			{
				if ( _POTENTIALS_ToDablue )
				{
					sP.SetKey( "02_hfil_pot_DY", 1 );
				}
				else
				{
					sP.SetKey( "02_hfil_pot_DY", 0 );
				}
				if ( _POTENTIALS_ToWU )
				{
					sP.SetKey( "02_hfil_pot_WU", 1 );
				}
				else
				{
					sP.SetKey( "02_hfil_pot_WU", 0 );
				}
			}
			if ( APPLY_BLACKBOX )
			{
				if ( _BB_Aurora )
				{
					sP.SetKey( "02_bb", 0 );
				}

				else if ( _BB_WorkersUnited )
				{
					sP.SetKey( "02_bb", 1 );
				}

				else if ( _BB_Horizon )
				{
					sP.SetKey( "02_bb", -1 );
				}
			}
			if ( APPLY_RIGGO )
			{
				if ( _RIGGO_Killed )
				{
					sP.SetKey( "02_riggo", 0 );
				}

				else if ( _RIGGO_Alive )
				{
					sP.SetKey( "02_riggo", 1 );
				}

				else if ( _RIGGO_MedKit )
				{
					sP.SetKey( "02_riggo", -1 );
				}
			}
			if ( APPLY_HOUSEKEEPER )
			{
				// The housekeeper key is written as 1 whenever _HK_Killed is unticked, so applying
				// this group always sets it.
				if ( _HK_Killed )
				{
					sP.SetKey( "03_housekeeper", 0 );
				}
				else
				{
					sP.SetKey( "03_housekeeper", 1 );
				}
			}
			if ( APPLY_LOGS )
			{
				if ( _LOGS_Aurora )
				{
					sP.SetKey( "03_hk", 0 );
				}

				else if ( _LOGS_WU )
				{
					sP.SetKey( "03_hk", 1 );
				}

				else if ( _LOGS_Horizon )
				{
					sP.SetKey( "03_hk", -1 );
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
