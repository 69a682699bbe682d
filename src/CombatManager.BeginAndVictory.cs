/*
 * Runs the start of a fight and its victory ending as Unity coroutines on the combat manager.
 * BeginCombat hides the exploration context text and totals the mob delays. It then notifies the
 * battle UI, abilities and equipped items before targeting starts the fight. The delays it sums
 * into combatStartDelay and combatEndDelay are spent later, the end delay by StartVictory.
 * StartVictory runs its body once per fight behind the InCombat flag: it sends combat-over
 * notices, writes the c1 to c4 slots back into the original characters, works out each survivor's
 * xp for the outro summary and completes queued mission objectives. Hacking fights skip the
 * summary and end in HackComplete.
 */
using System;
using Corale.Colore.Core;
using DHPlugin;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class CombatManager : MonoBehaviour, CameraListener
{
	/**
	 * The following method has been tightly fitted to Combat's execution order.
	 */
	public System.Collections.IEnumerator BeginCombat()
	{
		// Cleared first so that no delay lock from an earlier fight is in effect before this
		// sequence sets its own.
		isCombatDelay = false;

		var contextText = GameObject.Find("ContextText");
		if (contextText)
			contextText.SetActive(false);

		isCombatStart = true;
		UpdatePlayerArray();
		UpdateMobArray();
        
        // Only preCombatDelay is reset here. combatStartDelay and combatEndDelay are added onto
        // whatever they already hold, and each is zeroed only after it has been waited out. With
        // mobs whose preCombatDelay is 0, 2 and 1, the pre delay becomes the largest value, 2,
        // while start delays of 1 and 2 add 3 to the total.
        preCombatDelay = 0;
		foreach (var a_mob in mobArray)
		{
			if (!a_mob)
				continue;
			
			combatStartDelay += a_mob.combatStartDelay;
			combatEndDelay   += a_mob.combatEndDelay;
			
			// Non-positive delays are ignored, so when no mob has a positive value the pre delay
			// stays 0 and its wait below is skipped.
			if (a_mob.preCombatDelay <= 0)
				continue;
			if (a_mob.preCombatDelay <= preCombatDelay)
				continue;
			
			preCombatDelay = a_mob.preCombatDelay;
		}

		yield return new WaitForSeconds(combatSpeed);
		
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;

		if (!Hacking)
			battleIntro.StartIntro();

		//
		// Try to prepare combat UI.
		if (BattleBox != null)
		{
			// GetComponentsInChildren also returns BattleBox's own transform. DontRequireReceiver
			// lets objects without an SM_CombatStart handler pass silently.
			var comps = BattleBox.GetComponentsInChildren<Transform>();
			foreach (var comp in comps)
				if (comp != null)
					comp.gameObject.SendMessage("SM_CombatStart", SendMessageOptions.DontRequireReceiver); 
		}
		
		// Alert abilities of combat start
		foreach (Character a_character in Game.GetPlayerInfo().Party.GetSelectedCharacters_Living())
		{
			if (a_character)
			{
				// Each equipped ability gets a back reference to this manager before CombatStart
				// and then CombatInit are called, in that order.
				foreach (Ability a_ability in a_character.Abilities.EquippedAbilities)
				{
					if (a_ability)
					{
						a_ability.CombatManagerScript = this;
						a_ability.CombatStart();
						a_ability.CombatInit();
					}
				}
			}
		}

		foreach (Character a_character in Game.GetPlayerInfo().Party.GetSelectedCharacters_Living())
		{
			if (a_character)
			{
				// A second pass covers every Ability component on active objects under each living
				// selected character, equipped or not, and starts the passive ones.
				foreach (Ability a_ability in a_character.gameObject.GetComponentsInChildren<Ability>())
				{
					if (a_ability)
					{
						if (a_ability.IsPassive)
						{
							a_ability.CombatManagerScript = this;
							a_ability.CombatStart();
							a_ability.CombatInit();
						}
                    }
				}
			}
		}

		yield return new WaitForSeconds(combatSpeed);

		//\ pre combat delay -> lock
		if (preCombatDelay > 0)
		{
			isCombatDelay = true;
			yield return new WaitForSeconds(preCombatDelay);
			isCombatDelay = false;
		}

		// Started without waiting, so the deploy animations play during the start delay and the
		// waits that follow.
		StartCoroutine(MobDeployAnims());
		
		//\ starts enemy synthesizing if needed
		if (combatStartDelay > 0)
		{
			isCombatDelay = true;
			yield return new WaitForSeconds(combatStartDelay);
			combatStartDelay = 0;
			isCombatDelay = false;
		}
		
		yield return new WaitForSeconds(combatSpeed);
		
		//\ instantiates icons
		StartCoroutine(PlaceIcons());
		
		yield return new WaitForSeconds(combatSpeed * 2);
		
		//\ instantiates tutorial screen
		if (!Hacking && doTutorial)
		{
			// Cleared before instantiating, so the tutorial screen appears only on a fight that
			// reaches here with doTutorial still set.
			doTutorial = false;

			GameObject tutorialHoMax = null;

			if (tutorialScreen)
				tutorialHoMax = Instantiate(tutorialScreen);
        }
		
		ResetTuArrow();

		//\ player combat start
		if (_combatController != null)
			_combatController.OnCombatStart(playerArray, mobArray, npcArray);

		StartCoroutine(DelayCrewStatusUpdate());

		// Clearing before Activate starts this fight's log empty. Only the first mob's name is
		// used in the opening line.
		CombatLog.Clear();
		CombatLog.Activate();

		CombatLog.Log("Combat Log v1.0 : Online", CombatLogType.Misc);
		if (mobArray.Length > 0 && mobArray[0])
			CombatLog.Log("<color=#D03536>Combat has begun with " + mobArray[0].GetName() + "!</color>", CombatLogType.Misc);
			
		CombatLog.Log(string.Empty, CombatLogType.Misc);

		// Three single-frame pauses let the coroutines started above run for a few frames before
		// the trinket effects are applied.
		yield return null;
        
		yield return null;

		yield return null;

		//\ player passive trinket effects
		foreach (Character a_character in GetPlayerArray())
		{
			if (!a_character)
				continue;
			
			// Each non-null equipped item gets its combat kickoff event along with its wearer.
			foreach (InventoryItem a_item in a_character.Inventory.GetEquippedGear())
			{
				if (!a_item)
					continue;
             
				a_item.ItemEvent_OnCombatKickoff(a_character);
			}

				// The tag check runs once per character, after the loop over equipped gear.
				// The effect component goes on itemA.
				switch (a_character.HasItemTag("PROTOTYPE_TRINKET_1A"))
				{
					case true:
						var itemA = a_character.Inventory.GetItemWithTag("PROTOTYPE_TRINKET_1A");
						if (itemA)
						{
							// Random.Range with int arguments excludes its maximum, hence the +1
							// that makes GenericString_B reachable; both strings must parse as
							// integers or int.Parse throws. The roll is rounded to a multiple of 5
							// and clamped to 5..300. A roll of 37 gives 7.4, which rounds to 7 and
							// becomes 35; a roll of 38 gives 7.6 and becomes 40.
							float randomCost = UnityEngine.Random.Range(int.Parse(itemA.GenericString_A), int.Parse(itemA.GenericString_B) + 1);
							randomCost = Mathf.Round(randomCost / 5) * 5;
							if (randomCost < 5)
								randomCost = 5;
							if (randomCost > 300)
								randomCost = 300;

							// The amount is negated, so Init receives -35 for a roll of 37.
							randomCost = -randomCost;

							// The effect component is added to the trinket's own GameObject, with
							// the character passed as both source and target.
							EFFECT_ModTuCosts swiftnessEffect = itemA.gameObject.AddComponent<EFFECT_ModTuCosts>();

							swiftnessEffect.display_name = itemA.GetDisplayName();
							swiftnessEffect.ignoreFirst  = true;

							swiftnessEffect.Init(a_character, a_character, randomCost, 1);
						}
						
						break;
				}
		}
		
		//\ Player starts first!
		CombatTargetingScript.StartFight();
		
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
		
		StartCoroutine(UpdateActiveCharacter());
		
		MP().MuteExploreMusic();
		
		ChromaControl.Reset();

		// The auto-win debug operation can run only inside the editor.
		if (Application.isEditor)
		{
			if (DEBUG_AutoWinCombat)
				DO_DEBUG_OP();
		}
	}
	
	/**
	 * Wraps up combat and calls the summary screen.
	 */
	public System.Collections.IEnumerator StartVictory()
	{
		// Reset before the guard, so a repeated call still clears the canvas delay and otherwise
		// does nothing.
		BattleCanvasDelay = 0;
		
		if (InCombat)
		{
			// InCombat is cleared first, so calls made while this coroutine is waiting skip the
			// whole victory body.
			InCombat = false;
			ClearBattleUi();
			
			fightOverWin = true;
			fightOver    = true;

			foreach (var sc in cTabScripts)
				if (sc != null)
					sc.CombatOver();

			// Hacking fights skip the win delay and replace the mob-summed combatEndDelay with
			// hackingCombatEndDelay.
			if (!Hacking)
				yield return new WaitForSeconds(fightOverWinDelay);

			if (Hacking == true)
			{
				Game.PlayBattleCamAnim("BattleCam_NodeOutro");
                
				var hackOutro = Instantiate(hackingOutroParticle);
				AddToBattleBox(hackOutro);
				hackOutro.transform.localScale = Vector3.one;
				hackOutro.transform.localPosition = Vector3.zero;
                
				combatEndDelay = hackingCombatEndDelay;
			}

			// isCombatDelay holds the lock while the end delay runs; the delay is then zeroed for
			// the next fight.
			if (combatEndDelay > 0)
			{
				isCombatDelay = true;
				yield return new WaitForSeconds(combatEndDelay);
				isCombatDelay = false;
				combatEndDelay = 0;
			}


			if (callingMob)
				Game.OnPlayerWinCombat(callingMob);

			if (BattleBox != null)
			{
				// Every transform under the battle box, the box included, is asked to remove its
				// effect and is then told combat is over; receivers are optional.
				var comps = BattleBox.GetComponentsInChildren<Transform>();
				foreach (Transform comp in comps)
				{
					if (comp)
					{
						comp.gameObject.SendMessage("RemoveEffect", SendMessageOptions.DontRequireReceiver);
						comp.gameObject.gameObject.SendMessage("SM_CombatOver", SendMessageOptions.DontRequireReceiver);
					}
				}
			}

			foreach (Character a_character in Game.GetPlayerInfo().Party.GetSelectedCharacters_Living())
			{
				if (!a_character)
					continue;
				
				foreach (Ability a_ability in a_character.gameObject.GetComponentsInChildren<Ability>())
				{
					if (a_ability)
						a_ability.CombatOver();
				}
			}
			

			if (playerInfo != null)
			{
				var comps = playerInfo.GetComponentsInChildren<Transform>();
				foreach (Transform comp in comps)
				{
					if (comp)
						comp.gameObject.SendMessage("SM_CombatOver", SendMessageOptions.DontRequireReceiver);
				}
			}

			if (!Hacking)
				MP().BattleVictory();
			else
				MP().HackingVictory();

			if (ChromaControl.Using())
				ChromaControl.AllColorToBlack(ChromaControl.GetBaseColor("colorA"), 0.5f, 1f);

			if (!Hacking)
			{
				BattleOutroScript.gameObject.SetActive(true);

				// Each slot is copied back only if it is set and the original list is long enough
				// for its index.
				if (c1 != null && _originalCharacters.Count > 0)
					c1.CopyTo(_originalCharacters[0]);

				if (c2 != null && _originalCharacters.Count > 1)
					c2.CopyTo(_originalCharacters[1]);

				if (c3 != null && _originalCharacters.Count > 2)
					c3.CopyTo(_originalCharacters[2]);

				if (c4 != null && _originalCharacters.Count > 3)
					c4.CopyTo(_originalCharacters[3]);

				foreach (PlayerCharacter merc in characterScripts)
					if (merc && merc.isMerc) 
						Game.GetPlayerInfo().Party.MercExitCombat(merc);

				BattleOutroScript.Summary();

				float xp = _combatController.XPReward();

				var characters = new List<PlayerCharacter>();
				var exp = new List<float>();

				// Paperdoll time!
				foreach (PlayerCharacter character in _originalCharacters)
				{
					if (character)
					{
						if (character.GetIsAlive())
						{
							// --
							// Adjust exp rewards by levels
							float thisXp = xp;
	                        
							int level = character.GetLevel();

							// Mission mob levels below 1 are treated as 1.
							int combatLevel = Game.GetMission().MobLevel;

							if (combatLevel < 1)
								combatLevel = 1;

							int levelDif = 0;

							float moreXpPerLevel = 0.25f;
							float lessXpPerLevel = 0.1f;
							int finalMod = 0;
	                        
							// The level difference is clamped to 4 steps. A character above the
							// mob level loses 25% of the xp per level, and one below gains 10% per
							// level, truncated to an int. With xp 100 and mob level 4, a level 7
							// character gets 100 - 75 = 25 and a level 2 character gets 100 + 20 =
							// 120. Four or more levels above cuts the xp to 0, which the floor
							// below raises to 1.
							if (level > combatLevel)
							{
								levelDif = level - combatLevel;
								levelDif = Mathf.Clamp(levelDif, 0, 4);

								finalMod = (int) (levelDif * moreXpPerLevel * -thisXp);
							}

							if (level < combatLevel)
							{
								levelDif = combatLevel - level;
								levelDif = Mathf.Clamp(levelDif, 0, 4);

								finalMod = (int) (levelDif * lessXpPerLevel * thisXp);
							}

							thisXp += finalMod;


							// Exp modifiers from equipped gear and syndromes are summed, and only
							// a positive total is applied. A total of 0.25 on 25 xp adds
							// Mathf.Round(6.25) = 6, giving 31.
							float epMod = 0;

							foreach (InventoryItem gear in character.Inventory.GetEquippedGear())
							{
								if (gear)
									epMod += gear.Mod_Exp;
							}



							foreach (Syndrome syndrome in character.gameObject.GetComponents<Syndrome>())
							{
								if (syndrome)
									epMod += syndrome.Mod_Exp;
							}

							if (epMod > 0)
								thisXp += Mathf.Round(thisXp * epMod);

							// Every living character listed here earns at least 1 xp.
							if (thisXp < 1)
								thisXp = 1;

							characters.Add(character);

							// Characters at the level cap still appear in the summary but with 0
							// xp, which keeps characters and exp index-aligned.
							if (character.GetLevel() >= CharacterLeveling.GetLevelCap())
								exp.Add(0);
							else
								exp.Add(thisXp);
						}
						else
						{
							// Dead characters get no xp entry, but their inventory owner and
							// cooldowns are still reset.
							character.Inventory.SetOwner(character);
							character.Abilities.ResetCooldowns();
	                    }
					}
				}

				//
				// Place character rewards in the post battle summary
				int index = 0;
				// characters and exp are parallel lists filled together above, so the same index
				// pairs a character with its xp.
				for (index = 0; index < characters.Count; index++)
					if (characters[index])
						BattleOutroScript.Add(characters[index], exp[index]);

				// The outro display starts before the loop below applies the xp.
				StartCoroutine(BattleOutroScript.Display());  // Play battle anim
                
				for (index = 0; index < characters.Count; index++)
				{
					if (characters[index])
					{
						characters[index].AdjustCurrentXp(exp[index]);

						characters[index].Inventory.SetOwner(characters[index]);
						characters[index].Abilities.ResetCooldowns();
					}
				}

				// --
				// HACK
				// 
				// Force shut down tab of any dead characters
				if (c1 != null)
				{
					if (!c1.GetIsAlive())
					{
						if (_originalCharacters[0])
						{
							_originalCharacters[0].GetTab().DisableInstantly();
							_originalCharacters[0].GetTab().gameObject.SetActive(false);
							_originalCharacters[0].Die(); // will run rest of dead character cleanup
                        }
					}
				}
				
				if (c2 != null)
				{
					if (!c2.GetIsAlive())
					{
						if (_originalCharacters[1])
						{
							_originalCharacters[1].GetTab().DisableInstantly();
							_originalCharacters[1].GetTab().gameObject.SetActive(false);
							_originalCharacters[1].Die(); // will run rest of dead character cleanup
						}
					}
				}
				
				if (c3 != null)
				{
					if (!c3.GetIsAlive())
					{
						if (_originalCharacters[2])
						{
							_originalCharacters[2].GetTab().DisableInstantly();
							_originalCharacters[2].GetTab().gameObject.SetActive(false);
							_originalCharacters[2].Die(); // will run rest of dead character cleanup
						}
					}
				}
				
				if (c4 != null)
				{
					if (!c4.GetIsAlive())
					{
						if (_originalCharacters[3])
						{
							_originalCharacters[3].GetTab().DisableInstantly();
							_originalCharacters[3].GetTab().gameObject.SetActive(false);
							_originalCharacters[3].Die(); // will run rest of dead character cleanup
						}
					}
				}
			}
			// Node extraction based "battling"
			else if (Hacking)
			{
				foreach (PlayerCharacter c in _originalCharacters)
				{
					if (c)
					{
						c.Abilities.ResetCooldowns();
					}
				}
				// In a hacking fight only cooldowns are reset before HackComplete(true); there is
				// no xp and no summary.
				HackComplete(true);
			}
			
			#region Process Outro Objectives
			
			// Each named objective is completed with true as the second argument. The list is then
			// replaced so that a later victory cannot complete the same objectives again.
			if (onVictoryCompleteTheseObjectives.Count > 0)
			{
				foreach (var objective in onVictoryCompleteTheseObjectives)
				{
					if (!string.IsNullOrEmpty(objective))
						Game.GetMission().CompleteObjective(objective, true);
				}
				
				onVictoryCompleteTheseObjectives = new List<string>();
			}
			
			#endregion

			// Auto battle finishes the outro after one frame; otherwise the outro stays open for
			// the player.
			if (DEBUG_isAutoBattle)
			{
				yield return null;
				
				BattleOutroComplete();
			}
			//\ else, wait for player to hit next in sum1
		}
	}
}
