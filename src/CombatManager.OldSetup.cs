using UnityEngine;
using System.Collections.Generic;

// Script to manage battle state, and contain references to characters and relevant scripts.

public partial class CombatManager : MonoBehaviour, CameraListener {
	private IEnumerator<object> setupCombat (PlayerControl player) {
		if (!battleCanvas) battleCanvas = GameObject.Find("UI_BattleCanvas");
		battleCanvas.SetActive(false);
		if (!BattleInventory) BattleInventory = BattleInventoryControl.GetInstance();
		if (!mobTooltip) mobTooltip = GameObject.Find("BattleMessage");
		mobTooltip.SetActive(false);
		// Waiting one frame lets scene objects finish initialising before the lookups below rely
		// on them.
		yield return null;
		MainScript = GameObject.Find ("Main").GetComponent<Main>();
		MobManagerScript = GameObject.Find ("Main").GetComponent<MobManager>();
		PlayerScript = player;
		PlayerMain = GameObject.Find ("PlayerMain");
		PlayerMainScript = PlayerMain.GetComponent<PlayerMain>();
		fctmScript = GameObject.Find ("BattleBits").GetComponent<FloatingCombatTextManager>();
		BattleBox = GameObject.Find ("BattleBox");
		
		CombatTargetingScript = gameObject.GetComponent<CombatTargeting>(); 
		CombatTargetingScript.Init ();
		CombatTargetingScript.ToggleMobColliders (true);
		
		cTabScripts = new PlayerTab[4]; //contains playertab scripts for battle animations

		ExploreCam = PlayerControl.GetInstance().ExploreCam;

		Game.GetBattleCamAnim ();

		if(!BattleBgCam)
			BattleBgCam = (Camera) GameObject.Find ("BattleBgCamera").GetComponent(typeof(Camera));
		if(!BattleUi)
			BattleUi = (Camera) GameObject.Find ("BattleUiCamera").GetComponent(typeof(Camera));
		if(!BattleUiGo)
			BattleUiGo = GameObject.Find ("UI_Battle");
		if(!BattleBgCamMover)
			BattleBgCamMover = GameObject.Find ("BattleBgCamMover");


		// The background camera is re-parented and zeroed so that moving BattleBgCamMover moves
		// the camera. The shaker is initialised after this so it works from the new local origin.
		BattleBgCam.gameObject.transform.SetParent(BattleBgCamMover.transform);
		BattleBgCam.gameObject.transform.localPosition = Vector3.zero;
		
		BattleBgCam.GetComponent<BattleCamShaker>().Init();
		
		BattleBgCam.gameObject.SetActive(false);
		// This moves the UI camera up one level in the hierarchy, so its localPosition below is
		// relative to its former grandparent.
		BattleUi.transform.parent = BattleUi.transform.parent.transform.parent.transform;


		BattleBgCamMover.transform.localPosition = new Vector3(0, -499.5f, -0.55f);
		BattleBgCamMover.transform.localEulerAngles = Vector3.zero;
		BattleUi.transform.localPosition = new Vector3(0, -499.5f, -0.55f);
		BattleUi.gameObject.SetActive(false);
		if(lootContainer)
			lootContainer.ignoreLogging = true;

		BattleUiGo.SetActive(false);

		if(!ExploreUi)
			ExploreUi = (Camera) GameObject.Find ("ExploreUICamera").GetComponent(typeof(Camera)); //Save Explore UI cam for later



		// Mob slots are ordered by ID so that slot order stays stable for the rest of the battle.
		_mobSlots.Sort(CombatMobSlot.CompareByID);


		abilityCompleteListeners = new UnityScript.Lang.Array();
		enviroMap = Game.GetMap().gameObject;

		if(!containers)
			containers = GameObject.Find("Containers");
		CombatMusicTrack_Override = MusicPlayer.SongName.Null;
	}

	/// <summary>
	/// The function that controls combat state and action.
	/// </summary>
	/// <returns>The tick.</returns>
	 
