// The hub's further menus and what they need (mail a job sends with credits and an item), made of the game's own classes; art stays blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GameObjects;

public static class HubMenus
{
	// The job's mail: the client's thanks, with credits and a stim attached, sent when the data is downloaded.
	public const string JobMailSubject = "Job Bonus";
	public const int JobMailCredits = 200;

	public static void AddJobMail(GameObject option)
	{
		EventEffect_CreateMail mail = option.AddComponent<EventEffect_CreateMail>();
		mail.items.Add(HubContent.Stim);
		mail.credits = JobMailCredits;
		mail.message = "Nice work, {nameHero}. A little extra for you.";
		mail.senderName = "Station";
		mail.subject = JobMailSubject;
		mail.preserveOnFail = true;
	}
}
