/*
 * Gates an event option on tags of the current map. Validate passes when the map holds key, or, if
 * mapHasKeys has entries, any one of them. A pass switches enableIfNull off and turns off every
 * option in ifValidated_turnOff, while a failure switches enableIfNull on.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EventOption_MapTag : EventOption_Default
{
    /// <summary>
    /// Checked only when mapHasKeys is empty; a non-empty array replaces it.
    /// </summary>
    public string key;
    public string[] mapHasKeys;
    public EventOption enableIfNull;
    public EventOption disableIfNoMap;
    public List<EventOption> ifValidated_turnOff;
    
    public EventOption_MapTag()
    {
        key = string.Empty;
        ifValidated_turnOff = new List<EventOption>();
    }

    public override bool Validate()
    {
        // Either key or mapHasKeys must be set. Otherwise validation fails with a logged error and
        // no linked option is touched.
        if (key == string.Empty && mapHasKeys.Length == 0)
        {
            Debug.LogError(this + " on " + gameObject + " has no key defined", gameObject);
            return false;
        }

        Map map = Game.GetMap();
        
        // Both the single-key path and the array path guard against a missing map.
        if (mapHasKeys.Length == 0) //if we're only checking key and no array
        {
            if (map)
            {
                if (!map.HasTag(key))
                {
                    if (disableIfNoMap) disableIfNoMap.SetIsActive(false);
                    if (enableIfNull) enableIfNull.SetIsActive(true);

                    return false; //means no valid key? happens.
                }
            }
            else
            {
                if (disableIfNoMap) disableIfNoMap.SetIsActive(false);
                if (enableIfNull) enableIfNull.SetIsActive(true);

                return false;
            }
        }
        else
        {
            bool hasKeyValue = false;
            foreach (string arrayKey in mapHasKeys)
            {
                // Null or empty entries are skipped. Example: {"", X} passes only if the map has
                // tag X.
                if (!String.IsNullOrEmpty(arrayKey))
                {
                    if (map && map.HasTag(arrayKey))
                    {
                        hasKeyValue = true;
                        break;
                    }
                }
            }

            // Unlike the single-key path, a failure here leaves disableIfNoMap unchanged.
            if (!hasKeyValue) //didn't have this 
            {
                if (enableIfNull) enableIfNull.SetIsActive(true);

                return false;
            }
        }

        if (enableIfNull) enableIfNull.SetIsActive(false);
        if (ifValidated_turnOff.Count > 0)
        {
            foreach (EventOption option in ifValidated_turnOff)
            {
                if (option)
                {
                    option.SetIsActive(false);
                }
            }
        }
        
        return true;
    }
}
