/*
 * Serializable container for the party's saved choices. The constructor starts every list empty
 * and HeroClass at "none", leaving HeroCharacter null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerPartyData
{
	public string HeroClass;
	public string HeroCharacter;
	public List<object> Characters;
	public List<int> SelectedCharacterIndices;
	public List<object> Mercs;
	public PlayerPartyData()
	{
		HeroClass = "none";
		Characters = new List<object>();
		SelectedCharacterIndices = new List<int>();
		Mercs = new List<object>();
	}
}
