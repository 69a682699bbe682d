/*
 * Shows the banner text when a battle starts. The setters store a one-shot special message, and
 * StartIntro shows it, or "ENGAGED" when it is empty, then activates the parent object.
 * IntroComplete and OnDisable clear the message again.
 */
using System;

[Serializable]
public class BattleIntro : UnityEngine.MonoBehaviour
{
	public UnityEngine.UI.Text introText;
	private string introText_special;
	private string introText_default;

	public BattleIntro()
	{
		introText_special = string.Empty;
		introText_default = "ENGAGED";
	}

	public virtual void SetIntroText(string text)
	{
		introText_special = text;
	}

	public virtual void OnDisable()
	{
		introText_special = string.Empty;
		introText.text = introText_default;
	}

	public virtual void IntroComplete()
	{
		introText_special = string.Empty;
		gameObject.transform.parent.gameObject.SetActive(false);
	}

	public virtual void StartIntro()
	{
		// An empty special text falls back to the default, so Message with an empty string acts
		// like no setter at all.
		if (introText_special != string.Empty)
		{
			introText.text = introText_special;
		}
		else
		{
			introText.text = introText_default;
		}

		gameObject.transform.parent.gameObject.SetActive(true);
	}

	public virtual void Ambush()
	{
		introText_special = "AMBUSH!";
	}

	public virtual void Flanking()
	{
		introText_special = "FLANKED";
	}

	public virtual void BossFight()
	{
		introText_special = "BOSS FIGHT";
	}

	public virtual void Message(string message)
	{
		introText_special = message;
	}

	public virtual void Main()
	{
	}
}
