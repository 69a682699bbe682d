/*
 * Stores a quest phrase, defaulting to the text "null", and returns it from SM_QueryQuestPhrase.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestClass : MonoBehaviour
{
	public string questPhrase;

	public QuestClass()
	{
		questPhrase = "null";
	}

	public virtual string SM_QueryQuestPhrase()
	{
		return questPhrase;
	}

	public virtual void Main()
	{
	}
}
