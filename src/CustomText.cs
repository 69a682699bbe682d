/*
 * Writes mission-dependent text into a UI Text: the ship name, the target faction's name or its
 * CEO title. Start defers the work one frame through CheckText, which finds the Text component and
 * the mission and picks the source string. SetText then changes the string's case and either fills
 * an <insert> marker, replaces the whole text or appends to it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class CustomText : MonoBehaviour
{


	public Text textField;
	public textFormat formatTextTo;
	public bool replaceText = true;
	public bool replaceInsert;
	
	public TextTo SetTextTo;
	private Mission mission;
	


	public void Start()
	{
		StartCoroutine(CheckText());
	}
	
	
	private IEnumerator CheckText()
	{
		yield return null;
		
		if (!textField) textField = gameObject.GetComponent(typeof(Text)) as Text;
		if (!textField) yield break;
		
		
		mission = Game.GetMission();
		if (!mission) yield break;
		
		
		Map village = Game.GetMap();
		
		if (textField)
		{
			
			switch (SetTextTo)
			{
				
				case TextTo.ShipName:
					// Empty theme text leaves the field as authored.
					if (village.GetThemeText("Map_shipName") != string.Empty) SetText(village.GetThemeText("Map_shipName"));
					break;
				case TextTo.OwnerFactionName:
					if (mission.TargetFaction) SetText(mission.TargetFaction.Name);
					break;
					
				case TextTo.OwnerCEOTitle:
					if (mission.TargetFaction) SetText(mission.TargetFaction.CEO_title);
					break;
			}
			
		}
		
		
	}
	
	
	private void SetText(string s)
	{
		
		// format if need be
		switch (formatTextTo)
		{
			case textFormat.LowerCase:
				s = s.ToLower();
				break;
			case textFormat.UpperCase:
				s = s.ToUpper();
				break;
		}
		
		// Replace swaps every "<insert>": "Docked at <insert>" with "Ship" gives "Docked at Ship".
		// Without the marker, it falls through to replace or append.
		if (replaceInsert && textField.text.Contains("<insert>")) textField.text = textField.text.Replace("<insert>", s);
		else
		if (replaceText) textField.text = s;
		else textField.text = textField.text + s;
	}
	
}
