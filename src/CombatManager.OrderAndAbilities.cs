/*
 * Builds each battle's turn order and moves the turn-unit (TU) arrow along the battle-icon queue.
 * It also carries an ability use through to the next turn. DetermineBattleOrder fills playerArray,
 * combatants and their TU values from the party, mobs, mission NPC and mercs. CalculateTuPosition
 * and its immediate twin place tuArrow and record tuArrowX. DoAbilityUse or DoMobAbilityUse stores
 * the spent TU in tu. AbilityComplete then leads through PostAbility to CounterComplete. That
 * coroutine reads tu and tuArrowX, shifts every icon's TU, runs DeathUpdate for removals and
 * win/loss checks, and finally starts ShiftOver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityScript.Lang;
using RuntimeServices = Boo.Lang.Runtime.RuntimeServices;

public partial class CombatManager : MonoBehaviour, CameraListener
{
	public virtual void  DetermineBattleOrder()
	{
		List<PlayerCharacter> chars = null;
		if (Hacking)
		{
			chars = Game.GetPlayerInfo().GetHackPrograms();
		}
		else
		{
			chars = PlayerMainScript.GetCharacterScripts();
		}
		List<Character> battleCharacters = new List<Character>();
		// All four tab parents are hidden first; each alive slot below shows its own again, so
		// tabs of dead or empty slots stay hidden.
		c1Tab.transform.parent.gameObject.SetActive(false);
		c2Tab.transform.parent.gameObject.SetActive(false);
		c3Tab.transform.parent.gameObject.SetActive(false);
		c4Tab.transform.parent.gameObject.SetActive(false);
		// playerArray is indexed by slot (c1 at 0 through c4 at 3), leaving null gaps, while
		// cTabScripts is packed by tabIndex. If c1 is dead and c2 alive, playerArray[1] is c2 and
		// cTabScripts[0] is c2's tab.
		playerArray = new PlayerCharacter[4];
		int tabIndex = 0;
		if (c1 != null && c1.GetIsAlive())
		{
			battleCharacters.Add(c1);
			playerArray[0] = c1;
			c1Tab.transform.parent.gameObject.SetActive(true);
			c1.SetTab(c1Tab.GetComponent<PlayerTab>());
			cTabScripts[tabIndex] = c1Tab.GetComponent<PlayerTab>();
			tabIndex++;
		}
		if (c2 != null && c2.GetIsAlive())
		{
			battleCharacters.Add(c2);
			playerArray[1] = c2;
			c2Tab.transform.parent.gameObject.SetActive(true);
			c2.SetTab(c2Tab.GetComponent<PlayerTab>());
			cTabScripts[tabIndex] = c2Tab.GetComponent<PlayerTab>();
			tabIndex++;
		}
		if (c3 != null && c3.GetIsAlive())
		{
			battleCharacters.Add(c3);
			playerArray[2] = c3;
			c3Tab.transform.parent.gameObject.SetActive(true);
			c3.SetTab(c3Tab.GetComponent<PlayerTab>());
			cTabScripts[tabIndex] = c3Tab.GetComponent<PlayerTab>();
			tabIndex++;
		}
		if (c4 != null && c4.GetIsAlive())
		{
			battleCharacters.Add(c4);
			playerArray[3] = c4;
			c4Tab.transform.parent.gameObject.SetActive(true);
			c4.SetTab(c4Tab.GetComponent<PlayerTab>());
			cTabScripts[tabIndex] = c4Tab.GetComponent<PlayerTab>();
			tabIndex++;
		}
		if (!battleCanvasActual)
		{
			battleCanvasActual = battleCanvas.GetComponent<Canvas>();
		}
		if (battleCanvasActual)
		{
			// Runs after the tab objects are switched on so the canvas recalculates its layout for
			// the new set of visible tabs.
			Canvas.ForceUpdateCanvases();
		}
		if (m1 != null)
		{
			battleCharacters.Add(m1);
		}
		if (m2 != null)
		{
			battleCharacters.Add(m2);
		}
		if (m3 != null)
		{
			battleCharacters.Add(m3);
		}
		if (m4 != null)
		{
			battleCharacters.Add(m4);
		}
		if (m5 != null)
		{
			battleCharacters.Add(m5);
		}
		// The mission's combat NPC and the mercs join only outside hacking. They fight as
		// instantiated copies parented under the BB_Players object, not as the originals.
		if (!Hacking)
		{
			GameObject dynamicNpc = Game.GetMission().GetCombatNpc();
			GameObject clone = null;
			PlayerCharacter npcClone = null;
			Transform cloneParent = GameObject.Find("BB_Players").transform;
			if (dynamicNpc)
			{
				GameObject parent = GameObject.Find("BB_Players");
				clone = GameObject.Instantiate(dynamicNpc, Vector3.zero, Quaternion.identity);
				npcClone = clone.GetComponent<PlayerCharacter>();
				clone.name = npcClone.GetName();
				clone.SendMessage("SM_Init_AI", SendMessageOptions.DontRequireReceiver);
				npcClone.Init();
				npcClone.SetInventory();
				npcClone.NPC_isValidTarget = true;
				clone.transform.SetParent(cloneParent);
				// The mission is handed the clone, not the prefab it came from, so later lookups
				// through the mission reach the copy in this battle.
				Game.GetMission().SetCombatNpc(npcClone);
				battleCharacters.Add(npcClone);
			}
			foreach (PlayerCharacter merc in Game.GetPlayerInfo().Party.Mercs)
			{
				PlayerCharacter man = merc;
				if (man && man.GetIsAlive())
				{
					// Only living mercs are copied. Each clone is flagged isCombatClone, added to
					// characterScripts and given cachedHp from the original's health. CopyTo then
					// copies the original's state onto it.
					npcClone = UnityEngine.Object.Instantiate(man, Vector3.zero, Quaternion.identity);
					npcClone.gameObject.name = npcClone.GetName();
					npcClone.gameObject.SendMessage("SM_Init_AI", SendMessageOptions.DontRequireReceiver);
					npcClone.Init();
					npcClone.SetInventory();
					npcClone.NPC_isValidTarget = true;
					npcClone.transform.SetParent(cloneParent);
					npcClone.isCombatClone = true;
					battleCharacters.Add(npcClone);
					characterScripts.Add(npcClone);
					npcClone.cachedHp = (int)man.GetHealth();
					man.CopyTo(npcClone);
				}
			}
		}
		// Every living party member gets SM_Init and, if it carries a shield, has that shield
		// filled before the fight starts.
		foreach (PlayerCharacter player in playerArray)
		{
			if (player && player.GetIsAlive())
			{
				player.gameObject.SendMessage("SM_Init", SendMessageOptions.DontRequireReceiver);
				if (player.Inventory && player.Inventory.GetShield())
				{
					player.Inventory.GetShield().SetFull();
				}
			}
		}
		PlayerCharacter pc = null;
		foreach (Character battleCharacter in battleCharacters)
		{
			Character character = battleCharacter;
			if (character)
			{
				pc = character as PlayerCharacter;
				// Only the first Engineer whose PASSIVE_SummonBolty is at level 3 or more adds a
				// Bolty, so at most one joins. The break right after Add also stops the foreach
				// from moving on over a list it just changed, which would throw.
				if (pc && pc.Class.InternalName == CharacterClass.ClassName.Engineer)
				{
					PASSIVE_SummonBolty summonBolty = pc.gameObject.GetComponent<PASSIVE_SummonBolty>();
					if (summonBolty && summonBolty.abilityLevel >= 3)
					{
						battleCharacters.Add(summonBolty.LevelThreeBolty());
						break;
					}
				}
			}
		}
		combatants = battleCharacters.ToArray();
		// combatantsIcons gets one slot per combatant, including any Bolty added above.
		combatantsIcons = new GameObject[combatants.Length];
		if (Hacking)
		{
			// In hacking mode order is fixed, not random. Every PlayerCharacter starts at TU 0 and
			// the others get 5, 10, 15 and so on in list order.
			int tempTu = 5;
			tabIndex = 0;
			for (; tabIndex < battleCharacters.Count; tabIndex++)
			{
				if (battleCharacters[tabIndex].gameObject.GetComponent<PlayerCharacter>() != null)
				{
					battleCharacters[tabIndex].SetTu(0);
				}
				else
				{
					battleCharacters[tabIndex].SetTu(tempTu);
					tempTu += 5;
				}
			}
			combatants = battleCharacters.ToArray();
		}
		else
		{
			// A weighted draw without replacement: each combatant's initiative is its weight, and
			// every round removes the one drawn.
			InitiativeObject[] initiativeObjectArray = new InitiativeObject[combatants.Length];
			int k = 0;
			foreach (Character c in combatants)
			{
				if (c)
				{
					initiativeObjectArray[k] = new InitiativeObject();
					initiativeObjectArray[k].Char = c;
					initiativeObjectArray[k].Weight = c.GetInitiative();
					k++;
				}
			}
			int counter = combatants.Length - 1;
			Character[] newOrder = new Character[combatants.Length];
			// The UnityScript Array wraps the entries so a drawn entry can be taken out with
			// RemoveAt.
			UnityScript.Lang.Array objectArray = new UnityScript.Lang.Array(initiativeObjectArray);
			int sum = 0;
			foreach (InitiativeObject entry in objectArray)
			{
				if (RuntimeServices.ToBool(entry))
				{
					sum += entry.Weight;
				}
			}
			int toBeat = default(int);
			int localWeight = 0;
			Character target = null;
			for (; counter >= 0; counter--)
			{
				sum = 0;
				foreach (InitiativeObject entry in objectArray)
				{
					if (RuntimeServices.ToBool(entry))
					{
						sum += entry.Weight;
					}
				}
				// The int overload of Random.Range excludes its maximum, so toBeat falls in 1 to
				// sum-1. With weights 3 and 5 (sum 8), values 1 to 3 pick the first entry and 4 to
				// 7 pick the second. A value on a shared boundary goes to the earlier entry.
				toBeat = UnityEngine.Random.Range(1, sum);
				localWeight = 0;
				target = null;
				k = 0;
				for (; k < objectArray.length; k++)
				{
					if (toBeat >= localWeight && toBeat <= localWeight + (objectArray[k] as InitiativeObject).Weight)
					{
						target = (objectArray[k] as InitiativeObject).Char;
						break;
					}
					localWeight += (objectArray[k] as InitiativeObject).Weight;
				}
				// Draws fill newOrder from its last slot backwards, so the first character drawn
				// ends up at the highest index.
				newOrder[counter] = target;
				sum -= (objectArray[k] as InitiativeObject).Weight;
				objectArray.RemoveAt(k);
			}
			combatants = newOrder;
			// TU is then handed out by position: 0 for index 0, plus 5 per index after it, so
			// three combatants get 0, 5 and 10.
			int tempTu = 0;
			tabIndex = 0;
			for (; tabIndex < combatants.Length; tabIndex++)
			{
				if (tabIndex != 0)
				{
					tempTu += 5;
				}
				combatants[tabIndex].SetTu(tempTu);
			}
		}
		if ((bool)callingMob)
		{
			Game.OnPlayerEnterCombat(callingMob);
		}
	}

	/// <summary>
	/// Both coroutines return the enumerator of a generator object built with this manager.
	/// </summary>
	public virtual IEnumerator PlaceMobs()
	{
		return new SpawnMobsGenerator(this).GetEnumerator();
	}

	public virtual IEnumerator PlaceIcons()
	{
		return new SetupIconsGenerator(this).GetEnumerator();
	}

	/// <summary>
	/// Depth-first: sets the layer on go and then on every descendant.
	/// </summary>
	public virtual void  SetLayerRecursively(GameObject go, int newLayer)
	{
		go.layer = newLayer;
		foreach (Transform child in go.transform)
		{
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}

	public virtual void  AbilityUsed(int abilityId, Character targetCharacter)
	{
		print("ability id " + abilityId + " was used on " + targetCharacter);
	}

	/// <summary>
	/// Rebuilds mobArray through UpdateMobArray on every call, so the cached field matches what is
	/// returned.
	/// </summary>
	public virtual Character[] GetMobArray()
	{
		mobArray = UpdateMobArray();
		return mobArray;
	}

	public virtual List<Character> GetMobList()
	{
		List<Character> temp = new List<Character>();
		int i = 0;
		Character[] gMA = GetMobArray();
		for (int mA = gMA.Length; i < mA; i++)
		{
			// Unity's bool conversion also treats destroyed objects as false, so only live entries
			// reach the list.
			if ((bool)gMA[i])
			{
				temp.Add(gMA[i]);
			}
		}
		return temp;
	}

	public virtual Character[] GetPlayerArray()
	{
		playerArray = UpdatePlayerArray();
		return playerArray;
	}

	public virtual Character GetActiveCharacter()
	{
		return activeCharacter;
	}

	public virtual IEnumerator ClearCombatantIconsArray()
	{
		int i = 0;
		GameObject[] icons = combatantsIcons;
		for (int count = icons.Length; i < count; i++)
		{
			UnityEngine.Object.Destroy(icons[i]);
		}
		yield return null;
	}

	/// <summary>
	/// Same placement as CalculateTuPosition, except icons jump straight to their new x with no
	/// movement. There is also no early exit for an amount of 0 or less.
	/// </summary>
	public virtual void  CalculateTuPosition_Immediate(int amount)
	{
		BattleIcon[] battleIcons = BI_GetBattleIcons_Living();
		bool hitDumpEarlyFlag = false;
		tuArrow.tuText.text = amount.ToString();
		tuArrowOffScreen.SetActive(false);
		for (int i = 0; i < battleIcons.Length; i++)
		{
			battleIcons[i].ResetMovement();
			battleIcons[i].StoreCurrentPosition();
		}
		for (int i = 0; i < battleIcons.Length; i++)
		{
			// Icons whose TU exceeds amount shift right by half their width plus
			// battleQueueXFudge. Each later match is tested against the arrow's updated x, so the
			// arrow only ever moves further left, to 16 units before that icon's stored x.
			if (battleIcons[i].tu > amount)
			{
				battleIcons[i].SetPosition(battleIcons[i].trans.anchoredPosition.x + battleIcons[i].trans.rect.width * 0.5f + battleQueueXFudge);
				battleIcons[i].SetIsMoving(false);
				if (!(tuArrow.gameObject.transform.localPosition.x <= battleIcons[i].GetStoredX()))
				{
					float collision = battleIcons[i].GetStoredX() - 16;
					Vector3 moo = tuArrow.gameObject.transform.localPosition;
					moo.x = collision;
					tuArrow.gameObject.transform.localPosition = moo;
					tuArrowX = battleIcons[i].GetStoredX();
					hitDumpEarlyFlag = true;
				}
			}
		}
		battleIcons = BI_Sort(battleIcons);
		if (!hitDumpEarlyFlag)
		{
			// Reached when no icon forced a stop: the arrow goes past the last icon in BI_Sort
			// order, offset by the first icon's width. This needs at least one living icon.
			float arrowX = battleIcons[battleIcons.Length - 1].GetStoredX() + battleIcons[0].trans.rect.width;
			float collision = arrowX - 16;
			Vector3 moo = tuArrow.gameObject.transform.localPosition;
			moo.x = collision;
			tuArrow.gameObject.transform.localPosition = moo;
			tuArrowX = arrowX;
			// When the arrow lands beyond the canvas's right edge, the off-screen indicator is
			// shown with the amount instead.
			if (!(tuArrow.tran.anchoredPosition.x <= CombatTargetingScript.battleCanvas.pixelRect.xMax))
			{
				tuArrowOffScreen.SetActive(false);
				tuArrowOffScreen.SetActive(true);
				tuArrowOffScreen.transform.Find("tu").GetComponent<Text>().text = amount.ToString();
			}
		}
	}

	public virtual Character GetPlayerByName(string n)
	{
		// Refreshes playerArray first, then returns the first non-null player whose DisplayName
		// matches, or null.
		GetPlayerArray();
		PlayerCharacter[] pA = playerArray;
		for (int i = 0; i < pA.Length; i++)
		{
			if ((bool)pA[i] && pA[i].DisplayName == n)
			{
				return pA[i];
			}
		}
		return null;
	}

	public virtual void  CalculateTuPosition(int amount)
	{
		BattleIcon[] battleIcons = BI_GetBattleIcons_Living();
		bool hitDumpEarlyFlag = false;
		tuArrow.tuText.text = amount.ToString();
		tuArrowOffScreen.SetActive(false);
		for (int i = 0; i < battleIcons.Length; i++)
		{
			battleIcons[i].ResetMovement();
			battleIcons[i].StoreCurrentPosition();
		}
		// With no TU to spend, the arrow is left where it is and icons with TU above amount still
		// get their move targets.
		if (amount <= 0)
		{
			hitDumpEarlyFlag = true;
		}
		for (int i = 0; i < battleIcons.Length; i++)
		{
			if (battleIcons[i].tu > amount)
			{
				// Sets a target and flags the icon as moving, so the icon travels there over time
				// instead of jumping.
				battleIcons[i].SetTargetPosition(battleIcons[i].trans.anchoredPosition.x + battleIcons[i].trans.rect.width * 0.5f + battleQueueXFudge);
				battleIcons[i].SetIsMoving(true);
				if (!(tuArrow.gameObject.transform.localPosition.x <= battleIcons[i].GetStoredX()))
				{
					float collision = battleIcons[i].GetStoredX() - 16;
					Vector3 arrowPosition = tuArrow.gameObject.transform.localPosition;
					arrowPosition.x = collision;
					tuArrow.gameObject.transform.localPosition = arrowPosition;
					tuArrowX = battleIcons[i].GetStoredX();
					hitDumpEarlyFlag = true;
				}
			}
		}
		battleIcons = BI_Sort(battleIcons);
		if (!hitDumpEarlyFlag)
		{
			float arrowX = battleIcons[battleIcons.Length - 1].GetStoredX() + battleIcons[0].trans.rect.width;
			float collision = arrowX - 16;
			Vector3 arrowPosition = tuArrow.gameObject.transform.localPosition;
			arrowPosition.x = collision;
			tuArrow.gameObject.transform.localPosition = arrowPosition;
			tuArrowX = arrowX;
			if (!(tuArrow.tran.anchoredPosition.x <= CombatTargetingScript.battleCanvas.pixelRect.xMax))
			{
				tuArrowOffScreen.SetActive(false);
				tuArrowOffScreen.SetActive(true);
				tuArrowOffScreen.transform.Find("tu").GetComponent<Text>().text = amount.ToString();
			}
		}
	}

	/// <summary>
	/// Parks the arrow at a fixed local x and clears movement on every icon. Unlike ResetTuArrow,
	/// it leaves the off-screen indicator as it is.
	/// </summary>
	public virtual void  ResetBattleIconsPositions()
	{
		float xx = 3000;
		Vector3 hold = tuArrow.transform.localPosition;
		hold.x = xx;
		tuArrow.transform.localPosition = hold;
		BattleIcon[] icons = BI_GetBattleIcons();
		for (int i = 0; i < icons.Length; i++)
		{
			if ((bool)icons[i])
			{
				icons[i].ResetMovement();
			}
		}
	}

	public virtual void  ResetTuArrow()
	{
		float xx = 3000;
		Vector3 hold = tuArrow.transform.localPosition;
		hold.x = xx;
		tuArrow.transform.localPosition = hold;
		if ((bool)tuArrowOffScreen)
		{
			tuArrowOffScreen.SetActive(false);
		}
	}

	public virtual bool GetProtoMal()
	{
		return protoMal;
	}

	/// <summary>
	/// Without bypass the cutscene plays at most once, guarded by protoMal. With bypass it plays
	/// every time and does not set the guard.
	/// </summary>
	public virtual void  DoProtoCine(string @string, bool bypass)
	{
		if (!bypass)
		{
			if (protoMal)
			{
				return;
			}
			protoMal = true;
		}
		if ((bool)protoCine)
		{
			if ((bool)protoCineImage)
			{
				// The portrait comes from the party member of class Prototype. If there is none,
				// the image keeps its current sprite.
				PlayerCharacter player = Game.GetPlayerInfo().Party.GetClass("Prototype");
				if ((bool)player)
				{
					protoCineImage.sprite = player.GetSpriteFor("character");
				}
			}
			protoCine.gameObject.SetActive(true);
			protoText.text = @string;
			protoCine.Play("TriggerCutscene");
		}
	}

	public virtual void  CreateMessage(string message, float displayTime)
	{
		// Stopping the running ShowMessage by name restarts the timer, so a new message is not
		// hidden early by an earlier one. The display time is doubled: 1.5 becomes 3 seconds.
		StopCoroutine("ShowMessage");
		CombatLog.Log(message, CombatLogType.Misc);
		mobTooltipText.text = message;
		StartCoroutine("ShowMessage", displayTime * 2);
	}

	private IEnumerator ShowMessage(float displayTime)
	{
		mobTooltip.SetActive(true);
		yield return new WaitForSeconds(displayTime);
		mobTooltipText.text = string.Empty;
		mobTooltip.SetActive(false);
	}

	public virtual void  DoAbilityUse(Ability ability, Character caster, Character target, int usedTu)
	{
		// tu holds the cost CounterComplete later charges to the queue. Icons right of the arrow
		// save their positions before the arrow is reset.
		BattleInventory.TurnOver();
		tu = usedTu;
		BattleIcon[] battleIcons = BI_GetBattleIcons();
		for (int i = 0; i < battleIcons.Length; i++)
		{
			if (!(battleIcons[i].transform.position.x <= tuArrow.transform.position.x))
			{
				battleIcons[i].StoreCurrentPosition();
			}
		}
		ResetTuArrow();
		caster.usedTu = usedTu;
		// Targeting switches to resolving before the ability runs, so the player cannot target
		// again while it resolves.
		CombatTargetingScript.SetState("resolving");
		CombatTargetingScript.TurnOver();
		ability.Execute(caster, target);
		caster.gameObject.SendMessage("SM_AbilityUse", ability, SendMessageOptions.DontRequireReceiver);
		if (ability.TargetsOpponents && target != null)
		{
			caster.gameObject.SendMessage("SM_AttackedEnemy", target, SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual IEnumerator DoMobAbilityUse(MobAbility_Combat ability, Character caster, Character target, int usedTu)
	{
		tu = usedTu;
		caster.usedTu = usedTu;
		CombatTargetingScript.SetState("resolving");
		// The ability runs as its own coroutine and is not awaited. The SM_ messages go out after
		// a combatSpeed wait, whether or not the ability has finished.
		StartCoroutine(ability.Execute(caster, target));
		foreach (Effect entry in caster.GetEffects())
		{
			Effect effect = entry;
			if (effect != null)
			{
				effect.UsedAbility(ability.DamageType);
			}
		}
		yield return new WaitForSeconds(combatSpeed);
		caster.gameObject.SendMessage("SM_Action", SendMessageOptions.DontRequireReceiver);
		if (ability.TargetsOpponents)
		{
			if ((bool)target)
			{
				target.gameObject.SendMessage("SM_Attacked", caster, SendMessageOptions.DontRequireReceiver);
			}
			if ((bool)caster)
			{
				caster.gameObject.SendMessage("SM_AttackedEnemy", target, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Unlike DoMobAbilityUse, this leaves tu and the caster's usedTu unchanged, so the turn queue
	/// is not charged. It also does not notify the caster's effects.
	/// </summary>
	public virtual IEnumerator DoMobFreeAbilityUse(MobAbility_Combat ability, Character caster, Character target, int usedTu)
	{
		StartCoroutine(ability.Execute(caster, target));
		yield return new WaitForSeconds(combatSpeed);
		caster.gameObject.SendMessage("SM_Action", SendMessageOptions.DontRequireReceiver);
		if (ability.TargetsOpponents)
		{
			target.gameObject.SendMessage("SM_Attacked", caster, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Returns false as soon as any mob is alive, and true when every entry is null or dead,
	/// including an empty array.
	/// </summary>
	public virtual bool CheckForDeadMobs()
	{
		bool deathState = true;
		Character[] mA = mobArray;
		for (int i = 0; i < mA.Length; i++)
		{
			if (mA[i] != null && mA[i].GetIsAlive() == deathState)
			{
				return false;
			}
		}
		return true;
	}

	public virtual void  AbilityComplete(float timer = 0)
	{
		if ((bool)activeCharacter && activeCharacter.GetIsMob() && (bool)activeCharacter.mobBattleAi)
		{
			StartCoroutine(activeCharacter.mobBattleAi.EndTurn());
		}
		// Each queued listener hears SM_AbilityComplete once. The array is then replaced, so a
		// listener has to register again for the next ability.
		foreach (object listener in abilityCompleteListeners)
		{
			if (RuntimeServices.ToBool(listener))
			{
				(listener as GameObject).SendMessage("SM_AbilityComplete", SendMessageOptions.DontRequireReceiver);
			}
		}
		abilityCompleteListeners = new UnityScript.Lang.Array();
		StartCoroutine(PostAbility(timer));
	}

	private IEnumerator PostAbility(float timer)
	{
		yield return new WaitForSeconds(timer);
		// In debug mode the same active character returns to targeting instead of the turn moving
		// on.
		if (DebugMobAbilityInUse)
		{
			CombatTargetingScript.SetState("targeting");
			CombatTargetingScript.UpdateTargeting(activeCharacter);
			DebugMobAbilityInUse = false;
			yield break;
		}
		StartCoroutine(CounterComplete());
	}

	public virtual void  AddPlayerDeathListener(GameObject c)
	{
		// Null or destroyed objects are ignored.
		if (!(bool)c)
		{
			return;
		}
		playerDeathListeners.Add(c);
	}

	public virtual IEnumerator PlayerDeath(PlayerCharacter c)
	{
		// Listeners (the final boss) get SM_PlayerCharacterDied for each player death.
		foreach (GameObject listener in playerDeathListeners)
		{
			if ((bool)listener)
			{
				listener.SendMessage("SM_PlayerCharacterDied", c, SendMessageOptions.DontRequireReceiver);
			}
		}
		// Outside combat PlayerCharacter.Die applies permadeath itself. In combat it is applied here,
		// with the combat bypass, to the party member that the battle copy stands for.
		PlayerInfo player = Game.GetPlayerInfo();
		// Copies of NPCs, mercs and hack programs never trigger permadeath. Neither does any death
		// when player info or settings are missing or the setting is off.
		if (c.isNpc || c.isNPC || c.isMerc || c.isHackProgram || !player || player.Settings == null || !player.Settings.Permadeath)
		{
			yield break;
		}
		Debug.Log("Permadeath is enabled! " + c.GetName() + " is about to become history...");
		player.Party.PermadeathOn(player.Party.GetPartyMember_ByClass(c.Class.InternalName), true);
	}

	public virtual IEnumerator DeathUpdate()
	{
		BattleIcon[] icons = BI_GetBattleIcons();
		bool somebodyDied = false;
		int i = 0;
		for (int count = icons.Length; i < count; i++)
		{
			// Every dead character's icon is handled in one pass. The refreshed array depends on
			// the kind: mob checked first, then NPC, otherwise player.
			if (icons[i] != null && icons[i].character != null && !icons[i].character.GetIsAlive())
			{
				if (icons[i].character.isMob)
				{
					mobArray = UpdateMobArray();
				}
				else if (icons[i].character.isNpc)
				{
					UpdatePlayerAndNpcArray();
					StartCoroutine(DelayCrewStatusUpdate());
				}
				else
				{
					playerArray = UpdatePlayerArray();
					StartCoroutine(DelayCrewStatusUpdate());
				}
				_combatController.OnCharacterDied(icons[i].character, playerArray, mobArray, npcArray);
				somebodyDied = true;
				UnityEngine.Object.Destroy(icons[i].gameObject);
				icons[i] = null;
				// Each death waits combatSpeed before the next is handled. CheckWinLoss runs once
				// at the end, and only if somebody died.
				yield return new WaitForSeconds(combatSpeed);
			}
		}
		if (somebodyDied)
		{
			CheckWinLoss();
		}
	}

	private void  ActiveCharacterDied()
	{
		StartCoroutine(ShiftOver(true));
	}

	public virtual IEnumerator CounterComplete()
	{
		// DeathUpdate runs alongside this coroutine and is not awaited. fightOver is therefore
		// checked again after each wait.
		StartCoroutine(DeathUpdate());
		yield return new WaitForSeconds(endOfTurnDelay);
		if (fightOver)
		{
			yield break;
		}
		// When the icon BI_GetLowestTu returns belongs to the active character, it plays its exit
		// and is given the TU just spent.
		BattleIcon icon0 = BI_GetLowestTu(null);
		if ((bool)icon0 && icon0.GetCharacter() == activeCharacter)
		{
			icon0.DoExit();
		}
		yield return new WaitForSeconds(endOfTurnExitDelay);
		if ((bool)icon0 && icon0.GetCharacter() == activeCharacter)
		{
			icon0.SetTu(tu);
		}
		if (fightOver)
		{
			yield break;
		}
		int tuCost = 0;
		if (BI_GetLowestTu(null) != null)
		{
			tuCost = BI_GetLowestTu(null).tu;
		}
		BattleIcon[] icons = BI_GetBattleIcons();
		// Every icon is reduced by the smaller of tu and the TU of the icon BI_GetLowestTu
		// returns. With tu 12 and that icon at 5, all drop by 5; with tu 3 and that icon at 5, all
		// drop by 3.
		if (tu < tuCost)
		{
			for (int i = 0; i < icons.Length; i++)
			{
				if (icons[i] != null)
				{
					icons[i].AdjustTu(-tu);
					icons[i].UpdateTuDisplay();
				}
			}
		}
		else
		{
			for (int i = 0; i < icons.Length; i++)
			{
				if (icons[i] != null)
				{
					icons[i].AdjustTu(-tuCost);
					icons[i].UpdateTuDisplay();
				}
			}
		}
		if (icon0 != null)
		{
			// The acting icon moves to tuArrowX, where the arrow sat during targeting. There it
			// takes its waiting scale and shows its TU bar.
			icon0.SetPosition(tuArrowX);
			icon0.StoreCurrentPosition();
			icon0.transform.localScale = icon0.waitingPosition_scale;
			icon0.ShowTuBar(true);
			icon0.UpdateTuDisplay();
		}
		else
		{
			Debug.Log("icon0 was found to be null! some weird stuff is about to happen...");
		}
		yield return new WaitForSeconds(combatSpeed);
		// Only a living character's icon plays its entry animation.
		if (icon0 != null && icon0.GetCharacter().GetIsAlive())
		{
			icon0.DoEntry();
			yield return new WaitForSeconds(endOfTurnExitDelay);
		}
		yield return new WaitForSeconds(combatSpeed);
		// A second death pass catches deaths from the turn just resolved before ShiftOver moves to
		// the next character.
		StartCoroutine(DeathUpdate());
		if (fightOver)
		{
			yield break;
		}
		yield return new WaitForSeconds(combatSpeed);
		StartCoroutine(ShiftOver(true));
	}

	private void  HideDeadIcon(BattleIcon deadIcon)
	{
		deadIcon.Die();
	}

	public virtual void  CreatePopUpMessage(Character target, string message)
	{
		fctmScript.CreatePopUpMessage(target, message);
	}

	public virtual void  CreatePopUpMessageFloating(Character target, string message)
	{
		// With the dodge/miss mechanic on, one MISS shows the stored lastMissReason instead. The
		// reason is then cleared, so later misses show MISS again until a new reason is set.
		if (useDodgeMissMechanic && message == "MISS" && lastMissReason != string.Empty)
		{
			message = lastMissReason;
			lastMissReason = string.Empty;
		}
		fctmScript.CreatePopUpMessageFloating(target, message);
	}
}
