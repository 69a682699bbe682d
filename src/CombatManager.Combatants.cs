using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// Controller - keeps track of who is fighting in the battle, how much xp they have each, and whether they won or lost
public partial class CombatManager : MonoBehaviour, CameraListener {

	//WAR - MOVE THESE INTO PARTY
	public virtual Character GetRandomCharacter(Character exclude) {
		Character rndChar = exclude;
		// Players and allied NPCs come first, then mobs; a null entry from either array is skipped
		// below, so only live references can be picked.
		Character[] combatants = new UnityScript.Lang.Array((IEnumerable)GetPlayerAndNpcArray()).Concat(new UnityScript.Lang.Array((IEnumerable)GetMobArray())).ToBuiltin(typeof(Character)) as Character[];
		List<Character> chs = new List<Character>();
		foreach(Character ch in combatants) if (ch && ch != exclude) chs.Add(ch);
		// Random.Range with int bounds excludes the max, so every index from 0 to Count-1 can be
		// drawn. When nothing but the excluded character is left, this returns null, not the
		// excluded one.
		if (chs.Count > 0) rndChar = chs[UnityEngine.Random.Range(0, chs.Count)];
		else rndChar = null;
		return rndChar;
	}

	// placeholder define target - defaults to random target
	public virtual Character[] GetAllValidTargets() {
		// Returns every combatant on both sides, players and NPCs first, with no alive or
		// targetable filtering applied here.
		Character[] combatants = new UnityScript.Lang.Array((IEnumerable)GetPlayerAndNpcArray()).Concat(new UnityScript.Lang.Array((IEnumerable)GetMobArray())).ToBuiltin(typeof(Character)) as Character[];
		return combatants;
	}

	// Hide mob
	public virtual void HideMob(Character c) {
		// Hiding takes a living mob out of the fight without destroying it, so RejoinMob can bring
		// the same object back later.
		if (!c) {
			Debug.Log("Cannot hide mob - c is null");
			return;
		}
		if (!c.GetIsAlive()) {
			Debug.Log("Cannot hide mob - " + c.GetName() + " is dead");
			return;
		}
		// The slot is freed first so FindOpenMobSlot can hand it to another mob while this one is
		// hidden.
		if (GetMobSlotByOccupant(c)) GetMobSlotByOccupant(c).Unoccupy();
		c.gameObject.SetActive(false);
		// Reparenting to BattleBox keeps the inactive object in the battle hierarchy instead of
		// leaving it under a slot that may be reused.
		c.gameObject.transform.SetParent(BattleBox.transform, true);
		if (c.GetBattleIcon()) StartCoroutine(c.GetBattleIcon().ExitAndDestroy(0.5f));
		List<Character> chars = new List<Character>();
		foreach(Character ch in GetMobArray()) {
			if (!ch) continue;
			if (ch == c) Debug.Log("Hiding " + c); else chars.Add(ch);
		}
		// mobArray is rebuilt without the hidden mob and without null entries, so a mob array of 4
		// with one hidden becomes length 3.
		mobArray = new Character[chars.Count];
		for(int i = 0; i < mobArray.Length; i++) mobArray[i] = chars[i];
		StartCoroutine(ShiftOver(false));
	}

	// Return a mob
	public virtual bool RejoinMob(Character c, int entryTu, int requestedSlotId) {
		bool success = false;
		CombatMobSlot openSlot = null;

		openSlot = null;
		if (requestedSlotId == -1) {
			openSlot = FindOpenMobSlot();
			if (openSlot == null) {
				print("mob could not be added - no open slots were found.");
				return success;
			}
			c.gameObject.transform.position = openSlot.transform.position;
		} else {
			foreach(CombatMobSlot slot in _mobSlots) {
				if (slot && slot.SlotID == requestedSlotId){
					if (!slot.IsEmpty()) {
						Debug.Log("mob could not add " + c.GetName() + " to slot " + slot.SlotID + " - the requested slot is not open ", c.gameObject);
						return success;
					} else {
						openSlot = slot;
						break;
					}
				}
			}
			Vector3 pos = openSlot.gameObject.transform.position;
			c.gameObject.transform.position = pos;
		}
		c.gameObject.SetActive(true);
		c.inCombat = true;
		openSlot.Occupy(c);
		// Occupy runs before the offset is added, so the offset is applied relative to the slot
		// rather than to world space.
		c.transform.localPosition = c.transform.localPosition + c.GetMobBattleOffset();

		// entryTu is passed through unchanged, unlike AddMob and AddNpc, which turn zero or
		// negative values into -1.
		CreateIcon(c, entryTu);

		// Clearing deployed lets DoMobDeploy play the entry again for a returning mob.
		c.deployed = false;
		StartCoroutine(c.DoMobDeploy());
		c.UpdateTab();
		success = true;
		Debug.Log(c + " has returned to battle!", c.gameObject);
		return success;
	}

