/*
 * Decides whether a mission fits this customizer and, if so, rewrites it. IsValidFor filters by
 * assigning faction, primary objective type and subtype, and target faction or map theme.
 * ApplyObjectiveCustomization then seeds Unity's random generator, runs every
 * ObjectiveCustomization component on the same GameObject, and applies one randomly chosen
 * description through MissionTextFormatter.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ObjectiveCustomizer : MonoBehaviour
{
		public string title;
		public List<Faction> factions;
		public MissionObjective.PrimaryObjectiveType objective;

		public string hackingSub;

		public List<Faction> targetFactions;
		public List<MapTheme> mapThemes;

		public List<TextAsset> descriptions;

		/// <summary>
		/// Caches a successful check of the descriptions so MissionTextFormatter.Validate runs only
		/// on the first IsValidFor call that reaches it; a failure leaves it false and the check
		/// repeats next time.
		/// </summary>
		bool dValidate = false;

		public ObjectiveCustomizer()
		{
				factions = new List<Faction>();
				hackingSub = string.Empty;
				targetFactions = new List<Faction>();
				mapThemes = new List<MapTheme>();
				descriptions = new List<TextAsset>();
		}

    private MissionTextFormatter mtf;
    Mission mission;

		public virtual bool IsValidFor(Mission mi, float seed)
		{
				mission = mi;
				MissionObjective mObj = mi.PrimaryObjective;

				if(descriptions.Count == 0)
				{
						Debug.LogError(gameObject + " has a descriptions count of 0 - get some TextAssets in there!");
						return false;
				}

        if (!mtf)
            mtf = MissionTextFormatter.GetInstance();

				if(!dValidate)
				{
						foreach(TextAsset desc in descriptions)
						{
								if(!desc)
								{
										Debug.LogError(gameObject + " has a null entry on the descriptions list ");
										return false;
								}

                if(!mtf.Validate(desc))
                {
                    Debug.LogError(gameObject + " failed validation on " + desc);
                    return false;
                }
						}
						dValidate = true;
				}

		    bool allClear = false;

		    foreach (Faction assigner in factions)
		    {
				    if (assigner == mi.AssigningFaction)
				    {
						    allClear = true;
						    break;
				    }

		    }

		    // An empty factions list accepts any assigning faction.
		    if (factions.Count == 0)
				    allClear = true;

		    if (!allClear)
				    return false;

				if (mObj.GetObjectiveType() != objective)
					return false;

				if(mObj.GetObjectiveType() == MissionObjective.PrimaryObjectiveType.HackingOnly)
				{
						// For hacking-only objectives the subtype string must equal hackingSub
						// exactly; the default empty string only matches an empty subtype.
						if (mObj.ObjectiveSubtype != hackingSub)
							return false;
				}

				//Start with false, set to true if one matches

				bool factionMatch = false;

				if (targetFactions.Count > 0 && mapThemes.Count == 0)
				{
						foreach(Faction targ in targetFactions)
						{
								if(targ == mission.TargetFaction)
								{
										factionMatch = true;
										break;
								}
						}
				}

				if (targetFactions.Count == 0 && mapThemes.Count > 0)
				{
						foreach (MapTheme theme in mapThemes)
						{
								if (theme == mission.MapPrefab.Theme)
								{
										factionMatch = true;
										break;
								}
						}
				}

				// With both lists set, the target faction and the map theme must each appear in
				// their list; the inner break leaves only the theme loop, which does not change
				// the result.
				if (targetFactions.Count > 0 && mapThemes.Count > 0)
				{
						foreach (Faction targ in targetFactions)
						{
								if (targ == mission.TargetFaction)
								{
										foreach (MapTheme theme in mapThemes)
										{
												if (theme == mission.MapPrefab.Theme)
												{
														factionMatch = true;
														break;
												}
										}
								}
						}
				}

				//Doesn't seem to have factions or maps defined
				if (targetFactions.Count == 0 && mapThemes.Count == 0)
						factionMatch = true;

				return factionMatch;
				
		}

		public virtual void ApplyObjectiveCustomization(Mission mi, float seed)
		{
        if (!mtf)
            mtf = MissionTextFormatter.GetInstance();

        Random rando = new Random();
        // The float seed is truncated, so 12.9 and 12.2 both seed with 12; each customization
        // component reseeds with the same value, so the description pick below depends on the
        // draws those components made after their reseeds.
        UnityEngine.Random.seed = (int)seed;
		mission = mi;

		mission.ObjectiveCustomizationSeed = seed;
		mission.ObjectiveCustomizationTitle = title;

		ObjectiveCustomization[] Customizations = gameObject.GetComponents<ObjectiveCustomization>();
		foreach(ObjectiveCustomization OC in Customizations)
		{
			if(OC)
				OC.Apply(mission, seed);
		}

		// Relies on descriptions being non-empty, which IsValidFor checks.
		TextAsset desc = descriptions[UnityEngine.Random.Range(0, descriptions.Count)];

		if(mtf.SafetyCheck(desc, mission, seed))
        mtf.Apply(desc, mission, seed);
    else
    {
        Debug.LogError(desc + " failed SafetyCheck() on " + mission + " - no changes applied");
    }

    }

}
