// Mail across a mission: the faction's notice is kept through the job, and the job's mail brings credits and an item that are taken.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MailTests : GameTest
{
	[Fact]
	public void TheFactionsMailSurvivesAMissionAndTheJobsAttachmentIsTaken()
	{
		StartTitle();
		NewGameToHub();
		Assert.Equal("Syndicate Notice", Assert.Single(MailSystem.GetInstance().MailItems).subject);
		StartFirstMission();

		// The job done (past the credit cache, the terminal's download) and back to the hub by the exit door.
		Assert.Equal("", Run("key D", "wait 3", "send EventPopup SM_Choice 1", "wait 1", "key D", "wait 3", "send EventPopup SM_Choice 1", "wait 1",
			"key A", "wait 3", "key A", "wait 3",
			"send " + DebriefContent.ExitDoorName + " OnMouseDown", "send " + DebriefContent.ExitDoorName + " OnMouseUpAsButton", "wait 1",
			"send EventPopup SM_Choice 1", "wait 5", "send Menu_Debrief clickUpdate", "wait 1"));
		Assert.Equal(Scenes.Hub, SceneManager.GetActiveScene().name);
		MailSystem mail = MailSystem.GetInstance();
		Assert.Equal(new[] { "Syndicate Notice", HubMenus.JobMailSubject }, mail.MailItems.ConvertAll(m => m.subject));

		// The job's mail opened, its credits and its stim taken: the mail is gone, the notice stays.
		PlayerInfo info = Game.GetPlayerInfo();
		int credits = info.Inventory.GetCredits();
		Assert.Equal("", Run("send MailSystem Button_OpenMailbox", "send MailItem_Station Button_Pressed"));
		Assert.Contains("Collect " + HubMenus.JobMailCredits + " Credits", Run("screen"));
		Assert.Equal("", Run("send MailSystem Button_TakeItems", "wait 1"));
		Assert.Equal(credits + HubMenus.JobMailCredits, info.Inventory.GetCredits());
		Assert.Contains(info.Inventory.GetItems(), i => i.BaseName == "Stim");
		Assert.Equal("Syndicate Notice", Assert.Single(mail.MailItems, m => m).subject);
		NoProblems();
	}
}
