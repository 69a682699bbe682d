// What the scenes hold inside the panels the code shows and hides: the texts, buttons, images and lists the code fills
// while it shows a panel go in it (Placeholders.Fill makes them beside it), so hiding the panel takes them with it.
using UnityEngine;
using Object = UnityEngine.Object;

public static class Panels
{
	// The parts (objects, or the objects of components) moved into the panel.
	public static void Inside(GameObject panel, params Object[] parts)
	{
		foreach (Object part in parts)
			(part is GameObject go ? go.transform : ((Component)part).transform).SetParent(panel.transform, false);
	}

	// The new-game screen: its texts and controls (the recruit screen's, the difficulty's and ironmode's, the class
	// preview) in its panel; the backstory's name, figure, cards and buttons in the create panel.
	public static void Nest(Menu_NewGame menu)
	{
		Inside(menu.panel, menu.recruitButton, menu.recruitCostText, menu.recruitButtonText, menu.classTitle, menu.recruitImageMale,
			menu.recruitImageFemale, menu.recruitClassText, menu.recruitDescText, menu.skillDescText, menu.maleToggle, menu.femaleToggle,
			menu.nameInputPanel, menu.none, menu.inputs, menu.portraits, menu.anim, menu.abilityMenu, menu.previewButton, menu.permadeathToggle,
			menu.ironmodeToggle, menu.ironmodeWarning, menu.difficultySlider, menu.difficultyText, menu.classPanel, menu.classPanelCG, menu.alphaDown);
		Inside(menu.createPanel, menu.createNameText, menu.createImage, menu.createButton, menu.createBtnText, menu.phaseText, menu.classOrigin_A,
			menu.classOrigin_B, menu.classOrigin_C, menu.optionImage_A, menu.optionImage_B, menu.optionImage_C, menu.summaryBg, menu.BackBtn);
	}

	// The message shown for a while: its text.
	public static void Nest(PopupMessage popup)
	{
		Inside(popup.Message, popup.MessageText);
	}

	// The mailbox (its list, or the empty notice) and the mail being read (sender, message, the collect and take
	// buttons, the attachments, the credits just collected), both in the mail's content.
	public static void Nest(MailSystem mail)
	{
		Inside(mail.MailBoxObjects, mail.mailboxContent, mail.mailIsEmpty);
		Inside(mail.button_takeCredits.gameObject, mail.button_takeCreditsText);
		Inside(mail.gotCreds.gameObject, mail.gotCredsAmount);
		Inside(mail.sendImage_frame, mail.senderImage);
		Inside(mail.MailItemObjects, mail.message, mail.button_takeCredits, mail.button_takeAll, mail.button_delete, mail.itemContainer,
			mail.gotCreds, mail.sendImage_frame);
		Inside(mail.MailContent, mail.MailBoxObjects, mail.MailItemObjects);
	}

	// The event popup's objective, hacking readout and deck stats, faction display, input field and comm image.
	public static void Nest(EventPopup popup)
	{
		Inside(popup.objective_container, popup.objective_title, popup.objective_body, popup.objective_image);
		Inside(popup.hackObject, popup.hackBase, popup.hackIcon, popup.hackText, popup.hackParticle);
		Inside(popup.hackingStatsContainer, popup.hackName, popup.hackHP_bar, popup.hackHP_critical, popup.hackHP_text, popup.hackMP_bar,
			popup.hackMP_critical, popup.hackMP_text);
		Inside(popup.faction_display, popup.faction_title, popup.faction_text, popup.faction_grid);
		Inside(popup.input.gameObject, popup.inputPlaceholder);
		Inside(popup.inputUi, popup.input);
		Inside(popup.com, popup.image_com);
	}

	// The hack view's objective, the jack-out warning's copy of it and the node interaction's glow.
	public static void Nest(HackingControl hc)
	{
		Inside(hc.objective_container, hc.objective_title, hc.objective_body, hc.objective_image);
		Inside(hc.jackoutWarning, hc.objective_title_jack, hc.objective_body_jack);
		Inside(hc.interaction, hc.interactionGlowverlay);
	}

	// The fight's cutscene card and its message box.
	public static void Nest(CombatManager combat)
	{
		Inside(combat.protoCine.gameObject, combat.protoCineImage, combat.protoText);
		Inside(combat.mobTooltip, combat.mobTooltipText);
	}

	// A party member's tab: the barrier's count and animation, in and out of a hack.
	public static void Nest(CharacterTab tab)
	{
		Inside(tab.barrier, tab.barrierText, tab.barrierAnim);
		Inside(tab.barrierHack, tab.barrierTextHack, tab.barrierAnimHack);
	}

	// The tooltip an ability fills in a fight: the cost in credits.
	public static void Nest(FloatingTooltipController tooltip)
	{
		Inside(tooltip.smug_cost, tooltip.smug_text);
	}

	// The info log's codex entry (its texts, picture, page buttons and progress) and the faction details' two tabs.
	public static void Nest(Menu_InfoLog log)
	{
		Inside(log.loreInteface, log.loreTitle, log.loreDescription, log.lorePic, log.loreNext, log.lorePrev, log.progressText);
		FactionDetails details = log.factionDetails;
		Inside(details.infoTab_content, details.info_name, details.info_description, details.info_rewarddescriptiontitle, details.info_rewarddescription);
		Inside(details.ceoTab_content, details.ceo_bio, details.ceo_image);
	}

	// A faction's standing: the favor bar and count.
	public static void Nest(UIFactionReputation rep)
	{
		Inside(rep.favorObject, rep.slider_favor, rep.favorText);
	}

