using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class CombatManager : MonoBehaviour, CameraListener
{
    /// <summary>
    /// Rolls whether caster lands an attack on target. Roll is 0..100 against accuracy plus effect
    /// bonuses plus hitMod. With useDodgeMissMechanic off, dodge is subtracted from the hit chance
    /// in one roll; with it on, a hit must then survive a second 1..100 dodge roll. Returns true
    /// only when the attack lands.
    /// </summary>
    public virtual bool HitCheck(Character caster, Character target, float hitMod = 0)
    {
        // Bumping and reseeding before every check makes the roll sequence repeat for the same
        // starting seed.
        seed++;
        UnityEngine.Random.seed = seed;
        // The int overload of Range excludes the max, so hitRoll is a whole number 0..100.
        float hitRoll = UnityEngine.Random.Range(0, 101);
        bool didHit = false;

        // Called before the null check on caster, so a null caster still reaches GetAccuracy here.
        float hitChance = caster.GetAccuracy();
        if (caster && target)
        {
            Effect[] effects = caster.gameObject.GetComponents<Effect>();
            foreach (Effect eff in effects)
            {
                // Each Effect on the caster adds its own bonus against this target; the sum can
                // exceed 100.
                if (eff) hitChance += eff.HitCheckOn(target, caster);
            }
        }

        float dodgeChance = 0;
        if (target) dodgeChance = target.GetDodgeChance();

        if (caster && caster.IsUsingWeaponAbility())
        {
            // A weapon ability lowers the target's dodge by the weapon's Mod_Hyperburst.
            dodgeChance -= caster.Inventory.GetWeapon().Mod_Hyperburst;
        }

        if (target)
        {
            // A stunned target cannot dodge; the clamp keeps a large Mod_Hyperburst from turning
            // dodge into a hit bonus.
            if (target.GetIsStunned()) dodgeChance = 0;
            if (dodgeChance < 0) dodgeChance = 0;
        }

        float finalHit = 0;

        if (!useDodgeMissMechanic)
        {
            // Single-roll mode: e.g. accuracy 90, dodge 20, hitMod 0 gives finalHit 70, so rolls
            // 0..70 hit.
            finalHit = hitChance - dodgeChance + hitMod;
        }
        else
        {
            // Two-roll mode leaves dodge out here; it is applied in its own roll below.
            finalHit = hitChance + hitMod;
        }
        if (target)
            if (target.GetIsVanish()) finalHit = -1;

        string attacker = null;
        string gearmsg = null;
        // A roll equal to finalHit still counts as a hit.
        if (hitRoll <= finalHit)
        {

            // DODGE CHECK
            if (target != null && useDodgeMissMechanic == true && dodgeChance > 0)
            {
                // Second roll: with dodgeChance 25, rolls 1..25 dodge, a 25% chance.
                int dodgeRoll = UnityEngine.Random.Range(1, 101);
                if (dodgeRoll <= dodgeChance)
                {
                    // lastMissReason is read elsewhere; hacking reports the dodge as an evade.
                    if (GetIsHacking() == true)
                        lastMissReason = "EVADE";
                    else
                        lastMissReason = "DODGE";
                    target.gameObject.SendMessage("SM_Dodge", caster, SendMessageOptions.DontRequireReceiver);
                    if (caster)
                    {
                        caster.gameObject.SendMessage("SM_Missed", target, SendMessageOptions.DontRequireReceiver);
                        attacker = caster.GetName();
                        gearmsg = string.Empty;
                        // Red names for mobs, blue for party and NPCs, matching the miss log
                        // below.
                        if (caster.GetIsMob())
                            attacker = "<color=#D03536>" + attacker + "</color>";
                        else
                        {
                            attacker = "<color=#72caee>" + attacker + "</color>";

                            // Player missed so add this to the mission objective
                            if (caster.GetIsPlayer() && Game.GetMission())
                                Game.GetMission().AdjustObjectiveAmount("PAR_MISS", 1);
                        }
                        // The log line names the attacker first, then the target that dodged.
                        gearmsg = attacker + " misses - ";
                        attacker = target.GetName();
                        if (target.GetIsMob())
                            attacker = "<color=#D03536>" + attacker + "</color>";
                        else
                            attacker = "<color=#72caee>" + attacker + "</color>";
                        if (GetIsHacking() == true)
                            gearmsg += attacker + " Evaded!";
                        else
                            gearmsg += attacker + " dodged!";

                        CombatLog.Log(gearmsg, CombatLogType.MissAttack);
                    }

                    // Trigger gear on dodge
                    foreach (InventoryItem gear in target.Inventory.GetEquippedGear())
                    {
                        if (gear)
                        {
                            gear.ItemEvent_OnDodge(caster);
                        }
                    }

                    // A dodge returns false before SM_HitTarget, so hit listeners never see dodged
                    // attacks.
                    return false; // Attack was dodged
                }
            }

            // Cleared so a stale reason from an earlier attack is not read after a hit.
            lastMissReason = string.Empty;
            didHit = true; // Tell the attack animation that no dodging happened and the attack should land

            // Shots on target
            if (caster) caster.gameObject.SendMessage("SM_HitTarget", target, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            lastMissReason = "MISS";
            didHit = false;
            // In single-roll mode a miss already includes the target's dodge, so the target also
            // gets SM_Dodge.
            if(!useDodgeMissMechanic && target) target.gameObject.SendMessage("SM_Dodge", caster, SendMessageOptions.DontRequireReceiver); // if the caster missed and we are using the old dodge mechanic then trigger ON DODGE for the target. This is here for backwards compatability and is pretty much the same as MISSED

            if (caster)
            {
                caster.gameObject.SendMessage("SM_Missed", target, SendMessageOptions.DontRequireReceiver);
                attacker = caster.GetName();
                if (caster.GetIsMob())
                    attacker = "<color=#D03536>" + attacker + "</color>";
                else
                {
                    attacker = "<color=#72caee>" + attacker + "</color>";

                    // Player missed so add this to the mission objective
                    if (caster.GetIsPlayer() && Game.GetMission())
                        Game.GetMission().AdjustObjectiveAmount("PAR_MISS", 1);
                }

                CombatLog.Log(attacker + " misses!", CombatLogType.MissAttack);
            }

            // If the old dodge mechanic is being used then fire off the ON DODGE event for the target incase they have gear that supports the old mechanic
            if (!useDodgeMissMechanic && target)
            { 
                foreach (InventoryItem gear in target.Inventory.GetEquippedGear())
                {
                    if (gear)
                    {
                        gear.ItemEvent_OnDodge(caster);
                    }
                }
            }

            // Fire off the ON_MISS event for the attackers gear
            if (caster)
            {
                // The caster's gear hears every plain miss in both modes, but not a dodge.
                foreach (InventoryItem gear in caster.Inventory.GetEquippedGear())
                {
                    if (gear)
                    {
                        gear.ItemEvent_OnMiss(target);
                    }
                }
            }
        }

        return didHit;
    }

    public virtual bool GetIsInCombat()
	{
		return inCombatMode;
	}

	public virtual CombatTargeting GetCombatTargeting()
	{
		return CombatTargetingScript;
	}

	/// <summary>
	/// Rebuilds mobArray from the living Characters under BattleBox that are mobs and not NPCs, and
	/// sets mobCount. Two passes, count then fill, so the array is sized exactly; empty gives a
	/// zero-length array.
	/// </summary>
	public virtual Character[] UpdateMobArray()
	{
		bool isAlive = true;
		Character[] tempArray = BattleBox.GetComponentsInChildren<Character>();
		int count = 0;

		foreach (Character c in tempArray)
		{
			if (c.GetIsAlive() == isAlive) count++;
		}

		Character[] aliveBoxes = new Character[count];

		count = 0;

		// Scan for only those still alive ... 
		for (int i = 0; i < tempArray.Length; ++i)
		{
			// The same GetIsAlive filter as the count pass, so the fill cannot run past the array.
			if (tempArray[i].GetIsAlive() == isAlive)
			{
				aliveBoxes[count] = tempArray[i];
				count++;
			}
		}

		count = 0;
		foreach (Character c in aliveBoxes)
		{
			if (c.isMob == isAlive && c.isNpc == false) count++;
		}

		Character[] mobTempArray = new Character[count];
		mobCount = count;
		count = 0;

		// Scan for only those still alive ... 
		for (int i = 0; i < aliveBoxes.Length; ++i)
		{
			if (aliveBoxes[i].isMob == isAlive && aliveBoxes[i].isNpc == false)
			{
				mobTempArray[count] = aliveBoxes[i];
				count++;
			}
		}

		mobArray = mobTempArray;

		return mobTempArray;
	}

	public virtual Character[] GetPlayerAndNpcArray() //returns a combined array containing player party then npcs
	{
        return UpdatePlayerAndNpcArray();
    }

    /// <summary>
    /// Rebuilds playerAndNpcsArray from living non-mobs plus mobs flagged NPC_isValidTarget, then
    /// npcArray from its isNpc entries. Sets playerCount to that combined size, which
    /// UpdatePlayerArray also writes with a party-only count, so the last call wins.
    /// </summary>
    public virtual Character[] UpdatePlayerAndNpcArray() //returns a combined array containing player party then npcs
    {
        bool isAlive = true;
		Character[] tempArray = BattleBox.GetComponentsInChildren<Character>();
		int count = 0;

		foreach (Character c in tempArray)
		{
            if(c)
                if (c.GetIsAlive() == isAlive) count++;
		}

		Character[] aliveBoxes = new Character[count];

		count = 0;

		// Scan for only those still alive ... 
		for (int i = 0; i < tempArray.Length; ++i)
		{
            if (tempArray[i])
            {
                if (tempArray[i].GetIsAlive() == isAlive)
                {
                    aliveBoxes[count] = tempArray[i];
                    count++;
                }
            }
		}

		count = 0;
		foreach (Character c in aliveBoxes)
		{
			// A mob counts here only when it is marked as a valid NPC target.
			if (c.isMob == false || c.NPC_isValidTarget == true) count++;
		}

		Character[] playersNpcsTempArray = new Character[count];
		playerCount = count;
		count = 0;

		// Scan for only those still alive ... 
		for (int i = 0; i < aliveBoxes.Length; ++i)
		{
			if (aliveBoxes[i].isMob == false || aliveBoxes[i].NPC_isValidTarget == true)
			{
				playersNpcsTempArray[count] = aliveBoxes[i];
				count++;
			}
		}

		playerAndNpcsArray = playersNpcsTempArray;

		// Fill NPC Array	
		List<Character> storageList = new List<Character>();

		foreach (Character character in playerAndNpcsArray)
		{
			if (character.isNpc)
			{
				storageList.Add(character);
			}
		}

		npcArray = storageList.ToArray();

		return playersNpcsTempArray;
	}

	/// <summary>
	/// Rebuilds playerArray from living characters that are neither mobs nor NPCs.
	/// </summary>
	public virtual PlayerCharacter[] UpdatePlayerArray()
	{
		bool isAlive = true;
		Character[] tempArray = BattleBox.GetComponentsInChildren<Character>();
		int count = 0;

		foreach (Character c in tempArray)
		{
			if (c && c.GetIsAlive() == isAlive) count++;
		}

		Character[] aliveBoxes = new Character[count];

		count = 0;

		// Scan for only those still alive ... 
		for (int i = 0; i < tempArray.Length; ++i)
		{
			if (tempArray[i] && tempArray[i].GetIsAlive() == isAlive)
			{
				aliveBoxes[count] = tempArray[i];
				count++;
			}

		}

		count = 0;
		foreach (Character c in aliveBoxes)
		{
			if (c && c.isMob == false && c.isNpc == false) count++;
		}

		PlayerCharacter[] tempArrayPlayers = new PlayerCharacter[count];
		playerCount = count;
		count = 0;

		// Scan for only those still alive ... 
		for (int i = 0; i < aliveBoxes.Length; ++i)
		{
			if (aliveBoxes[i] && aliveBoxes[i].isMob == false && aliveBoxes[i].isNpc == false)
			{
				// The cast throws if such a character is not a PlayerCharacter.
				tempArrayPlayers[count] = (PlayerCharacter)aliveBoxes[i];
				count++;
			}

		}

		// Store any PlayerCharacters in here ..
		playerArray = tempArrayPlayers;

		return tempArrayPlayers;
	}


	// BATTLE ICONS
	// ============

	public virtual BattleIcon[] BI_GetBattleIcons()
	{
        // Passing true includes icons on inactive objects.
        return BattleUIPanel.GetComponentsInChildren<BattleIcon>(true);
	}

	/// <summary>
	/// Retrieves all of the Living BattleIcons which are being tracked by the Combat Manager
	/// </summary>
	/// <returns>The array of Living Battle Icons</returns>
	public virtual BattleIcon[] BI_GetBattleIcons_Living()
	{
		bool isAlive = true;
		BattleIcon[] icons = BI_GetBattleIcons();
		int count = 0;

		foreach (var ic in icons)
		{
			if (ic)
			{
				// The count pass skips null icons but the fill pass does not; the two checks must
				// agree to keep the array size right.
				if (ic.character.GetIsAlive() == isAlive)
				{
					count++;
				}
			}
		}

		BattleIcon[] aliveBoxes = new BattleIcon[count];

		count = 0;

		// Scan for only those still alive ... 
		for (int i = 0; i < icons.Length; ++i)
		{
			if (icons[i].character.GetIsAlive() == isAlive)
			{
				aliveBoxes[count] = icons[i];
				count++;
			}

		}

		return aliveBoxes;
	}

	// Returns the closest ally character (not a Mob or NPC) based on the current TU value
	public virtual Character BI_GetClosestAlly(Character exclude)
	{
		Character closestAlly = null;

		UnityScript.Lang.Array arr = new UnityScript.Lang.Array();
		arr = BI_GetBattleIcons_Living();
		for (int i = 0; i < arr.length; i++) // removing the active character from the run
		{
			Character character = (arr[i] as BattleIcon).character;
			if (character == exclude)
			{
				// Only the first icon for exclude is removed, then the loop stops.
				arr.RemoveAt(i);
				break;
			}
		}
			

		System.Array array = arr.ToBuiltin(typeof(BattleIcon));
		BattleIcon[] tempIcons = array as BattleIcon[];
		BattleIcon[] sortedIcons = BI_Sort(tempIcons);

		// Search the array of BattleIcon for the first player character which is closest to the actual character now up in combat
		for (int i = 0; i < sortedIcons.Length; ++i)
		{
			if (!sortedIcons[i].character.isMob && !sortedIcons[i].character.isNpc)
			{
				closestAlly = sortedIcons[i].character;
				break;
			}
		}

		return closestAlly;
	}

	// Returns the closest mob character based on the current TU value
	public virtual Character BI_GetClosestMob(Character exclude)
	{
		bool isMob = true;
		Character closestMob = null;


		UnityScript.Lang.Array arr = new UnityScript.Lang.Array();
		arr = BI_GetBattleIcons_Living();
		for (int i = 0; i < arr.length; i++) // removing the active character from the run
		{
			Character character = (arr[i] as BattleIcon).character;
			if (character == exclude)
			{
				arr.RemoveAt(i);
				break;
			}
		}

		System.Array array = arr.ToBuiltin(typeof(BattleIcon));
		BattleIcon[] tempIcons = array as BattleIcon[];
		BattleIcon[] sortedIcons = BI_Sort(tempIcons);

		// Search the array of BattleIcon for the first mob character which is closest to the actual character now up in combat
		for (int i = 0; i < sortedIcons.Length; ++i)
		{
			if (sortedIcons[i].character.isMob == isMob)
			{
				closestMob = sortedIcons[i].character;
				break;
			}
		}

		print("closestMob: " + closestMob);
		return closestMob;
	}



	// We call this function when we want to sort BI based on their associated TU value
	public virtual BattleIcon[] BI_Sort(BattleIcon[] array)
    {
        BattleIcon[] orderedArray = new BattleIcon[array.Length];

		int position = 0;

		int length = orderedArray.Length;

		Character preCharacter = null;

		while (length > 0) 
		{
			// Each pass takes the current lowest and nulls it in the source below; a dead or
			// characterless icon is never picked, so its slot stays null.
			orderedArray[position] = BI_GetLowestTu(array);
			orderedArray[position].battlePosition = position;
			if (preCharacter) orderedArray[position].preCharacter = preCharacter;
			preCharacter = orderedArray[position].GetCharacter();


			// remove this block from the original array ...
			for(int i = 0; i < array.Length; i++)
				if (array[i] != null)
					if(array[i] == orderedArray[position])
					{
						array[i] = null;
						break;
					}
			
			position++;
			length--;
		}


		return orderedArray;
    }

	// Moves the character's battle icon by the given TU amount, never below a TU of 5
	public virtual void BI_Move(Character target, int tuAmount)
	{
		BattleIcon targBI = target.GetBattleIconScript();
		int moveTu = targBI.tu + tuAmount;

		// The floor of 5 keeps a moved icon from landing before the lowest TU slots.
		if (moveTu <= 5)
		{
			moveTu = 5;
		}

		// Move the character to the intended spot
		StartCoroutine(BI_Insert(targBI, moveTu, false));
	}

	// Main interface for a character to move to right or left, based on the tuAmount being positive or negative.
    public virtual IEnumerator BI_Pull(Character p, int tuAmount)
    {
		BattleIcon charBI = p.GetBattleIconScript();

		int moveTu = charBI.tu + tuAmount;

		if(moveTu <= 5)
		{
			moveTu = 5;
		}

		// Move the character to the intended spot
		StartCoroutine(BI_Insert(charBI, moveTu, false));

		yield break;
    }

	/// <summary>
	/// Places the icon at an absolute TU, with no floor.
	/// </summary>
	public virtual void BI_Set(Character target, int tuAmount)
	{
		BattleIcon targBI = target.GetBattleIconScript();

		// Move the character to the intended spot
		StartCoroutine(BI_Insert(targBI, tuAmount, false));
	}

	/// <summary>
	/// Retrieves the lowest TU value from a passed array of BattleIcons
	/// </summary>
	/// <returns>The lowest tu.</returns>
	/// <param name="array">Array.</param>
	public virtual BattleIcon BI_GetLowestTu(BattleIcon[] array)
    {
		bool isAlive = true;
		BattleIcon lowest = null;


		BattleIcon[] sourceSet = null;

		// If no array was passed, we collect our own array from the children
		if (array == null)
		{
			sourceSet = BI_GetBattleIcons();
		}
		else
		{
			sourceSet = array;
		}

		// Start value above any expected TU; a TU of 100000 or more is never picked.
		int lowestTu = 100000;

		foreach (BattleIcon bi in sourceSet)
		{
			if (bi == null) continue;

			if (bi.character == null) continue;

			if (bi.character.GetIsAlive() == isAlive)
			{
				// First Set
				if (bi.tu < lowestTu)
				{
					lowestTu = bi.tu;
					lowest = bi; // should we check this isn't the BattleCharacter?
				}

				// EQUAL SETTINGS
				if (bi.tu == lowestTu) // need to do full tests on each of the attempt
				{
					if (lowest == null) lowest = bi;
					else if (bi.trans != null && lowest.trans != null)
					{
						if (bi.trans.anchoredPosition.x <= lowest.trans.anchoredPosition.x)
						{
							lowest = bi;
						}
					}
				}
			}
		}


		if (lowest == null)
			Debug.Log("-> Tried to locate the lowest TU (" + lowestTu + ") BI but found null.");

		return lowest;
	}

	// This is used to work out which characters battle icon has the highest current TU and so is at the end of the
	// TU row. We call this when we use effects which 'DELAY' actions to other characters.
	public virtual BattleIcon BI_GetHighestTu(BattleIcon[] array)
    {
		bool isAlive = true;
		BattleIcon highest = null;


		BattleIcon[] sourceSet = null;

		// If no array was passed, we collect our own array from the children
		if (array == null)
		{
			sourceSet = BI_GetBattleIcons();
		}
		else
		{
			sourceSet = array;
		}
			

		int highestTu = -1;

		foreach (BattleIcon bi in sourceSet)
		{
			if (bi != null && bi.character.GetIsAlive() == isAlive)
			{
				// First Set
				if (bi.tu > highestTu)
				{
					highestTu = bi.tu;
					highest = bi; // should we check this isn't the BattleCharacter?
				}

				// EQUAL SETTINGS
				if (bi.tu == highestTu) // need to do full tests on each of the attempt
				{
					if (highest == null) highest = bi;
					else if (bi.trans.anchoredPosition.x > highest.trans.anchoredPosition.x)
					{
						highest = bi;
					}
				}
			}
		}

		return highest;

	}

	// main function to manage the UI moving in combat ...
	public virtual IEnumerator BI_Insert(BattleIcon insert, int tuPosition, bool doIntro)
	{
		// Waits one frame so icons spawned this frame are found by the search below.
		yield return null;
		bool ch = true;
		BattleIcon[] icons = BI_GetBattleIcons();

		UnityScript.Lang.Array tempIcons = new UnityScript.Lang.Array();
		BattleIcon tempIcon = null;
		BattleIcon icon = null;

		float transformX = 0;

		// Do the character intro at the bottom of the highest TU battle icon, cover for the time it is under other characters
		// which are slowly moving to their slots

		if (tuPosition == -1)
		{
			// Get the highest TU battleIcon ...
			tempIcon = BI_GetHighestTu(null);

			// Set the TU at the appropriate place
			tuPosition = tempIcon.tu + 5;

			// Get the position to set the Battle Icon to now ...
			transformX = tempIcon.trans.anchoredPosition.x + tempIcon.trans.rect.width * tempIcon.waitingPosition_scale.x + tempIcon.xBuffer;

		}
		else
		{
			// This is a destinction case because we do not want to count this new character in the calc.
			insert.SetTu(tuPosition);

			// Rebuild the TU which is actually impacted here
			foreach (BattleIcon bi in icons)
			{
				if (bi == null) continue;
				// Only icons strictly after the new TU need to move to make room.
				if ((bi == insert ) || (bi.tu <= insert.tu)) continue;
				{
					tempIcons.Push(bi);
				}
			}

			// This stage is how we protect the mess so the unstacker will put things into order.
			icons = (BattleIcon[]) tempIcons.ToBuiltin(typeof(BattleIcon));


			// Get the transform position relative to the battle icons which will make the position unique ...
			icon = BI_GetLowestTu(icons);

			// No icon lies after the new TU, so insert goes to the end, right of the highest.
			if (icon == null) // this means that this is the first character in the Battle icon transform layer
			{
				icons = BI_GetBattleIcons(); // need to reset and use the biorignal complete list ...
				tempIcons = new UnityScript.Lang.Array();
				foreach (BattleIcon bi in icons)
				{
					if (bi == null) continue;
					if (bi == insert) continue;
					{
						tempIcons.Push(bi);
					}
				}

				// This stage is how we protect the mess so the unstacker will put things into order.
				if (tempIcons.length > 0)
				{
					icons = (BattleIcon[])tempIcons.ToBuiltin(typeof(BattleIcon));
				}

				tempIcon = BI_GetHighestTu(icons);
				transformX = tempIcon.trans.anchoredPosition.x + tempIcon.trans.rect.width * tempIcon.waitingPosition_scale.x + tempIcon.xBuffer;
			}
			else
			{
				transformX = icon.trans.anchoredPosition.x;

				// Shift all of the other battle icons to the right size so they rebuild nicely allowing this characters icon to sit inside the right spot.
				foreach (BattleIcon bi in tempIcons)
				{
					if (bi == null) continue;
					icon = bi;
					// One slot width is icon width times waiting scale plus xBuffer.
					icon.trans.anchoredPosition = new Vector2(icon.trans.anchoredPosition.x + icon.trans.rect.width * icon.waitingPosition_scale.x + icon.xBuffer, icon.trans.anchoredPosition.y);
				}
			}
		}

		// We need to pause here for a bit so all of the other Battle Icons can get into position before we 
		// calculate the right 
		yield return new WaitForSeconds(0.4f);

		// This is where the character will rest now that the intro is completed
		insert.SetTu(tuPosition);
		insert.UpdateTuDisplay();
		insert.SetIsMoving(false);
		insert.ResetLerp();
		
		if (doIntro == ch)
		{
			// Adjust the position of this current BattleIcon so it has one Icon width spacing from the next battle icon. 
			insert.trans.anchoredPosition = new Vector2(transformX, insert.trans.anchoredPosition.y);

			// Used so the animation has the only destination point we are looking for.
			insert.StoreCurrentPosition();
			// Sets the on-screen target first, then stores the start position for the intro.
			insert.SetTargetPosition(insert.GetStoredX());

			// Used to position ourselves at the off screen left intro location.
			insert.StoreCurrentPosition();

			insert.TriggerIntro();		// Trigger icon intro animation
		}
		else
		{
			insert.StoreCurrentPosition();
			insert.SetTargetPosition(transformX);
			insert.TriggerIntro();
			yield return new WaitForSeconds(0.2f);
		}

		yield return new WaitForSeconds(0.4f);

        // Reset all battle icons in prep for the next time insert is called.
        icons = BI_GetBattleIcons();
		foreach (BattleIcon bi in icons)
		{
            // Clears motion state left over from this insert so the next one starts from rest.
            if(bi.isMoving == true)
            {
                bi.SetIsMoving(false);
                bi.ResetLerp();
                bi.StoreCurrentPosition();
            }
		}


        // Update mob array or party array to reflect this new character in combat
        UpdateMobArray();
        UpdatePlayerArray();
        yield return true;
    }

	/// <summary>
	/// Returns the living character whose icon is nearest on the left of p's with TU not above p's;
	/// null for the active character or when none.
	/// </summary>
	public virtual Character BI_GetLeft(Character p)
	{
		Character closestCharacter = null;
        if (p == activeCharacter) return null;
		BattleIcon[] allBI = BI_GetBattleIcons_Living();


		List<BattleIcon> storageList = new List<BattleIcon>();
		int currentTu = p.GetTu();

		// Stage One ----
		// Get all BattleIcons that could possibly be a character to the left of this one
		for (int i = 0; i < allBI.Length; i++)
		{
			BattleIcon bi = allBI[i];
			if (bi)
			{
				if (bi.GetCharacter() == p)
				{
					allBI[i] = null;
				}
				//find all bi less than our tu
				else if (bi.GetTu() > currentTu)
				{
					allBI[i] = null;
				}
				else if (bi.trans.anchoredPosition.x > p.GetBattleIcon().trans.anchoredPosition.x)
				{
					allBI[i] = null;
				}
			}
		}

		// Stage two ...
		// Submit them to an array so we can search it ...
		foreach (BattleIcon bi in allBI)
		{
			if (bi)
			{
				storageList.Add(bi);
			}
		}

		// Icon x positions are taken as at least 0; an icon left of -1 is never picked.
		float curX = -1;

		// Stage Three ...
		// Find the closest Character to the left
		foreach (BattleIcon bi in storageList)
		{
			if (bi)
			{
				if (bi.trans.anchoredPosition.x > curX)
				{
					closestCharacter = bi.GetCharacter();
					curX = bi.trans.anchoredPosition.x;
				}
			}
		}

		// Return ...

		Debug.Log("The character to the left of " + p + " is " + closestCharacter);

		return closestCharacter;
    }

	// We can pass a negative to Push backwards
	public virtual void BI_Push(Character p, int tuAmount)
	{
		StartCoroutine(BI_Push(p, tuAmount, true));
	}

    // We can pass a negative to Push backwards
    public virtual IEnumerator BI_Push(Character p, int tuAmount, bool isFast)
    {
        yield return null;

		BattleIcon charBI = p.GetBattleIconScript();
		int charTu = charBI.GetTu();

		int moveTu = charTu + tuAmount;


        // Move the character to the intended spot
        StartCoroutine(BI_Insert(charBI, moveTu, false));
    }

    /// <summary>
    /// Throws on a slotID past the end of _mobSlots, since Occupy is then called on null.
    /// </summary>
    public virtual GameObject SynchMobToSlot(Character character, int slotID)
    {
        var targetMobSlot = slotID < _mobSlots.Count ? _mobSlots[slotID] : null;
        targetMobSlot.Occupy(character);
        return targetMobSlot.gameObject;
    }

    /// <summary>
    /// Prefers an empty slot; else takes the first slot with a dead occupant and clears it. Null
    /// when all are full of the living.
    /// </summary>
    public virtual CombatMobSlot FindOpenMobSlot()
    {
        CombatMobSlot msInstance = null;
        
        // First grab empty slots 
        foreach (CombatMobSlot ms in _mobSlots)
        {
            if (ms.IsEmpty())
            {
                msInstance = ms;
                break;
            }
        }
        
        // If not empty slots, then grab first dead mob slot
        if (msInstance == null)
        {
            foreach (CombatMobSlot ms in _mobSlots)
            {
                var occupant = ms.Occupant();
                if (!occupant.GetIsAlive())
                {
                    ms.Clear();
                    msInstance = ms;
                    break;
                }
            }
        }
        
        return msInstance;
    }

    public virtual Character GetMobInSlot(int slot)
    {
		return GetMobInSlot(slot, true);
	}

	/// <summary>
	/// Matches by the mob's own slot id, not by the slot list; the first match wins.
	/// </summary>
	public virtual Character GetMobInSlot(int slot, bool doMobUpdate)
	{
        Character mobInSlot = null;
        if (doMobUpdate) UpdateMobArray();
		foreach(Character m in mobArray)
		{
			if(m.GetSlotId() == slot)
			{
				mobInSlot = m;
				break;
			}
		}

		return mobInSlot;
	}

	public virtual Vector3 GetSlotPositionByID(int id)
	{
		foreach (CombatMobSlot ms in _mobSlots)
		{
			if (ms.SlotID == id)
			{
				return ms.gameObject.transform.position;
			}
		}

		// Vector3.zero also means no slot has this id.
		return Vector3.zero;
	}

	public virtual CombatMobSlot GetSlotByID(int id)
	{
		foreach (CombatMobSlot ms in _mobSlots)
		{
			if (ms.SlotID == id)
			{
				return ms;
			}
		}

		return null;
	}

	public virtual CombatMobSlot GetMobSlotByOccupant(Character character)
	{
		foreach (CombatMobSlot ms in _mobSlots)
		{
			if (ms.Occupant() == character)
			{
				return ms;
			}
		}
		return null;
	}

	public virtual List<CombatMobSlot> GetMobSlots()
	{
		return _mobSlots;
	}

	public virtual CombatMobSlot GetRandomMobSlot()
	{
		// Throws when _mobSlots is empty.
		return _mobSlots[UnityEngine.Random.Range(0, _mobSlots.Count)];
	}

	public virtual Character GetRandomMob()
	{
		// Reset the mobArry ...
		Character chr = null;
		UpdateMobArray();

		// Pick a random number based on our mob array
		int chosenMob = UnityEngine.Random.Range(0, mobArray.Length);
		if (chosenMob > mobArray.Length) return null;
		if (mobArray.Length == 0) return null;
		chr = mobArray[chosenMob];
		return chr;
	}



	/// <summary>
	/// Returns a random living mob other than exclude, or null when none is left.
	/// </summary>
	public virtual Character GetRandomMob(Character exclude)
	{
		Character chr = exclude;
        UpdateMobArray();
        Character[] mobArray = UpdateMobArray();
        List<Character> mobArrayBuffer = new List<Character>();
        foreach (Character c in mobArray)
        {
            if(c != null && c != exclude)
            {
                mobArrayBuffer.Add(c);
            }
        }
        if (mobArrayBuffer.Count > 0)
        {
            chr = mobArrayBuffer[UnityEngine.Random.Range(0, mobArrayBuffer.Count)];
        }
        else
        {
            chr = null;
        }

		return chr;
	}

	/// <summary>
	/// Picks from party, NPCs and NPC targets; falls back to exclude itself when no one else
	/// qualifies.
	/// </summary>
	public virtual Character GetRandomPlayer(Character exclude)
	{
		Character chr = exclude;

		Character[] playerArray = GetPlayerAndNpcArray();
        List<Character> playerArrayBuffer = new List<Character>();
        foreach (Character c in playerArray)
        {
            if (c != null && c != exclude) playerArrayBuffer.Add(c);
        }
        if (playerArrayBuffer.Count > 0)
        {
            chr = playerArrayBuffer[UnityEngine.Random.Range(0, playerArrayBuffer.Count)];
        }
        else
        {
            // Returns the excluded in case there are no valid targets
            chr = exclude;
        }

		return chr;
	}

}