	public virtual void AddMobAddListener(Ability a) {
		// Duplicate listeners are ignored, so each Ability gets one MobAdded call per new mob.
		if (!mobAddListeners.Contains(a)) mobAddListeners.Add(a);
	}

	/// <summary>
	/// Returns null when no slot is free or the requested slot is taken. An lvl of -1 or less is
	/// treated as 0.
	/// </summary>
	public virtual Character AddMob(GameObject mo, int entryTu , int requestedSlotId, int lvl) {
		Character mobInBattle = null;
		// added to worldBattlebox
		GameObject battleObject = null;

		// slot reference
		CombatMobSlot openSlot = null;

		GameObject bbMobs = GameObject.Find("BB_Mobs");

		if (lvl <= -1) lvl = 0;
		
		//instantiate the new character battle prefab
		openSlot = null;
		if (requestedSlotId == -1) {
			openSlot = FindOpenMobSlot();
			if (openSlot == null) {
				return mobInBattle;
			}
			battleObject = Instantiate(mo, openSlot.transform.position, Quaternion.identity);
		} else {
			foreach (CombatMobSlot slot in _mobSlots) {
				if (slot.SlotID == requestedSlotId) {
					if (!slot.IsEmpty()) {
						print(mo.name + " could not be added to slot " + slot.SlotID + " - the requested slot is not open ");
						return mobInBattle;
					} else {
						openSlot = slot;
						break;
					}
				}
			}
			Vector3 pos = openSlot.gameObject.transform.position;
			battleObject = Instantiate(mo, pos, Quaternion.identity);
		}
		
		Character ch = battleObject.GetComponent<Character>();
		
		// Each mob that needs extra time at the end of combat adds its own delay to the manager's
		// total.
		if (ch.combatEndDelay > 0) this.combatEndDelay += ch.combatEndDelay;

		ch.SetIsMob(true);
		ch.SetMobLevel(lvl);
		ch.inCombat = true;
		
		// Without a slot the mob is parented under BB_Mobs, and the flip check below then uses its
		// own position instead of the slot's.
		if (openSlot != null) openSlot.Occupy(ch);
		else battleObject.transform.parent = bbMobs.transform;
		
		//setup cutout layers on  models
		SetLayerRecursively(battleObject, 12);
		battleObject.name = ch.DisplayName;
		
		battleObject.AddComponent<MobCombatTargeter>().Init(this, ch);

		//set up an ai - different for each mob type
		Enemy_AI_Battle ai = battleObject.AddComponent<Enemy_AI_Battle>();
		ai.Init(ch, this);

		
		Component[] components = null;
		// Only lights and projectors tagged MobCombatLight stay on in battle; every other one in
		// the prefab is switched off.
		components = battleObject.GetComponentsInChildren(typeof(Light), true);
		foreach (Light lght in components) {
			if(lght.gameObject.tag == "MobCombatLight")	{
				lght.gameObject.SetActive(true);
			}
			else {
				lght.gameObject.SetActive(false);
			}
		}
		
		components = battleObject.GetComponentsInChildren(typeof(Transform), true);
		foreach (Transform tran in components) {
			// SM_Init goes to every child before SM_CombatStart, so receivers are initialised
			// before combat starts.
			tran.gameObject.SendMessage("SM_Init", SendMessageOptions.DontRequireReceiver );
			tran.gameObject.SendMessage("SM_CombatStart",SendMessageOptions.DontRequireReceiver );
		}
		
		Effect[] efx = battleObject.GetComponentsInChildren<Effect>(true);
		foreach (Effect e in efx)
			if (e) e.SM_Init();
		
		
		Projector[] projectors = battleObject.GetComponentsInChildren<Projector>(true);
		foreach (Projector pr in projectors) {
			if(pr.gameObject.tag == "MobCombatLight")	{
				pr.gameObject.SetActive(true);
			}
			else {
				pr.gameObject.SetActive(false);
			}
		}
		
		//setup animator
		Animator[] anims = battleObject.GetComponentsInChildren<Animator>(true);
		//for the root, set the animator overide controller
		anims[0].runtimeAnimatorController = ch.GetBattleAnimController();
		battleObject.AddComponent<MobCombatAnimController>().Init(ch);
		
		Vector3 battlePosAdjust = battleObject.transform.localPosition;
		battleObject.transform.localPosition = battlePosAdjust + ch.GetMobBattleOffset();
		
		
		battleObject.transform.localScale = new Vector3(1f, 1f, 1f);

		// The reset to 1,1,1 just above is overwritten here, so the mob's own battle scalar sets
		// the final scale.
		battleObject.transform.localScale = ch.GetMobBattleScalar();

		Vector3 fliptemp = battleObject.transform.localEulerAngles;
		fliptemp.y = 0;
		battleObject.transform.localEulerAngles = fliptemp;
		
		if (openSlot != null) {
			// Mobs on the right side of the field, with a positive local x, get a negated x scale
			// so they face the other way.
			if (battleObject.transform.parent.transform.localPosition.x > 0) {
				Vector3 flipScale = battleObject.transform.localScale;
				flipScale.x = -flipScale.x;
				battleObject.transform.localScale = flipScale;
			}
		} else {
			if (battleObject.transform.localPosition.x > 0) {
				Vector3 flipScale = battleObject.transform.localScale;
				flipScale.x = -flipScale.x;
				battleObject.transform.localScale = flipScale;
			}
		}
		
		// Character.Init runs after placement, scaling and flipping, so it sees the final
		// transform.
		ch.Init();

		battleObject.SendMessage("SM_Init", SendMessageOptions.DontRequireReceiver);

		//do mod stuff
		EnemyMod mod = battleObject.GetComponent<EnemyMod>();
		if (mod) mod.Start();
		
		// Zero or negative entry times become -1 before the icon is inserted.
		if (entryTu <= 0) entryTu = -1;
		CreateIcon(ch, entryTu);

		mobInBattle = ch;
		StartCoroutine(mobInBattle.DoMobDeploy());
		mobInBattle.UpdateTab();
		// Listeners are notified only after the icon exists and deployment has started, so
		// abilities reacting to a new mob find it fully set up.
		foreach(Ability a in mobAddListeners) {
			if (a) {
				a.MobAdded(mobInBattle);
			}
		}
		CombatTargetingScript.MobJoinedCombat(mobInBattle);
		return mobInBattle;
	}