	IEnumerator<WaitForSeconds> CombatTick() {
		// Win / loss check
		if(CheckWinLoss()) {
			yield break;
		}
		
		scroller.Reset();
		
		//This shouldn't be here. Needed for updating mob panels
		if (CombatLog.GetLastLog() != "")
			CombatLog.Log("");
		
		
		// Update target panel with a list of targets
		CombatTargetingScript.UpdateMobArray(GetMobArray());
		
		
		// Calculate active character
		if (BI_GetLowestTu(null) != null)
			activeCharacter = BI_GetLowestTu(null).GetCharacter();
		
		// The safety timer is restarted on every tick so that each turn gets a full timeout.
		safetyTriggered = false;
		safetyTimer = 0;
		
		// Apply new turn events.
		// These only trigger once during the player's turn.
		bool newTurnState = false;
		Effect[] effects;
		float delay = 0;
		
		UpdatePlayerAndNpcArray();
		
		// This runs before the active character is compared, so OnCombatTurnEnd fires on every
		// tick after the first, not only when the active character changes.
		if(previousActiveCharacter != null && _combatController != null)
		{
			_combatController.OnCombatTurnEnd (playerArray, mobArray, npcArray);
			if(CheckWinLoss()) {
				yield break;
			}
		}
		
		// A new turn is detected only when the lowest-TU character changes. If the same character
		// acts twice in a row, the branch below runs ContinueTurn instead of EffectUpdate, and
		// gear ItemEvent_NewTurn does not fire.
		if(previousActiveCharacter != activeCharacter) {
			newTurnState = true;
			
			// Turn progress sound effect
			if(CombatEvent != true && MP() != null)
				MP().PlayUiSound("event:/ui/battle_nextturn");
			
			// Turn based events.
			if(previousActiveCharacter != null) {
				previousActiveCharacter.gameObject.SendMessage("SM_EndTurn", SendMessageOptions.DontRequireReceiver);
				lastActiveCharacter = previousActiveCharacter;
			}
		}
		// This is stored after the comparison so that the next tick can tell whether the turn has
		// passed to someone else.
		previousActiveCharacter = activeCharacter;
		
		isPanelUpdating = true;
		
		//First Turn
		if(newTurnState == true) {
			if (activeCharacter) {
				// Equipped Gear - ItemEvent_NewTurn Call For Gear
				foreach (InventoryItem item in activeCharacter.Inventory.GetEquippedGear()) {
					if (item) {
						item.ItemEvent_NewTurn(activeCharacter);
					}
				}
				
				effects = activeCharacter.gameObject.GetComponents<Effect>();
				delay = 0;
				
				foreach(Effect effect in effects) {
					if(effect) {
						// Each effect returns how long to wait before the next one. The loop stops
						// as soon as an effect kills or removes the active character, so later
						// effects do not run on a dead character.
						delay = effect.EffectUpdate();
						if(activeCharacter && activeCharacter.GetIsAlive ()) {
							if(delay > 0) yield return new WaitForSeconds(delay);
						} else break;
					}
				}
				
				// An effect may have destroyed the character, in which case the Unity object
				// compares as false. Both that case and a dead character hand off to
				// ActiveCharacterDied after a short pause.
				if(!activeCharacter) {
					yield return new WaitForSeconds(0.5f);
					ActiveCharacterDied ();
					yield break;
				} else if(activeCharacter.GetIsAlive ()) {
					activeCharacter.gameObject.SendMessage("SM_StartTurn", SendMessageOptions.DontRequireReceiver);
					if(activeCharacter.GetBattleIcon())
						activeCharacter.GetBattleIcon().UpdateEffects();
				} else {
					yield return new WaitForSeconds(0.5f);
					ActiveCharacterDied ();
					yield break;
				}
			}else {
				yield return new WaitForSeconds(0.5f);
				ActiveCharacterDied ();
				yield break;
			}
		}else {
			if (activeCharacter) {
				// Apply all active effects e.g. fear and poison
				delay = 0;
				
				effects = activeCharacter.gameObject.GetComponents<Effect>();
				delay = 0; // reset delay
				
				foreach(Effect effect in effects) {
					if(effect) {
						delay = effect.ContinueTurn();
						if(activeCharacter && activeCharacter.GetIsAlive ()) {
							if(delay > 0) yield return new WaitForSeconds(delay);
						} else break;
					}
				}
				
				if(activeCharacter && activeCharacter.GetBattleIcon())
					activeCharacter.GetBattleIcon().UpdateEffects();
			} else {
				yield return new WaitForSeconds(0.5f);
				ActiveCharacterDied ();
				yield break;
			}
		}

		if(!activeCharacter) {
			yield return new WaitForSeconds(0.5f);
			ActiveCharacterDied ();
			yield break;
		}

		// Hidden, feared, stunned and confused turns each start their own coroutine and end this
		// tick early. That coroutine is responsible for advancing the turn, so targeting and the
		// battle icon below are skipped for them.
		if(activeCharacter.GetIsMob()) {
			if(activeCharacter.GetIsVanish()) {
				// A hidden mob's turn costs the TU of its equipped weapon, and this assumes the
				// mob has a weapon.
				StartCoroutine(ResolveHiddenMob(activeCharacter.Inventory.GetWeapon().TUCost));
				yield break;
			}

			ChromaControl.Reset();
			if (isCombatStart == true)
				activeCharacter.gameObject.GetComponent<Enemy_AI_Battle>().firstToAct = true;
			activeCharacter.gameObject.SendMessage("SM_TakeTurn", SendMessageOptions.DontRequireReceiver);
			isPanelUpdating = false;
			oldTab = null;
		}else if(activeCharacter.GetIsMob() == false && activeCharacter.isNpc == true) {
			ChromaControl.Reset();
			activeCharacter.gameObject.SendMessage ("SM_TakeTurn", SendMessageOptions.DontRequireReceiver);
			isPanelUpdating = false;
			oldTab = null;
		}else {
			// Feared
			EFFECT_Fear fear = activeCharacter.gameObject.GetComponent<EFFECT_Fear>();
			// Fear is checked before stun and confusion. A failed fear test consumes the turn even
			// if the character is also stunned or confused.
			if(fear) {
				Debug.Log("CM : Fear test on " + activeCharacter.GetName());
				if(!fear.FearTest()) {
					Debug.Log("CM : fear test failed!");
					StartCoroutine(ResolveFearedCharacter(fear));
					yield break;
				}
			}
			
			// Stunned
			if(activeCharacter.GetIsStunned()) {
				StartCoroutine(ResolveStunnedCharacter(activeCharacter.GetStunPenalty()));
				yield break;
			}
			
			// Confused
			if(activeCharacter.GetIsVeryConfused()) {
				StartCoroutine(ResolveConfusedPlayer(true));
				yield break;
			}
			if(activeCharacter.GetIsConfused()) {
				StartCoroutine(ResolveConfusedPlayer(false));
				yield break;
			}
			
			// Update Active Tab
			if(oldTab == null) {
				oldTab = activeTab;
				activeTab = activeCharacter.GetTab().gameObject;
				
				panelLerp = 0;
				panelFadeOut = false;
				panelFadeIn = true;
			}else {
				oldTab = activeTab;
				activeTab = activeCharacter.GetTab().gameObject;
				
				panelFadeOut = true;
			}
			
			// Show targeting options and inventory.
			 
			
			CombatTargetingScript.SetState ("targeting");
			BattleInventory.UnlockInventory();

			// Chroma lighting
			if(ChromaControl.Using()) {
				PlayerCharacter _playerCharacter = activeCharacter as PlayerCharacter;
				if(_playerCharacter && !_playerCharacter.isNPC && !_playerCharacter.isNpc) {

					if(!CEC)
						CEC = ChromaEffectControl.GetInstance();
					if(CEC)
						ChromaEffectControl.TriggerChromaEffect("AllKeys_Fast", (activeCharacter as PlayerCharacter).Class.ClassColor, .5f);
				}
			}
			
		}
		CombatTargetingScript.UpdateTargeting(activeCharacter);
		isCombatStart = false;
		activeCharacter.GetBattleIconScript().ActiveCharacter();
		
		//Check for dead mobs and do cleanup.
		StartCoroutine(DeathUpdate());

		// Auto-battle waits one frame so that the targeting state set above takes effect before
		// the automatic turn is issued.
		if(DEBUG_isAutoBattle && activeCharacter && activeCharacter.GetIsAlive() && activeCharacter.GetIsPlayer() && activeCharacter.CanAct())
		{
			yield return null;
			DoAutoPlayerTurn();
		}
	}

