/*
 * Places an item tooltip near its icon and fills it, and keeps one shared instance found in the
 * scene. showTooltip makes the panel transparent, resets the stat comparison and calls Align.
 * Align sets the position from icon_Pos plus offsets and starts Check. Check shows the content,
 * feeds the optional sub-tooltip and compares stats. It then moves the tooltip to the left or
 * right of an anchor. One frame later it pushes the tooltip up if the bottom falls too low, then
 * makes it visible. hideTooltip restores the pivot, clears the special currency and hides the
 * content.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class UIItem_Tooltip : UIItem
{
    public GameObject tooltipContent;
    public RectTransform bgcontent;
    public Vector2 icon_Pos;
    public UIItem_SubTooltip subTooltip;
    public float offsetX;
    public float offsetY;
    public float flipThreshold;
    public float offset_xNeg = -400f;
    public float yMin;
    public float xMin;
    public float xMaxOffset = 480f;
    public float yMinOffset = 65f;
    public RectTransform contentRect;
    public RectTransform subtoolRect;
    public UpgradeTooltip upgradeTooltip;
    public RectTransform r;
    public RectTransform canvasRect;
    public GameObject tooltipAnchor;
    public float contentWidth;
    public GameObject tooltipAnchorY;
    public GameObject contentBottomLoc;
    /// <summary>
    /// Used both in the low-bottom test and in the upward shift, as traced in Check.
    /// </summary>
    public float yBuffer = -0.5f;
    [NonSerialized]
    private static UIItem_Tooltip _instance;
    public bool notInstanced;
    public bool clearOnStart = true;

    /// <summary>
    /// Unless notInstanced is set, this fills the static cache with the first tooltip found in the
    /// scene, which need not be this component.
    /// </summary>
    public virtual void Start()
    {
        if( !this.notInstanced )
            UIItem_Tooltip.GetInstance();
        if( !this.clearOnStart )
            return;
        this.Clear();
    }

    public virtual void showTooltip()
    {
        // The tooltip stays invisible while Check moves it. Check sets alpha back to 1 only when
        // it reaches its end.
        if( (bool)canvasGroup)
            this.canvasGroup.alpha = 0f;
        this.ResetStatCompare();
        this.Align();
    }

    public override void SetItem( InventoryItem item )
    {
        this._item = item;
        this.Refresh();
    }

    public override void hideTooltip()
    {
        if( (bool)bgcontent)
        {
            // Pivot x 0 undoes the value of 1 that Check sets when it places the tooltip at the
            // left locator.
            Vector2 pivot = this.bgcontent.pivot;
            pivot.x = 0f;
            this.bgcontent.pivot = pivot;
        }
        this.specialCurrencySprite = null;
        this.specialCurrencyText = string.Empty;
        this.tooltipContent.SetActive( false );
        if(subTooltip != null)
            this.subTooltip.gameObject.SetActive( false );
    }

    public virtual void Align()
    {
        // icon_Pos is applied as a world position. offsetX and offsetY are then added in local
        // space, and local z is forced to 0.
        this.transform.position = ( Vector3 ) this.icon_Pos;
        Vector3 localPosition = this.transform.localPosition;
        localPosition.x = this.transform.localPosition.x + this.offsetX;
        this.transform.localPosition = localPosition;
        localPosition = this.transform.localPosition;
        localPosition.y = this.transform.localPosition.y + this.offsetY;
        this.transform.localPosition = localPosition;
        localPosition = this.transform.localPosition;
        localPosition.z = 0f;
        this.transform.localPosition = localPosition;
        // An item's own icon can add extra per-item offsets on top of the shared ones.
        if( (bool)_item && (bool)_item.uiItem)
        {
            localPosition = this.transform.localPosition;
            localPosition.x = this.transform.localPosition.x + this._item.uiItem.extraOffsetX;
            this.transform.localPosition = localPosition;
            localPosition = this.transform.localPosition;
            localPosition.y = this.transform.localPosition.y + this._item.uiItem.extraOffsetY;
            this.transform.localPosition = localPosition;
        }
        // Unity cannot start a coroutine on an inactive object, so an inactive tooltip keeps only
        // the position set above.
        if( !this.gameObject.activeInHierarchy )
            return;
        this.StartCoroutine( this.Check() );
    }

    private IEnumerator Check()
    {
        // When the character reports itself unavailable, the tooltip is hidden and the coroutine
        // ends before alpha is restored.
        if( (bool)_activeCharacter && !this._activeCharacter.GetAvailable() )
        {
            this.hideTooltip();
            yield break;
        }
        this.tooltipContent.SetActive( true );
        if(subTooltip != null)
        {
            this.subTooltip.gameObject.SetActive( true );
            this.subTooltip.SetItem( this._item );
            this.subTooltip.setCharacter( this._activeCharacter );
        }
        // Crated items get no stat comparison. For an item owned by a merc or NPC, DoStatCompare
        // on its icon is switched off, and the flag stays off on later shows.
        if( (bool)_item && !this._item.GetIsCrated() )
        {
            if( (bool)_item.uiItem)
            {
                if( (bool)this._item.GetOwner())
                {
                    PlayerCharacter owner = (object) this._item.GetOwner() as PlayerCharacter;
                    if( (bool)owner && ( owner.isMerc || owner.isNpc || owner.isNPC ) )
                        this._item.uiItem.DoStatCompare = false;
                }
                if( this._item.uiItem.DoStatCompare )
                    this.CompareStats( this._item );
            }
            else
                this.CompareStats( this._item );
        }
        Vector3 localPosition = this.transform.localPosition;
        localPosition.z = 0f;
        this.transform.localPosition = localPosition;
        if( (bool)tooltipAnchor && (bool)_item && (bool)_item.uiItem)
        {
            Vector3 position = this.transform.position;
            // An icon to the right of tooltipAnchor puts the tooltip on its left. With a left
            // locator, the pivot x becomes 1 so the background extends leftward from it. Without
            // one, the tooltip is shifted left of icon_Pos by offsetX plus contentWidth. For
            // example, icon_Pos.x 100, offsetX 20 and contentWidth 300 give x = -220.
            if( this._item.uiItem.transform.position.x > this.tooltipAnchor.transform.position.x )
            {
                if( (bool)posLeftLocator)
                {
                    if( (bool)bgcontent)
                    {
                        Vector2 pivot = this.bgcontent.pivot;
                        pivot.x = 1f;
                        this.bgcontent.pivot = pivot;
                    }
                    position.x = this.posLeftLocator.position.x;
                    this.transform.position = position;
                }
                else
                {
                    position.x = this.icon_Pos.x - ( this.offsetX + this.contentWidth );
                    this.transform.position = position;
                }
            }
            else if( (bool)posRightLocator)
            {
                if( (bool)bgcontent)
                {
                    Vector2 pivot = this.bgcontent.pivot;
                    pivot.x = 0f;
                    this.bgcontent.pivot = pivot;
                }
                position.x = this.posRightLocator.position.x;
                this.transform.position = position;
            }
            else
            {
                // With no right locator, the tooltip sits offsetX to the right of icon_Pos in
                // world units, mirroring the left-side fallback.
                position.x = this.icon_Pos.x + this.offsetX;
                this.transform.position = position;
            }
            localPosition = this.transform.localPosition;
            localPosition.z = 0f;
            this.transform.localPosition = localPosition;
        }
        // The bottom position is read one frame later, after the content activated above has had a
        // frame to lay out.
        yield return null;
        localPosition = this.transform.localPosition;
        localPosition.z = 0f;
        this.transform.localPosition = localPosition;
        if( (bool)tooltipAnchorY && (bool)contentBottomLoc)
        {
            // A move happens when the bottom is less than -yBuffer above the anchor. With yBuffer
            // -0.5, a bottom at 2 and an anchor at 3 give diff -1, so y rises by 1.5 and the
            // bottom ends half a unit above the anchor.
            if( this.contentBottomLoc.transform.position.y + this.yBuffer < this.tooltipAnchorY.transform.position.y )
            {
                float diff = this.contentBottomLoc.transform.position.y - this.tooltipAnchorY.transform.position.y;
                Vector3 position = this.transform.position;
                position.y = this.transform.position.y - ( diff + this.yBuffer );
                this.transform.position = position;
            }
            localPosition = this.transform.localPosition;
            localPosition.z = 0f;
            this.transform.localPosition = localPosition;
        }
        if( (bool)canvasGroup)
            this.canvasGroup.alpha = 1f;
    }

    /// <summary>
    /// Searches the scene once and caches the result. Unity's null check treats a destroyed cached
    /// tooltip as null, so the scene is searched again after that.
    /// </summary>
    public static UIItem_Tooltip GetInstance()
    {
        if(_instance == null)
            UIItem_Tooltip._instance = ( ( UIItem_Tooltip ) (  UnityEngine.Object.FindObjectOfType( typeof ( UIItem_Tooltip ) ) ) );
        return UIItem_Tooltip._instance;
    }
}
