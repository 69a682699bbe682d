/*
 * Serializable text sources (ship name, owner faction name, owner CEO title), numbered zero to
 * two.
 */
using System;

[Serializable]
public enum TextTo{
	ShipName = 0,
	OwnerFactionName,
	OwnerCEOTitle
   
}