	/// <summary>
	/// Resolves the turn of a hidden mob.
	/// </summary>

	IEnumerator<UnityEngine.WaitForSeconds> ResolveHiddenMob(int hideAmount) {
		CombatTargetingScript.SetState ("resolving");

		yield return new WaitForSeconds(combatSpeed);
		CreateMessage(activeCharacter.GetName() + " is hidden!", 1.0f);
		
		Effect[] effects;
		float delay = 0;
		
		if(activeCharacter) {
			effects = activeCharacter.gameObject.GetComponents<Effect>();
			foreach(Effect effect in effects) {
				if(effect) {
					delay = effect.EffectUpdate();
					if(delay > 0) yield return new WaitForSeconds(delay);
				}
			}
		}
		
		// The character is dereferenced here even if the earlier null check failed, so a destroyed
		// character is not expected at this point.
		if(activeCharacter.GetIsAlive ()) {

			// Death Update.
			StartCoroutine(DeathUpdate());
			CalculateTuPosition(hideAmount);
			
			yield return new WaitForSeconds(combatSpeed);
			ResetTuArrow();
			// Hidden, stunned and feared turns all end through DoStunnedCharacterTurn, with the TU
			// cost they were charged.
			StartCoroutine(DoStunnedCharacterTurn(activeCharacter, hideAmount));
		}else { // else battle end
			yield return new WaitForSeconds(0.5f);
			MonoBehaviour.print("ACTIVE CHARACTER DIED WHILE HIDDEN!");
			ActiveCharacterDied ();
		}
	}
	
	
	/// <summary>
	/// Resolve working out the actions of a character who is stunned.
	/// </summary>
	/// <returns>The stunned character turn.</returns>
	/// <param name="stunPenalty">Stun penalty.</param>
	
