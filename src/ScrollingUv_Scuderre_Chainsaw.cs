/*
 * Scrolls the texture offsets of one material slot on a renderer over time, applying the same
 * offset to both _MainTex and _Illum.
 */
using System;
using UnityEngine;

[Serializable]
public class ScrollingUv_Scuderre_Chainsaw : MonoBehaviour
{
    public float scrollU;
    public float scrollV;
    public bool enableScrolling;
    private Material matInstance;
    public Renderer r;
    public int matSlot;

    public ScrollingUv_Scuderre_Chainsaw()
    {
        scrollU = 0.5f;
        scrollV = 0.5f;
    }

    public virtual void Start()
    {
        if (r)
            matInstance = r.materials[matSlot];
    }

    public virtual void Update()
    {
        // Offsets wrap by modulo 1; for example, at time 3.4 with speed 0.5, 1.7 % 1 gives 0.7.
        float x = Time.time * scrollU % 1f;
        float y = Time.time * scrollV % 1f;
        if (enableScrolling == true && matInstance)
        {
            matInstance.SetTextureOffset("_MainTex", new Vector2(x, y));
            matInstance.SetTextureOffset("_Illum", new Vector2(x, y));
        }
    }

    public virtual void OnDestroy()
    {
        if (Game.IsQuitting)
            return;
        if (matInstance)
            UnityEngine.Object.DestroyImmediate(matInstance);
    }
}
