/*
 * Serializable store of story progress: a completed-mission count, mission name lists, arc titles
 * by state, progress titles and results, and story flags kept as separate key and value lists.
 */
using System;
using System.Collections.Generic;

[Serializable]
class StoryProgressionData {
	public int MissionsComplete;
	public List<string> AvailableMissionNames;
	public List<string> CompletedMissionNames;
	public List<string> InProgressStoryArcs;
	public List<string> CompletedStoryArcs;
	public List<string> ProgressTitles;
	public List<int[]> ProgressResults;
	public List<string> StoryFlags_Keys;
	public List<int> StoryFlags_Values;
}
