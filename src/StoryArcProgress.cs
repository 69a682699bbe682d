/*
 * Serializable pairing of a story arc title with an integer choices array.
 */
using System;

[Serializable]
public class StoryArcProgress {
	public string StoryArcTitle;
	public int[] Choices;
}