	IEnumerator<UnityEngine.WaitForSeconds> ResolveStunnedCharacter(int stunPenalty) {
		CombatTargetingScript.SetState ("resolving");
		yield return new WaitForSeconds(combatSpeed);
		
		MP().PlaySound("event:/combat/general/stun_skipturn");
		CreateMessage(activeCharacter.GetName() + " is stunned!", 1.0f);
		
		if(activeCharacter.GetIsAlive ()) {
			
			// Death Update.
			StartCoroutine(DeathUpdate());
			CalculateTuPosition(stunPenalty);
			
			yield return new WaitForSeconds(combatSpeed);
			ResetTuArrow();
			StartCoroutine(DoStunnedCharacterTurn(activeCharacter, stunPenalty));
		}else { // else battle end
			yield return new WaitForSeconds(0.5f);
			ActiveCharacterDied ();
		}
	}
	
	/// <summary>
	/// Resolves the turn of a feared character.
	/// </summary>
	/// <returns>The feared character turn.</returns>
	/// <param name="fear">Fear effect.</param>
	
	IEnumerator<UnityEngine.WaitForSeconds> ResolveFearedCharacter(EFFECT_Fear fear) {
		CombatTargetingScript.SetState ("resolving");
		yield return new WaitForSeconds(combatSpeed);
		
		CreateMessage(activeCharacter.GetName() + " is cowering in " + fear.GetCombatMessageName() + "!", 1.0f);
		
		Effect[] effects;
		float delay = 0;
		// 5 is used only when the fear component is gone by the time this runs. Otherwise the
		// effect's own penalty replaces it.
		int fearTuCost = 5; // cost to do nothing when feared
		
		if(activeCharacter) {
			if(fear) {
				fearTuCost = fear.GetFearPenalty();
				// Resistance is updated once per lost turn, before the effects tick.
				fear.UpdateResistance();
			}
			effects = activeCharacter.gameObject.GetComponents<Effect>();
			foreach(Effect effect in effects) {
				if(effect) {
					delay = effect.EffectUpdate();
					if(delay > 0) yield return new WaitForSeconds(delay);
				}
			}
		}
		
		if(activeCharacter.GetIsAlive ()) {
			
			// Death Update.
			StartCoroutine(DeathUpdate());
			CalculateTuPosition(fearTuCost);
			
			yield return new WaitForSeconds(combatSpeed);
			ResetTuArrow();
			StartCoroutine(DoStunnedCharacterTurn(activeCharacter, fearTuCost));
		}else { // else battle end
			yield return new WaitForSeconds(0.5f);
			ActiveCharacterDied ();
		}
	}
	
