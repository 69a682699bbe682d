// The hub's character abilities menu (equipped-ability slots, the ability trees, the ability tooltip its tree icons show) and the shared simple tooltip its slots and trees show, with the three ability trees each class's heroes get (AbilityContent: the class's own abilities); made of the game's own classes, art blank.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static GameObjects;

public static class TooltipContent
{
	// Made once a process, as assets on disk are: three trees per class (AbilityContent).
	static readonly System.Collections.Generic.Dictionary<CharacterClass.ClassName, AbilityTree[]> s_trees = new System.Collections.Generic.Dictionary<CharacterClass.ClassName, AbilityTree[]>();
	// The icon that follows the pointer while an ability is dragged.
	static UIAbility s_dragPrefab;

	// Each hero class's three ability trees.
	public static void Register()
	{
		foreach (CharacterClass c in Resources.LoadAll<CharacterClass>("CharacterClasses"))
		{
			AbilityTree[] trees;
			if (!s_trees.TryGetValue(c.InternalName, out trees)) s_trees[c.InternalName] = trees = AbilityContent.Trees(c);
			c.AbilityTreePrefabs = trees;
		}
		AbilityContent.Register();
	}

	// The most abilities any class's tree holds: each tree of the menu has an icon for each.
	static int MostAbilitiesInATree()
	{
		int most = 0;
		foreach (AbilityTree[] trees in s_trees.Values)
			foreach (AbilityTree tree in trees)
				if (tree) most = Math.Max(most, tree.GetAllAbilities().Count);
		return most;
	}

	// The abilities menu beside the hub's character selector (which refreshes it on a change of
	// character) with its ability tooltip, the button that opens both, and the simple tooltip on the canvas.
	public static void AddToHub(HubControl hub, GameObject canvas)
	{
		GameObject menus = canvas.transform.Find("CharacterMenus").gameObject;
		Menu_CharacterSelector selector = menus.transform.Find("CharacterSelector").GetComponent<Menu_CharacterSelector>();
		Menu_CharacterAbilities menu = Child(menus, "Menu_CharacterAbilities", false).AddComponent<Menu_CharacterAbilities>();
		menu.CharacterSelector = selector;
		menu.hub = hub;
		selector.abilityPanel = menu;
		menu.abilityTooltip = AbilityTooltip(menu.gameObject);

		// The equipped-ability slots: each shows its ability and takes drops for this menu.
		for (int i = 0; i < menu.ActiveAbilitySlots.Length; i++)
		{
			ActiveAbilitySlotIcon slot = Child(menu.gameObject, "AbilitySlot" + i, true).AddComponent<ActiveAbilitySlotIcon>();
			slot.CharacterAbilitiesMenu = menu;
			slot.AbilityUI = AbilityBox(slot.gameObject, menu);
			Placeholders.Fill(slot, 1, "DeckMenu", "DeckHotswap", "simpleTooltipOverride");
			Wiring.On(slot, EventTriggerType.Drop, slot.AcceptDroppedAbility);
			// Pointed at, it shows its ability's tip; pointed away from, no longer.
			Wiring.On(slot, EventTriggerType.PointerEnter, slot.Button_Over);
			Wiring.On(slot, EventTriggerType.PointerExit, slot.Button_Out);
			menu.ActiveAbilitySlots[i] = slot;
		}

		// The trees, an ability icon for each ability a tree can hold, dragged under the menu's drag container; without a tip panel of its own a
		// tree shows the simple tooltip.
		menu.dragContainer = Child(menu.gameObject, "dragContainer", true);
		for (int i = 0; i < menu.AbilityTrees.Length; i++)
		{
			UIAbilityTree tree = Child(menu.gameObject, "AbilityTree" + i, true).AddComponent<UIAbilityTree>();
			tree.AbilityMenu = menu;
			tree.dragContainer = menu.dragContainer;
			tree.AbilityIcons = new AbilityTreeIcon[MostAbilitiesInATree()];
			for (int j = 0; j < tree.AbilityIcons.Length; j++) tree.AbilityIcons[j] = TreeIcon(tree, menu, j);
			Placeholders.Fill(tree, 1, "tipObject", "tipText", "tipTextTitle");
			Wiring.On(tree, EventTriggerType.PointerEnter, tree.ShowTip);
			Wiring.On(tree, EventTriggerType.PointerExit, tree.HideTip);
			menu.AbilityTrees[i] = tree;
		}
		Placeholders.Fill(menu, 1, "CharacterPanel", "abilityTooltip");

		Button abilitiesButton = Child(menus, "abilitiesButton", true).AddComponent<Button>();
		abilitiesButton.onClick.AddListener(() => { selector.Show(); menu.Show(); });

		// The simple tooltip: a title and a line of text on a panel that starts hidden.
		SimpleTooltip tip = Child(canvas, "SimpleTooltip", true).AddComponent<SimpleTooltip>();
		tip.panel = Child(tip.gameObject, "panel", true);
		tip.titleText = Child(tip.panel, "titleText", true).AddComponent<Text>();
		tip.bodyText = Child(tip.panel, "bodyText", true).AddComponent<Text>();
	}