	// The character overview: the ailments' details, the image panel (paths, portraits, rename), the dismissal's question.
	public static void Nest(Menu_CharacterOverview overview)
	{
		Inside(overview.syndromePanel, overview.syndromeText);
		Inside(overview.renameInput.gameObject, overview.renamePlaceholder);
		Inside(overview.imagePanel, overview.imagePathText, overview.img_failText, overview.img_characterInput, overview.img_characterImg,
			overview.img_eventInput, overview.img_eventImg, overview.img_combatInput, overview.img_combatImg, overview.renameInput);
		Inside(overview.fireCharacterPanel, overview.fireCharacterText);
		foreach (UIFactionReputation rep in new[] { overview.UFPReputation, overview.OtherReputation, overview.AnarchistsReputation }) Nest(rep);
	}

	public static void Nest(Menu_CharacterInventory loadout)
	{
		Inside(loadout.syndromePanel, loadout.syndromeText);
	}

	// The item up for auction: its title, rating, the no-offers notice and the cancel.
	public static void Nest(Menu_Auction auction)
	{
		Inside(auction.auction_object, auction.auction_title, auction.auction_rating, auction.noOffers, auction.auction_cancel);
	}

	// The debrief's cure-all and deck repair costs.
	public static void Nest(Menu_Debrief debrief)
	{
		Inside(debrief.cureAllObj, debrief.cureAllText);
		Inside(debrief.hackRepairObj, debrief.hackRepairText);
	}

	// The party select's deck readout for a hack job (name, cores, health, its warning, the repair cost).
	public static void Nest(UI_PartySelect select)
	{
		Inside(select.hackRepairObj, select.hackRepairText);
		Inside(select.deckText, select.deckNameText, select.coreTitle, select.deckHp, select.deckWarning, select.deckOk, select.hackRepairObj);
	}

	// The job description's skip-turn part: the credits, the upkeep and whether it can be paid.
	public static void Nest(UI_MissionDesc desc)
	{
		Inside(desc.skipTurn, desc.playerCreds, desc.upkeepCost, desc.cannotPay, desc.skipTurnBtn);
	}

	// The title's message of the day (its link's text in the link) and the autosave warning with its proceed buttons.
	public static void Nest(MainScreen main)
	{
		Inside(main.url.gameObject, main.REMOTE_MOTD_url_text);
		Inside(main.MOTD_container, main.MOTD_title_text, main.REMOTE_MOTD_message_text, main.url);
		Inside(main.autosaveWarning, main.warningText, main.proceedLoadBtn, main.proceedNewGameBtn);
	}

	// The hub's unavailable notice.
	public static void Nest(HubControl hub)
	{
		Inside(hub.unavailableCam, hub.unavailableTitle, hub.unavailableReason);
	}

	// An item tooltip's content: every line it shows.
	public static void Nest(UIItem_Tooltip tooltip)
	{
		Inside(tooltip.SellValueIcon, tooltip.SellValueImage);
		Inside(tooltip.tooltipContent, tooltip.IconImage, tooltip.NameText, tooltip.TypeText, tooltip.ReqLevel, tooltip.PrimaryStatText, tooltip.SubStatText,
			tooltip.DescriptionText, tooltip.UpgradeHeaderText, tooltip.UpgradeDetailsText, tooltip.SellValueText, tooltip.SellValueAmount, tooltip.SellValueIcon,
			tooltip.FlavorText, tooltip.currentlyEquipped, tooltip.SpacerMiddle, tooltip.RightMousePrompt, tooltip.replace_header, tooltip.replace_content);
	}

	// The upgrade panel's five upgrades (each its status, title and description) and the not-enough-credits notice.
	public static void Nest(UIUpgradeSlot slot)
	{
		Inside(slot.upgrade_0, slot.upgrade_0_status, slot.upgrade_0_title, slot.upgrade_0_decription);
		Inside(slot.upgrade_1, slot.upgrade_1_status, slot.upgrade_1_title, slot.upgrade_1_decription);
		Inside(slot.upgrade_2, slot.upgrade_2_status, slot.upgrade_2_title, slot.upgrade_2_decription);
		Inside(slot.upgrade_3, slot.upgrade_3_status, slot.upgrade_3_title, slot.upgrade_3_decription);
		Inside(slot.upgrade_4, slot.upgrade_4_status, slot.upgrade_4_title, slot.upgrade_4_decription);
		Inside(slot.noCred, slot.noCredText);
	}

	// The save menu's new-save, delete and overwrite panels: their save's details.
	public static void Nest(Menu_SaveLoad menu)
	{
		Inside(menu.newSavePanel, menu.infoText);
		Inside(menu.DeleteSavePanel, menu.DeleteInfo);
		Inside(menu.OverwriteSavePanel, menu.OverwriteInfo);
	}

	// The new resolution's confirmation: its countdown.
	public static void Nest(UI_Options_Graphics graphics)
	{
		Inside(graphics.confirmPanel, graphics.confirmTimerText);
	}

	// The unspent points notice: its text.
	public static void Nest(TpNotifier notifier)
	{
		Inside(notifier.context, notifier.contextText);
	}

	// The shout-out box (its animated panel): the line, the speaker's picture in its mask, the click prompt.
	public static void Nest(ShoutOut shout)
	{
		Inside(shout.mask, shout.Image);
		Inside(shout.anim.gameObject, shout.Text, shout.mask, shout.Click);
	}
}
