using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Typewriter for a Text: when enabled it types the text it holds one character every
/// letterDelay seconds; DoHackingTyper types a given string the same way. Stop halts the typing
/// where it is, Clear halts it and empties the text.
/// </summary>
[Serializable]
public class AutoTyper : MonoBehaviour
{
	public Text text;
	public string message = string.Empty;
	public float letterDelay = 0.02f;
	public bool typeOnEnable = true;
	private int run;

	public virtual void OnEnable()
	{
		if (!text)
			text = GetComponent<Text>();
		if (!typeOnEnable || !text)
			return;
		if (message == string.Empty)
			message = text.text;
		StartCoroutine(Type(message));
	}

	public virtual IEnumerator DoHackingTyper(string s)
	{
		if (!text)
			text = GetComponent<Text>();
		return Type(s);
	}

	private IEnumerator Type(string s)
	{
		int myRun = ++run;
		if (!text || s == null)
			yield break;
		text.text = string.Empty;
		for (int i = 1; i <= s.Length; i++)
		{
			if (myRun != run || !this)
				yield break;
			text.text = s.Substring(0, i);
			yield return new WaitForSeconds(letterDelay);
		}
	}

	public virtual void Stop()
	{
		run++;
	}

	public virtual void Clear()
	{
		run++;
		if (text) text.text = string.Empty;
	}
}