	/// <summary>
	/// Resolves the confused player.
	/// </summary>
	/// <returns>The confused player.</returns>
	/// <param name="isCharm">Whether the character is very confused.</param>

	IEnumerator<UnityEngine.WaitForSeconds> ResolveConfusedPlayer(bool isCharm) {
		CombatTargetingScript.SetState ("resolving");
		yield return new WaitForSeconds(combatSpeed);
		
		Ability ability;
		Ability_Shoot ability_shoot;
		Ability_Strike ability_strike;
		CreateMessage(activeCharacter.GetName() + " is attacking!", 1.0f);
		
		// Pick a random player
		int target = -1;
		Character targetCharacter;
		
		if(activeCharacter.GetIsPlayer()) {
			while(target < 0)
            {
				// The random pick yields any index from 0 to Length-1 of playerArray. The loop runs
				// again while the pick is a dead character; the confused actor itself is alive, so
				// it ends.
				target = Mathf.FloorToInt(MP().GetNextRandomFloat(0, playerArray.Length));
				if(target >= playerArray.Length || target < 0) {
					if(target >= playerArray.Length)
						target = playerArray.Length-1;
					else
						target = 0; // Lowest value entry is 0
				}
				targetCharacter = playerArray[target];
				if(targetCharacter != null && targetCharacter.GetIsAlive() == false)
					target = -1;
			}
		}else if(activeCharacter.GetIsNPC()) {
			while(target < 0)
            {
				// Same selection rule as for players: any index of npcArray can be chosen, and the
				// loop only ends once it lands on a living or null entry.
				target = Mathf.FloorToInt(MP().GetNextRandomFloat(0, npcArray.Length));
				if(target >= npcArray.Length || target < 0) {
					if(target >= npcArray.Length)
						target = npcArray.Length-1;
					else
						target = 0; // Lowest value entry is 0
				}
				targetCharacter = npcArray[target];
				if(targetCharacter != null && targetCharacter.GetIsAlive() == false)
					target = -1;
			}
		}
		
		// Pick a weapon action
		InventoryItem currentWeapon = activeCharacter.GetWeapon();
		if (currentWeapon) {
			ability = currentWeapon.GetAction(0);
			
			if(!ability) {
				// No weapon action: the turn passes as a stunned one.
				Debug.LogError("No weapon ability set - failed to pick a default action!", this);
				StartCoroutine(DoStunnedCharacterTurn(activeCharacter, activeCharacter.GetTuSpeed()));
			}else {
				// Pick action
				CombatTargetingScript.UpdateTargeting (activeCharacter, ability, "TargetAllEnemies");
				
				ability_shoot = ability as Ability_Shoot;
				ability_strike = ability as Ability_Strike;
				CombatTargetingScript.ResetCombo();
				
				if(ability_strike) {
					// Only a charm (very confused) attack shows no "Confused!" label.
					StartCoroutine(ResolveStrike(ability_strike.MinimumCombo, 0, target, ability_strike.GetTarget(), isCharm ? "" : "Confused!", false));
				}else if(ability_shoot) {
					StartCoroutine(ResolveShoot(target));
				}else {
					StartCoroutine(ResolveAbility(target));
				}
			}
		}else {
			// No weapon: the turn passes as a stunned one.
			StartCoroutine(DoStunnedCharacterTurn(activeCharacter, activeCharacter.GetTuSpeed()));
		}
	}
}