	// A tree's ability icon; its box hands the ability to the icon's drag, which the tree lets drag once learnt.
	static AbilityTreeIcon TreeIcon(UIAbilityTree tree, Menu_CharacterAbilities menu, int i)
	{
		AbilityTreeIcon icon = Child(tree.gameObject, "AbilityIcon" + i, true).AddComponent<AbilityTreeIcon>();
		icon.AbilityUI = AbilityBox(icon.gameObject, menu);
		icon.AbilityUI.dragIcon = icon.gameObject.AddComponent<UIAbilityDraggable>();
		icon.AbilityUI.dragIcon.DraggablePrefab = s_dragPrefab ?? (s_dragPrefab = EngineHost.NewPrefab("UIAbility_Drag").AddComponent<UIAbility>());
		Placeholders.Fill(icon, 1);
		// Pointed at, it shows its ability's tooltip; pointed away from, no longer.
		Wiring.On(icon, EventTriggerType.PointerEnter, icon.AbilityUI.makeTooltip);
		Wiring.On(icon, EventTriggerType.PointerExit, icon.AbilityUI.hideTooltip);
		return icon;
	}

	// The abilities menu's ability tooltip: its content, hidden until an ability is pointed at, holds what the ability's
	// menu text fills (icon, name, rank under a badge, cooldown, time-unit cost, damage, element, conditions, passive
	// mark, text) and the add-point prompt.
	static UIAbilityMenu_Tooltip AbilityTooltip(GameObject parent)
	{
		UIAbilityMenu_Tooltip tip = Child(parent, "abilityTooltip", true).AddComponent<UIAbilityMenu_Tooltip>();
		GameObject content = tip.tooltipContent = Child(tip.gameObject, "tooltipContent", false);
		Func<string, Text> text = name => Child(content, name, true).AddComponent<Text>();
		tip.IconImage = Child(content, "IconImage", true).AddComponent<Image>();
		tip.NameText = text("NameText");
		tip.LevelText = Child(Child(content, "LevelBadge", true), "LevelText", true).AddComponent<Text>();
		tip.CoolText = text("CoolText");
		tip.TuText = text("TuText");
		tip.DamageText = text("DamageText");
		tip.elementText = text("elementText");
		tip.ReqText = text("ReqText");
		tip.activeText = text("activeText");
		tip.DescText = text("DescText");
		tip.addPointPrompt = Child(content, "addPointPrompt", false);
		return tip;
	}

	// An ability's box: its icon, name and level (the level under a badge).
	static UIAbility AbilityBox(GameObject parent, Menu_CharacterAbilities menu)
	{
		UIAbility box = Child(parent, "Ability", true).AddComponent<UIAbility>();
		box.dammitRocky = menu;
		box.abilityTooltip = menu.abilityTooltip;
		box.IconImage = Child(box.gameObject, "IconImage", true).AddComponent<Image>();
		box.NameText = Child(box.gameObject, "NameText", true).AddComponent<Text>();
		box.LevelText = Child(Child(box.gameObject, "LevelBadge", true), "LevelText", true).AddComponent<Text>();
		return box;
	}
}
