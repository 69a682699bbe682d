/*
 * Builds a short status-effect list under a battle icon. Link places the panel below the icon,
 * gathers the character's Effect components in a fixed priority order, and starts a coroutine that
 * creates one entry per frame. Update keeps the panel aligned with the icon and destroys the
 * panel's GameObject once the icon is gone.
 */
using System.Collections.Generic;

[System.Serializable]
public class UI_EffectShortList : UnityEngine.MonoBehaviour
{
    private BattleIcon bi;
    public float yOffset = 35;
    public UI_Effect_Short EffectPrefab;
    private List<UI_Effect_Short> effects = new List<UI_Effect_Short>();

    public UnityEngine.RectTransform trans;
    public UnityEngine.Transform list;

    public UnityEngine.GameObject header;
    public UnityEngine.GameObject header_none;

    public virtual void Update()
    {
        // The BattleIcon check fails once the icon is destroyed, and also before Link has set it,
        // so an unlinked panel is destroyed on its first Update.
        if (bi)
        {
            this.transform.localScale = UnityEngine.Vector3.one;
            this.trans.anchoredPosition = new UnityEngine.Vector2(this.bi.trans.anchoredPosition.x, this.trans.anchoredPosition.y);
            // Y places the panel below the icon's scaled height; for example, height 100, scale
            // 0.8 and yOffset 35 give -115. Z is zeroed afterwards.
            this.trans.anchoredPosition = new UnityEngine.Vector2(this.trans.anchoredPosition.x, -(this.bi.trans.rect.height * this.bi.trans.localScale.y + this.yOffset));
            UnityEngine.Transform rectTrans = this.trans;
            UnityEngine.Vector3 localPos = rectTrans.localPosition;
            rectTrans.localPosition = new UnityEngine.Vector3(localPos.x, localPos.y, 0);
            return;
        }

        UnityEngine.Object.Destroy(this.gameObject);
    }

    public virtual void Link(BattleIcon b)
    {
        if (!b)
            return;

        if (!b.character)
            return;

        // Both headers are hidden first so that only the one chosen below shows.
        header.SetActive(false);
        header_none.SetActive(false);
        bi = b;
        transform.localScale = UnityEngine.Vector3.one;

        trans.anchoredPosition = new UnityEngine.Vector2(bi.trans.anchoredPosition.x, trans.anchoredPosition.y);
        trans.anchoredPosition = new UnityEngine.Vector2(trans.anchoredPosition.x, -(bi.trans.rect.height * bi.trans.localScale.y + yOffset));

        UnityEngine.Transform rectTrans = this.trans;
        UnityEngine.Vector3 localPos = rectTrans.localPosition;
        rectTrans.localPosition = new UnityEngine.Vector3(localPos.x, localPos.y, 0);


        // Passes run in display order: first malfunction, armored and stealth effects by internal
        // name. Next come visible effects with a short name and no buff, debuff or show-as flags,
        // then show-as-buff, show-as-debuff, buff, debuff and syndrome. The Contains check stops
        // an effect matched by an earlier pass from being added again.
        List<Effect> eff = new List<Effect>();
        Effect[] comps = b.character.gameObject.GetComponents<Effect>();
        foreach (Effect e in comps)
        {
            // The first three passes check neither isHidden nor the short name, but CreateList
            // still skips entries whose short name is empty.
            if (e && e.internal_name == "PROTOTYPE_MALFUNCTION" && !(eff.Contains(e)))
                eff.Add(e);
        }
        foreach (Effect e in comps)
        {
            if (e && e.internal_name == "Armored" && !(eff.Contains(e)))
                eff.Add(e);
        }
        foreach (Effect e in comps)
        {
            if (e && e.internal_name == "Stealth" && !(eff.Contains(e)))
                eff.Add(e);
        }
        //Other Status Effects
        foreach (Effect e in comps)
        {
            if (e && e.display_nameShort != string.Empty && !e.isHidden && !e.isBuff && !e.isDebuff && !e.showAsBuff && !e.showAsDebuff && !eff.Contains(e))
                eff.Add(e);
        }
        //Show as Buff
        foreach (Effect e in comps)
        {
            if (e && e.display_nameShort != string.Empty && !e.isHidden && e.showAsBuff == true && !eff.Contains(e))
                eff.Add(e);
        }
        //Show as Debuff
        foreach (Effect e in comps)
        {
            if (e && e.display_nameShort != string.Empty && !e.isHidden && e.showAsDebuff == true && !eff.Contains(e))
                eff.Add(e);
        }
        //Attribute: Buff
        foreach (Effect e in comps)
        {
            if (e && e.display_nameShort != string.Empty && !e.isHidden && e.isBuff == true && !eff.Contains(e))
                eff.Add(e);
        }
        //Attribute: Debuff
        foreach (Effect e in comps)
        {
            if (e && e.display_nameShort != string.Empty && !e.isHidden && e.isDebuff == true && !eff.Contains(e))
                eff.Add(e);
        }
        //Attribute: Syndrome
        foreach (Effect e in comps)
        {
            if (e && e.display_nameShort != string.Empty && !e.isHidden && e.isSyndrome == true && !eff.Contains(e))
                eff.Add(e);
        }



        // With nothing to show, only header_none appears and no coroutine runs.
        if (eff.Count == 0)
        {
            header_none.SetActive(true);
        }
        else
        {
            header.SetActive(true);
            StartCoroutine(CreateList(eff));
        }
    }

    private System.Collections.IEnumerator CreateList(List<Effect> e)
    {
        foreach (Effect a in e)
        {
            if (a && a.display_nameShort != string.Empty)
            {
                // SetParent keeps world position, so scale and local Z are reset afterwards to fit
                // the list.
                UI_Effect_Short i = UnityEngine.Object.Instantiate<UI_Effect_Short>(EffectPrefab);
                i.transform.SetParent(list, true);
                i.transform.localScale = UnityEngine.Vector3.one;
                UnityEngine.Vector3 localPos = i.transform.localPosition;
                i.transform.localPosition = new UnityEngine.Vector3(localPos.x, localPos.y, 0);
                i.shortName.text = a.display_nameShort;

                // The icon follows the first match: the three named effects, then isBuff before
                // showAsBuff, isDebuff before showAsDebuff, then isSyndrome. An effect matching
                // none of these shows only its name.
                if (a.internal_name == "PROTOTYPE_MALFUNCTION")
                    i.malfunctionIcon.SetActive(true);
                else if (a.internal_name == "Armored")
                    i.armorIcon.SetActive(true);
                else if (a.internal_name == "Stealth")
                {
                    if ((bool)i.stealthIcon)
                        i.stealthIcon.gameObject.SetActive(true);
                }
                else if (a.isBuff == true)
                    i.buffIcon.SetActive(true);
                else if (a.showAsBuff == true)
                    i.showas_buffIcon.SetActive(true);
                else if (a.isDebuff == true)
                    i.debuffIcon.SetActive(true);
                else if (a.showAsDebuff == true)
                    i.showas_debuffIcon.SetActive(true);
                else if (a.isSyndrome == true)
                    i.syndromeDebuffIcon.SetActive(true);

                // Yielding after each created entry spreads the instantiation over frames; skipped
                // entries cost no frame.
                yield return null;
            }
        }
    }
}
