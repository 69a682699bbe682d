using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Item_SyndromeCure : InventoryItem {
	/// <summary>
	/// Time units spent when used in combat, returned by GetTuCost.
	/// </summary>
	public int TuCost = 100;
	public bool CureAllSyndromes;
	/// <summary>
	/// Empty list means cure any syndrome that is not a boon or CHEAT_DEATH; otherwise only the
	/// syndromes and debuffs whose internal names are listed.
	/// </summary>
	public List<string> CureThese = new List<string>(); //Internal names go here, called by gameobjects and the like
	public bool CanBeUsedInCombat = true;
	public string MainStatusText = string.Empty;
	public bool CanBeUsedOnProto;

	
	
	


	public override void Awake(){
		Type = InventoryItem.ItemType.Consumable;
	}
	

	//Can this thing be used in combat in its current form?
	public override bool ValidForCombatUse(){
		return CanBeUsedInCombat;
	}	
	
	
	
	//Can we use the item?
	public override int GetTuCost(){
		return TuCost;
	}	
	
	
	
	
	/// <summary>
	/// True when the target has at least one syndrome or debuff this item would cure. The Riggo
	/// check also reads CanBeUsedOnProto, so one flag unlocks both classes.
	/// </summary>
	public virtual bool CanBeUsedOn(Character c){
		
		if (c is PlayerCharacter){
			PlayerCharacter pc = (PlayerCharacter)c;
			
			//prototypes cant
			if (pc.Class.InternalName == CharacterClass.ClassName.Prototype && !CanBeUsedOnProto)
				return false;
				
			
					
			//riggos cant
			if (pc.Class.InternalName == CharacterClass.ClassName.Riggo && !CanBeUsedOnProto)
				return false;
		}
		
		
		//CHECK IF THEY HAVE ANY OF THE SYNDROMES WE CURE
		//for each syndrome on my target
		Syndrome[] syn = c.gameObject.GetComponents<Syndrome>();
		
		
		
			foreach (Syndrome s in syn)				// For each syndrome this thing has
				if (s)											// If it's valid
					if (CureThese.Count == 0){					//We cure all the things we dont block
						// With an empty list, boons and CHEAT_DEATH never count as curable here,
						// but grievous syndromes still do, unlike in the use paths.
						if (!s.isBoon && s.internal_name != "CHEAT_DEATH"){
							return true;
						}//we block
					}else{										//We cure the things with these names
						if (CureThese.Contains(s.internal_name))
							return true;
					}
		
		
		
		
		
		
		//or if it has debuffs - same routine, stupid, but it works
		List<Effect> debuffs = c.GetDebuffs();
		foreach (Effect e in debuffs){
			if (e)
				if (CureThese.Count == 0){
					// Any live debuff counts when the list is empty, with no boon filter.
					return true;
				}else{
					if (CureThese.Contains(e.internal_name))
						return true;
				}
		}
		
		
		
		return false;
	}	
	
	
	
	
	/// <summary>
	/// Cures at most one thing per use: the first valid disease, else a random valid syndrome, else
	/// one debuff.
	/// </summary>
	public override IEnumerator ActivateCombatUse(Character c, Character t){
	
		yield return new WaitForSeconds(0.5f);
		
		//Heal char string
		//check if targeting combatant
		if (c != t)
			CombatManager.GetInstance().CreateMessage(c.GetName() + " uses " + DisplayName + " on " + t.GetName(), 1.5f);
		else
			CombatManager.GetInstance().CreateMessage(c.GetName() + " uses " + DisplayName, 1.5f);
	




		//GET THE SYNDROMES IN QUESTION
		//for each syndrome on my target
		Syndrome[] syn = t.gameObject.GetComponents<Syndrome>();
		
		
		Syndrome s = null;
		string internalName = string.Empty;
		Effect[] es = null;
		
		
		//Note that the templates do not have any content, removing requires disabling the effect on the target
		
		//The filter for allowable items to cleanse
		List<Syndrome> valid = new List<Syndrome>();
		
		foreach (Syndrome ss in syn)				// For each syndrome this thing has
			if (ss)										// If it's valid
				if (!ss.isBoon && ss.internal_name != "CHEAT_DEATH" && !ss.isGrievous)
					if (CureThese.Count == 0){			//We cure all the things we dont block
						// Grievous syndromes are left out here, so a grievous-only target passes
						// CanBeUsedOn yet gets no syndrome cured.
						valid.Add(ss);
					}else{								//We cure the things with these names
						if (CureThese.Contains(ss.internal_name))
							valid.Add(ss);
					}
		
		
		
		
		if (valid.Count > 0){
			foreach (Syndrome sn in valid){
				if (sn)
					if (sn.isDisease){
						internalName = sn.internal_name;
						// The name is read before Purge so the matching effects can still be found
						// afterwards.
						sn.Purge();
					
						PurgePlayerActual(internalName, t);
						t.UpdateTab();
						yield return new WaitForSeconds(2);	
						
						yield break;
					}
			}
			
			//if (no valid diseases are found)
			
			{
				// With no disease among the valid syndromes, one of them is picked at random,
				// whether the list is empty or names the cures.
				s = valid[Random.Range(0, valid.Count)];
				internalName = s.internal_name;
			
		
				//Purge it
				s.Purge();		
				
				PurgePlayerActual(internalName, t);
				t.UpdateTab();
				yield return new WaitForSeconds(2);	
			}
			
			
			yield break;
		}
			
			
			
			
			


//ELSE-----
//get the target debuffs
		List<Effect> debuffs = t.GetDebuffs();
		
		if (debuffs.Count > 0){
			
			foreach (Effect debuff in debuffs){
				if (debuff)
					if (CureThese.Count == 0){
						// CleanseDebuff picks which debuff goes; the loop runs only once because
						// of the yield break below.
						if (t.CleanseDebuff())
							if (t)
							if (t.lastCleanseTitle != string.Empty)
							if (PopupMessage.GetInstance())
							if (this)
								PopupMessage.GetInstance().ShowMessage(t.lastCleanseTitle + " fades from " + t.GetName());
						
						yield break;
					}else{
						if (CureThese.Contains(debuff.internal_name)){
							debuff.Cleanse();
							yield break;
						}
					}
			}
			
		
		}else{ //no debuffs to cleanse
			
			if (CureThese.Count == 0)
				CombatManager.GetInstance().CreateMessage(t.GetName() + " has nothing to cure", 2);
			else
				CombatManager.GetInstance().CreateMessage(t.GetName() + " has no effect", 2);
			
			yield return new WaitForSeconds(2);
			
		}
		
		
		
	}
	




/// <summary>
/// Removes effects named n from the combat character, then purges the same syndrome on the party
/// member of the same class, so the cure persists outside combat.
/// </summary>
private void PurgePlayerActual(string n, Character c){
	bool boy = true;
	
	Game.PlayBattleCamAnim("CHEM");

	
	Effect[] es = c.gameObject.GetComponents<Effect>();
	
		foreach (Effect e in es)
		if (e){
		
			if (e.internal_name == n)
				e.RemoveEffect();
				
			if (e.internal_name == n && e.isSyndrome == boy)
				e.ClearSyndrome();
		
		}
		
		
	//ALSO DO THE MANAGER
		
	PlayerCharacter pc = c as PlayerCharacter;
	
	if (pc){
		// The combat character may be a separate object from the party member, so the party copy
		// is looked up by class.
		pc = Game.GetPlayerInfo().Party.GetPartyMember_ByClass(pc.Class.InternalName);
		if (pc){
		
			Syndrome[] playerSyndromes = pc.gameObject.GetComponents<Syndrome>();
		
			if (playerSyndromes.Length > 0){
				foreach (Syndrome s in playerSyndromes)
				if (s)
				if (s.internal_name == n){
					s.Purge();
					// Only the first matching syndrome on the party member is purged.
					break;
				}
			}
		}
	}
}
	


	public override void UsedInCombat(PlayerInventory pi){
		MusicPlayer.GetInstance().PlayUiPreset("consume");	
		
		//Use up a charge
		AdjustCharges(-1);
		
		// The item is removed only when charges reach zero or below.
		if (GetCharges() <= 0)
			pi.RemoveItem(this);
	}	
	
	
	

	
	//This is the type of item that this is
	public override string GetItemTypeText(){
		return "Consumable";
	}
	
	
	//main text
	public override string GetMainStatText(){	
		// Leading newline separates this text from whatever comes before it in the item panel.
		return "\n" + MainStatusText;	
	}	
	
	
	
	
	/// <summary>
	/// Using the item from the inventory consumes it whole without touching charges; a dead target,
	/// a blocked class or nothing to cure shows an error and keeps the item.
	/// </summary>
	public override void ItemEvent_OnConsume(Character c){
	
	
		if (!c.GetIsAlive()){
			ErrorPanel.ShowError(c.GetName() + " is dead");
			return;
		}
	
	
	
		//prototypes cant
		PlayerCharacter pc = c as PlayerCharacter;
		if (pc){
			if (pc.Class.InternalName == CharacterClass.ClassName.Prototype && !CanBeUsedOnProto){
				ErrorPanel.ShowError(c.GetName() + " cannot use");
				return;
			}
			
					
			//riggos cant
			if (pc.Class.InternalName == CharacterClass.ClassName.Riggo && !CanBeUsedOnProto){
				ErrorPanel.ShowError(c.GetName() + " cannot use");
				return;
			}
		}
	
	
		//CHECK IF THEY HAVE ANY OF THE SYNDROMES WE CURE
		//for each syndrome on my target
		Syndrome[] syn = c.gameObject.GetComponents<Syndrome>();
			
			
			
			List<Syndrome> cureThesesss = new List<Syndrome>();
		
			foreach (Syndrome s in syn)				// For each syndrome this thing has
				if (s && !s.isGrievous && !s.isBoon && s.internal_name != "CHEAT_DEATH")
					if (CureThese.Count == 0){					//We cure all the things we dont block
						 cureThesesss.Add(s);
					}else{										//We cure the things with these names
						if (CureThese.Contains(s.internal_name))
							 cureThesesss.Add(s);
					}
			
			
			
			
			
			if (cureThesesss.Count > 0){
				foreach (Syndrome s in  cureThesesss){
					if (s)
						if (s.isDisease){
							s.Purge();
						
							// A disease is cured first; the item goes without the consume sound
							// played on the random path.
							Game.GetPlayerInfo().Inventory.RemoveItem(this);
							Menu_CharacterInventory.GetInstance().Refresh();
							Destroy(gameObject);
						
							return;
						}
				}
				
					//if (no valid diseases are found)
				
				cureThesesss[Random.Range(0, cureThesesss.Count)].Purge();
						
				MusicPlayer.GetInstance().PlayUiPreset("consume");
				Game.GetPlayerInfo().Inventory.RemoveItem(this);
		
				if (Menu_CharacterInventory.GetInstance())
					Menu_CharacterInventory.GetInstance().Refresh();
				
				Destroy(gameObject);
				return;
							
			}
			else
				ErrorPanel.ShowError("Nothing to cure");
	}





public override object SerializeTypeSpecificData(){
SyndromeCureItemData d = new SyndromeCureItemData();
d.TuCost =TuCost;
d.CureAllSyndromes =CureAllSyndromes;
d.MainStatusText=MainStatusText;
d.CanBeUsedInCombat= CanBeUsedInCombat;
// Copies the list so the saved data does not share it with the live item.
d.CureThese = new List<string>(CureThese);
d.CanBeUsedOnProto = CanBeUsedOnProto;
return d;
}


public override void DeserializeTypeSpecificData(object dataObject){

SyndromeCureItemData d = dataObject as SyndromeCureItemData;
TuCost = d.TuCost;
CureAllSyndromes = d.CureAllSyndromes;
MainStatusText = d.MainStatusText;
CanBeUsedInCombat = d.CanBeUsedInCombat;
  // Older or incomplete data may hold no list; an empty list then means cure everything.
  if (d.CureThese != null)
      CureThese = new List<string>(d.CureThese);
else
      CureThese = new List<string>();
  CanBeUsedOnProto = d.CanBeUsedOnProto;

}






}
