/*
 * Brings the game back from a mission to the hub scene and runs hub setup once that scene is
 * active. Load starts iLoadHubAlt, which fades out, loads the hub in place of the current scene
 * and frees unused assets. It then calls OnLevelWasLoaded only if the engine message has not
 * already done so. iLoadHub instead shows a loading scene, loads the hub additively on top and
 * makes the hub active before setup. isLoadingScene blocks a second load while one is running, and
 * Start keeps this object alive across scene loads so its coroutines finish.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityScript.Lang;

[Serializable]
public class HubLoader : MonoBehaviour
{
    public virtual  void  Load()
    {
        StartCoroutine(this.iLoadHubAlt());
    }
    
    public virtual  IEnumerator  iLoadHubAlt()
    {
        if (!this.isLoadingScene)
        {
            this.isLoadingScene = true;
            CameraFader cameraFader = CameraFader.GetInstance();
            cameraFader.FadeOut();
            yield return(new WaitForSeconds(1));
            // Cleared before the load so that if the engine runs OnLevelWasLoaded during the
            // switch, the flag comes back true and the explicit call below is skipped.
            this.hubSetupDone = false;
            AsyncOperation async = SceneManager.LoadSceneAsync("StarCrawlers_Hub", LoadSceneMode.Single);
            yield return(async);
            yield return(new WaitForEndOfFrame());
            yield return(new WaitForEndOfFrame());
            // The hub's unused assets are released here; this object escapes that because
            // NoCleaning marks it DontUnloadUnusedAsset.
            yield return(Resources.UnloadUnusedAssets());
            GC.Collect();
            // Called explicitly after the async load only when the engine message has not already
            // run hub setup for this load.
            if (!this.hubSetupDone) this.OnLevelWasLoaded(1);
            MusicPlayer musicPlayer = MusicPlayer.GetInstance();
            musicPlayer.OnLevelWasLoaded(1);
            this.isLoadingScene = false;
        }
    }
    
    public virtual  IEnumerator  iLoadHub()
    {
        if (!this.isLoadingScene)
        {
            this.isLoadingScene = true;
            Game.SetExploreLockEscKey(true);
            SceneManager.LoadScene("SC_Loading");
            yield return(new WaitForEndOfFrame());
            UI_LoadingScreen loadingScreen = UI_LoadingScreen.GetInstance();
            // The hub is added beside the loading scene, and the operation is handed to the
            // loading screen, when one exists, so it can show progress.
            this.async = SceneManager.LoadSceneAsync(this.HubSceneName, LoadSceneMode.Additive);
            if (loadingScreen) loadingScreen.SetAsync(this.async);
            yield return(this.async);
            yield return(new WaitForEndOfFrame());
            // An additively loaded scene does not become active by itself, and OnLevelWasLoaded
            // does nothing unless the active scene is named "StarCrawlers_Hub".
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(this.HubSceneName));
            if (MissionLoader.GetInstance())
            {
                yield return(this.StartCoroutine(MissionLoader.GetInstance().UnloadLoadingScene()));
            }
            yield return(new WaitForEndOfFrame());
            // Unlike iLoadHubAlt, this call does not check hubSetupDone.
            this.OnLevelWasLoaded(1);
            MusicPlayer instance = MusicPlayer.GetInstance();
            instance.OnLevelWasLoaded(1);
            this.isLoadingScene = false;
        }
    }
    
    /// <summary>
    /// levelIndex is ignored. Hub music is chosen from the mission status: Passed plays "victory",
    /// Failed plays "fail", and InProgress, any other status or no mission plays "hub".
    /// </summary>
    public virtual  void  OnLevelWasLoaded( int levelIndex  )
    {
        if ((SceneManager.GetActiveScene().name == "StarCrawlers_Hub"))
        {
            this.hubSetupDone = true;
            if (MissionLoader.GetInstance()) StartCoroutine(MissionLoader.GetInstance().UnloadLoadingScene());
            if (Game.GetPlayerInfo())
            {
                PlayerInfo temp = Game.GetPlayerInfo();
                // The current mission is recorded as complete in progression whatever its status.
                temp.Progression.Complete(Game.GetMission());
                PlayerInfo playerInfo = Game.GetPlayerInfo();
                playerInfo.OnLevelWasLoaded(1);
            }
            CameraFader cameraFader = CameraFader.GetInstance();
            cameraFader.FadeIn();
            HubControl hubControl = HubControl.GetInstance();
            hubControl.PlayerReturnedFromMission();
            if (Game.GetMission())
            {
                if ((Game.GetMission().Status == Mission.MissionStatus.Passed))
                {
                    StartCoroutine(HubControl.GetInstance().StartHubMusic("victory"));
                    return;
                }
                if ((Game.GetMission().Status == Mission.MissionStatus.Failed))
                {
                    StartCoroutine(HubControl.GetInstance().StartHubMusic("fail"));
                    return;
                }
                if ((Game.GetMission().Status == Mission.MissionStatus.InProgress))
                {
                    StartCoroutine(HubControl.GetInstance().StartHubMusic("hub"));
                    return;
                }
            }
            StartCoroutine(HubControl.GetInstance().StartHubMusic("hub"));
        }
    }
    
    public HubLoader()
    {
        this.HubSceneName = "StarCrawlers_Hub";
    }
    
    /// <summary>
    /// The hide flag keeps the object out of Resources.UnloadUnusedAssets, and DontDestroyOnLoad
    /// keeps it through single-mode scene loads.
    /// </summary>
    private void  NoCleaning( GameObject Obj  )
    {
        Obj.hideFlags = HideFlags.DontUnloadUnusedAsset;
        UnityEngine.Object.DontDestroyOnLoad(Obj);
    }
    
    public virtual  void  Start()
    {
        this.NoCleaning((this.gameObject));
    }
    
    public  string HubSceneName;
    private  AsyncOperation async;
    private  bool isLoadingScene;
    private  bool hubSetupDone;
    
}
