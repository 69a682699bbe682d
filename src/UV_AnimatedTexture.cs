/*
 * Plays a sprite-sheet animation by moving the texture offset and scale of the object's material
 * across a uvAnimationTileX by uvAnimationTileY grid of frames, driven by global game time.
 */
#pragma warning disable 168, 219, 618
#pragma warning disable 108  // new keyword hides inherited member
#pragma warning disable 114  // new keyword hides inherited member
#pragma warning disable 108 // hides inherited member
#pragma warning disable 114 // hides inherited member
[System.SerializableAttribute()]
public class UV_AnimatedTexture : UnityEngine.MonoBehaviour
{
    public int uvAnimationTileX;
    public int uvAnimationTileY;
    public float framesPerSecond;
    public UnityEngine.Material mat;

    public UV_AnimatedTexture()
    {
        uvAnimationTileX = 24;
        uvAnimationTileY = 1;
        framesPerSecond = 10.0F;
    }

    public virtual void Start()
    {
        mat = gameObject.GetComponent<UnityEngine.Renderer>().material;
        return;
    }

    public virtual void Update()
    {
        // Frames come from Time.time, so every instance with the same settings shows the same
        // frame. With the defaults (24 by 1 at 10 fps), at 3.75 s the index is 37, which wraps to
        // 13. That gives size (1/24, 1) and offset (13/24, 0).
        int index = (int)(UnityEngine.Time.time * framesPerSecond);
        index %= uvAnimationTileX * uvAnimationTileY;
        UnityEngine.Vector2 size = new UnityEngine.Vector2(1.0F / uvAnimationTileX, 1.0F / uvAnimationTileY);
        int uIndex = index % uvAnimationTileX;
        int vIndex = index / uvAnimationTileX;
        // Rows are counted from the top: in a 4 by 2 sheet, row 0 has a v offset of 0.5 and row 1
        // has 0.
        UnityEngine.Vector2 offset = new UnityEngine.Vector2(uIndex * size.x, 1.0F - size.y - vIndex * size.y);
        if ((bool)mat)
        {
            mat.SetTextureOffset("_MainTex", offset);
            mat.SetTextureScale("_MainTex", size);
        }
        return;
    }

    /// <summary>
    /// Reading renderer.material in Start gives this component its own material instance, which is
    /// destroyed here unless the game is quitting.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (Game.IsQuitting)
            return;
        if ((mat != null))
            UnityEngine.Object.DestroyImmediate(mat);
    }
    public virtual void Main()
    {
    }
}
#pragma warning restore 168, 219, 618
#pragma warning restore 108  // new keyword hides inherited member
#pragma warning restore 114  // new keyword hides inherited member
#pragma warning restore 108 // hides inherited member
#pragma warning restore 114 // hides inherited member
