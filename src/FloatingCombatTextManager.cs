/*
 * Spawns floating damage numbers and message texts for combat. CreateDamagePopUp instantiates the
 * number prefab, parents and positions it by target kind, adds scatter or a stacking combo offset,
 * initializes it and queues it. UpdatePopUps, started every frame and after each spawn, activates
 * queued entries one at a time with popDelay between them. IncomingCombo and EndCombo bracket a
 * run of hits on one character so its numbers stack downward instead of scattering.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class FloatingCombatTextManager : MonoBehaviour {
	public  GameObject battleBox;
	public  GameObject battleUiAnchor;
	public  GameObject ft;
	public  GameObject fn;
	
	private bool isUpdating;
	
	public GameObject floatingNumber;
	public GameObject floatingText;

	/// <summary>
	/// Pop-ups wait here until UpdatePopUps activates them, newest first.
	/// </summary>
	private List<GameObject> popUps;
	
	public float popDelay;
	
	public float scat;
	
	public float comboOffset;
	public float comboOffsetPlayer;
	Character comboCharacter;
	Vector3 comboPosition;
	bool comboStarted;
	
	public FloatingCombatTextManager() {
		popUps = new List<GameObject>();
		popDelay = 0.1f;
		
		scat = 1f;
		
		comboOffset = 0.06f;
		comboOffsetPlayer = 30f;
		comboPosition = Vector3.zero;
	}
	
	public virtual void Start () {
		battleBox = GameObject.Find("BattleBox");
		battleUiAnchor = GameObject.Find("UI_BattleCanvas");
		
		// Prefabs assigned in the inspector take precedence over these Resources paths.
		if (!ft) ft = Resources.Load("Prefabs/EFX/FloatingCombatText") as GameObject;
		if (!fn) fn = Resources.Load("Prefabs/EFX/FloatingCombatNumber") as GameObject;
	}
	
	public virtual void CombatStart() {
		StopAllCoroutines();
		isUpdating = false;
		if (floatingNumber) Destroy(floatingNumber);
		if (floatingText) Destroy(floatingText);
		
		foreach (GameObject g in popUps) {
			if (g) {
				Destroy(g);
			}
		}
	}
	
	public virtual void IncomingCombo(Character c) {
		comboCharacter = c;
		comboPosition = Vector3.zero;
		comboStarted = false;
	}
	
	public virtual void EndCombo(Character c) {
		if (comboCharacter && comboCharacter == c) {
			comboCharacter = null;
			comboPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// The number first goes under the battle canvas; an NPC with a battle icon moves it under that
	/// icon at its hit point, a non-mob with a tab places it at the tab with the smaller player
	/// fonts, and otherwise myHitFx sets the position, with the offset added last.
	/// </summary>
	public virtual void CreateDamagePopUp(Character target, string a, int type, bool crit, bool scatter, ElementType dmgType) {
		floatingNumber = Instantiate(fn, target.transform.position, Quaternion.identity);
		FloatingCombatNumber fcn = floatingNumber.GetComponent<FloatingCombatNumber>();
		
		Vector3 offset = new Vector3(0,0,0);
		
		if (!battleUiAnchor) battleUiAnchor = GameObject.Find("UI_BattleCanvas");
		floatingNumber.transform.SetParent(battleUiAnchor.transform, false);
		floatingNumber.transform.localScale = new Vector3(1,1,1);
		if (type == 0) floatingNumber.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		
		if (target.GetIsNpc() && target.GetBattleIcon() != null) {
			floatingNumber.transform.SetParent(target.GetBattleIcon().transform, false);
			floatingNumber.transform.localScale = new Vector3(1,1,1);
			if (type == 0) floatingNumber.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			floatingNumber.transform.position = target.GetBattleIcon().myHitFx.transform.position;
		}
		else if (!target.GetIsMob() && target.GetTab() != null) {
			floatingNumber.transform.position = target.GetTab().transform.position + offset;
			fcn.fontSize = fcn.player_fontSize;
			fcn.critSize = fcn.player_critSize;
		}
		else if (target.myHitFx) floatingNumber.transform.position = target.myHitFx.transform.position;
		
		if (comboCharacter) {
			if (target == comboCharacter) {
  				if (!comboStarted) {
					comboStarted = true;
					// The first combo hit picks one random start for a mob; later hits move down
					// by comboOffset (0.06) on mobs or comboOffsetPlayer (30) otherwise, so a
					// mob's third hit sits 0.12 below its first.
					if (target.GetIsMob()) comboPosition = new Vector3(UnityEngine.Random.Range(-scat, scat), UnityEngine.Random.Range(-scat, scat), 0);
				}
				else {
					if (comboCharacter.GetIsMob()) comboPosition.y = comboPosition.y - comboOffset;
					else comboPosition.y = comboPosition.y - comboOffsetPlayer;
				}
				
				offset = comboPosition;
			}
			else {
				// Hits on other characters during a combo still scatter within plus or minus scat
				// when asked.
				if (scatter && target.GetIsMob()) offset = new Vector3(UnityEngine.Random.Range(-scat, scat), UnityEngine.Random.Range(-scat, scat), 0);
			}
		}
		else {
			if (target.GetIsMob()) {
				if (scatter) offset = new Vector3(UnityEngine.Random.Range(-scat, scat), UnityEngine.Random.Range(-scat, scat), 0);
			}
		}
		
		floatingNumber.transform.position += offset;
		
		fcn.Init(a, type, crit, dmgType);
		
		popUps.Add(floatingNumber);
		StartCoroutine(UpdatePopUps());
	}
	
	public virtual void Update() {
		// Each call starts a coroutine, but any started while isUpdating is set ends at once, so
		// at most one pop-up is activated per popDelay.
		StartCoroutine(UpdatePopUps());
	}
	
	private IEnumerator UpdatePopUps() {
		if (isUpdating) yield break;
		
		if (popUps.Count > 0) {
			isUpdating = true;
			
			// Taking the last entry means the most recently queued pop-up appears first.
			if (popUps[popUps.Count - 1]) {
				popUps[popUps.Count - 1].SetActive(true);
				popUps.RemoveAt(popUps.Count - 1);
			}
			
			yield return new WaitForSeconds(popDelay);
			isUpdating = false;
		}
	}
	
	public virtual void CreatePopUpMessageFloating(Character target, string message) {
		if (!target) return;
		// Messages reuse the number path as type 1 with the Null element, which gives uncolored
		// text with no particle and no scatter.
		CreateDamagePopUp(target, message, 1, false, false, ElementType.Null);
	}
	
	public virtual void CreatePopUpMessage(Character target, string message) {
		floatingText = Instantiate(ft, target.transform.position, Quaternion.identity);

		if (!target.GetIsMob()) {
			PlayerCharacter pc = target as PlayerCharacter;
			// The text sits 15 units below the player's tab, with y scale 0 so FloatingCombatText
			// can grow it.
			floatingText.transform.parent = pc.GetTab().transform;
			floatingText.transform.localPosition = new Vector3(0f, -15f, 0f);
			floatingText.transform.localScale = new Vector3(1, 0, 1);
		}
		else {
			// Mob messages still parent to the first player's tab, then their world x and y move
			// onto the mob.
			floatingText.transform.parent = CombatManager.GetInstance().playerArray[0].GetTab().transform;
			floatingText.transform.localPosition = new Vector3(0f, -15f, 0f);
			floatingText.transform.localScale = new Vector3(1, 0, 1);
			Vector3 pos = floatingText.transform.position;
			pos.x = target.transform.position.x;
			pos.y = target.transform.position.y;
			floatingText.transform.position = pos;
		}
		StartCoroutine(floatingText.GetComponent<FloatingCombatText>().InitText(message));
	}
	
	/// <summary>
	/// The result is cached; with no manager in the scene this logs an error, returns null and
	/// searches again on the next call.
	/// </summary>
	public static FloatingCombatTextManager GetInstance() {
		if( _instance == null) {
			_instance = (FloatingCombatTextManager) FindObjectOfType(typeof(FloatingCombatTextManager));
			if(_instance == null)
				Debug.LogError("FloatingCombatTextManager.GetInstance(): No FloatingCombatTextManager component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
		}
		return _instance; 
	}
	[System.NonSerialized]
	private static FloatingCombatTextManager _instance;
}
