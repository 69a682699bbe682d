/*
 * Shows one synopsis entry on the end screen. Once live, Update fades its CanvasGroup in and holds
 * it for displayTime plus timeBoost seconds. It then calls Complete, which asks the Storyteller
 * for the next item, and any key press while live skips straight to Complete. SetLive switches the
 * item on after 0.1 seconds, and Reset returns it to hidden and inactive for reuse.
 */
using System;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Boo;
using System.Collections;
public class TheEndSynopsisItem : MonoBehaviour {
    public bool isLive = false;
    public Text textBox;
    public float fadeInTime = 3f;
    public float displayTime = 5.0f;
    public bool finalItem = false;
    private float timeBoost = 0;
    public CanvasGroup CG;
    public Storyteller ST;
    public Image image;
    public float fadeTime = 2.0f;
    private float lerp = 0.0f;

    public virtual void Awake() => CG.alpha = 0.0f;

    public virtual void Reset () {
        lerp = 0.0f;
        finalItem = false;
        timeBoost = 0;
        isLive = false;
        CG.alpha = 0.0f;
        this.gameObject.SetActive(false);
    }

    public virtual IEnumerator SetLive() {
        yield return new WaitForSeconds(0.1f);
        isLive = true;
    }

    public virtual void Update() {
        var self = this;
        if (isLive) {
            if (Input.anyKeyDown) self.Complete();
            else {
                if (!(CG.alpha >= 1.0f)) {
                    // lerp goes from 0 to 1 over fadeInTime seconds. Once alpha reaches 1, the
                    // same field counts plain seconds toward the hold time.
                    lerp += Time.deltaTime / fadeInTime;
                    CG.alpha = lerp;
                    if (!(CG.alpha <= 1.0f)) {
                        CG.alpha = 1.0f;
                        lerp = 0.0f;
                    }
                }
                if (!(CG.alpha < 1.0f)) {
                    lerp += Time.deltaTime;
                    if (!(lerp < displayTime + timeBoost)) self.Complete();
                }
            }
        }
    }

    public virtual IEnumerator FadeOut() {
        // The loop steps once per frame, and it leaves alpha at 0
        // or just below.
        for (var i = 1.0f; i > 0f; CG.alpha = i) { i -= Time.deltaTime / fadeTime; yield return null; }
        // Clearing isLive stops Update from fading the item back in or skipping it once it has
        // faded out.
        isLive = false;
        StopAllCoroutines();
        yield break;
    }

    private void Complete() {
        StopAllCoroutines();
        isLive = false;
        CG.alpha = 1.0f;
        ST.NextItem();
    }
}