	public virtual Character AddMob(GameObject mo) {
		return AddMob(mo, -1, -1, -1);
	}

	public virtual Character AddMob(GameObject mo, int entryTu) {
		return AddMob(mo, entryTu, -1, -1);
	}

	public virtual Character AddMob(GameObject mo, int entryTu, int entrySlot) {
		return AddMob(mo, entryTu, entrySlot, -1);
	}

	public virtual void AdjustThreat(Character character, int amount) {
		UpdateMobArray();
		foreach(Character c in mobArray) {
			c.mobBattleAi.GetThreatTracker().AdjustThreat(character, amount);
		}
	}

	public virtual Character AddNpc(GameObject np, int entryTu, bool isValidTargetForMobs){
		Character res = AddNpc(np, entryTu, isValidTargetForMobs, new Vector3(-1f, -1f, -1f), true);
		return res;
	}

	public virtual Character AddNpc_NoIntro(GameObject np, int entryTu, bool isValidTargetForMobs){
		Character res = AddNpc(np, entryTu, isValidTargetForMobs, new Vector3(-1f, -1f, -1f), false);
		return res;
	}
	
	// Adds an npc to the fight.  Will create the character model,
	// create the battle icon and give it the avatar sprite for the npc, and add it to the wait list in the correct spot
	public virtual Character AddNpc(GameObject np, int entryTu, bool isValidTargetForMobs, Vector3 physLoc, bool doIntro) {
		GameObject battleObject = null;
		
		GameObject bbPlayers = GameObject.Find("BB_Players");

		//instantiate the new character battle prefab
		battleObject = Instantiate(np, Vector3.zero, Quaternion.identity);
		Character ch = battleObject.GetComponent<Character>();
		//animacontroller for npcs are set during init, no overrides
		battleObject.name = ch.GetName();
		
		battleObject.SendMessage("SM_Init_AI", SendMessageOptions.DontRequireReceiver);
		ch.Init();
		ch.SetInventory();
		
		if (isValidTargetForMobs) {
			ch.NPC_isValidTarget = true;
			Character[] allMob = GetMobArray ();
			// Only existing mobs are told about the new target. Mobs added later are not sent
			// SM_AddFreshTarget by this method.
			foreach (Character m in allMob) if (m) m.gameObject.SendMessage ("SM_AddFreshTarget", ch, SendMessageOptions.DontRequireReceiver);
		}

		//add battle icon
		if (entryTu <= 0) entryTu = -1;
		CreateIcon(ch, entryTu, doIntro);
		
		battleObject.transform.parent = bbPlayers.transform;
		
		//place character
		if(physLoc != new Vector3(-1f, -1f, -1f)) battleObject.transform.localPosition = physLoc;
		StartCoroutine(DelayCrewStatusUpdate());
		return ch;
	}

