/*
 * Lets the player spend and refund ability points for the character picked in CharacterSelector,
 * and arrange non-passive abilities in the active slots. Refresh loads the selected character, or
 * previewCharacter when isPreview is set, into the point counter, active slots and ability trees,
 * and skips NPCs and mercenaries. AddPoint records each spent point in _allocations, and only
 * recorded points can later be refunded, one at a time or all at once. The record is wiped when
 * the selection changes or the menu hides. EquipAbility places abilities into slots and swaps them
 * when the ability is already equipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[System.Serializable]
public class Menu_CharacterAbilities : SCMenu
{
	public Menu_CharacterSelector	CharacterSelector;
	public UICharacter				CharacterPanel;
	public Image					FigureImage;
	public Text						PointsLeft;
	public ActiveAbilitySlotIcon[]	ActiveAbilitySlots		= new ActiveAbilitySlotIcon[5];
	public UIAbilityTree[]			AbilityTrees			= new UIAbilityTree[3];
	public GameObject				dragContainer;
	
	private PlayerCharacter	_character;
	private AbilityList		_allocations			= new AbilityList();
	public UIAbilityMenu_Tooltip	abilityTooltip;

	public GameObject treesDisplay;
	
	public HubControl hub;
	
	public GameObject unavailableBlocker;

	public bool isPreview;
	public PlayerCharacter previewCharacter;
	
	public Text previewTitle;
	public Text previewDescription;

	private Ability currentAbility;
	
	public virtual void PreviewCharacter(PlayerCharacter c)
	{
		previewCharacter = c;

		if (previewTitle)
			previewTitle.text = c.Class.DisplayName;

		if (previewDescription)
			previewDescription.text = c.Class.AbilityDescription;

		Show ();
	}

	public override void Show()
	{
		if (PlayerControl.GetInstance() && PlayerControl.GetInstance().GetInEvent())
			return;

		base.Show();
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void OnDisable()
	{
		PointCheck();
	}
	
	private void PointCheck()
	{
		if (TpNotifier.GetInstance())
			TpNotifier.GetInstance().PointCheck();
	}
	
	public override void Hide()
	{
		previewCharacter=null;
		
		if (hub)
			hub.SetUnavailable(false);
		
		if (unavailableBlocker)
			unavailableBlocker.SetActive(false);
		
		PointCheck();
		
		Clear();
		base.Hide();

		// Cleared after hiding, so points spent before closing can no longer be refunded on
		// reopening.
		_allocations.Clear();
		if (abilityTooltip)
			abilityTooltip.HideTooltip();
	}
	
	public override void Refresh()
	{
		// Points spent on another character must not be refundable here, so the undo record is
		// dropped when the selection changes.
		if (_character != CharacterSelector.SelectedCharacter())
			_allocations.Clear();
		
		_character = CharacterSelector.SelectedCharacter();
		
		if (isPreview)
		{
			_character = previewCharacter;
		}
		else if (_character)
		{
			if (unavailableBlocker)
				unavailableBlocker.SetActive(false);
			
			if (hub)
			{
				if (!_character.GetAvailable())
				{
					hub.SetUnavailable(true, _character.GetUnavailableTitle(), _character.GetUnavailableReason());
					
					if (unavailableBlocker)
						unavailableBlocker.SetActive(true);
				}
				else
				{
					hub.SetUnavailable(false);
				}
			}
			
			// NPC and mercenary characters have no editable trees; the selector moves on and
			// Refresh runs again for the next character.
			if (_character.isNpc || _character.isMerc || _character.isNPC)
			{
				CharacterSelector.SkipCharacter();
				Refresh();
				return;
			}
		}
		
		if (treesDisplay)
			treesDisplay.SetActive(false);
		
		if (_character && CharacterPanel)
			CharacterPanel.SetCharacter(_character);
		
		if (!_character)
			return;
		
		if (FigureImage)
			FigureImage.sprite = _character.FigureSprite;
		
		if (_character)
		{
			if (_character.isNPC == true)
			{
				if (treesDisplay)
				{
					treesDisplay.SetActive(false);
					return;
				}
			}
			else
			{
				treesDisplay.SetActive(true);
			}
		}

		// The unspent count goes through AddLeadingZeroes with width 2 for the counter text.
		PointsLeft.text = TextFormatter.AddLeadingZeroes(_character.Abilities.UnspentPoints() + "", 2);
		
		for (int i = 0; i < ActiveAbilitySlots.Length; i++)
		{
			// UI slots beyond the character's equipped array are cleared, so five UI slots with a
			// three-entry array leave the last two empty.
			if (i < _character.Abilities.EquippedAbilities.Length)
				ActiveAbilitySlots[i].SetAbility(_character.Abilities.EquippedAbilities[i]);
			else
				ActiveAbilitySlots[i].Clear();
		}
		
		for (int i = 0; i < AbilityTrees.Length; i++)
		{
			if (i < _character.Abilities.AbilityTrees.Length)
				AbilityTrees[i].SetTree(_character.Abilities.AbilityTrees[i]);
			else
				AbilityTrees[i].Clear();
		}
		
		foreach (UIAbilityTree ui in AbilityTrees)
			if (ui)
				ui.CheckTree();
		
		PointCheck();
	}
	
	public virtual void AddPoint(Ability ability)
	{
		if (isPreview)
			return;
		
		if (!_character)
			return;
		
		if (!_character.GetIsAlive())
			return;
		
		currentAbility=ability;
		
		if (ability != null && _character.Abilities != null)
		{
			// The order matters: the mutating ability.AddPoint call runs only after the point
			// budget and unlock checks pass.
			if (_character.Abilities.UnspentPoints() > 0 && ability.IsUnlocked() && ability.AddPoint(true))
			{
				_character.Abilities.AdjustUnspentPoints(-1);
				_allocations.Push(ability);
				
				if (abilityTooltip)
				{
					abilityTooltip.SetAbility(ability);
					
					GameObject parentTier = null;
					foreach (UIAbilityTree ui in AbilityTrees)
					{
						if (ui && ui.GetTree() == ability.GetTree())
						{
							parentTier = ui.GetTipLoc();
							break;
						}
					}
					
					abilityTooltip.SetTooltipText(parentTier);
					StartCoroutine(abilityTooltip.HeightCheck());
				}

				// A first point in an active ability auto-equips it into the first slot that is
				// null or an Ability_Null. If every slot is filled, the ability stays unequipped.
				if (ability.PointsInvested() == 1 && !ability.IsPassive)
				{
					int nullSlot=-1;
					for (int i=0;i<_character.Abilities.EquippedAbilities.Length;i++)
					{
						if (_character.Abilities.EquippedAbilities[i] == null || _character.Abilities.EquippedAbilities[i] is Ability_Null)
						{
							nullSlot=i;
							break;
						}
					}
					
					if (nullSlot >= 0)
						EquipAbility(ability, nullSlot);
				}
			}
			
			Refresh();
		}
	}
	public virtual void RefundPoint(Ability ability)
	{
		currentAbility=ability;
		
		// Only points recorded in _allocations this session can be returned, and not for an
		// ability that IsPrerequisite reports.
		if (!_character.Abilities.IsPrerequisite(ability) && _allocations.Remove(ability))
		{
			ability.RemovePoint();
			_character.Abilities.AdjustUnspentPoints(1);
			// Slots whose ability has dropped to zero points are emptied, so nothing without
			// points stays equipped.
			UnequipInvalidAbilities();
			
			if (abilityTooltip)
			{
				abilityTooltip.SetAbility(ability);
				
				GameObject parentTier = null;
				foreach (UIAbilityTree ui in AbilityTrees)
				{
					if (ui && ui.GetTree() == ability.GetTree())
					{
						parentTier = ui.GetTipLoc();
						break;
					}
				}
				
				abilityTooltip.SetTooltipText(parentTier);
				StartCoroutine(abilityTooltip.HeightCheck());
			}
			
			Refresh();
		}
	}
	public virtual void RefundAllPoints()
	{
		Ability ability = _allocations.Pop();
		MusicPlayer.GetInstance().PlayUiSound("event:/ui/hud_ability_reset");
		// Pops until the record yields null and gives back one point per recorded allocation; an
		// ability raised three times is popped three times.
		while (ability != null)
		{
			ability.RemovePoint(true);
			_character.Abilities.AdjustUnspentPoints(1);
			ability = _allocations.Pop();
		}
		
		UnequipInvalidAbilities();
		Refresh();
	}
	
	private void UnequipInvalidAbilities()
	{
		for (int i = 0; i < _character.Abilities.EquippedAbilities.Length; i++)
			if (_character.Abilities.EquippedAbilities[i] != null && _character.Abilities.EquippedAbilities[i].PointsInvested() <= 0)
				_character.Abilities.SetNull(i);
	}
	
	private void Clear()
	{
		if (dragContainer != null)
		{
			foreach (Transform child in dragContainer.transform)
				Destroy(child.gameObject);
		}
	}
	
	public override void OnDropAbility(Ability ability, ActiveAbilitySlotIcon slot)
	{
		int slotIndex = default(int);
		for (int i = 0; i < ActiveAbilitySlots.Length; i++)
		{
			if (ActiveAbilitySlots[i] == slot)
			{
				slotIndex = i;
				break;
			}
		}
		
		if (EquipAbility(ability, slotIndex))
			Refresh();
	}
	
	private bool EquipAbility(Ability ability, int slot)
	{
		// Out-of-range slots, null or Ability_Null abilities, abilities with no points, and
		// passives all return false, so no Refresh or sound follows.
		if (slot < 0 || slot >= _character.Abilities.EquippedAbilities.Length)
		{
			Debug.LogWarning("Attempted to equip ability in invalid slot!  Ability: " + ability + "  Slot: " + slot);
			return false;
		}
		
		if (ability == null || ability is Ability_Null)
		{
			Debug.LogWarning("Attempted to equip null ability!");
			return false;
		}
		
		if (ability.PointsInvested() <= 0)
		{
			Debug.Log("Attempted to equip ability without enough points invested!");
			return false;
		}
		
		if (ability.IsPassive)
			return false;
		
		int oldSlot = -1;
		for (int i = 0; i < _character.Abilities.EquippedAbilities.Length; i++)
		{
			if (ability == _character.Abilities.EquippedAbilities[i])
			{
				oldSlot = i;
				break;
			}
		}
		
		// An already equipped ability swaps with the target. With slots [A,B,C], equipping C into
		// slot 0 moves A to slot 2, giving [C,B,A].
		if (oldSlot >= 0)
		{
			Ability temp = _character.Abilities.EquippedAbilities[slot];
			_character.Abilities.EquippedAbilities[oldSlot] = temp;
		}
		
		_character.Abilities.EquippedAbilities[slot] = ability;
		MusicPlayer.GetInstance().PlayUiSound("event:/ui/hud_ability_activate");
		
		return true;
	}
}
