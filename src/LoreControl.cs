/*
 * Holds the lore dossiers, each grouping lore entries under a faction, and serves them to the UI
 * and to gameplay. ShowLoreItems rebuilds one UI row per dossier under a given parent.
 * GetLoreItemFor picks the next entry the player has not yet collected for a faction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LoreObject 
{
	public string id = string.Empty;
	public Faction corp;
	public string title = string.Empty;
	public LoreItem[] loreItems;
}

[System.Serializable]
public class LoreItem
{
	public string key = string.Empty;
	public string title = string.Empty;
	public string description = string.Empty;
	public Sprite pic;

	public Faction owner;
}

[System.Serializable]
public class LoreControl : MonoBehaviour 
{
	public GameObject loreExploreObject;
	public List<LoreObject> loreObjects = new List<LoreObject>();

	public PlayerInfo PI;

	[System.NonSerialized]
	private static LoreControl _instance;

	public LoreItemObject loreItemUIPrefab;
	private List<GameObject> loreItemUIObjects = new List<GameObject>();

	public virtual GameObject GetLoreObject()
	{
		return loreExploreObject;
	}

	public virtual void ShowLoreItems(Transform t, Menu_InfoLog log){
		// Rows from an earlier call are destroyed first, so repeated calls do not stack
		// duplicates.
		foreach(GameObject g in loreItemUIObjects){
			if(g){
				GameObject.Destroy(g.gameObject);
			}
		}
		loreItemUIObjects = new List<GameObject>();

		foreach(LoreObject l in loreObjects){
			if(l != null){
				LoreItemObject i = Instantiate(loreItemUIPrefab).GetComponent<LoreItemObject>();
				i.SetLoreObject(l, log);
				i.gameObject.transform.SetParent(t);
				// Scale is reset to one after reparenting under the layout.
				i.gameObject.transform.localScale = Vector3.one;
				loreItemUIObjects.Add(i.gameObject);
			}
		}
	}

	public virtual LoreItem GetLoreItemFor(Faction corp){
		if(!PI){
			PI = Game.GetPlayerInfo();
		}
		if(PI){
			bool match = false;
			List<LoreItem> items = new List<LoreItem>();
			foreach(LoreObject l in loreObjects){
				if(l != null && l.corp == corp){
					match = true;
					foreach(LoreItem li in l.loreItems){
						if(li != null)
							items.Add(li);
					}
				}
			}
			if(!match){
				return null;
			}else{
				// Entries are tried in dossier order; for example, if the player holds keys for
				// the first two of a faction's five entries, the third is returned with its owner
				// set to that faction.
				foreach(LoreItem li in items){
					if(li != null && !PI.HasKey(li.key)){
						li.owner = corp;
						return li;
					}
				}
				return null;
			}
		}
		return null;
	}

	//static SINGLETON GETTER
    public static LoreControl GetInstance(){
        if(_instance == null){
            _instance = (LoreControl) GameObject.FindObjectOfType(typeof(LoreControl));
        }
        return _instance;
    }
}