	// 1 frame delay to allow everything to update
	private IEnumerator DelayCrewStatusUpdate() {
		if (!crewStatus) crewStatus = CrewStatus.GetInstance();
		yield return null;
		// The update waits one frame so the new NPC and its icon are in place before the crew
		// status reads them.
		if (crewStatus) CrewStatus.GetInstance().UpdateCrewStatus();
	}

	// wrapper that plays the intro
	public virtual void CreateIcon(Character chara, int tuPosition) {
		CreateIcon(chara, tuPosition, true);
	}

	// Creates the Icon that represents the character on the timeline, and puts that into the timeline manager under the correct wait gameObject if its an npc or player
	// Set do intro to false for load or change CH to prevent alerts from going off
	public virtual void CreateIcon(Character chara, int tuPosition, bool doIntro) {
		int pos = 0;
		
		if (!battleIconPrefab) battleIconPrefab = (GameObject) Resources.Load("Prefabs/GUI/BattleIcon");


		GameObject iconObj = Instantiate(battleIconPrefab, transform.position, Quaternion.identity);
		BattleIcon i = iconObj.GetComponent<BattleIcon>();
		i.LinkCombatManagerScript(this);
		i.Init();
		chara.SetBattleIcon(iconObj);
		iconObj.name = "BI_" + chara.DisplayName;
		i.SetBattleSprite(chara.GetBattleSprite());

		// The container is set before the scale so localScale is applied relative to the new
		// parent.
		SetIconContainer(chara, i);

		// set initial icon's scale to widget scale
		iconObj.transform.localScale = i.waitingPosition_scale;

		// pos is only used for char that enter battle before combat begins.  Currently doesnt do anything.
		Vector3 iconPos = iconObj.transform.localPosition;
		iconPos.z = pos;
		iconObj.transform.localPosition = iconPos;

		// Place Icon offscreen and wait for its turn
		// QA: Battle - Icons are placed on screen then sent off to their correct icon container
		Vector2 anchoredPos = i.trans.anchoredPosition;
		// Two screen widths to the right keeps the icon out of view until BI_Insert moves it into
		// its container.
		anchoredPos.x = Screen.width * 2;
		i.trans.anchoredPosition = anchoredPos;

		StartCoroutine(BI_Insert(i, tuPosition, doIntro));
		StartCoroutine(DelayBattleIconUpdate(i, chara));
	}

	IEnumerator DelayBattleIconUpdate(BattleIcon i, Character c) {
		// Two frames pass before the health is set so the icon has finished its setup. The icon or
		// the character may be destroyed by then, hence the check.
		yield return null;
		yield return null;
		if (i && c) i.SetHealthInstantly((int)c.GetHealth());
	}

	private void SetIconContainer(Character chara, BattleIcon icon) {
		bool d = true;
		// Mobs go to the mob row. NPCs that count as players share the player row, and all other
		// NPCs get their own row.
		if (chara.GetIsMob() == d) icon.transform.SetParent(mobIconContainer.transform, false);
		else if (chara.isNpc == d && !chara.NPC_countAsPlayer) icon.transform.SetParent(npcIconContainer.transform, false);
		else icon.transform.SetParent(playerIconContainer.transform, false);
	}

	public static CombatManager GetInstance() {
		if (_instance == null) {
			// The instance is looked up once and cached; a destroyed instance compares equal to
			// null, so it triggers a new lookup.
			_instance = (CombatManager) FindObjectOfType(typeof(CombatManager));
		}
		return _instance;
	}
}
