/*
 * Appends text to the caller's mainText. It picks one comment at random from those whose class
 * matches a selected living party member, or uses DefaultText when none match.
 * AlwaysIncludeDefaultText adds DefaultText before that line as well.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



[System.Serializable]
public class EventEffect_AppendClassText : EventEffect {

	public string DefaultText				= "";
	public bool AlwaysIncludeDefaultText	= false;
	public List<ClassComment> Comments;
	
	public EventEffect_AppendClassText() {
		Comments = new List<ClassComment>();
	}
	
	public override void TriggerEffect(EventClass caller)
	{
		if(caller) {
			if(AlwaysIncludeDefaultText)
				caller.mainText = caller.mainText 
							+ "\n" + DefaultText;
		
			List<ClassComment> cs = new List<ClassComment>();
			
			List<PlayerCharacter> party = Game.GetPlayerInfo().Party.GetSelectedCharacters_Living();
			
			foreach(ClassComment c in Comments) {
				if(c != null) {
					foreach(PlayerCharacter p in party) {
						if(p && p.Class.InternalName == c.Class) {
							cs.Add(c);
							// The break adds each comment at most once even when several party
							// members share its class, so every matching comment has equal odds.
							break;
						}
					}
				}
			}
			
			if(cs.Count > 0)
				caller.mainText = caller.mainText 
									+ "\n" + cs[UnityEngine.Random.Range(0, cs.Count)].Comment;
			else
				caller.mainText = caller.mainText 
									+ "\n" + DefaultText;
							
		}
	}
	
	[System.Serializable]
	public class ClassComment {
		public CharacterClass.ClassName Class;
		public string Comment;
	}
}
