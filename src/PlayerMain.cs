/*
 * Unity component that holds the player's party as scene objects, builds an explore tab for each
 * filled party slot, and keeps quests as a list of strings. Init fills playerParty from a
 * character list and creates the tabs under the grid. Each frame, Update toggles tab visibility on
 * the Tab key, and disables or enables every tab when the combat state reported by CombatManager
 * changes. A party member's death runs PartyWipeCheck, which starts the wipe coroutine at most
 * once per instance through _partyAlreadyWiped. Some lookups read playerParty, while others read
 * the selected characters from Game's player info.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayerMain : MonoBehaviour
{
	public GameObject[] playerParty;
	public int partySize;
	public PlayerTabExplore[] tabs;
	public GameObject playerTab;
	public UnityEngine.UI.GridLayoutGroup playerTabGrid;
	public PlayerInventory Inventory;
	public Menu_LootContainer LootContainerMenu;
	public UnityScript.Lang.Array Quests = new UnityScript.Lang.Array();
	public DockType dock = DockType.Center;
	public bool playerTabsDisplayed;
	public bool IsInCombat;
	private bool _partyAlreadyWiped;
	public EventPopup eventPopUpReference;
	[NonSerialized]
	private static PlayerMain _instance;
	public virtual EventPopup GetEventPopUp() => eventPopUpReference;
	public virtual void Init(List<PlayerCharacter> partyMembers)
	{
		partySize = 0;
		int i;
		// The loop stops at the shorter of the list and the fixed-size playerParty array. Slots
		// past the list's count keep whatever they held, and a null list entry clears its slot.
		for (i = 0; (i < partyMembers.Count && i < UnityScript.Lang.Extensions.get_length(playerParty)); i++)
		{
			if (partyMembers[i] != null)
			{
				partyMembers[i].SetOwner(this);
				partyMembers[i].Init();
				playerParty[i] = partyMembers[i].gameObject;
				partySize++;
			}
			else
			{
				playerParty[i] = null;
			}
		}
		// Sized by the number of non-null members counted above, and filled in slot order with
		// empty slots skipped.
		tabs = new PlayerTabExplore[partySize];
		int index = 0;
		foreach (GameObject entity in playerParty)
		{
			if (entity != null)
			{
				PlayerCharacter script = entity.GetComponent<PlayerCharacter>();
				GameObject ui = UnityEngine.Object.Instantiate(playerTab);
				// Passing false keeps the tab's local transform values relative to the grid, not
				// its world position.
				ui.gameObject.transform.SetParent(playerTabGrid.gameObject.transform, false);
				PlayerTabExplore tab = ui.GetComponent<PlayerTabExplore>();
				script.SetTab(tab);
				tabs[index] = tab;
				index++;
			}
		}
	}
	public virtual GameObject[] GetPlayerParty() => playerParty;
	public virtual GameObject[] GetPlayerParty_LivingOnly()
	{
		UnityScript.Lang.Array living = new UnityScript.Lang.Array(playerParty);
		int index;
		// RemoveAt shifts later entries down, so index-- rechecks the same position. For [A dead,
		// B alive], A is removed at 0, index goes to -1 and then 0, and B is checked next. Null
		// slots are not removed and stay in the result.
		for (index = 0; (index < living.length); index++)
		{
			if (RuntimeServices.ToBool(living[index]))
			{
				if (!(living[index] as GameObject).GetComponent<PlayerCharacter>().GetIsAlive())
				{
					living.RemoveAt(index);
					index--;
				}
			}
		}
		GameObject[] builtin = living.ToBuiltin(typeof(GameObject)) as GameObject[];
		return builtin;
	}
	public virtual int GetLivingPartyCount()
	{
		int livingCount = 0;
		foreach (GameObject entity in playerParty)
		{
			if (entity != null)
			{
				PlayerCharacter component = entity.GetComponent<PlayerCharacter>();
				if (component.GetIsAlive() == true)
				{
					livingCount++;
				}
			}
		}
		return livingCount;
	}
	public virtual void RemoveQuest(string quest)
	{
		// Removes only the first matching entry, so duplicates pushed by AddQuest remain.
		for (int i = 0; (i < Quests.length); i++)
		{
			if ((Quests[i] as string) == quest)
			{
				Quests.RemoveAt(i);
				break;
			}
		}
	}
	public virtual void AddQuest(string quest) => Quests.Push(quest);
	public virtual bool HasQuest(string quest)
	{
		object item;
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Quests);
		while (enumerator.MoveNext())
		{
			item = enumerator.Current;
			if ((item as string) == quest)
			{
				return true;
			}
		}
		return false;
	}
	public virtual void OffsetTab(int pos)
	{
	}
	public virtual void Update()
	{
		if (Input.GetKeyDown("tab"))
		{
			playerTabsDisplayed = !playerTabsDisplayed;
			TogglePlayerTabDisplay();
		}
		// Combat state is polled every frame. IsInCombat caches the last value seen, so tabs
		// change only when the state flips.
		if (CombatManager.GetInstance().GetIsInCombat() != IsInCombat)
		{
			IsInCombat = CombatManager.GetInstance().GetIsInCombat();
			if (IsInCombat)
			{
				int i = 0;
				for (int len = tabs.Length; i < len; i++)
				{
					tabs[i].Disable();
				}
			}
			else
			{
				int j = 0;
				for (int len = tabs.Length; j < len; j++)
				{
					tabs[j].Enable();
				}
			}
		}
	}
	public virtual void TogglePlayerTabDisplay()
	{
		if (playerTabsDisplayed == true)
		{
			int i = 0;
			for (int len = tabs.Length; i < len; i++)
			{
				tabs[i].FadeIn();
			}
		}
		if (!playerTabsDisplayed)
		{
			int j = 0;
			for (int len = tabs.Length; j < len; j++)
			{
				tabs[j].FadeOut();
			}
		}
	}
	public virtual PlayerCharacter GetCharacterScript(int slot)
	{
		List<PlayerCharacter> selectedCharacters = Game.GetPlayerInfo().Party.SelectedCharacters;
		// slot is 1-based, so slot 1 returns element 0. Zero, negative, or too-large slots return
		// null.
		return (slot <= 0 || selectedCharacters.Count < slot) ? null : selectedCharacters[slot - 1];
	}
	/// <summary>
	/// Copying the selection means callers can change the returned list without altering the
	/// party's own list.
	/// </summary>
	public virtual List<PlayerCharacter> GetCharacterScripts() => new List<PlayerCharacter>(Game.GetPlayerInfo().Party.SelectedCharacters);
	public virtual List<PlayerCharacter> GetCharacterScripts_Living() => Game.GetPlayerInfo().Party.GetSelectedCharacters_Living();
	public virtual int GetPartySize()
	{
		int count = 0;
		foreach (GameObject entity in playerParty)
		{
			if (entity != null)
			{
				count++;
			}
		}
		return count;
	}
	public virtual Character GetCharacterByClassName(string className)
	{
		PlayerCharacter component = null;
		foreach (GameObject entity in playerParty)
		{
			if (entity != null && entity.GetComponent<PlayerCharacter>() != null)
			{
				component = entity.GetComponent<PlayerCharacter>();
				// Returns the first match in slot order, comparing the string form of
				// InternalName.
				if (component.Class.InternalName.ToString() == className)
				{
					return component;
				}
			}
		}
		Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Asked to return character by class name of ", className), " but no valid character was found."));
		return null;
	}
	public virtual void OnPartyMemberDied(PlayerCharacter character)
	{
		PartyWipeCheck();
	}
	public virtual bool PartyWipeCheck()
	{
		// Checks Game's selected characters, not playerParty. An empty selection counts as wiped.
		bool wiped = true;
		foreach (PlayerCharacter item in Game.GetPlayerInfo().Party.SelectedCharacters)
		{
			if (item.GetIsAlive())
			{
				wiped = false;
				break;
			}
		}
		if (!_partyAlreadyWiped)
		{
			if (wiped)
			{
				_partyAlreadyWiped = true;
				StartCoroutine(DoPartyWipe());
			}
		}
		return wiped;
	}
	public virtual System.Collections.IEnumerator DoPartyWipe()
	{
		UI_CamEffectsController.GetInstance().SM_PartyWipe();
		// Waits three seconds after the camera effect before handing control to Game.OnPartyWipe.
		yield return new WaitForSeconds(3f);
		StartCoroutine(Game.OnPartyWipe());
	}
	public static PlayerMain GetInstance()
	{
		if (_instance == null)
		{
			// The result is cached once found. While no instance exists, the scene is searched
			// again on each call.
			_instance = (UnityEngine.Object.FindObjectOfType(typeof(PlayerMain)) as PlayerMain);
		}
		return _instance;
	}
	public virtual void Main()
	{
	}
}
