/*
 * Drives a loading screen. On start it picks a random background image and tip, marks the game as
 * loading and hides the TpNotifier; on destroy it clears that state unless the game is quitting.
 * Each frame it can swap in a random "action subject..." line, and while an AsyncOperation is set
 * it mirrors that operation's progress into the percent text and fill bar. Calling
 * SetLoading_Title drops the operation so that SetLoading_Per and SetLoadingBar can drive the
 * display by hand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[System.Serializable]
public class UI_LoadingScreen : MonoBehaviour
{
    public Text loadingBabble;
    /// <summary>
    /// Seconds since the babble line last changed; reset to 0 each time it passes time (2 seconds).
    /// </summary>
    float timer;
    float time = 2;

    public List<string> action = new List<string>();
    public List<string> subject = new List<string>();

    public Sprite[] loadingImages;
    public Image loadingImage;

    public Text tipText;

    public string[] loadingTips;
    public CanvasGroup canvasGroup;
    public float fadeDuration;

    public AsyncOperation async;
    public Text loadingText;

    public Text loadingPercent;

    public GameObject destroyAfterLoad;
    public Image loadingbar;
    public bool isLoadingScene;

    public virtual void SetAsync(AsyncOperation a)
    {
        async = a;
    }

    public virtual void SetLoadingBar(float f)
    {
        if (loadingbar)
            loadingbar.fillAmount = f;
    }

    public virtual void Start()
    {
        if (loadingImage)
        {
            if (loadingImages != null)
                if (loadingImages.Length > 0)
                    loadingImage.sprite = loadingImages[UnityEngine.Random.Range(0, loadingImages.Length)];
        }
        Game.SetLoadingState(true);
        // Tips come from MissionLoader when one exists, otherwise from a random entry of
        // loadingTips.
        if (MissionLoader.GetInstance())
        {
            if (tipText)
                tipText.text = MissionLoader.GetInstance().GetLoadingTip();
        }
        else
        {
            if (tipText)
                tipText.text = loadingTips[UnityEngine.Random.Range(0, loadingTips.Length)];
        }
        // Fills the static cache so later GetInstance calls skip the scene search.
        GetInstance();
        if (TpNotifier.GetInstance())
            TpNotifier.GetInstance().Hide();
    }

    public virtual void OnDestroy()
    {
        if (Game.IsQuitting)
            return;
        Game.SetLoadingState(false);
    }

    public virtual void OnLevelWasLoaded(int level)
    {
    }

    public virtual void Update()
    {
        if (loadingBabble)
        {
            timer += Time.deltaTime;
            if (timer > time)
            {
                timer = 0;
                loadingBabble.text = action[UnityEngine.Random.Range(0, action.Count)] + " " + subject[UnityEngine.Random.Range(0, subject.Count)] + "... ";
            }
        }
        if (async != null)
        {
            if (loadingPercent && loadingPercent)
                loadingPercent.text = Mathf.Round(async.progress * 100) + "% ";
            if (loadingbar)
                loadingbar.fillAmount = async.progress;
        }
    }


    public virtual void SetLoading_Title(string t)
    {
        if (loadingText)
        {
            // Clearing async stops Update from overwriting the percent text and bar with operation
            // progress.
            async = null;
            loadingText.text = t;

        }
    }

    public virtual void SetLoading_Per(int p)
    {
        if (loadingPercent)
        {
            loadingPercent.text = p + "%";
            // A value of 0 blanks the text instead of showing "0%".
            if (p == 0)
                loadingPercent.text = string.Empty;
        }
    }

    public static UI_LoadingScreen GetInstance()
    {
        if (_instance == null)
        {
            _instance = (UI_LoadingScreen)FindObjectOfType(typeof(UI_LoadingScreen));
            if (_instance == null)
            {
            }
        }
        return _instance;
    }

    [NonSerialized]
    static UI_LoadingScreen _instance;
}
