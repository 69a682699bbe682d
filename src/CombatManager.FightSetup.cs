using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public partial class CombatManager : MonoBehaviour, CameraListener
{
	public virtual bool StartFight(Enemy_AI_Explore mob)
	{
		var self = this;
		
		if (mob != null)
			DEBUG_isAutoBattle = mob.DEBUG_isAutoBattle;
		
		PlayerControl PC = PlayerControl.GetInstance();
		
		if (!PC)
		{
			Debug.Log("" + this + " could not seed player", gameObject);
			// Returns false to report that no fight was started. All the early exits below do the
			// same, and none of them changes any state.
			return null != null;
		}
		
		// reset the combat manager because we need to start the fight from a clean slate
		if (!_combatController)
		{
			// With no controller assigned, the default one is reset to in-progress with no XP and
			// used, so a fight never begins with the previous result still in place.
			_defaultCombatController._combatStatus = CombatController.CombatStatus.InProgress;
			_defaultCombatController._xpReward = 0;
			_combatController = _defaultCombatController; // set the default if nothing else is there
		}

		DEBUG_OP = false;

		if (Game.GetIsExecutingMissionLoad() == true)
		{
			Debug.Log("Block combat from starting - we are loading a mission save");
			return null != null;
		}

		// A second mob touching the player while the state is already "combat" is turned away
		// here, before anything is reset.
		if (PC.GetGameState() == "combat")
		{
			print("another mob attempted to start combat but was rejected!");
			return null != null;
		}
		
		if (InCombat)
		{
			print("we are already in combat");
			return null != null;
		}
		
		// InCombat is set at once so any later StartFight call in this frame hits the guard above.
		mobsPlaced = false;
		InCombat = true;
		
		CombatLog.Clear();
		CombatLog.Deactivate();
			
		Game.GetMap().AdjustAlarmLevel(0.05f);
		
		Game.Traps_DoUpdate(PlayerControl.GetCurrentRoom(), false);
		
		ShoutOut.GetInstance().StopAllShouts();
		
		PC.EnteringCombat();
		
		// we cannot do this from this script because our init routines kill time.
		StartCoroutine( PreFightInit() );
		
		Game.SetCombatTimeSpeed(Game.GetCombatTimeSpeed()); //kinda redundant, but solves I problem
		
		if (mob)
		{
			Game.GetMission().ALERT_Combat(mob);
			
			// The mob's flags must be copied after PreFightInit has cleared them; in the other
			// order they would always read false.
			isFlanking = mob.isFlanking;
			isFlanking = mob.isFlanking;
			isAmbush = mob.isAmbush;
			isBossFight = mob.isBoss;
			specialIntro = mob.introMessage;
			
			// Loot is taken only from a mob that drops it; PreFightInit has already set it to
			// null.
			if (mob.DropsLoot)
				loot = mob.GetLootPackage();
		}
		else if (Hacking)
		{
			if (!HC) HC = HackingControl.GetInstance();
			HC.StartFight();
		}
		

		if (isFlanking)  	 battleIntro.Flanking		();
		if (isAmbush)  		 battleIntro.Ambush			();
		if (isBossFight)	 battleIntro.BossFight		();
		// Only a non-empty intro message is shown; string.Empty is the reset value.
		if (specialIntro != string.Empty) battleIntro.Message(specialIntro);
		
		MainScript.SetGameState("combat"); //in case it is not set by PlayerControl
		
		// Play the battle song
		if (mob)
			CombatMusicTrack_Override = mob.BattleMusicOverride;
		
		// if we're hacking we'll want the corp battle song
		if (Hacking)
			CombatMusicTrack_Override = MusicPlayer.SongName.CorporateHeist;
		
		self.MP().Set_InBattle(true);
		
		if (CombatMusicTrack_Override != MusicPlayer.SongName.Null)
			self.MP().PlayBattleSong(CombatMusicTrack_Override);
		else
			self.MP().PlayBattleSong();
		
		/////////////////////////////////////////////////////
		///// ACTUAL SETUP BEGINS HERE //////////////////////
		callingMob = mob;
		
		// player battle
		inCombatMode = true;
		
		// Exploration input stays locked from here until combat is cleaned up.
		PlayerControl.SetIsLocked(true);
		
		PC.ResetContextCursor();
		
		lootCacheLocation 				 = 	PC.gameObject.transform.position;
		// Loot is dropped at the player's feet: the player's position minus the vertical draw
		// offset.
		lootCacheLocation.y 			 -= PC.playerYOffset.y;
		
		ContextualCursor.ClearContextTextImmediate();
		
		// This passes itself as the listener. When the fade ends, OnCameraFadeOut builds the
		// battle room while the screen is black.
		CameraFader.GetInstance().FadeOut (this,0.5f);
		
		// hide the interface for battle
		ExploreUIView.OnStartTransitionOut();
		ExploreUIView.DeactivateUIView();
		
		// look to see whether we are a normie or a hack mission
		if (Hacking)
			characterScripts = Game.GetPlayerInfo().GetHackPrograms();
		else
			characterScripts = Game.GetPlayerInfo().Party.GetSelectedCharacters();

		// clone the characters
		_originalCharacters = new List<PlayerCharacter>();

		List<Character> clones = new List<Character>();
		
		if (characterScripts.Count >= 1)
		{
			// Each clone is instantiated under BB_Players and then given the original's state
			// through CopyTo. It holds the same Inventory object as the original, so item changes
			// in battle reach the party. Only the first four selected characters take part.
			c1 = GameObject.Instantiate<PlayerCharacter>(characterScripts[0]);
			c1.transform.parent = GameObject.Find("BB_Players").transform;
			characterScripts[0].CopyTo(c1);
			_originalCharacters.Add(characterScripts[0]);
			c1.Inventory = characterScripts[0].Inventory;
			c1.isCombatClone = true;
			clones.Add(c1);
		}
		
		if (characterScripts.Count >= 2)
		{
			c2 = GameObject.Instantiate<PlayerCharacter>(characterScripts[1]);
			c2.transform.parent = GameObject.Find("BB_Players").transform;
			characterScripts[1].CopyTo(c2);
			_originalCharacters.Add(characterScripts[1]);
			c2.Inventory = characterScripts[1].Inventory;
			c2.isCombatClone = true;
			clones.Add(c2);
		}
		
		if (characterScripts.Count >= 3)
		{
			c3 = GameObject.Instantiate<PlayerCharacter>(characterScripts[2]);
			c3.transform.parent = GameObject.Find("BB_Players").transform;
			characterScripts[2].CopyTo(c3);
			_originalCharacters.Add(characterScripts[2]);
			c3.Inventory = characterScripts[2].Inventory;
			c3.isCombatClone = true;
			clones.Add(c3);
		}
		
		if (characterScripts.Count >= 4)
		{
			c4 = GameObject.Instantiate<PlayerCharacter>(characterScripts[3]);
			c4.transform.parent = GameObject.Find("BB_Players").transform;
			characterScripts[3].CopyTo(c4);
			_originalCharacters.Add(characterScripts[3]);
			c4.Inventory = characterScripts[3].Inventory;
			c4.isCombatClone = true;
			clones.Add(c4);
		}

		Character c;
		Character cc;
		
		// Gear events run on the original's items but target the clone. Clones are matched by
		// GetName, so two characters sharing a name would both receive each other's effects.
		foreach (Character c_loopVar in _originalCharacters)
		{
			c = c_loopVar;
			if (c)
			{
				foreach (InventoryItem ii in c.Inventory.GetEquippedGear())
				{
					if (ii)
					{
						foreach (Character cc_loopVar in clones)
						{
							cc = cc_loopVar;
							if (cc.GetName() == c.GetName())
							{
								ii.ItemEvent_OnCombatStart(cc);
							}
						}
					}
				}
			}
		}
		
		
		Syndrome[] syns;
		foreach (Character c_loopVar in _originalCharacters)
		{
			c = c_loopVar;
			if (c)
			{
				// The true argument makes inactive child Syndromes take part too.
				syns = c.gameObject.GetComponentsInChildren<Syndrome>(true);
				
				for (var i = 0; i < syns.Length; i++)
				{
					if (syns[i])
					{
						foreach (Character cc_loopVar in clones)
						{
							cc = cc_loopVar;
							if (cc.GetName() == c.GetName())
							{
								syns[i].OnCombatStart(cc);
							}
						}
					}
				}
			}
		}

		// sum characters aggression here, apply a new aggression effect to them
		float tAgg = 0;
		// tAgg restarts for each character. Every equipped item with positive aggression adds to
		// the running total and replaces any existing AGGRESSION effect on the clone with one new
		// effect holding that total, so the clone ends with a single AGGRESSION component. Items
		// with zero or negative aggression are skipped.
		EFFECT_ModDamageCaused[] ds;
		foreach (Character c_loopVar in _originalCharacters)
		{
			c = c_loopVar;
			if (c)
			{
				tAgg = 0;
				foreach (InventoryItem ii in c.Inventory.GetEquippedGear())
				{
					if (ii && ii.Mod_Aggression > 0)
					{
						tAgg += ii.Mod_Aggression;
						foreach (Character cc_loopVar in clones)
						{
							cc = cc_loopVar;
							if (cc.GetName() == c.GetName())
							{
								ds = cc.gameObject.GetComponents<EFFECT_ModDamageCaused>();
								
								for (int i = 0; i < ds.Length; i++)
									if (ds[i] && ds[i].internal_name == "AGGRESSION")
									{
										ds[i].RemoveEffect();
									}
				
								EFFECT_ModDamageCaused dNew = cc.gameObject.AddComponent<EFFECT_ModDamageCaused>();
								dNew.internal_name = "AGGRESSION";
								dNew.display_name = "Aggression";
								dNew.Init(cc, cc, tAgg, 1);
							}  
						} 
					}
				} 
			}
		} 
		
		// Targeting is prepared last, after every clone and effect exists.
		CombatTargetingScript.PreFightInit();

		// Lock the player character cursor.
		// No Mouse combat.
		PC.CombatLock();
		
		return true;
	}

	public virtual void DEBUG_AddComboPoint(Character t)
	{
		if (!t)
			return;
		
		if (!t.GetIsAlive())			return;
		
		EFFECT_ComboPoint combo = t.gameObject.GetComponent<EFFECT_ComboPoint>();
		if (!combo)
		{
			combo = t.gameObject.AddComponent<EFFECT_ComboPoint>();
			combo.Init();
		}
		
		// Creates the combo effect on first use; dead or null targets get nothing.
		combo.AddComboPoint(1);
	}
	
	public virtual void CanvasAlphaUp()
	{
		if (!battleCanvasActual)
			battleCanvasActual = battleCanvas.GetComponent<Canvas>();
		
		battleCanvasActual.enabled = true;
		
		canvasAlphaUp = true;
		canvasAlphaDown = false;
	}
	
	public virtual void CanvasAlphaDown()
	{
		canvasAlphaUp = false;
		canvasAlphaDown = true;
	}
	
	public virtual void CanvasAlphaSet(float f)
	{
		if (!battleCanvasActual)
			battleCanvasActual = battleCanvas.GetComponent<Canvas>();
		
		canvasAlphaUp = false;
		canvasAlphaDown = false;
		
		// Both fade flags are cleared so the alpha set here is not overwritten by a fade in
		// progress.
		battleCanvasAlpha.alpha = f;
	}
	
	
	private IEnumerator ActivateBattleCanvas(float delay)
	{
		if (delay > 0)
			yield return new WaitForSeconds(delay);

		// The canvas component is enabled here and then faded up by the alpha flags.
		CanvasAlphaUp();
	}
	
	private IEnumerator DeactivateBattleCanvas(float delay)
	{
		if (delay > 0)
			yield return new WaitForSeconds(delay);
		
		CanvasAlphaDown();
	}

	public virtual void SetBattleCanvasDelay(float f)
	{
		BattleCanvasDelay = f;
	}
	
	
	public virtual IEnumerator PreFightInit ()
	{
		ESCMenu.SetActive(false);
		ESCMenu_BG.SetActive(false);
		ESCMenu_Main.SetActive(false);
		
		BTN_SetInEscapeMenu(false);
		
		scroller.Reset();
		
		// first, clear the stuff this combat set, in case we're reusing combat manager
		mobAddListeners			= new List<Ability>();
		// Listener lists are rebuilt rather than cleared because this manager is reused from fight
		// to fight.
		playerDeathListeners 	= new List<GameObject>();
		
		ContextualCursor.ClearContextTextImmediate();
		
		if (TpNotifier.GetInstance())
			TpNotifier.GetInstance().Hide();
		
		loot = null;
		
		wiped = false;		//we're not dead yet
		
		//turn off the alpha since we don't take direct control anymore
		CanvasAlphaSet(0);
		
		battleCanvas.SetActive(true);
		
		deadMobsTriggered = false;
		deadMobsTimer = 0;
		
		FloatingCombatTextManager.GetInstance().CombatStart();
		
		if (UI_EffectLongList.GetInstance())
				UI_EffectLongList.GetInstance().Close();


		// Turn off the asshat cutscene obj, under all circumstances
		if (protoCine)
		{
			protoCine.gameObject.SetActive(false);
			protoMal = false;
		}

		if (BattleOutroScript == null)
			BattleOutroScript = GameObject.Find("BattleOutro").GetComponent<UI_BattleOutro>();
		
		CombatMusicTrack_Override = MusicPlayer.SongName.Null;
		
		DEBUG_OP = false;
		
		DebugMobAbilityInUse = false;
		
		mobSelect = 0;
		
		ToggleFleeOverlay(false);
		
		fadeToBlack.SetActive(false);
		
		fightOverFlee = false;
		fightOverWin = false;
		fightOver = false;
		
		for (var i = 0; i < canvasGroupElements.Length; i++)
			if (canvasGroupElements[i])
				canvasGroupElements[i].SetAlpha(1f);	// must do this because we fade the elements out at exit sometimes
		
		if (malMeter)
			malMeter.ForceClose();
		if (voidMeter)
			voidMeter.ForceClose();
		if (forceMeter)
			forceMeter.ForceClose();
		if (junkMeter)
			junkMeter.ForceClose();
		
		isAmbush 				= false;
		isFlanking 				= false;
		isBossFight 			= false;
		specialIntro 			= string.Empty;
		
		if (playerInfo == null)
			playerInfo = GameObject.Find("PlayerInfo_Instance").GetComponent<PlayerInfo>();
		
		activeCharacter = null;
		previousActiveCharacter = null;

		Vector3 arrowPos = tuArrow.gameObject.transform.localPosition;
		// Moves the turn arrow to x = -200, out of view, until a character is active.
		arrowPos.x = -200;
		tuArrow.gameObject.transform.localPosition = arrowPos;

		playerCount				= 0;
		mobCount				= 0;
		
		//Reset the characters, since they will be destroyed/rebuilt from the battleroom
		c1 = null;
		c2 = null;
		c3 = null;
		c4 = null;
		
		m1 = null;
		m2 = null;
		m3 = null;
		m4 = null;

		// Icons from the last fight are destroyed; new ones are built when mobs are placed.
		BattleIcon[] icons = BI_GetBattleIcons();
		foreach (BattleIcon b in icons)
			GameObject.Destroy(b.gameObject);

		// The battle camera rig and battle UI go back to the same fixed local spot, so every fight
		// starts from one known frame.
		BattleBgCamMover.transform.localPosition = new Vector3(0,-499.5f,-0.55f);
		BattleBgCamMover.transform.localEulerAngles = Vector3.zero;
		
		BattleUi.gameObject.transform.localPosition = new Vector3(0,-499.5f,-0.55f);
		BattleUi.gameObject.transform.localEulerAngles = Vector3.zero;
		
		yield return null;
	}

	public virtual void OnCameraFadeOut()
	{
		var b = true;
		var self = this;
		
		// This same fade callback serves both entering and leaving combat; inCombatMode decides
		// which.
		if (inCombatMode == b)
		{
			BattleUi.enabled 		= false;
			
			// deactivate the main camera, activate the battle camera
			ExploreCam.enabled = false;
	
			ExploreUi.enabled = false;
	
			UiEffectCam.enabled = false;
			
			Cursor.visible = false;
			
			// The battle room is built while the screen is faded out, so its loading is hidden.
			self.CreateBattleroom();
			
			enviroMap.SetActive(false);
			containers.SetActive(false);
			if (minimap)
				minimap.SetActive(false);
			
			BattleUiGo.SetActive(true);
			BattleBgCam.gameObject.SetActive(true);
			BattleUi.gameObject.SetActive(true);
			
			if (Hacking)
			{
				Game.PlayBattleCamAnim("BattleCam_NodeIntro");
				
				HackingControl._instance.CombatHide();
				
				// Hacking keeps the battle UI hidden until DoHackFly shows it.
				BattleUi.gameObject.SetActive(false);
				
				// final setup in here so we can wait on the mobsSlot object it returns
				if (HACK_aiGroup != null)
					StartCoroutine( FuckThisInterfaceCrap() );
			}
			else
				StartCoroutine( FuckThisInterfaceCrap() );
			
			// fade back in
			CameraFader.GetInstance().FadeIn(this,1);
		}
		else
		{
			StartCoroutine( CleanupCombat() );
		}

	}
	
	
	private IEnumerator FuckThisInterfaceCrap ()
	{
		// PlaceMobs runs on its own. Waiting three frames gives it time to fill the slots before
		// turn order is read from them.
		StartCoroutine( PlaceMobs() );
		yield return null;
		
		yield return null;
		yield return null;

		DetermineBattleOrder();
	}
	
	
	private void CreateBattleroom()
	{
		var self = this;
		
		if (Hacking)
		{
			self.LoadBattleroom(null);	
		}
		else
		{
			// Outside hacking, callingMob is required here. Room lookup order: the mob's override,
			// then the nearest node's room, then the map default, then the default prefab.
			GameObject battleroomOverride = callingMob.BattleroomOverride;
			
			if (battleroomOverride == null)
			{
				Map m = Game.GetMap();
				NavNode n = m.FindNearestNodeTo(callingMob.transform.position);
		
				if (n)
					battleroomOverride = n.GetRoom().Properties.BattleroomOverride;
				
				if (!battleroomOverride)
				{
					// If our room still isn't set, we use the default mission battleroom setting
					battleroomOverride = m._defaultBattleroom;
				
					// then if that is null, grab the default prefab
					if (battleroomOverride == null)
					{
						battleroomOverride = DefaultBattleroomPrefab;
					
						self.LoadBattleroom(battleroomOverride);
					}
					else
						self.LoadBattleroom(battleroomOverride);
				}
				else
					self.LoadBattleroom(battleroomOverride);
			}
			else
				self.LoadBattleroom(battleroomOverride);
		}
	}
	
	public virtual HackNode GetCurrentHackNode()
	{
		return currentHackNode;
	}
	
	private void LoadBattleroom (GameObject batRoom)
	{
		// When hacking, the argument is ignored and the hacking room prefab is always used.
		if (Hacking)
			batRoom = hackingBattleRoomPrefab;
		
		GameObject br = GameObject.Instantiate(batRoom, Vector3.zero, Quaternion.identity);
		br.name = "Battleroom";
		
		myBattleRoom = br.GetComponent<BattleRoomScript>();
		
		if (Hacking)
		{
			currentHackNode = HC.GetCurrentNode();
			myBattleRoom.InitHack(HackingControl.GetSecurityColor(currentHackNode.securityLevel), HC.GetCurrentNode().NodeType);
		}
		
		_mobSlots = new List<CombatMobSlot>();
		
		GameObject bb_mobs = GameObject.Find("BB_Mobs");
		
		for (var i = 0; i < myBattleRoom.mobSlots.Length; i++)
		{
			// Slots are moved under BB_Mobs at unit scale so mobs are placed in that hierarchy
			// rather than in the room itself.
			_mobSlots.Add(myBattleRoom.mobSlots[i]);
			
			myBattleRoom.mobSlots[i].gameObject.transform.parent = bb_mobs.transform;
			myBattleRoom.mobSlots[i].gameObject.transform.localScale = Vector3.one;
		}
	}
	
	private void ApplyExploreModeEffects() // ACTUALLY, THIS IS GETTING MOB EFFECTS EXECUTED
	{
		// Mob effects only run when callingMob carries a Character; entries in the array may be
		// null.
		Character[] cs = new Character[] {m1,m2,m3,m4,m5};
		
		if (callingMob)
		{
			Character c = (Character) callingMob.gameObject.GetComponent(typeof(Character));
			
			if (c)
			{
				List<ExploreModeEffect> ees = c.ExploreEffects;
				
				if (ees.Count > 0)
				{
					foreach (ExploreModeEffect ee in ees)
					{
						
						if (ee)
							ee.CombatExecute(cs);
					}
				}
			}
		}
	}
	
	private void ClearBattleBox()
	{
		if (BattleBox != null)
		{
			Transform[] ts = BattleBox.GetComponentsInChildren<Transform>(true);
			
			// Everything under BattleBox goes, except the two container roots and BattleBox
			// itself.
			for (var i = 0; i < ts.Length; i++)
				if (ts[i])	
					if (ts[i].transform.gameObject.name != "BB_Players"
						&& ts[i].transform.gameObject.name != "BB_Mobs"
						&& ts[i].transform.gameObject.name != "BattleBox")
							GameObject.Destroy	(ts[i].gameObject);
		}
	}
	
	private IEnumerator CleanupCombat()
	{
		bool c = true;
		Game.ReleaseTimeScale();
		
		DEBUG_isAutoBattle = false;
		
		ClearBattleBox();
		
		// Two frames pass so the Destroy calls from ClearBattleBox take effect before the room and
		// slots are torn down.
		yield return null;
		yield return null;
		
		ShoutOut.GetInstance().StopAllShouts();
		
		if (UI_EffectLongList.GetInstance())
			UI_EffectLongList.GetInstance().Close();
		
		if (myBattleRoom != null)
			GameObject.Destroy(myBattleRoom.gameObject);
		
		foreach (CombatMobSlot slot in _mobSlots)
		{
			if (slot != null)
				slot.Clear();
		}

		playerCount				= 0;
		mobCount				= 0;
		
		//Reset the characters, since they will be destroyed/rebuilt from the battleroom
		c1 = null;
		c2 = null;
		c3 = null;
		c4 = null;
		
		m1 = null;
		m2 = null;
		m3 = null;
		m4 = null;
		
		// This won't work correctly after? the combat is over, so we wait a frame and disable the combat canvas objects
		yield return null;
		battleCanvas.SetActive(false);
		
		// Camera Cleanup
		if (!Hacking)
			BattleBgCam.gameObject.SetActive(false);
	
		BattleUi.gameObject.SetActive(false);
		BattleUiGo.SetActive(false);

		if (UI_EffectLongList.GetInstance())
				UI_EffectLongList.GetInstance().Close();

		StartCoroutine( DeactivateBattleCanvas(0) );
		
		if (!Hacking)
		{
			enviroMap.SetActive(true);
			containers.SetActive(true);
			if (minimap)
				minimap.SetActive(true);
		}
		
		ExploreCam.enabled = true;
		ExploreUi.enabled = true;
		UiEffectCam.enabled = true;
		
		if (!Hacking)
		{
			ExploreUIView.ActivateUIView();
			ExploreUIView.OnEndTransitionIn();
		}
		
		CameraFader.GetInstance().FadeIn(this,1);
		
		// we're in hack interface so let the hackingControl take over
		if (Hacking == c)
		if (HC != null)
		{
			MainScript.SetGameState("hacking"); //JANKY!!  WE NEED ACCESSOR! I think i got it
			
			HC.CombatComplete();
		}
		
		if (!Hacking)
			if (typeof(Game) != null)
				if (Game.GetMap()) // what legit circumstance could we find ourselves without a map for this to work with?
					Game.GetMap().CheckDoors();
	}
	
	public virtual void JackingOut()
	{
		//AFTER COMBAT STUFF
		BattleBgCam.gameObject.SetActive(false);
		
		enviroMap.SetActive(true);
		containers.SetActive(true);
		if (minimap)
			minimap.SetActive(true);
		
		ExploreCam.enabled = true;
		ExploreUi.enabled = true;
		UiEffectCam.enabled = true;
		
		ExploreUIView.ActivateUIView();
		ExploreUIView.OnEndTransitionIn();
		
		if (typeof(Game) != null)
				if (Game.GetMap()) // what legit circumstance could we find ourselves without a map for this to work with?
					Game.GetMap().CheckDoors();
	}
	
	public virtual void EnteringEventAfterCombat()
	{
		enteringEventAfterCombat = true;
	}
	
	private void SendCombatCompleteMessage()
	{
		if (Trigger_CombatEnds)
		{
			Trigger_CombatEnds.gameObject.SetActive(true);
			Trigger_CombatEnds.SM_CombatComplete();
			// Cleared after firing so the trigger fires once per combat.
			Trigger_CombatEnds = null;
		}
		
		Component s;
		
		foreach (Component s_loopVar in _listeners)
		{
			s = s_loopVar;
			if (s)
			{
				s.gameObject.SendMessage("SM_CombatComplete", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		// A fresh list means every listener is told only once and must register again for the next
		// fight.
		_listeners = new List<Component>();
	}
		
	public virtual void OnCameraFadeIn()
	{
		bool yesItIs = true;
		var self = this;
		
		if (inCombatMode == yesItIs)
		{
			if (!Hacking)
			{
				BattleUi.enabled = true;
			
				// The battle canvas appears after BattleCanvasDelay seconds; outside hacking the
				// fight then starts at once.
				StartCoroutine( ActivateBattleCanvas(self.BattleCanvasDelay) );
		}
		
		if (Hacking == yesItIs && HACK_aiGroup == null)
			StartCoroutine( DoHackFly(false) );
		else if (Hacking == yesItIs && HACK_aiGroup != null)
			StartCoroutine( DoHackFly(true) );
		else
			StartCoroutine( BeginCombat() );
		}
		else
		{
			// On exit, ExitCombat is started here only when no loot is waiting.
			if (loot == null)
				StartCoroutine( ExitCombat() );
		}
	}
	
	// time delay to let the player get an address in so the combat intro and the fight can burst onto the scene
	IEnumerator DoHackFly (bool combatWillTrigger)
	{
		myBattleRoom.HackingAnim("Approach");
		
		// The approach animation plays for a fixed 3 seconds before the fight or the win.
		yield return new WaitForSeconds(3);
		
		// if there is an unengaged group of enemies to fight, do so
		if (combatWillTrigger)
		{
			BattleUi.gameObject.SetActive(true);
			BattleUi.enabled = true;
			
			StartCoroutine( ActivateBattleCanvas(BattleCanvasDelay) );
		
			yield return new WaitForSeconds(BattleCanvasDelay);
		
			StartCoroutine( BeginCombat() );
		}
		else	// go back to what we were doing before, what's left on the node?
			StartCoroutine( EndFightWin() );
	}
	
	private IEnumerator MobDeployAnims ()
	{
		if (DEBUG_useNewDeploy)
		{
			List<Character> dupes = new List<Character>();
			
			// New deploy: each slot's mob is deployed along with every other mob sharing its
			// internal name. There is a 0.3 s pause after each slot, even an empty one.
			for (var i = 0; i < mobArray.Length; i++)
			{
				if (mobArray[i])
				{
					dupes = new List<Character>();
					
					dupes.Add(mobArray[i]);
				
					for (var j = 0; j < mobArray.Length; j++)
						if 	(mobArray[j]
							 && mobArray[j] != mobArray[i] 
							 && mobArray[j].GetInternalName() == mobArray[i].GetInternalName()
							 && !dupes.Contains(mobArray[j])
							 )
							 	dupes.Add(mobArray[j]);
					
					foreach (Character dupe in dupes)
					{
						if (dupe)
						{
							StartCoroutine(dupe.DoMobDeploy());
						}
					}
				}
				yield return new WaitForSeconds(0.3f);
			}
		}
		else
		{
			// Old deploy: one mob at a time, 0.3 s apart; empty slots add no wait.
			for (var j = 0; j < mobArray.Length; j++)
				if (mobArray[j])
				{
					StartCoroutine(mobArray[j].DoMobDeploy());
					
					yield return new WaitForSeconds(0.3f);
				}
		}
	}
}
