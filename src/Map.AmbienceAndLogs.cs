/*
 * Sets the scene's skybox, ambient light and fog from this map's settings, and records clicked or
 * triggered objects by name and world position into the map's log lists. Two coroutines change the
 * map at run time. VoidReality_CO moves the player between two stacked node layers and swaps which
 * room is enabled. UnionRagnarokGearCheck puts one random RagnarokItems prefab on a free item
 * locator and destroys that locator. Random picks follow a call to Map.UseMapSeed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityScript.Lang;

public partial class Map : MonoBehaviour
{
    /// <summary>
    /// Returns the same mapColor that envSettings writes into RenderSettings.ambientLight.
    /// </summary>
    public virtual Color GetMapAmbientColor()
    {
        return mapColor;
    }
    
    /// <summary>
    /// If there is no skybox override and no Game instance, the current skybox is left as it is.
    /// </summary>
    void envSettings()
    {
        if (skyboxOverride)   // If this map has an overridden skybox, set it now
            RenderSettings.skybox = skyboxOverride;
        else if (Game.GetInstance()) // Otherwise the map's skybox is the game's default skybox
            RenderSettings.skybox = Game.GetInstance().GetDefaultSkybox();
        // The order matters: ambientLight may be replaced below by a scaled copy of mapColor, and
        // the gamma preference is added to the intensity already set, so it acts as an offset
        // rather than a replacement.
        RenderSettings.ambientLight = mapColor;
        RenderSettings.ambientIntensity = mapAmbientLightIntensity;
        if (Game.UnityFuckedAmbientIntensity) // This was required to get the proper intensity.  Weird.
            RenderSettings.ambientLight = Game.MultiplyFuckedAmbientIntensityByThis * mapColor;
        if (PlayerPrefs.HasKey("PREF_gamma")) // Apply the gamma offset derived from the options
            RenderSettings.ambientIntensity += PlayerPrefs.GetFloat("PREF_gamma");
    }
    
    /// <summary>
    /// The fog fields are written to g only when useFog is set. The return value tells the caller
    /// whether they were applied.
    /// </summary>
    public virtual bool SetFog(GlobalFog g)
    {
        if (useFog)
        {
            g.globalFogColor = fogColor;
            g.globalDensity = fogDensity;
            g.startDistance = fogStart;
        }
        return useFog;
    }
    
    /// <summary>
    /// Each call appends a new entry, so repeated triggers give duplicate records. The name is the
    /// GameObject name plus "_" and the component's string form.
    /// </summary>
    public virtual void LogEventEffectTrigger(EventEffect t)
    {
        EventEffectData e = new EventEffectData();
        e.objectName = t.gameObject.name + "_" + t;
        e.x = t.gameObject.transform.position.x;
        e.y = t.gameObject.transform.position.y;
		e.z = t.gameObject.transform.position.z;
        loggedTriggers.Add(e);
    }
    
    /// <summary>
    /// Same record as LogOnMouseUpAsButton_DestroyObjects and LogOnMouseUpAsButton_SendMessage, but
    /// it goes to loggedButtons.
    /// </summary>
    public virtual void LogOnMouseDownSendMessage(OnMouseDownSendMessage t)
    {
        LoggedObject e = new LoggedObject();
        e.objectName = t.gameObject.name;
        e.x = t.gameObject.transform.position.x;
        e.y = t.gameObject.transform.position.y;
		e.z = t.gameObject.transform.position.z;
        loggedButtons.Add(e);
    }

    /// <summary>
    /// Stores the name and world position in loggedButtonDestroys.
    /// </summary>
    public virtual void LogOnMouseUpAsButton_DestroyObjects(OnMouseUpAsButton_DestroyObjects t)
    {
        LoggedObject e = new LoggedObject();
        e.objectName = t.gameObject.name;
        e.x = t.gameObject.transform.position.x;
        e.y = t.gameObject.transform.position.y;
		e.z = t.gameObject.transform.position.z;
        loggedButtonDestroys.Add(e);
    }
    
    /// <summary>
    /// Stores the name and world position in loggedButtonsAlso.
    /// </summary>
    public virtual void LogOnMouseUpAsButton_SendMessage(OnMouseUpAsButton_SendMessage t)
    {
        LoggedObject e = new LoggedObject();
        e.objectName = t.gameObject.name;
        e.x = t.gameObject.transform.position.x;
        e.y = t.gameObject.transform.position.y;
        e.z = t.gameObject.transform.position.z;
        loggedButtonsAlso.Add(e);
    }   

    /// <summary>
    /// A serializable pair that maps one MapTheme to another.
    /// </summary>
    [System.Serializable]
    public class MapThemeOverride
    {
        public MapTheme change; // The theme we're looking to change
        public MapTheme to; // The theme we're changing it to
    }
    
    /// <summary>
    /// Before any move, each living party member gets VOID_CORRUPTION at level 1 and the map
    /// ambient sound stops. Both happen even when no target node is found.
    /// </summary>
    IEnumerator VoidReality_CO()
    {
        // Flipping upside down 
        if (!pc)
            pc = PlayerControl.GetInstance();
        if (pc)
        {   
            NavNode curNode = pc.Mover.GetCurrentNode();
            if (curNode)
            {
                NavNode otherNode = null;
                SyndromeManager sm = SyndromeManager.GetInstance();
                List<PlayerCharacter> players = Game.GetPlayerInfo().Party.GetAllCharacters_Living();
                foreach (PlayerCharacter p in players)
                {
                    if (p)
                        sm.ApplySyndrome("VOID_CORRUPTION", p, false, 1);
                }
                
                if (!mp)
                    mp = MusicPlayer.GetInstance();
                if (mp)
                    mp.StopMapAmbient();
            
                // The target node is the one nearest to a point 2000 units above the current node
                // when the player is upside down, and 2000 units below otherwise.
                if (playerIsUpsideDown) // If player is currently upside down, flip them to the right radius
                {
                    otherNode = FindNearestNodeTo(new Vector3(curNode.transform.position.x, curNode.transform.position.y + 2000, curNode.transform.position.z));
                    pc.ToggleFlashlight();
                    if (!mp)
                        mp = MusicPlayer.GetInstance();
                    mp.PlaySound("event:/env/mission/10/jump_dimensions_reality", pc.gameObject);
                }
                else
                {
                    otherNode = FindNearestNodeTo(new Vector3(curNode.transform.position.x, curNode.transform.position.y - 2000, curNode.transform.position.z));
                    if (!mp)
                        mp = MusicPlayer.GetInstance();
                    mp.PlaySound("event:/env/mission/10/jump_dimensions_void", pc.gameObject);
                }
                
                // The sequence is: lock input, fade out, wait one second, swap the rooms, wait for
                // end of frame, enter the new node, fade in, wait one second, then unlock and end
                // the turn.
                if (otherNode)
                {
                    curNode.ExitNode(pc.Mover.GetCharacter());
                    PlayerControl.SetIsLocked(true);
                    UI_CamEffectsController.GetInstance().SM_UpsideDown();
                    pc.SetIsBeingMoved(true);
                    CameraFader.GetInstance().FadeOut();
                    yield return new WaitForSeconds(1);
                    // This runs before SetPlayerUpsideDown, so it reads the old state: a player
                    // who was upside down gets the "ship" song.
                    if (playerIsUpsideDown)
                        StartCoroutine(mp.PlayAmbientSong("ship"));
                    else
                        StartCoroutine(mp.PlayAmbientSong("void"));
                    SetPlayerUpsideDown(!playerIsUpsideDown);
                    curNode.GetRoom().Disable();
                    otherNode.GetRoom().Enable();
                    yield return new WaitForEndOfFrame();
                    otherNode.EnterNode(pc.Mover.GetCharacter());
                    pc.Mover.SetCurrentNode(otherNode);
                    pc.SetIsBeingMoved(false);
                    CameraFader.GetInstance().FadeIn();
                    yield return new WaitForSeconds(1);
                    StartCoroutine(UI_CamEffectsController.GetInstance().SM_DisableAnim());
                    PlayerControl.SetIsLocked(false);
                    pc.PlayerTurnOver();
                    otherNode.EventCheck();
                }
            }
        }
    }

    /// <summary>
    /// Candidate locators are all non-wall, non-hatch locators, and the hot-loot-preferred ones
    /// among them are chosen first. The priority list is a subset of validLocs, so the check at 176
    /// passes exactly when validLocs is non-empty.
    /// </summary>
    IEnumerator UnionRagnarokGearCheck()
    {
        if (RagnarokItems.Count > 0)
        {
            FI_Locs = gameObject.GetComponentsInChildren<FactionItemLocator>(true);
            List<FactionItemLocator> validLocs = new List<FactionItemLocator>();
            List<FactionItemLocator> priorityValidLocs = new List<FactionItemLocator>();
            foreach (FactionItemLocator l in FI_Locs)
            {
                if (l && !l.isWall && !l.isHatch)
                    validLocs.Add(l);
            }
            foreach (FactionItemLocator l in FI_Locs)
            {
                if (l && !l.isWall && !l.isHatch && l.valid_hotLootPreferred == true)
                    priorityValidLocs.Add(l);
            }
            
            if (validLocs.Count > 0 || priorityValidLocs.Count > 0)
            {
                Map.UseMapSeed();
                // Example: with 3 RagnarokItems and 5 valid locators but none preferred, i is
                // drawn from 0 to 2 and j from 0 to 4.
                int i = UnityEngine.Random.Range(0, RagnarokItems.Count);
                int j = 0;
                FactionItemLocator loc = null;
                
                if (priorityValidLocs.Count > 0)
                {
                    Map.UseMapSeed();
                    j = UnityEngine.Random.Range(0, priorityValidLocs.Count);
                    loc = priorityValidLocs[j];
                }
                else
                {
                    Map.UseMapSeed();
                    j = UnityEngine.Random.Range(0, validLocs.Count);
                    loc = validLocs[j];
                }

                if (loc)
                {
                    Room room = loc.GetRoom();
                    // The instance is registered with the room before the one-frame yield. It is
                    // positioned only if it still exists after that frame, but the locator is
                    // destroyed either way.
                    GameObject g = Instantiate(RagnarokItems[i]);
                    room.AddDiscoverListener(g);
                    yield return null;
                    if (g)
                    {
                        g.transform.SetParent(loc.transform.parent.transform);
                        g.transform.position = loc.gameObject.transform.position;
                        g.transform.localEulerAngles = loc.gameObject.transform.localEulerAngles;
                    }
                    GameObject.Destroy(loc.gameObject);
                }
            }
        }
    }
}
